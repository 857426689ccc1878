/*
 * Runs the menu state machine: one MenuHolder at a time is current, and its hooks are called on
 * entry, on every frame and on exit, with each switch showing its holder object and choosing
 * cameras. Public changes go through a coroutine that shows a loader, waits for the end of the
 * frame and then switches, while the Sync and ForceSync paths switch at once. Menus that are left
 * are pushed onto a ten-entry history for back navigation. A static instance set in Start lets
 * other UI code query or change the state.
 */
using System;
using System.Collections;

using Tools;
using UnityEngine;

public class MenusNavigator : MonoBehaviour
{
    public enum Step
    {
        OnEnter,
        OnUpdate,
        OnExit,
        None,
    };

    [Serializable]
    public struct CameraInfo
    {
        public bool isMain;
        public Camera camera;
    }

    public delegate void OnStateChanged(object userData);

    //Quick fix to make the state available in all sub parts of the ui.
    private static MenusNavigator _instance = null;

    public Canvas ressources;
    /// <summary>
    /// Sized to the number of real menus; FindMenu searches by menuName, so slot order does not
    /// matter and empty slots are skipped.
    /// </summary>
    public MenuHolder[] menus = new MenuHolder[(int)MenuHolder.Menus.None];
    /// <summary>
    /// ChangeState reads entries 0 and 1 directly for the resources canvas; camera switching uses
    /// cameraID or the isMain flags.
    /// </summary>
    public CameraInfo[] cameras = new CameraInfo[2];
    public GameObject menuLoader;

    private FixedSizeStack<MenuHolder.Menus> stateHistory = new FixedSizeStack<MenuHolder.Menus>(10);

    /// <summary>
    /// The state left by the latest switch, recorded whether or not it went into the history.
    /// </summary>
    private MenuHolder.Menus _PreviousStateHistoryIgnored = MenuHolder.Menus.None;

    private MenuHolder.Menus _currentState = MenuHolder.Menus.None;
    /// <summary>
    /// One pending callback and its data, called once after the next coroutine switch and then
    /// cleared.
    /// </summary>
    private OnStateChanged onStateChangedImpl;
    private object onStateChangedData;

    // Use this for initialization
    void Start()
    {
        // Set in Start, so until this runs the static methods report no navigator and return false
        // or None.
        _instance = this;

        //Init for each state
        for (int i = 0; i < menus.Length; ++i)
        {
            if (menus[i] == null)
            {
                continue;
            }

            menus[i].InitHolder(this);

            // Holders start hidden; only the entered menu's object is shown later, by
            // UpdateStateMachine.
            if (menus[i].holderObject != null)
            {
                if (menus[i].holderObject.activeInHierarchy)
                {
                    menus[i].holderObject.SetActive(false);
                }
            }
        }

	    // The first switch is asynchronous too, so the main menu is entered at the end of the
	    // frame, not within Start.
	    ChangeState(MenuHolder.Menus.MainMenu, true);
    }

    // Update is called once per frame
    void Update()
    {
        if (_currentState != MenuHolder.Menus.None)
        {
            UpdateStateMachine(Step.OnUpdate, _currentState);
        }
    }

    void OnDestroy()
    {
        _instance = null;

        for (int i = 0; i < menus.Length; ++i)
        {
            menus[i] = null;
        }
        menus = null;

        cameras = null;

        stateHistory = null;

        menuLoader = null;

        onStateChangedImpl = null;
        onStateChangedData = null;

    }

    /// <summary>
    /// The main menu uses the second camera for the resources canvas and every other menu uses the
    /// first; the actual switch is deferred to LoadingAnimation.
    /// </summary>
    public void ChangeState(MenuHolder.Menus state, bool addToHistory = true)
    {
        if (state == MenuHolder.Menus.MainMenu)
        {
            ressources.worldCamera = cameras[1].camera;
        }
        else
        {
            ressources.worldCamera = cameras[0].camera;
        }
        
        ChangeStateAsync(state, addToHistory);
    }

    /// <summary>
    /// Switches at once, with no loader, no canvas camera change and no callback.
    /// </summary>
    public void ChangeStateSync(MenuHolder.Menus state, bool addToHistory = true)
    {
        InternalChangeState(state, addToHistory);
    }

