/*
 * One forgeable stat row in the forge popup. Display shows the stat and the forge cost, and hides
 * the forge button once the stat sits at its maximum. Forge runs a chain of callbacks: it
 * refreshes the equipment list, then the player profile, then checks the forge scrap against the
 * cost. If there is enough, it commits the profile, and on success applies the forge to the slot
 * and redraws the row. Each failure or abort hides the forge animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StatSlotForge : StatSlot {

    private PopUpForge _parent;
    private StatModifierStruct _modifierStruct;

    public Button forgeBtn;
    public Image currency;
    public Text costValue;

    private int cost;
    public UserEquipment userEquipment;

    /// <summary>
    /// The cost is updated only when userEquipment is set. The maximum check reads the equipment
    /// held by PopUpForge.instance.
    /// </summary>
    public void Display(StatModifierStruct modifierStruct, PopUpForge parent)
    {
        _parent = parent;
        _modifierStruct = modifierStruct;
        stat.text = modifierStruct.statString;

        if (userEquipment != null)
        {
            cost = userEquipment.GetForgeCost();
            costValue.text = "" + cost;
            PopUpForge.instance.SetSellingPrice(cost);
        }

        // Only an exact match with maxRange counts as maxed. Maxed rows lose their button, cost
        // and currency icon.
        if (modifierStruct.statValue == PopUpForge.instance.equipmentItem.userEquipment.GetModifierRange(_modifierStruct.modifierType).maxRange)
        {
            max.enabled = true;
            forgeBtn.gameObject.SetActive(false);
            costValue.enabled = false;
            currency.enabled = false;
        }
        else
        {
            max.enabled = false;
            forgeBtn.gameObject.SetActive(true);
            forgeBtn.interactable = true;
        }
    }

    /// <summary>
    /// The button stays non-interactive during the chain. Display re-enables it after a successful
    /// forge, and the NeedRecycle popup re-enables it when closed.
    /// </summary>
    public void Forge()
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("StatSlotForge::OnConfirmClick : GameManager is null. Operation aborted.");
            return;
        }

        forgeBtn.interactable = false;
        _parent.DisplayForgeAnimation();

        // Any type other than Weapon refreshes the shield list.
        if (userEquipment.type == EquipmentType.Weapon)
        {
            GameManager.instance.userWeapons.UpdateSO(null, OnEquipmentUpdated, null, false);
        }
        else
        {
            GameManager.instance.userShields.UpdateSO(null, OnEquipmentUpdated, null, false);
        }
    }

    private void OnEquipmentUpdated(object equipment, Exception ex, object userState)
    {
        if (GameManager.instance == null)
        {
            _parent.HideForgeAnimation();
            Debug.LogError("StatSlotForge::OnEquipmentUpdated : GameManager is null. Operation aborted.");
            return;
        }

        if (ex == null)
        {
            GameManager.instance.playerProfil.UpdateSO(null, OnPlayerProfilUpdated, null, false);
        }
        else
        {
            _parent.HideForgeAnimation();
            Debug.Log("StatSlotForge::OnEquipmentUpdated : Failed to update player profil from data base. Reason = " + ex.Message + "Stack : \n" + ex.StackTrace + "\nTO DO : POP UP ERROR");
        }
    }

    private void OnPlayerProfilUpdated(object playerProfil, Exception ex, object userState)
    {
        if (GameManager.instance == null)
        {
            _parent.HideForgeAnimation();
            Debug.LogError("StatSlotForge::OnPlayerProfilUpdated : GameManager is null. Operation aborted.");
            return;
        }


        if (ex == null)
        {
            // The cost is recomputed from the freshly loaded data before it is compared with the
            // scrap.
            cost = userEquipment.GetForgeCost();

            costValue.text = "" + cost;
            PopUpForge.instance.SetSellingPrice(cost);

            int scrap = GameManager.instance.playerProfil.ForgeScrap;
            // For example, 120 scrap against a cost of 100 proceeds, while 80 scrap opens
            // NeedRecycle showing 20 missing.
            if (scrap >= cost)
            {
                // The exchange is applied before the commit. If the commit fails,
                // OnPlayerProfilSent calls it again with -cost.
                PopUpForge.instance.Exchange(true, cost, false);
                // Only the ForgeScrap field is tagged for this commit.
                GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.ForgeScrap }, true }, OnPlayerProfilSent);
            }            
            else
            {
                _parent.HideForgeAnimation();
                var popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.NeedRecycle,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty) as PopUpNeedRecycle;
                popUp.SetMissingRessources(cost - scrap, Currencies.Currency.ForgeScrap);
                popUp.SetCloseCallBack(() =>
                {
                  forgeBtn.interactable = true;
                });
            }
        }
        else
        {
            _parent.HideForgeAnimation();
            Debug.Log("StatSlotForge::OnPlayerProfilUpdated : Failed to update player profil from data base. Reason = " + ex.Message + "\nStack : \n" + ex.StackTrace + "\nTO DO : POP UP ERROR");
        }
    }

    private void OnPlayerProfilSent(object playerProfil, Exception ex, object userState)
    {
        // The animation is hidden first, so it ends on every path through this callback.
        _parent.HideForgeAnimation();

        if (GameManager.instance == null)
        {
            Debug.LogError("StatSlotForge::OnPlayerProfilSent : GameManager is null. Operation aborted.");
            return;
        }
        
        PopUpForge popUp = PopUpForge.instance;

        if (ex == null)
        {
            switch (popUp.equipmentItem.equipment.equipmentType)
            {
                case EquipmentType.Weapon:
                    GameManager.instance.userWeapons.ForgeEquipmentSlot(popUp.equipmentItem.userEquipment, _modifierStruct.modifierType, _modifierStruct);
                    break;
                case EquipmentType.Shield:
                    GameManager.instance.userShields.ForgeEquipmentSlot(popUp.equipmentItem.userEquipment, _modifierStruct.modifierType, _modifierStruct);
                    break;
            }

            // Re-reads the forged struct by modifier type so that Display shows the new value and
            // can switch the row to maxed.
            StatModifierStruct newModifierStruct = popUp.equipmentItem.userEquipment.statModifier.GetStatsStruct().Find(s => { return s.modifierType == _modifierStruct.modifierType; });

            Display(newModifierStruct, _parent);
            popUp.SetSellingPrice(cost);
            popUp.equipmentItem.RefreshItem(true);
        }
        else
        {
            popUp.Exchange(true, -cost, false);
            Debug.Log("StatSlotForge::OnPlayerProfilSent : Failed to sent player profil to data base. Reason = " + ex.Message + " TO DO : POP UP ERROR");
        }

        popUp = null;
    }
}
