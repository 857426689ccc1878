/*
 * Abstract base for one menu screen run by MenusNavigator: subclasses supply enter, update and
 * exit hooks, and the navigator uses menuName, holderObject and cameraID.
 */
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class MenuHolder : MonoBehaviour
{
    private MenusNavigator navigator;
    public GameObject holderObject;

    public enum Menus
    {
        MainMenu,
        Armory,
        Tower,
        Shop,
        Room,
        Arena,
        UserProfile,
        GamblingMachine,
        PVE,
        None,
    };

    public delegate void StateFunction();
    public StateFunction[] StateFunctionImpl;

    protected abstract void OnEnter();
    protected abstract void OnUpdate();
    protected abstract void OnExit();

    [Header("Navigator Infos")]
    public Menus menuName = Menus.None;
    public int cameraID = -1;

    public MenusNavigator Navigator
    {
        get { return navigator; }
    }

    /// <summary>
    /// The hook array order must stay Enter, Update, Exit, because the navigator indexes it with
    /// the Step value.
    /// </summary>
    public virtual void InitHolder(MenusNavigator navigator)
    {
        //Init the statemachine.
        StateFunctionImpl = new StateFunction[] { OnEnter, OnUpdate, OnExit };
        this.navigator = navigator;
    }
}
