/*
 * Button handlers that each load one scene through SceneLoader by name; the strings must match the
 * scene names, including the space in "Main Menu".
 */
using UnityEngine;
using UnityEngine.UI;

public class PortalBarManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }

    public void PortalToFightSystem()
    {
        SceneLoader.LoadSceneStatic("Phase0");
    }

    public void PortalToEquipment()
    {
        SceneLoader.LoadSceneStatic("EquipmentSelector");
    }

    public void PortalToSpirit()
    {
        SceneLoader.LoadSceneStatic("SpiritSelector");
    }

    public void PortalToMainMenu()
    {
        SceneLoader.LoadSceneStatic("Main Menu");
    }

    public void PortalToShop()
    {
        SceneLoader.LoadSceneStatic("Shop");
    }

    public void PortalToFriends()
    {
        SceneLoader.LoadSceneStatic("Friends");
    }
}
