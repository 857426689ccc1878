/*
 * Drives the button that takes the player from the prize machine to where a revealed item lives.
 * One Setup overload stores a scene name and the other stores a main-menu state. If a menu state
 * is stored, OnClick switches it in place when already on the main menu, or loads the main menu
 * first and then switches. Otherwise it loads the named scene. Optional callbacks run before
 * leaving and once the destination is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class GiftMachineDescription : MonoBehaviour
{
    private Action<object> OnLevelLoadedImpl;
    private Action<object> OnLevelLoadingImpl;
    private string _sceneName = string.Empty;
    private MenuHolder.Menus _menuState = MenuHolder.Menus.None;
    /// <summary>
    /// Set true only by the menu-state overload; it picks between the two navigation modes in
    /// OnClick.
    /// </summary>
    private bool _isOnMainMenu = false;

    public CanvasGroup canvasGroup;

    public bool isInteractable = false;
    
    public void Setup(string sceneName,System.Action<object> onLevelLoaded = null, System.Action<object> onLevelLoading =null)
    {
        this._sceneName = sceneName;
        this._isOnMainMenu = false;
        this.OnLevelLoadedImpl = onLevelLoaded;
        this.OnLevelLoadingImpl = onLevelLoading;
    }

    public void Setup(MenuHolder.Menus menuState,System.Action<object> onLevelLoaded = null, System.Action<object> onLevelLoading =null)
    {
        this._menuState = menuState;
        this._isOnMainMenu = true;
        this.OnLevelLoadedImpl = onLevelLoaded;
        this.OnLevelLoadingImpl = onLevelLoading;
    }

    public void OnClick()
    {
        // Ignores clicks until the button is enabled, and also while the canvas group is fully
        // transparent.
        if (!this.isInteractable || this.canvasGroup.alpha <= 0)
        {
            return;
        }
        string currentSceneName = SceneManager.GetActiveScene().name;
        if (currentSceneName == "Main Menu" &&  this._isOnMainMenu) // in mainmenu, switch menutype
        {
            if (this.OnLevelLoadingImpl != null)
            {
                this.OnLevelLoadingImpl(null);
            }
            CleanP4(currentSceneName);
            MenusNavigator.ChangeStateForceSync(this._menuState);

            if (this.OnLevelLoadedImpl != null)
            {
                this.OnLevelLoadedImpl(null);
            }
        }
        else if (currentSceneName != "Main Menu" && this._isOnMainMenu)
        {
            if (this.OnLevelLoadingImpl != null)
            {
                this.OnLevelLoadingImpl(null);
            }
            CleanP4(currentSceneName);
            // The menu state is applied in the load callback, once the main menu scene is active.
            SmoothSceneLoader.SwitchToScene("Main Menu", (userData) =>
            {
                MenusNavigator.ChangeStateForceSync(this._menuState);

                if (this.OnLevelLoadedImpl != null)
                {
                    this.OnLevelLoadedImpl(null);
                }
            }, 0.1f);
        }
        else // not on Main menu
        {
            if (this.OnLevelLoadingImpl != null)
            {
                this.OnLevelLoadingImpl(null);
            }
            CleanP4(currentSceneName);
            SmoothSceneLoader.SwitchToScene(this._sceneName, this.OnLevelLoadedImpl, 0f);
        }
        // Each successful click disables the button until isInteractable is set again.
        isInteractable = false;
    }
    
    /// <summary>
    /// Leaving the Phase4 scene first destroys everything FightOptions holds.
    /// </summary>
    private void CleanP4(string currentScene)
    {
        if(currentScene == "Phase4")
        {
            FightOptions.instance.DestroyAll();
        }
    }
}
