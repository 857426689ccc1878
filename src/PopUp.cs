using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the pop-ups that PopUpManager shows: a message, a user state handed back to the
/// handlers, and a close callback run when the pop-up goes away.
/// </summary>
public class PopUp : MonoBehaviour
{
    public Text message;
    public object userState;

    private Action _closeCallback;

    /// <summary>
    /// Replaces the callback run once when the pop-up closes.
    /// </summary>
    public void SetCloseCallBack(Action callback)
    {
        _closeCallback = callback;
    }

    /// <summary>
    /// Plays the "Hide" animation, whose last frame calls CanDestroy. Without an Animator the
    /// pop-up closes at once.
    /// </summary>
    public virtual void Hide()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Hide");
        }
        else
        {
            CanDestroy();
        }
    }

    /// <summary>
    /// End of the hide animation: runs the close callback and destroys the pop-up.
    /// </summary>
    public virtual void CanDestroy()
    {
        OnClosed();
        Destroy(gameObject);
    }

    protected void OnClosed()
    {
        Action callback = _closeCallback;
        _closeCallback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
