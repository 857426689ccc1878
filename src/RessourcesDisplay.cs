using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how much of a resource the player has. Spending shows at once (Use) and a refund or a
/// gain is added back (Provision), before the profile itself changes.
/// </summary>
public class RessourcesDisplay : MonoBehaviour
{
    public enum RessourceType
    {
        BattlePoint,
        Gems,
        Energy,
        SpiritRune,
        JinraiParchment
    }

    public RessourceType type;
    public Text valueText;

    private int _value;

    private void OnEnable()
    {
        UserNetwork user = GameManager.instance.playerProfil.user;
        switch (type)
        {
            case RessourceType.BattlePoint: _value = user.battlePoint; break;
            case RessourceType.Gems: _value = user.gems; break;
            case RessourceType.Energy: _value = user.energy; break;
            case RessourceType.SpiritRune: _value = user.spiritRune; break;
            case RessourceType.JinraiParchment: _value = user.jinraiParchment; break;
        }
        Refresh();
    }

    public void Provision(int amount)
    {
        _value += amount;
        Refresh();
    }

    public void Use(int amount)
    {
        _value -= amount;
        Refresh();
    }

    private void Refresh()
    {
        valueText.text = _value.ToSpaceString();
    }
}
