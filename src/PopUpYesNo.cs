/*
 * Yes/no popup that raises OnClickedHandler with the choice and the popup's userState, then hides;
 * SwitchButtons can place the yes button on either side.
 */
using UnityEngine;

public class PopUpYesNo : PopUpInfo
{
    public Transform yesButton;
    public Transform noButton;

    private Vector3 leftPosition, rightPosition;

    #region Events
    public delegate void ClickedHandler(bool isYes, object userState = null);
    public event ClickedHandler OnClickedHandler;
    #endregion Events

    /// <summary>
    /// Records the starting positions: the no button's as left, the yes button's as right.
    /// </summary>
    private void Awake()
    {
        leftPosition = noButton.localPosition;
        rightPosition = yesButton.localPosition;
    }

    public void OnClicked(bool isYes)
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.Play(SoundManager.UISounds.Click, SoundManager.AudioGroup.UI);
        }

        // The event fires before Hide, and only when it has subscribers.
        if(OnClickedHandler != null) OnClickedHandler(isYes, userState);
        Hide();
    }

    public void SwitchButtons(bool yesRight)
    {
        if(yesRight)
        {
            yesButton.localPosition = rightPosition;
            noButton.localPosition = leftPosition;
        }
        else
        {
            yesButton.localPosition = leftPosition;
            noButton.localPosition = rightPosition;
        }
    }
}
