/*
 * Holds the PVE player's and monsters' fighter profiles across scene loads and turns them into the
 * Spine skeletons and equipment sprites the fight uses. Bots append monster profiles to monsters
 * and PhotonGameNetwork stores playerInfo. LoadMonstersData then resolves each profile's spirit
 * skin, shield and weapon into arrays indexed like monsters, and hands the player and monster 0 to
 * FightSystem. The object outlives scene changes until the main menu loads.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine.SceneManagement;

public class MonstersManager : MonoBehaviour {
    public static MonstersManager instance;

    public List<FighterInfo> monsters;

    public FighterInfo playerInfo;

    public SkeletonDataAsset playerSkeleton;
    public SkeletonDataAsset[] monstersSkeleton;

    public Sprite playerShieldSprite;
    public Sprite playerHammerSprite;

    public Sprite[] monstersShieldSprite;
    public Sprite[] monstersWeaponSprite;

    /// <summary>
    /// A second manager loaded in the PveMap scene takes over the static instance, and one loaded
    /// elsewhere destroys itself. Either way, this object's monsters list starts empty after Awake.
    /// </summary>
    void Awake() {
        if (instance != null) {
            if (SceneManager.GetActiveScene().name == "PveMap") {
                instance = this;
                DontDestroyOnLoad(gameObject);
                tag = "Destroy-Zone";
            }
            else {
                Destroy(gameObject);
            }
        }
        else {
            instance = this;
            DontDestroyOnLoad(gameObject);
            tag = "Destroy-Zone";
        }

        monsters = new List<FighterInfo>();
    }

    private int _curMonsterIndex;

    public FighterInfo GetCurrentMonsterInfo() {
        return monsters[_curMonsterIndex];
    }

    public FighterInfo GetMonsterInfo(int fighterIndex) {
        return monsters[fighterIndex];
    }

    /// <summary>
    /// Unity calls this after each scene load. Returning to the main menu destroys the manager, and
    /// OnDestroy then clears the static instance.
    /// </summary>
    void OnLevelWasLoaded(int id) {
        if(SceneManager.GetActiveScene().name == "Main Menu") {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Resolves assets only when a PhotonGameNetwork exists and both profiles are set; otherwise
    /// the arrays already stored here are passed on as they are. fighterCount is the player plus
    /// every monster, e.g. three monster profiles give 4.
    /// </summary>
    public static void LoadMonstersData() {
        if (PhotonGameNetwork.instance != null) {
            FighterInfo playerInfo = instance.playerInfo;
            List<FighterInfo> monstersInfo = instance.monsters;
            if (playerInfo != null && monstersInfo != null) {

                Spirit spirit = GameManager.instance.spirits.GetFromId(playerInfo.userSpirit.spiritId);
                Debug.Log("Spirit 1 ID : " + playerInfo.userSpirit.spiritId + " = " + spirit);
                // GetSkeletonData(false) loads the skeleton data now, without logging, instead of
                // on first use in the fight.
                instance.playerSkeleton = spirit.GetSkeleton(playerInfo.userSpirit.GetSelectedSkinName());
                instance.playerSkeleton.GetSkeletonData(false);
                instance.playerShieldSprite = GetPlayerShield(playerInfo);
                instance.playerHammerSprite = GetPlayerHammer(playerInfo);
                spirit = null;
                Spirit opponentSpirit = null;

                // One slot per profile, so slot i holds the skeleton and sprites of monsters[i],
                // the profile of the bot whose index is i.
                instance.monstersSkeleton = new SkeletonDataAsset[monstersInfo.Count];
                instance.monstersShieldSprite = new Sprite[monstersInfo.Count];
                instance.monstersWeaponSprite = new Sprite[monstersInfo.Count];

                for (int i = 0; i < monstersInfo.Count; i++) {
                    opponentSpirit = GameManager.instance.spirits.GetFromId(monstersInfo[i].userSpirit.spiritId);
                    Debug.Log("Spirit 2 ID : " + monstersInfo[i].userSpirit.spiritId + " = " + opponentSpirit);
                    instance.monstersSkeleton[i] = opponentSpirit.GetSkeleton(monstersInfo[i].userSpirit.GetSelectedSkinName());
                    instance.monstersSkeleton[i].GetSkeletonData(false);
                    instance.monstersShieldSprite[i] = GetPlayerShield(monstersInfo[i]);
                    instance.monstersWeaponSprite[i] = GetPlayerHammer(monstersInfo[i]);
                }
                opponentSpirit = null;
            }
            FighterManager.instance.fighterCount = monstersInfo.Count + 1;
            playerInfo = null;
            monstersInfo = null;
        }

        // The player always takes side P1 and the first monster side P2.
        FightSystem.instance.skeletonP1 = instance.playerSkeleton;
        FightSystem.instance.skeletonP2 = instance.monstersSkeleton[0];
        FightSystem.instance.shieldSpriteP1 = instance.playerShieldSprite;
        FightSystem.instance.hammerSpriteP1 = instance.playerHammerSprite;
        FightSystem.instance.shieldSpriteP2 = instance.monstersShieldSprite[0];
        FightSystem.instance.hammerSpriteP2 = instance.monstersWeaponSprite[0];
    }

    /// <summary>
    /// Returns the skin of the equipped shield, or of the shields list's default when none is
    /// equipped. A failed lookup logs an error and returns null.
    /// </summary>
    private static Sprite GetPlayerShield(FighterInfo info) {
        if (info.shield != null) {
            Equipment playerShield = GameManager.instance.shields.GetFromId<Equipment>(GameManager.instance.shields.list, info.shield.equipmentId);
            if (playerShield != null) {
                return playerShield.Skin;
            }
            else {
                Debug.LogError("ShieldPicker::Awake : User shield P1 skin not found.");
            }
        }
        else {
            Equipment defaultShield = GameManager.instance.shields.GetDefault<Equipment>(GameManager.instance.shields.list);
            if (defaultShield != null) {
                return defaultShield.Skin;
            }
            else {
                Debug.LogError("HammerPicker::Awake : Default shield P1 not found.");
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same lookup as GetPlayerShield, on the weapons list, but a null info also falls
    /// back to the default weapon.
    /// </summary>
    private static Sprite GetPlayerHammer(FighterInfo info) {
        if(info != null && info.weapon != null) {
            Equipment playerHammer = GameManager.instance.weapons.GetFromId<Equipment>(GameManager.instance.weapons.list, info.weapon.equipmentId);
            if (playerHammer != null) {
                return playerHammer.Skin;
            }
            else {
                Debug.LogError("HammerPicker::SetHammerPlayer : User weapon skin not found.");
            }
        }
        else {
            Equipment defaultHammer = GameManager.instance.weapons.GetDefault<Equipment>(GameManager.instance.weapons.list);
            if (defaultHammer != null) {
                return defaultHammer.Skin;
            }
            else {
                Debug.LogError("HammerPicker::SetHammerPlayer : Default weapon not found.");
            }
        }
        return null;
    }

    /// <summary>
    /// Only the object holding the static instance clears it, so a destroyed duplicate does not
    /// unset the live manager.
    /// </summary>
    void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
        monsters = null;
    }
}
