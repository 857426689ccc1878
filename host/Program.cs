using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the first scene, runs the frame loop and takes a player's input from the
/// console: "type PATH TEXT" fills an input field, "press PATH" taps the screen there: it clicks a
/// button (or flips a toggle, or clicks a pointer-click handler, or a touched object's OnMouseDown),
/// "key NAME" presses a key (Escape: the device's back key), "show PATH" prints a text, a field, a
/// toggle, a button's state, an image or where its clip stands, "quit" ends. "NAME[n]" in a PATH is the n-th child of that name.
/// What the screen shows (scenes, pop-ups, animations started) is printed.
/// </summary>
public static class Program
{
    private static PopUp _shownPopUp;
    private static Dictionary<Animator, int> _shownTriggers = new Dictionary<Animator, int>();

    public static int Main(string[] args)
    {
        var server = "http://127.0.0.1:5080";
        string first = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server") server = args[i + 1];
            if (args[i] == "--scene") first = args[i + 1];
        }
        SceneManager.sceneLoaded += (scene, mode) => Debug.Log("[screen] scene " + scene.name);
        if (first == null) FirstScene.Build(server);
        else Scenes.Play(first);

        var lines = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Add(line); lines.Add("quit"); }) { IsBackground = true }.Start();

        while (!EngineLoop.quitRequested)
        {
            string line;
            while (lines.TryTake(out line))
            {
                Command(line);
            }
            EngineLoop.Step();
            PrintScreen();
            Thread.Sleep(10);
        }
        return 0;
    }

    private static void PrintScreen()
    {
        var popUp = PopUpManager.Instance != null ? PopUpManager.Instance.currentPopUp : null;
        if (popUp != null && popUp != _shownPopUp)
        {
            Debug.Log("[screen] pop-up " + popUp.transform.parent.name + "/" + popUp.name + ": " + (popUp is PopUpInfo ? ((PopUpInfo)popUp).title.text + " - " : "") + popUp.message.text);
        }
        _shownPopUp = popUp;
        foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>())
        {
            int shown;
            _shownTriggers.TryGetValue(animator, out shown);
            for (int i = shown; i < animator.triggersSet.Count; i++)
            {
                Debug.Log("[screen] " + animator.name + " " + animator.triggersSet[i]);
            }
            _shownTriggers[animator] = animator.triggersSet.Count;
        }
    }

    public static void Command(string line)
    {
        var parts = line.Trim().Split(' ', 3);
        // Only "type" has a third part: the others take the rest of the line as the path.
        if (parts.Length > 2 && parts[0] != "type") parts = new[] { parts[0], parts[1] + " " + parts[2] };
        var target = parts.Length > 1 && parts[0] != "key" ? Find(parts[1]) : null;
        if (parts.Length > 1 && parts[0] != "key" && target == null)
        {
            Debug.Log("[screen] nothing at " + parts[1]);
            return;
        }
        switch (parts[0])
        {
            case "type":
                var input = target.GetComponent<InputField>();
                input.text = parts.Length > 2 ? parts[2] : string.Empty;
                input.onEndEdit.Invoke(input.text);
                break;
            case "press":
                Input.Tap();
                var toggle = target.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                    break;
                }
                var button = target.GetComponent<Button>();
                var click = target.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>();
                if (button == null && click != null) click.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                else if (button == null) target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                else if (button.interactable) button.onClick.Invoke();
                else Debug.Log(parts[1] + " is not interactable");
                break;
            case "show":
                var text = target.GetComponent<Text>();
                var field = target.GetComponent<InputField>();
                var shown = target.GetComponent<Button>();
                var check = target.GetComponent<Toggle>();
                var image = target.GetComponent<Image>();
                var clip = target.GetComponent<Animator>();
                Debug.Log("[screen] " + parts[1] + ": " + (text != null ? text.text : field != null ? field.text : check != null ? (check.isOn ? "on" : "off")
                    : shown != null ? (shown.interactable ? "enabled" : "disabled") : image != null ? (image.enabled ? (image.sprite != null ? image.sprite.name : "shown") : "hidden")
                    : clip != null ? "clip at " + clip.GetCurrentAnimatorStateInfo(0).normalizedTime : target.activeSelf.ToString()));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts.Length > 1 ? parts[1] : "Escape", true));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Debug.Log("Commands: type PATH TEXT, press PATH, key NAME, show PATH, quit");
                break;
        }
    }

    /// <summary>
    /// GameObject.Find, where a part "NAME[n]" is the n-th (from 0) active child of that name.
    /// </summary>
    private static GameObject Find(string path)
    {
        var rest = System.Text.RegularExpressions.Regex.Match(path, @"^(.*?/[^/]+\[\d+\])/(.+)$");
        if (rest.Success)
        {
            var row = Find(rest.Groups[1].Value);
            var t = row != null ? row.transform.Find(rest.Groups[2].Value) : null;
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
        var match = System.Text.RegularExpressions.Regex.Match(path, @"^(.*)/([^/]+)\[(\d+)\]$");
        if (!match.Success) return GameObject.Find(path);
        var parent = GameObject.Find(match.Groups[1].Value);
        if (parent == null) return null;
        var found = new List<GameObject>();
        foreach (Transform child in parent.transform)
        {
            if (child.name == match.Groups[2].Value && child.gameObject.activeInHierarchy) found.Add(child.gameObject);
        }
        int index = int.Parse(match.Groups[3].Value);
        return index < found.Count ? found[index] : null;
    }
}
