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

    /// <summary>
    /// A text that may be a "##Table:Key##" token, translated.
    /// </summary>
    public static string Parse(string text)
    {
        return ParseToken(text);
    }

    /// <summary>
    /// With a default text for a missing key (when not empty), and arguments put in its {0}, {1}...
    /// </summary>
    public static string GetTranslationStatic(string key, string tableName, string defaultText, string[] args)
    {
        var text = GetTranslationStatic(key, tableName);
        text = text == key && defaultText != string.Empty ? defaultText : text;
        return args.Length > 0 ? string.Format(text, args) : text;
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
