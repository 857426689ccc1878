using UnityEngine;

/// <summary>
/// The jinrai panel of the spirit selector, opened on a spirit's slot for a symbol.
/// </summary>
public class JinraiSelectorManager : MonoBehaviour
{
    public bool hideOnAwake = true;

    public UserSpirit userSpirit;
    public Symbol.SymbolType symbol;

    public void Init()
    {
        userSpirit = null;
        symbol = Symbol.SymbolType.None;
    }

    public void Deinit()
    {
        userSpirit = null;
    }

    /// <summary>
    /// False when there is no slot to open (no symbol).
    /// </summary>
    public bool OpenAtSpirit(UserSpirit spirit, Symbol.SymbolType symbolType)
    {
        if (symbolType == Symbol.SymbolType.None)
        {
            return false;
        }
        userSpirit = spirit;
        symbol = symbolType;
        gameObject.SetActive(true);
        return true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
