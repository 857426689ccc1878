/*
 * Spawns one of three pop-up prefabs and returns its PopUp component. Awake makes the latest
 * instance reachable through Instance. ShowPopUp fills the message, and the title for Information
 * pop-ups, parents the object and fires the Animator's Show trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpBox : MonoBehaviour
{
    public enum PopUpType { YesNo, Information, LoadBar }
    public static PopUpBox Instance;

    public GameObject popUpCofirm;
    public GameObject popUpLoadBar;
    public GameObject popUpInfo;

       // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    public PopUp ShowPopUp(PopUpType popType, string message = "", string title = "", string tag = "", Canvas canvas = null)
    {
        GameObject popObj = null;

        switch(popType)
        {
            case PopUpType.Information:
                popObj = Instantiate(popUpInfo);
                break;

            case PopUpType.LoadBar:
                popObj = Instantiate(popUpLoadBar);
                break;

            case PopUpType.YesNo:
                popObj = Instantiate(popUpCofirm);
                break;
        }

        PopUp popup = popObj.GetComponent<PopUp>();

        if (message != string.Empty)
        {
            popup.message.text = message;
        }

        // The cast needs the Information prefab's PopUp to be a PopUpInfo. Empty strings leave the
        // prefab's texts unchanged.
        if (popType == PopUpType.Information && title != string.Empty)
        {
            ((PopUpInfo)popup).title.text = title;
        }

        // set le parent
        if(canvas != null)
        {
            // The parent is the given canvas first, then the first object with the tag, then an
            // object named Canvas. Passing false keeps the prefab's local layout.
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

        popObj.GetComponent<Animator>().SetTrigger("Show");

        return popup;
    }


}
