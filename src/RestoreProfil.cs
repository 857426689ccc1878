/*
 * Keeps the OK button of an email and password form disabled until the email is filled and the
 * password has at least 4 characters.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestoreProfil : MonoBehaviour 
{	
	//***************************************************
	// GESTION DES AFFICHAGES
	//***************************************************
	public InputField email;
	public InputField password;

	public Text errorMsg;
	public Button okBtn;

	protected virtual void Awake()
	{
		okBtn.interactable = false;
	}

	public virtual void CheckInfo()
	{
		okBtn.interactable = email.text != string.Empty && password.text != string.Empty && password.text.Length >= 4;

		// Only an empty password shows the error; 1 to 3 characters clear it while the button
		// stays disabled.
		if (password.text == string.Empty)
		{
			errorMsg.text = TranslationManager.GetTranslationStatic("EmptyPassword", "SplashScreen");
		}
		else{
			errorMsg.text = string.Empty;
		}
	}
}
