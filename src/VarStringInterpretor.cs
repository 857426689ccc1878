using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// Fills a text's variables: "%name%" takes the value of the field or property of that name of
/// the given object (its element at index when index is 0 or more), or of the player when no
/// object is given. A variable with no such member stays as written.
/// </summary>
public static class VarStringInterpretor
{
    public static string Convert(string text, object source, int index)
    {
        if (source == null && GameManager.instance != null)
        {
            source = GameManager.instance.playerProfil.user;
        }
        if (index >= 0 && source is IList)
        {
            source = ((IList)source)[index];
        }
        if (source == null)
        {
            return text;
        }
        return Regex.Replace(text, "%(\\w+)%", match =>
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            FieldInfo field = source.GetType().GetField(match.Groups[1].Value, flags);
            PropertyInfo property = field == null ? source.GetType().GetProperty(match.Groups[1].Value, flags) : null;
            object value = field != null ? field.GetValue(source) : property != null ? property.GetValue(source, null) : null;
            return value != null ? value.ToString() : match.Value;
        });
    }
}
