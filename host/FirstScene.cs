using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that the first scene holds, wired the way the scene wires them.
/// </summary>
public static class FirstScene
{
    /// <summary>
    /// The managers that every first scene holds, and the canvas of its pop-ups.
    /// </summary>
    public static GameObject Managers(string serverUrl)
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("RestIO").AddComponent<RestIO>().serverUrl = serverUrl;
        new GameObject("PopUpManager").AddComponent<PopUpManager>();
        new GameObject("GplayManager").AddComponent<GplayManager>();
        return canvas;
    }

    public static GameLauncher Build(string serverUrl)
    {
        Scenes.Hook();
        var canvas = Managers(serverUrl);

        var root = new GameObject("GameLauncher");
        root.SetActive(false);
        var launcher = root.AddComponent<GameLauncher>();
        launcher.newOrRestorePopUp = Child(canvas, "NewOrRestore").AddComponent<Animator>();
        launcher.restorePopUp = Child(canvas, "Restore").AddComponent<Animator>();
        launcher.newUserPopUp = Child(canvas, "NewUser").AddComponent<Animator>();
        launcher.gcm = root.AddComponent<GCMRegister>();

        var restoreForm = Child(launcher.restorePopUp.gameObject, "Form");
        restoreForm.SetActive(false);
        launcher.restoreProfil = restoreForm.AddComponent<RestoreProfil>();
        Fill(launcher.restoreProfil, restoreForm, launcher.Login);
        launcher.restoreProfil.email = Field(restoreForm, "Email", launcher.restoreProfil);

        var createForm = Child(launcher.newUserPopUp.gameObject, "Form");
        createForm.SetActive(false);
        launcher.createProfil = createForm.AddComponent<CreateProfil>();
        Fill(launcher.createProfil, createForm, fromUI => launcher.CreateAccount());
        launcher.createProfil.userName = Field(createForm, "UserName", launcher.createProfil);
        launcher.createProfil.rePassword = Field(createForm, "RePassword", launcher.createProfil);

        launcher.progressBar = ProgressBar(canvas);

        Button(launcher.newOrRestorePopUp.gameObject, "New", () => launcher.OpenNewUser("Show"));
        Button(launcher.newOrRestorePopUp.gameObject, "Restore", () => launcher.OpenRestoreUser("Show"));

        restoreForm.SetActive(true);
        createForm.SetActive(true);
        root.SetActive(true);
        return launcher;
    }

    public static ProgressBar ProgressBar(GameObject canvas)
    {
        var bar = Child(canvas, "ProgressBar");
        var progressBar = bar.AddComponent<ProgressBar>();
        progressBar.mainBar = Child(bar, "Main").AddComponent<Image>();
        progressBar.deltaBar = Child(bar, "Delta").AddComponent<Image>();
        progressBar.value = Child(bar, "Value").AddComponent<Text>();
        progressBar.time = 0.5f;
        return progressBar;
    }

    private static void Fill(RestoreProfil form, GameObject obj, Action<bool> ok)
    {
        obj.AddComponent<CanvasGroup>();
        form.password = Field(obj, "Password", form);
        form.errorMsg = Child(obj, "Error").AddComponent<Text>();
        form.okBtn = Button(obj, "OK", () => ok(true));
    }

    private static InputField Field(GameObject parent, string name, RestoreProfil form)
    {
        var field = Child(parent, name).AddComponent<InputField>();
        field.onValueChanged.AddListener(text => form.CheckInfo());
        return field;
    }

    public static Button Button(GameObject parent, string name, Action onClick)
    {
        var button = Child(parent, name).AddComponent<Button>();
        button.onClick.AddListener(() => onClick());
        return button;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
