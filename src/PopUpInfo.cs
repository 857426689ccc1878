using UnityEngine.UI;

/// <summary>
/// A pop-up with a title above its message.
/// </summary>
public class PopUpInfo : PopUp
{
    public Text title;
}
