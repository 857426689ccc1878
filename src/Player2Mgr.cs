/*
 * Keeps the opponent's fighter data alive across scene loads and hands it to the lobby UI and then
 * the fight scene. Connector_OnJoined stores the incoming profile and queues RaiseJoined, and
 * Update starts queued handlers as coroutines. After a delay the handler fills the opponent's
 * panel and tells Phase0Manager that an opponent was found. LoadUserData runs while the fight
 * scene loads and resolves both fighters' skeletons, shields and hammers into FightSystem.
 * SetReady counts fighters that have finished loading against FighterManager's fighter count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player2Mgr : MonoBehaviour {

    public static Player2Mgr instance;

    public delegate IEnumerator JoinedHandler();

    /// <summary>
    /// Update starts at most one queued handler per frame as a coroutine.
    /// </summary>
    Queue<JoinedHandler> joinedQueue = new Queue<JoinedHandler>();

    public FighterInfo player2;

    public PlayerInfo playerInfo;

    public float timeToWait = 3;

    /// <summary>
    /// Written by Phase0Manager.StartSearchOpponent; a positive value makes a disconnect reopen the
    /// invitation room instead of matchmaking.
    /// </summary>
    public int hostID = -1;

    /// <summary>
    /// Set after the first profile that arrives without a spirit, so a second such profile leads to
    /// the error pop-up.
    /// </summary>
    private bool _spiritEmpty;

    private EmailsS.Attachment _specialReward;

    /// <summary>
    /// Incremented by SetReady and zeroed by Reset. With a fighter count of 2, the first call gives
    /// 1 and waits for the other player; the second gives 2 and launches the fight.
    /// </summary>
    private int _ready;

    public bool Ready
    {
        get
        {
            return _ready == FighterManager.instance.fighterCount;
        }
    }

    public EmailsS.Attachment SpecialReward
    {
        get
        {
            return _specialReward;
        }
    }

    // Use this for initialization
    void Awake ()
    {
        // If an instance already exists, a new copy in Phase0 takes over as the instance and
        // persists; in any other scene the copy destroys itself. Only the very first instance
        // resets _ready and hostID.
        if (instance != null)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Phase0")
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                tag = "Destroy-Zone";
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            tag = "Destroy-Zone";
            _ready = 0;
            hostID = -1;
        }

        _specialReward = null;
	}

    /// <summary>
    /// Returning to the main menu destroys this persistent object.
    /// </summary>
    void OnLevelWasLoaded(int id)
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu")
        {
            Destroy(gameObject);
        }
    }

    public void Connector_OnJoined(FighterInfo user)
    {
        player2 = user;

        // Once _spiritEmpty is set, a profile still carrying spirit ID 0 falls through to the
        // error pop-up.
        if (!_spiritEmpty || player2.userSpirit.spiritId != 0)
        {
            // A spirit id of 0 means the profile came in incomplete, so it is asked for once more;
            // a second incomplete one after that shows an error.
            if(player2.userSpirit.spiritId == 0)
            {
                _spiritEmpty = true;
                PhotonGameNetwork.instance.AskForSendProfil();
            }
            else
            {
                joinedQueue.Enqueue(RaiseJoined);
            }
        }
        else
        {
            PopUpInfo popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("SendProfilError", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors")) as PopUpInfo;
            
            popUp.SetCloseCallBack(OnClosedPopUpError);
        }
    }

    /// <summary>
    /// Closing the error pop-up returns the player to the main menu and reopens the arena.
    /// </summary>
    private void OnClosedPopUpError()
    {
        SmoothSceneLoader.SwitchToScene("Main Menu", (o) =>
        {
            MenusNavigator.ChangeStateForceSync(MenuHolder.Menus.Arena);
            PhasePre0Manager.OpenAsUsual();
        });
    }


    /// <summary>
    /// Waits timeToWait seconds before filling the panel. For AI fights OnOpponentFinded is not
    /// called, so the ready lock and back button are left as they are.
    /// </summary>
    public IEnumerator RaiseJoined()
    {
        yield return new WaitForSeconds(timeToWait);
        
        Phase0Manager.instance.HideLoading();
        playerInfo.FillInfo(player2);

        if(!Phase0Manager.instance.IsIA)
            Phase0Manager.instance.OnOpponentFinded();

        ShowAnimation();
    }

    public void ShowAnimation()
    {
        playerInfo.GetComponent<Animator>().SetTrigger("Show");
    }

    public void HideAnimation()
    {
        playerInfo.GetComponent<Animator>().SetTrigger("Hide");
    }

    public void SetReady()
    {
        _ready++;

        if (Ready)
        {
            FightSystemUI.instance.LaunchFight();
        }
        else
        {
            StartCoroutine(FightSystemUI.instance.WaitForPlayer());
        }
    }

    public  void SetSpecialReward(EmailsS.Attachment reward)
    {
        _specialReward = reward;
    }

    public void Connector_OnQuit()
    {
    }

    void Update()
    {
        if(joinedQueue.Count > 0)
            StartCoroutine(joinedQueue.Dequeue()());
    }

    /// <summary>
    /// Passed as the data action in Phase0Manager.SwitchToFight. It does nothing unless the network
    /// instance and both fighter infos exist. Player1's equipment is looked up from the local user
    /// lists by ID, while Player2's comes from the received profile.
    /// </summary>
    public static void LoadUserData()
    {
        if (PhotonGameNetwork.instance != null)
        {
            FighterInfo infoP1 = PhotonGameNetwork.instance.FighterInfo;
            FighterInfo infoP2 = instance.player2;

            if (infoP1 != null && infoP2 != null)
            {
                Spirit spiritP1 = GameManager.instance.spirits.GetFromId(infoP1.userSpirit.spiritId);
                Spirit spiritP2 = GameManager.instance.spirits.GetFromId(infoP2.userSpirit.spiritId);
                UnityEngine.Debug.Log("Spirit 1 ID : " + infoP1.userSpirit.spiritId + " = " + spiritP1);
                UnityEngine.Debug.Log("Spirit 2 ID : " + infoP2.userSpirit.spiritId + " = " + spiritP2);

                FightSystem.instance.skeletonP1 = spiritP1.GetSkeleton(infoP1.userSpirit.GetSelectedSkinName());
                FightSystem.instance.skeletonP1.GetSkeletonData(false);

                FightSystem.instance.skeletonP2 = spiritP2.GetSkeleton(infoP2.userSpirit.GetSelectedSkinName());
                FightSystem.instance.skeletonP2.GetSkeletonData(false);

                FightSystem.instance.shieldSpriteP1 = GetPlayerShield(Player.Player1, infoP1);
                FightSystem.instance.shieldSpriteP2 = GetPlayerShield(Player.Player2, null, infoP2);
                FightSystem.instance.hammerSpriteP1 = GetPlayerHammer(Player.Player1, infoP1);
                FightSystem.instance.hammerSpriteP2 = GetPlayerHammer(Player.Player2, null, infoP2);
            }
        }
    }

    /// <summary>
    /// Looks up the player's equipment entry, then maps its equipment ID to a catalogue sprite.
    /// With no entry it falls back to the catalogue default, and it returns null after logging when
    /// a lookup fails. For example, Player2 with no shield gets the default shield sprite.
    /// </summary>
    static UnityEngine.Sprite GetPlayerShield(Player playerID, FighterInfo infoP1 = null, FighterInfo infoP2 = null)
    {
        UserEquipment equipment = null;
        
        if (playerID == Player.Player1)
        {
            equipment = GameManager.instance.userShields.GetFromId(GameManager.instance.userShields.list, infoP1.userSpirit.ShieldId);
        }
        else if (playerID == Player.Player2)
        {
            equipment = Player2Mgr.instance.player2.shield;
        }
        
        if (equipment != null)
        {
            Equipment shield = GameManager.instance.shields.GetFromId(GameManager.instance.shields.list, equipment.equipmentId);
            if (shield != null)
            {
                return shield.Skin;
            }
            else
            {
                UnityEngine.Debug.LogError("ShieldPicker::Awake : User shield P1 skin not found.");
            }
        }
        else
        {
            Equipment defaultSkin = GameManager.instance.shields.GetDefault(GameManager.instance.shields.list);
            if (defaultSkin != null)
            {
                return defaultSkin.Skin;
            }
            else
            {
                UnityEngine.Debug.LogError("HammerPicker::Awake : Default shield P1 not found.");
            }
        }

        return null;
    }

    /// <summary>
    /// Resolves weapons the same way as GetPlayerShield does for shields, from the user weapon list
    /// and weapon catalogue.
    /// </summary>
    static UnityEngine.Sprite GetPlayerHammer(Player playerID, FighterInfo infoP1 = null, FighterInfo infoP2 = null)
    {
        UserEquipment equipment = null;
        
        if (playerID == Player.Player1)
        {
            equipment = GameManager.instance.userWeapons.GetFromId(GameManager.instance.userWeapons.list, infoP1.userSpirit.WeaponId);
        }
        else if (playerID == Player.Player2)
        {
            equipment = Player2Mgr.instance.player2.weapon;
        }
        
        if (equipment != null)
        {
            Equipment weapon = GameManager.instance.weapons.GetFromId(GameManager.instance.weapons.list, equipment.equipmentId);
            if (weapon != null)
            {
                return weapon.Skin;
            }
            else
            {
                UnityEngine.Debug.LogError("HammerPicker::SetHammerPlayer : User weapon skin not found.");
            }
        }
        else
        {
            Equipment defaultSkin = GameManager.instance.weapons.GetDefault(GameManager.instance.weapons.list);
            if (defaultSkin != null)
            {
                return defaultSkin.Skin;
            }
            else
            {
                UnityEngine.Debug.LogError("HammerPicker::SetHammerPlayer : Default weapon not found.");
            }
        }

        return null;
    }

    /// <summary>
    /// Zeroes the ready count, so Ready is false until SetReady has been called once per fighter
    /// again.
    /// </summary>
    public void Reset()
    {
        _ready = 0;
    }

    void OnDestroy()
    {
        // A copy that destroys itself in Awake leaves the live manager in place.
        if (instance == this)
            instance = null;
        player2 = null;
        playerInfo = null;
        joinedQueue.Clear();
    }
}
