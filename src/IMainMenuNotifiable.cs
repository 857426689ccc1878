/// <summary>
/// Something of the main menu (a badge) told by MainMenuNotificationManager that friends, mail or
/// the forge changed; userData is the mail for Mail, else null.
/// </summary>
public interface IMainMenuNotifiable
{
    void Notify(MainMenuNotificationManager.NotificationType type, object userData);
}
