using UnityEngine.UI;

/// <summary>
/// Account creation form: the restore form with a nickname and a password confirmation.
/// </summary>
public class CreateProfil : RestoreProfil
{
    public InputField userName;
    public InputField rePassword;

    public override void CheckInfo()
    {
        okBtn.interactable = userName.text != string.Empty && password.text.Length >= 4 && password.text == rePassword.text;

        if (password.text == string.Empty)
        {
            errorMsg.text = TranslationManager.GetTranslationStatic("EmptyPassword", "SplashScreen");
        }
        else
        {
            errorMsg.text = string.Empty;
        }
    }
}
