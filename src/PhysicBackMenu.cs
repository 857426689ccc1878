/*
 * Back key trigger that, while an active popup is shown, acts only when isPopup is set.
 */
using UnityEngine;

public class PhysicBackMenu : ButtonKeyTrigger
{
    public bool isPopup = false;

    override protected bool AdditionalCheckMethod()
    {
        return PopUpManager.Instance.currentPopUp == null || (!(PopUpManager.Instance.currentPopUp.gameObject.activeInHierarchy)) || (
                (PopUpManager.Instance.currentPopUp.gameObject.activeInHierarchy) && isPopup);
    }
}