    private void InternalChangeState(MenuHolder.Menus state, bool addToHistory)
    {
        // Order matters: the old menu exits and goes onto the history before the new one is
        // entered; when starting from None, nothing exits or is recorded.
        if (_currentState != MenuHolder.Menus.None)
        {
            UpdateStateMachine(Step.OnExit, _currentState);

            if (addToHistory)
            {
                stateHistory.Push(_currentState);
            }
        }

        _PreviousStateHistoryIgnored = _currentState;

        _currentState = state;

        // Sound and tutorial hooks run after every entry into a real menu.
        if(_currentState != MenuHolder.Menus.None)
        {
            UpdateStateMachine(Step.OnEnter, _currentState);
            SoundManager.OnLevelLoaded();
            TutorialAsker.LaunchTutorial();
        }
    }

    private void ChangeStateAsync(MenuHolder.Menus state, bool addToHistory)
    {
        StartCoroutine(LoadingAnimation(state, addToHistory));
    }

    private IEnumerator LoadingAnimation(MenuHolder.Menus state, bool addToHistory)
    {
        // The Room menu switches without the loader overlay.
        if (state != MenuHolder.Menus.Room)
        {
            menuLoader.SetActive(true);
        }

        // Lets the frame with the loader shown finish rendering before the switch runs.
        yield return new WaitForEndOfFrame();

        InternalChangeState(state, addToHistory);

        //Notify the caller that the state has benn changed.
        if(onStateChangedImpl != null)
        {
            onStateChangedImpl(onStateChangedData);
            onStateChangedImpl = null;
            onStateChangedData = null;
        }

        if(state != MenuHolder.Menus.Room)
        {
            menuLoader.SetActive(false);
        }        
    }

    /// <summary>
    /// Change the current state. By default, the previous state are add to the history.
    /// </summary>
    /// <param name="state">State we want to change.</param>
    public void ChangeState(String state)
    {
        //Quicky hack for the moment.
        object enumValue;
        // Matching ignores case, so "mainmenu" selects MainMenu; an unknown name makes Enum.Parse
        // throw, which is caught, logged and ignored.
        try
        {
            enumValue = Enum.Parse(typeof(MenuHolder.Menus), state, true);
        }
        catch (ArgumentException)
        {
            enumValue = null;
        }

        if (enumValue == null)
        {
            Debug.LogError("MenusNavigator::ChangeState : Invalid state = " + state +
                           '\n' + Environment.StackTrace);
            return;
        }

        ChangeState((MenuHolder.Menus)enumValue, true);
    }

    /// <summary>
    /// Switch back to the last menu open.
    /// </summary>
    public void ChangeToPreviousState()
    {
        // Switches with addToHistory false, so the menu being left is not pushed and repeated back
        // calls walk further down the history.
        var state = stateHistory.Pop();
        ChangeState(state, false);
    }

    /// <summary>
    /// Get the name of the last state on the history.
    /// </summary>
    /// <returns>The name of the last menu open.</returns>
    public MenuHolder.Menus GetPreviousState()
    {
        return stateHistory.Peek();
    }

    /// <summary>
    /// Get the current state name.
    /// </summary>
    /// <returns>The current state name.</returns>
    public MenuHolder.Menus GetCurrentState()
    {
        return _currentState;
    }

    public MenuHolder.Menus GetPreviousStateHistoryIgnored()
    {
        return _PreviousStateHistoryIgnored;
    }

    /// <summary>
    /// Checks the state and step ranges and that a holder exists, shows it and picks cameras on
    /// entry or hides it on exit, then calls the hook at index step; for example, Step.OnExit is 2
    /// and selects OnExit.
    /// </summary>
    private void UpdateStateMachine(Step step, MenuHolder.Menus state)
    {
        int currentStateInt = (int)state;
        int currentStepInt = (int)step;

        if (currentStateInt < 0 || currentStateInt >= (int)MenuHolder.Menus.None)
        {
            Debug.LogError("MenusNavigator::UpdateStateMachine : Invalid state = " +
                           state + '\n' + Environment.StackTrace);
            return;
        }

        if (currentStepInt < 0 || currentStepInt >= (int)Step.None)
        {
            Debug.LogError("MenusNavigator::UpdateStateMachine : Invalid Step = " +
                            step + '\n' + Environment.StackTrace);
            return;
        }

        MenuHolder menu = FindMenu(state);

        if(menu == null)
        {
            Debug.LogError("MenusNavigator::UpdateStateMachine : Menu not found in array = " +
                            state + '\n' + Environment.StackTrace);
            return;
        }

        if(step == Step.OnEnter)
        {
            if(menu.holderObject != null)
            {
                menu.holderObject.SetActive(true);
            }

            ChangeCamera(menu.cameraID);
        }
        else if (step == Step.OnExit)
        {
            if(menu.holderObject != null)
            {
                menu.holderObject.SetActive(false);
            }
        }

        menu.StateFunctionImpl[currentStepInt]();
    }

