using UnityEngine;

/// <summary>
/// The resource counters at the top of the menus: which resource is shown, and the way to the
/// shop for more gems.
/// </summary>
public class RessourcesMgr : MonoBehaviour
{
    public static RessourcesMgr instance;

    public RessourcesDisplay.RessourceType selected;

    /// <summary>
    /// The header's gems and battle points (medals).
    /// </summary>
    public RessourcesDisplay gems;
    public RessourcesDisplay medals;

    void Awake()
    {
        instance = this;
    }

    public static void SelectResource(RessourcesDisplay.RessourceType type)
    {
        if (instance != null)
        {
            instance.selected = type;
        }
    }

    /// <summary>
    /// Opens the shop, where gems are bought.
    /// </summary>
    public static void StaticGetMoreGems()
    {
        MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Shop);
    }
}
