/// <summary>
/// An opened mail: its text as its row shows it.
/// </summary>
public class PopUpInBoxOpened : PopUpInfo
{
    public void Display(InBoxMessage inBoxMessage)
    {
        title.text = TranslationManager.GetTranslationStatic("Mail", "Inbox");
        message.text = inBoxMessage.title.text;
    }
}
