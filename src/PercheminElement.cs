/*
 * Serializable data for one PercheminSkin part: its rarity, level, icon sprite and skin id.
 */
using UnityEngine;

[System.Serializable]
public class PercheminElement : BaseC
{
    public PercheminSkin.Part part;
    public Rarity rarity;
    public int level;
    public Sprite icon = null;
    StatModifier statistics = null;
    public int skinId;
}
