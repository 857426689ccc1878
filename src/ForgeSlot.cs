/*
 * Tracks one forge slot's lock state and the equipment it is forging until a due date. Forge moves
 * an Available slot to Busy. Once the date has passed, Retrieve finds the item in the player's
 * weapon or shield collection through GameManager.instance, frees the slot, and hands the item's
 * matching stat modifier to that collection's ForgeEquipmentSlot.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ForgeSlot : BaseC {

    // Public attributes
    public enum State { Available, Busy, Locked }

    [Header("SETUP")]
    public State slotState = State.Locked;
    /// <summary>
    /// -1 marks a slot with no equipment in it.
    /// </summary>
    public int forgingEquipmentId = -1;
    public int slotNumber;
    public EquipmentType equipmentType;
    public DateTime endForging;

    public void Forge(UserEquipment userEquipment, DateTime endDate)
    {
        // A slot that is Busy or Locked only logs a warning, and the equipment is left untouched.
        if (slotState != State.Available)
        {
            Debug.LogWarning("Slot is not available.");
        }
        else
        {
            userEquipment.forging = true;
            forgingEquipmentId = userEquipment.id;
            this.equipmentType = userEquipment.type;
            endForging = endDate;
            slotState = State.Busy;
        }
    }

    public bool RetrieveSooner(DateTime currentDate)
    {
        endForging = currentDate;
        return Retrieve(currentDate);
    }

    public bool Retrieve(DateTime currentDate)
    {
        bool done = false;
        // Needs endForging to be strictly earlier than currentDate; an equal date counts as not
        // finished.
        if (endForging.CompareTo(currentDate) < 0)
        {
            UserEquipment userEquipment;
            StatModifier.ModifierType type;

            // Any type other than Weapon goes to the shield collection with the Defense modifier.
            if (equipmentType == EquipmentType.Weapon)
            {
                userEquipment = GameManager.instance.userWeapons.GetFromId(forgingEquipmentId);
                type = StatModifier.ModifierType.Attack;
            }
            else
            {
                userEquipment = GameManager.instance.userShields.GetFromId(forgingEquipmentId);
                type = StatModifier.ModifierType.Defense;
            }

            if (userEquipment != null)
            {
                forgingEquipmentId = -1;
                userEquipment.forging = false;
                slotState = State.Available;

                var forgeStatStruct = userEquipment.statModifier.GetStatsStruct();
                StatModifierStruct statModifier;
                if (equipmentType == EquipmentType.Weapon)
                {
                    statModifier = forgeStatStruct.Find(sms => sms.modifierType == StatModifier.ModifierType.Attack);
                    GameManager.instance.userWeapons.ForgeEquipmentSlot(userEquipment, type, statModifier);
                }
                else
                {
                    statModifier = forgeStatStruct.Find(sms => sms.modifierType == StatModifier.ModifierType.Defense);
                    GameManager.instance.userShields.ForgeEquipmentSlot(userEquipment, type, statModifier);
                }
                done = true;
            }
            else
            {
                // The slot stays Busy with its id kept, and false is returned.
                Debug.LogError("Equipment not found.");
            }
        }
        else
        {
            Debug.LogWarning("Smith has not finished to forge equipment.");
        }
        return done;
    }

    /// <summary>
    /// Sets Available from any state, including Busy, without clearing the forging id or the date.
    /// </summary>
    public void UnlockSlot()
    {
        slotState = State.Available;
    }

    internal void Reset(int nbSlot)
    {
        name = "SlotNB" + nbSlot;
        slotNumber = nbSlot;
        // Only slot 1 starts Available: Reset(1) gives the name SlotNB1 and Available, while
        // Reset(2) gives SlotNB2 and Locked.
        slotState = (nbSlot == 1) ? State.Available : State.Locked;
        forgingEquipmentId = -1;
        endForging = new DateTime();
        equipmentType = EquipmentType.Weapon;
    }
}
