/*
 * Creates pop-ups from Resources and tracks the most recent one. Show loads "Popup/" plus the enum
 * member's name, so each member needs a prefab of that name. It fills the optional fields, picks a
 * parent the same way PopUpBox does, and triggers Show unless display is false. currentPopUp holds
 * the last pop-up shown, and CloseCurrenPopUp calls its CanDestroy and clears it. Instance is set
 * in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System;

public class PopUpManager : MonoBehaviour
{
    public enum PopUpType
    {
        YesNo,
        Information,
        LoadBar,

        UseRessources,
        Sell,
        Forge,
        EquipSimple,
        EquipLinked,

        EquipmentManagement,
        SpiritPurchase,
        JinraiPurchase,

        InBoxOpenedMessage,

        ShopConfirmPurchase,
        EnergyEmpty,

        Chest,
        Gift,
        BonusPre0,

        Scrollable,

        SocialNetworks,
        Settings,
        MultipleSelector,
        GoToGambling,
        NeedRecycle,

        FriendLimit, 
        GamblingGems, 
        Languages,
        InventoryFull, 
        PlayerDisconnected, 
        Version,
        P4Talks,
        None,
        GameCenterContent,
        Continue,
        UseMultiRessources,

    }

    public static PopUpManager Instance;
    public PopUp currentPopUp = null;

    void Awake()
    {
        Instance = this;
    }

    public PopUp Show( PopUpType popType,
                       string message = "",
                       string title = "",
                       string tag = "",
                       Canvas canvas = null,
                       object userState = null,
                       bool display = true)
    {
        GameObject popObj = null;

        //POPUP
        popObj = Resources.Load<GameObject>("Popup/"+popType.ToString());
        // A missing prefab leaves popObj null, and Instantiate then throws.
        popObj = Instantiate(popObj);

        PopUp popup = popObj.GetComponent<PopUp>();

        // EnergyEmpty's PopUp must be a PopUpEnergy. Its Init gets 1, MaxEnergy and the result of
        // GetGems for MaxEnergy in the Energy currency.
        if (popType == PopUpType.EnergyEmpty)
        {
            ((PopUpEnergy)popup).Init(1,EnergyMgr.instance.MaxEnergy, GameManager.instance.currencies.GetGems(EnergyMgr.instance.MaxEnergy,Currencies.Currency.Energy));
        }

        if (message != string.Empty)
        {
            popup.message.text = message;
        }

        // Any non-empty title needs the pop-up's PopUp to be a PopUpInfo, or the cast throws.
        if (title != string.Empty)
        {
            ((PopUpInfo)popup).title.text = title;
        }
            
        if(userState != null)
        {
            popup.userState = userState;
        }

        // set le parent
        if(canvas != null)
        {
            popObj.transform.SetParent(canvas.transform, false);
        }
        else if (tag != string.Empty)
        {
            popObj.transform.SetParent(GameObject.FindWithTag(tag).transform, false);
        }
        else
        {
            popObj.transform.SetParent(GameObject.Find("Canvas").transform, false);
        }

        // The Animator is optional here; without one, or with display false, no Show trigger
        // fires.
        if (popObj.GetComponent<Animator>() != null && display)
        {
            popObj.GetComponent<Animator>().SetTrigger("Show");
        }

        currentPopUp = popup;

        return popup;
    }

    public void CloseCurrenPopUp()
    {
        if (currentPopUp != null)
        {
           currentPopUp.CanDestroy();
            currentPopUp = null;
        }
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
