using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how much of a resource the player has. Spending (Use) and a refund or a gain (Provision)
/// change the player's count at once, before it is committed.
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
        Add(0);
    }

    private void Update()
    {
        // The energy also changes through EnergyMgr (a claimed gift, its recovery): drawn when it does.
        if (type == RessourceType.Energy && _value != GameManager.instance.playerProfil.user.energy)
        {
            Add(0);
        }
    }

    public void Provision(int amount)
    {
        Add(amount);
    }

    public void Use(int amount)
    {
        Add(-amount);
    }

    /// <summary>
    /// Changes the player's own count of the resource, and shows it.
    /// </summary>
    private void Add(int amount)
    {
        UserNetwork user = GameManager.instance.playerProfil.user;
        switch (type)
        {
            case RessourceType.BattlePoint: _value = user.battlePoint += amount; break;
            case RessourceType.Gems: _value = user.gems += amount; break;
            case RessourceType.Energy: _value = user.energy += amount; break;
            case RessourceType.SpiritRune: _value = user.spiritRune += amount; break;
            case RessourceType.JinraiParchment: _value = user.jinraiParchment += amount; break;
        }
        Refresh();
    }

    private void Refresh()
    {
        valueText.text = _value.ToSpaceString();
    }
}
