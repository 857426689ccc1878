using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from Resources/Translations/&lt;language&gt;.xml: one node per
/// table, holding Text nodes with a key attribute. A missing key gives the key back.
/// </summary>
public static class TranslationManager
{
    private const string NotFound = "InnerText not found";
    private static XmlParsor _parsor;
    private static SystemLanguage _parsorLanguage;

    /// <summary>
    /// The language the player picked (int preference "Language"), English until then.
    /// </summary>
    public static SystemLanguage GetLanguage()
    {
        return (SystemLanguage)PlayerPrefs.GetInt("Language", (int)SystemLanguage.English);
    }

    /// <summary>
    /// The texts come from that language's table from now on.
    /// </summary>
    public static void SetLanguage(SystemLanguage language)
    {
        PlayerPrefs.SetInt("Language", (int)language);
        _parsor = null;
    }

    /// <summary>
    /// A "##Table:Key##" token gives its translation; any other text is given back.
    /// </summary>
    public static string ParseToken(string token)
    {
        var match = Regex.Match(token, "^##(\\w+):(\\w+)##$");
        return match.Success ? GetTranslationStatic(match.Groups[2].Value, match.Groups[1].Value) : token;
    }

    public static string GetTranslationStatic(this string key, string tableName)
    {
        if (_parsor == null || _parsorLanguage != GetLanguage())
        {
            _parsorLanguage = GetLanguage();
            _parsor = new XmlParsor();
            if (!_parsor.LoadFile("Translations/" + GetLanguage()))
            {
                _parsor = null;
                return key;
            }
        }
        var text = _parsor.GetInnerTextWithAttributeValue(tableName, "Text", "key", key);
        return text == NotFound ? key : text;
    }
}
