/*
 * Fills the popup's title and message with translated text from the PopUpVersion table. On
 * confirm, it opens the app store page.
 */
using UnityEngine;

public class PopUpVersion : PopUpInfo
{
    public void Setup()
    {
        title.text = TranslationManager.GetTranslationStatic("PopUpVersionTitle","PopUpVersion");
        message.text = TranslationManager.GetTranslationStatic("PopUpVersionMessage","PopUpVersion");
    }

    public void OnConfirmClick()
    {
        Extension.OpenAppStorePage(null);
    }
}
