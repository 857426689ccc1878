using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The languages pop-up: one button per language of the game; validating hands the picked one to
/// OnValidImpl.
/// </summary>
public class PopUpLanguage : PopUp
{
    public delegate void OnValid(SystemLanguage language);

    public OnValid OnValidImpl;
    public SystemLanguage[] languages = new SystemLanguage[0];
    public Text selectedText;

    private SystemLanguage _selected;

    /// <summary>
    /// Opens on the language in use.
    /// </summary>
    public void Show(SystemLanguage current)
    {
        Select(current);
    }

    public void OnLanguageClick(int index)
    {
        Select(languages[index]);
    }

    public void OnValidClick()
    {
        if (OnValidImpl != null)
        {
            OnValidImpl(_selected);
        }
        Hide();
    }

    private void Select(SystemLanguage language)
    {
        _selected = language;
        selectedText.text = language.ToString();
    }
}