    /// <summary>
    /// A negative ID, such as the default -1, enables every camera flagged isMain; otherwise only
    /// the camera at that index is enabled, so ID 1 enables cameras[1] and disables cameras[0].
    /// Null entries are left alone.
    /// </summary>
    private void ChangeCamera(int cameraID)
    {
        if(cameraID < 0)
        {
            ActiveMainCamera();
        }
        else
        {
            ActiveCamera(cameraID);
        }
    }

    private void ActiveMainCamera()
    {
        for (int i = 0; i < cameras.Length; ++i)
        {
            if (cameras[i].camera == null) continue;

            if(cameras[i].isMain)
            {
                cameras[i].camera.enabled = true;
            }
            else
            {
                cameras[i].camera.enabled = false;
            }
        }
    }

    private void ActiveCamera(int ID)
    {
        for (int i = 0; i < cameras.Length; ++i)
        {
            if (cameras[i].camera == null) continue;

            if (i == ID)
            {
                cameras[i].camera.enabled = true;
            }
            else
            {
                cameras[i].camera.enabled = false;
            }
        }
    }

    private MenuHolder FindMenu(MenuHolder.Menus name)
    {
        for (int i = 0; i < menus.Length; ++i)
        {
            if (menus[i] == null) continue;

            if (menus[i].menuName == name)
            {
                return menus[i];
            }
        }
        return null;
    }


    public static bool IsPresent()
    {
        return _instance != null;
    }

    /// <summary>
    /// None is refused because it would enter no menu; true only means the switch was started,
    /// since it completes in a coroutine.
    /// </summary>
    public static bool ChangeStateStatic(MenuHolder.Menus state)
    {
        if (_instance == null)
        {
            return false;
        }

        if (state == MenuHolder.Menus.None)
        {
            return false;
        }

        _instance.ChangeState(state);

        return true;
    }

    /// <summary>
    /// The callback is stored in a single slot, so a later call made before the switch finishes
    /// replaces it.
    /// </summary>
    public static bool ChangeStateAsyncStatic(MenuHolder.Menus state, OnStateChanged callback, object userData)
    {
        if (_instance == null)
        {
            return false;
        }

        if (state == MenuHolder.Menus.None)
        {
            return false;
        }

        _instance.onStateChangedImpl = callback;
        _instance.onStateChangedData = userData;
        _instance.ChangeState(state);
        return true;
    }

    /// <summary>
    /// Bypasses ChangeState: it switches immediately and records history, leaving the canvas camera
    /// and the loader untouched.
    /// </summary>
    public static bool ChangeStateForceSync(MenuHolder.Menus state)
    {
        if (_instance == null)
        {
            return false;
        }

        if (state == MenuHolder.Menus.None)
        {
            return false;
        }

        _instance.InternalChangeState(state, true);

        return true;
    }

    public static bool ChangeToPreviousStateStatic()
    {
        if (_instance == null)
        {
            return false;
        }

        _instance.ChangeToPreviousState();

        return true;
    }

    public static MenuHolder.Menus GetCurrentStateStatic()
    {
        if (_instance == null)
        {
            return MenuHolder.Menus.None;
        }

        return _instance.GetCurrentState();
    }

    public static MenuHolder.Menus GetPreviousStateStatic()
    {
        if (_instance == null)
        {
            return MenuHolder.Menus.None;
        }

        return _instance.GetPreviousState();
    }

    public static MenuHolder.Menus GetPreviousStateHistoryIgnoredStatic()
    {
        if (_instance == null)
        {
            return MenuHolder.Menus.None;
        }

        return _instance.GetPreviousStateHistoryIgnored();
    }
}
