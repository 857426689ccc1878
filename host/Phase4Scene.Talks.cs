using UnityEngine;
using UnityEngine.UI;

public static partial class Phase4Scene
{
    /// <summary>
    /// The after-fight talks: the opponent's last line, and a panel (shown while the talks are on)
    /// with a button per line, named after it.
    /// </summary>
    private static void Talks(GameObject canvas)
    {
        var go = FirstScene.Child(canvas, "Talks");
        go.SetActive(false);
        var manager = go.AddComponent<P4TalkManager>();
        manager.talks = Resources.Load<P4Talks>("Data/P4Talks");
        manager.opponentSentence = FirstScene.Child(go, "OpponentSentence").AddComponent<Text>();
        manager.talksPanel = FirstScene.Child(go, "Lines");
        foreach (P4Talk talk in manager.talks.list)
        {
            int id = talk.id;
            FirstScene.Button(manager.talksPanel, talk.name, () => manager.SendTalk(id));
        }
        manager.talksPanel.SetActive(false);
        go.SetActive(true);
    }
}
