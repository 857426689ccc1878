using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A colour per rarity, in the order of Rarity.
/// </summary>
[Serializable]
public class EquipmentRarityColors : ScriptableObject
{
    public List<Color> list = new List<Color>();
}
