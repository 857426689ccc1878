/*
 * Builds the designer tool scene. It makes a canvas and an inactive root carrying DesignerTool,
 * then wires the tool to loaded prefabs, two holders and a Save button. Next it fills the tool's
 * family list with data assets from Resources and only then activates the root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Designer": the data designer's tool scene. A canvas with the tree's holder ("Navigation"),
/// the field editors' holder ("Fields") and a "Save" button; the tool lists the game's data
/// assets by family, as the scene's inspector lists them.
/// </summary>
public static class DesignerScene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        var root = new GameObject("DesignerTool");
        // Kept inactive while wiring, so DesignerTool's Unity callbacks wait until every field and
        // the list are set.
        root.SetActive(false);
        var tool = root.AddComponent<DesignerTool>();
        tool.holderCanvas = canvas.AddComponent<Canvas>();
        tool.expandableButtonPrefab = Resources.Load<GameObject>("Designer/ExpandableButton");
        tool.designButtonPrefab = Resources.Load<GameObject>("Designer/DesignerButton");
        tool.holderNavigation = FirstScene.Child(canvas, "Navigation").AddComponent<RectTransform>();
        tool.holderDesigner = FirstScene.Child(canvas, "Fields").AddComponent<RectTransform>();
        tool.holderDesigner.gameObject.AddComponent<VerticalLayoutGroup>();
        tool.adaptorDesigner = tool.holderDesigner.gameObject.AddComponent<GridSizeAdaptor>();
        tool.adaptorDesigner.vGroup = true;
        FirstScene.Button(canvas, "Save", tool.SaveObjects);

        // In Settings, currencies goes through Family's params as a base asset, beside the one
        // multi-item asset.
        tool.list = new List<FamilyElements>
        {
            Family("Spirits", new MultiItemSO[] { Data<Spirits>("spirits"), Data<SpiritSkins>("spiritSkins") }),
            Family("Equipment", new MultiItemSO[] { Data<Equipments>("weapons"), Data<Equipments>("shields"), Data<EquipmentStats>("equipmentStats") }),
            Family("Settings", new MultiItemSO[] { Data<GameSettings>("gameSettings") }, Data<Currencies>("currencies")),
        };
        root.SetActive(true);
    }

    private static FamilyElements Family(string name, MultiItemSO[] multis, params BaseSO[] bases)
    {
        // With no extra assets, params gives an empty array, so Bases is an empty list rather than
        // null.
        return new FamilyElements { familyName = name, Multis = new List<MultiItemSO>(multis), Bases = new List<BaseSO>(bases) };
    }

    private static T Data<T>(string name) where T : BaseSO
    {
        // For example, Data<Spirits>("spirits") loads the asset at Data/spirits.
        return Resources.Load<T>("Data/" + name);
    }
}
