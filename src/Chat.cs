/*
 * Runs one draggable chat window with a single friend. Send echoes the local player's line into
 * the panel and forwards it through HubClient as CHAT|userId|text, while Receive appends the
 * friend's lines or a leave notice; ChatManager calls Receive. Both paths add the new Text to
 * textList, resize the grid and start FocusText, which sizes the newest entry. Close raises
 * OnClose before the window unregisters from ChatManager and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Chat : MonoBehaviour, IDragHandler
{

    public InputField inputText;
    public RectTransform chatPanel;
    public GameObject chatMessage;
    public Color[] colorText;
	public Text friendName;
	public FriendsS friend;
	public Button closeBtn;
	public GridSizeAdaptor resizer;
	public Scrollbar scroll;
    public event EventHandler OnClose;

    private ChatManager _manager;
	/// <summary>
	/// Every message Text added by Send or Receive; FocusText reads only the last entry.
	/// </summary>
	private List<Text> textList = new List<Text>();

	public void Init(FriendsS friend, ChatManager manager)
	{
		_manager = manager;
		friendName.text = friend.name;
		this.friend = friend;
	}

    public void Send()
    {
        // Empty input is ignored, so no blank line is shown or sent.
        if (inputText.text != string.Empty)
        {
            var chatText = Instantiate(chatMessage).GetComponent<Text>();
            chatText.transform.SetParent(chatPanel);
            chatText.transform.localScale = Vector3.one;
            chatText.text = GameManager.instance.playerProfil.user.userName + " : " + inputText.text;
            chatText.color = colorText[0];
			HubClient.instance.SendToClient(friend.signalId, "CHAT|" + GameManager.instance.playerProfil.user.userId + "|" + inputText.text);
			inputText.text = string.Empty;
			textList.Add(chatText);
			resizer.Resize();
			StartCoroutine(FocusText());
        }
    }

    public void Receive(string message, bool quit = false)
    {
        var chatText = Instantiate(chatMessage).GetComponent<Text>();
        chatText.transform.SetParent(chatPanel);
        chatText.transform.localScale = Vector3.one;
        // A quit notice is joined with a space instead of " : ", giving the friend's name followed
        // by the translated leave text.
        if(!quit)
            chatText.text = friend.name + " : " + message;
        else
            chatText.text = friend.name + " " + message;

        chatText.color = colorText[1];
		textList.Add(chatText);
		resizer.Resize();
		StartCoroutine(FocusText());
    }

	/// <summary>
	/// Waits for four frame ends so the newest Text has been laid out before its preferred height
	/// is copied into its LayoutElement.
	/// </summary>
	private IEnumerator FocusText()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        textList[textList.Count - 1].GetComponent<LayoutElement>().preferredHeight = LayoutUtility.GetPreferredHeight(textList[textList.Count - 1].GetComponent<RectTransform>());
        scroll.value = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.SetAsLastSibling();
		transform.position = eventData.position;
    }

    public void Close()
    {
		// Disabled first so the button cannot fire again before Destroy takes effect at the end of
		// the frame; OnClose handlers still see a live window.
		closeBtn.interactable = false;
        if (OnClose != null)
            OnClose(this, new EventArgs());

        _manager.Close(this);
        Destroy(gameObject);
    }
}
