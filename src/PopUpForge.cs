/*
 * Forge popup for one piece of equipment. It shows its name, main stat, icon and border colour,
 * the avatar of the spirit equipping it if any, and one StatSlotForge per secondary modifier. The
 * SpiritEquipmentItem overload copies that item's data into an EquipmentSelectorEquipmentItem
 * component on this object and then uses the main overload. Awake publishes the popup through a
 * static field, and two methods toggle the forge animation object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpForge : PopUpSell
{

    public GameObject forgeAnimGO;
    public Text equipmentName;
    public Text mainStat;
    public Text mainstatValue;
    public Image equipmentImg;
    public Image equipmentBorders;

    /// <summary>
    /// Overwritten by each popup that wakes, so it points to the latest one.
    /// </summary>
    public static PopUpForge instance;

    public GameObject statSlotForgePref;
    public EquipmentSelectorEquipmentItem equipmentItem;
    public SpiritEquipmentItem spiritEquipmentItem;
    public RectTransform statSlotZone;

    public Image spiritAvatar;
    public GameObject spiritAvatarObject;
    private void Awake()
    {
        instance = this;
    }

    public void Display(SpiritEquipmentItem equipmentItem, StatModifierStruct[] modifiers)
    {
        this.spiritEquipmentItem = equipmentItem;

        // The wrapper component is added to this popup's own GameObject, a new one on each call.
        this.equipmentItem = gameObject.AddComponent<EquipmentSelectorEquipmentItem>();
        this.equipmentItem.userEquipment = spiritEquipmentItem.userEquipment;
        this.equipmentItem.equipment = spiritEquipmentItem.equipment;

        Display(this.equipmentItem, modifiers);
        transform.SetAsFirstSibling();
    }

    public void Display(EquipmentSelectorEquipmentItem equipmentItem, StatModifierStruct[] modifiers)
    {
        this.equipmentItem = equipmentItem;
        // Looks up the spirit equipping this item by equipment type and user equipment id; null
        // means none does.
        UserSpirit userSpirit = GameManager.instance.userSpirits.GetFromEquipmentId(equipmentItem.equipmentType, equipmentItem.userEquipment.id);
        if(userSpirit != null)
        {
            Spirit spirit = GameManager.instance.spirits.GetFromId(userSpirit.spiritId);
            spiritAvatar.sprite = spirit.GetAvatar(userSpirit.GetSelectedSkinName());
            spiritAvatarObject.SetActive(true);
        } else
        {
            spiritAvatarObject.SetActive(false);
        }
        equipmentBorders.color = equipmentItem.equipmentBorder.color;

        equipmentName.text = equipmentItem.equipment.name;

        // Weapons show attack as the main stat and get slots for every non-attack modifier;
        // shields do the same with defence. Any other type leaves the main stat text, the icon and
        // the slots unchanged.
        switch (equipmentItem.equipment.equipmentType)
        {
            case EquipmentType.Weapon:
                mainStat.text = "Atk. Power";
                mainstatValue.text = equipmentItem.userEquipment.statModifier.atkModifier.ToString();
                equipmentImg.sprite = GameManager.instance.weapons.GetFromId<Equipment>(GameManager.instance.weapons.list, equipmentItem.equipment.id).Icon;

                for (int i = 0; i < modifiers.Length; i++)
                {
                    if (modifiers[i].modifierType != StatModifier.ModifierType.Attack)
                    {
                        StatSlotForge statSlot = Instantiate<GameObject>(statSlotForgePref).GetComponent<StatSlotForge>();
                        statSlot.transform.SetParent(statSlotZone);
                        // SetParent keeps the world transform by default, so the local scale is
                        // reset to 1 after reparenting.
                        statSlot.transform.localScale = Vector3.one;
                        statSlot.userEquipment = equipmentItem.userEquipment;
                        statSlot.Display(modifiers[i], this); // Atk's stats (non-main)
                    }
                }
                break;
            case EquipmentType.Shield:
                mainStat.text = "Def. Power";
                mainstatValue.text = equipmentItem.userEquipment.statModifier.defModifier.ToString();
                equipmentImg.sprite = GameManager.instance.shields.GetFromId<Equipment>(GameManager.instance.shields.list, equipmentItem.equipment.id).Icon;

                for (int i = 0; i < modifiers.Length; i++)
                {
                    if (modifiers[i].modifierType != StatModifier.ModifierType.Defense)
                    {
                        StatSlotForge statSlot = Instantiate<GameObject>(statSlotForgePref).GetComponent<StatSlotForge>();
                        statSlot.transform.SetParent(statSlotZone);
                        statSlot.transform.localScale = Vector3.one;
                        statSlot.userEquipment = equipmentItem.userEquipment;
                        statSlot.Display(modifiers[i], this);
                    }
                }
                break;
        }

        // As first sibling the popup comes first in its parent's order, which in Unity UI means it
        // draws behind its siblings.
        transform.SetAsFirstSibling();
    }

    public void DisplayForgeAnimation()
    {
        forgeAnimGO.SetActive(true);
    }

    public void HideForgeAnimation()
    {
        forgeAnimGO.SetActive(false);
    }
}
