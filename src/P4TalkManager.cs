using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The after-fight talks: while active, the player's talk panel shows and the opponent's
/// sentences appear in opponentSentence.
/// </summary>
public class P4TalkManager : MonoBehaviour
{
    private static P4TalkManager _instance;

    public P4Talks talks;
    public GameObject talksPanel;
    public Text opponentSentence;

    private bool _active;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void ActiveTalks()
    {
        SetActive(true);
    }

    public static void DeactiveTalks()
    {
        SetActive(false);
    }

    private static void SetActive(bool active)
    {
        if (_instance != null)
        {
            _instance._active = active;
            _instance.talksPanel.SetActive(active);
        }
    }

    /// <summary>
    /// A line's button (on the talk panel, shown while the talks are on): sends the line to the
    /// opponent.
    /// </summary>
    public void SendTalk(int sentenceID)
    {
        PhotonGameNetwork.instance.SendP4Talks(sentenceID);
    }

    /// <summary>
    /// False while no talk manager exists yet (the caller retries later); a sentence received
    /// while the talks are off is dropped.
    /// </summary>
    public static bool OnReceiveSentenceRPC(int sentenceID)
    {
        if (_instance == null)
        {
            return false;
        }
        P4Talk talk = _instance.talks.GetFromID(sentenceID);
        if (_instance._active && talk != null)
        {
            _instance.opponentSentence.text = talk.sentence;
        }
        return true;
    }
}
