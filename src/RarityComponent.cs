/*
 * Holds a value and a loot weight for each rarity, both set as serialized fields. GetValue reads
 * the value for a given rarity. GetRandomRarity draws a rarity with chances proportional to the
 * weights.
 */
using UnityEngine;

[System.Serializable]
public class RarityComponent : BaseC
{
    [SerializeField]
    int uselessValue;
    [SerializeField]
    int commonValue;
    [SerializeField]
    int rareValue;
    [SerializeField]
    int fantasticValue;
    [SerializeField]
    int legendaryValue;

    [SerializeField]
    float uselessPercentLoot = 0f;
    [SerializeField]
    float commonPercentLoot = 0f;    
    [SerializeField]
    float rarePercentLoot = 0f;
    [SerializeField]
    float fantasticPercentLoot = 0f;    
    [SerializeField]
    float legendaryPercentLoot = 0f;
    
    public int Useless { get { return uselessValue; } }
    public int Common { get { return commonValue; } }
    public int Rare { get { return rareValue; } }
    public int Fantastic { get { return fantasticValue; } }
    public int Legendary { get { return legendaryValue; } }

    public int GetValue( Rarity rarity )
    {
        // Returned for any Rarity value that no case below matches.
        var value = -1;
        switch (rarity)
        {
            case Rarity.Useless:
                value = uselessValue;
                break;
            case Rarity.Common:
                value = commonValue;
                break;
            case Rarity.Rare:
                value = rareValue;
                break;
            case Rarity.Fantastic:
                value = fantasticValue;
                break;
            case Rarity.Legendary:
                value = legendaryValue;
                break;
        }
        return value;
    }

    public Rarity GetRandomRarity()
    {
        Rarity rarity = Rarity.Useless;
        // The weights need not add up to 100, because the roll spans their total.
        var val = UnityEngine.Random.Range(0f, uselessPercentLoot + commonPercentLoot + rarePercentLoot + fantasticPercentLoot + legendaryPercentLoot);
        // Weights 10, 50, 25, 10, 5 make the cut-offs 10, 60, 85, 95: a roll of 55 gives Common,
        // and 95 or more gives Legendary.
        if ( val < uselessPercentLoot )
        {
            rarity = Rarity.Useless;
        }
        else if ( val < uselessPercentLoot + commonPercentLoot )
        {
            rarity = Rarity.Common;
        }
        else if ( val < uselessPercentLoot + commonPercentLoot + rarePercentLoot )
        {
            rarity = Rarity.Rare;
        }
        else if ( val < uselessPercentLoot + commonPercentLoot + rarePercentLoot + fantasticPercentLoot )
        {
            rarity = Rarity.Fantastic;
        }
        else
        {
            // Also reached when every weight is 0: Range(0, 0) returns 0, which is not below 0, so
            // Legendary comes out.
            rarity = Rarity.Legendary;
        }
        return rarity;
    }
}
