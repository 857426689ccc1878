/*
 * Fills one fighter's panel from a FighterInfo: name, spirit image, rank, rank-tier icon, level
 * and avatar. In the lobby the Player1 panel fills itself in Start from the local network profile;
 * Player2Mgr.RaiseJoined fills the opponent's panel. In the Phase4 scene the spirit image shows
 * the ending pose for a win or a loss, except in boss events, where the plain skin is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{

    #region Public attributes

    /// <summary>
    /// <para>The player name</para>
    /// </summary>
    public Text playerName;

    /// <summary>
    /// <para>The spirit skin</para>
    /// </summary>
    public Image spirit;

    /// <summary>
    /// <para>The spirit name</para>
    /// </summary>
    public Text spiritName;

    /// <summary>
    /// <para>The spirit rank</para>
    /// </summary>
    public Text rank;

    #endregion

    // Use this for initialization
    void Start()
    {
        // Without a network instance the panel stays unfilled.
        if (PhotonGameNetwork.instance == null)
        {
            return;
        }

        // Only the lobby's Player1 panel fills itself, after SetProfil is called on the connection
        // manager.
        if (isP0 && player == Player.Player1)
        {
            PhotonConnectionManager.instance.SetProfil();
            FillInfo(PhotonGameNetwork.instance.FighterInfo);
        }
    }

    public void FillInfo(FighterInfo fighter)
    {
        // A spirit ID of 0 is treated as no profile and only logged, leaving the panel as it was.
        if (fighter.userSpirit.spiritId != 0)
        {
            Spirit userSpirit = GameManager.instance.spirits.GetFromId(fighter.userSpirit.spiritId);

            spiritName.text = userSpirit.Name;

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Phase4")
            {
                if (GameMode.FightMode == GameMode.Mode.BossEvent)
                {
                    spirit.sprite = userSpirit.GetSkin(fighter.userSpirit.GetSelectedSkinName());
                }
                else
                {
                    // The winner flag is the one matching the player this panel shows.
                    spirit.sprite = userSpirit.GetEndingPosition(fighter.userSpirit.GetSelectedSkinName(), player == Player.Player1 ? FighterManager.instance.IsP1Winner : FighterManager.instance.IsP2Winner);
                }
            }
            else
            {
                spirit.sprite = userSpirit.GetSkin(fighter.userSpirit.GetSelectedSkinName());
                
            }


            playerName.text = fighter.user.userName;
            rank.text = fighter.user.stats.Rank.ToString();

            // Creators get the special creator rank icon, but the tier icon below still comes from
            // their real rank.
            if (fighter.user.creator)
            {
                rankIcon.sprite = GameManager.instance.rankSkins.GetRankSkin("CREATOR").icon;
            }
            else
            {
                rankIcon.sprite = GameManager.instance.rankSkins.GetRankSkin(fighter.user.stats.Rank).icon;
            }

            RankSkin skin = GameManager.instance.rankSkins.GetRankSkin(fighter.user.stats.Rank);
            // The tier is read from the ending of the rank skin's name, checking the longest
            // ending first, since a name ending in III also ends in II and I. A name ending in II
            // fails the III test and gets level2.
            if (skin.name.Substring(skin.name.Length - 3, 3) == "III")
            {
                levelIcon.sprite = level3;
            }
            else if (skin.name.Substring(skin.name.Length - 2, 2) == "II")
            {
                levelIcon.sprite = level2;
            }
            else if (skin.name.Substring(skin.name.Length - 1, 1) == "I")
            {
                levelIcon.sprite = level1;
            }
            else
            {
                levelIcon.enabled = false;
            }

            // The level text is written only on lobby panels.
            if (isP0)
            {
                playerLevel.text = fighter.user.level.Level.ToString();
            }

            // If no avatar is found for the ID, the previous avatar sprite stays.
            Sprite avatar = GameManager.instance.avatars.GetFromId(fighter.user.avatarId);
            if (avatar != null)
            {
                playerAvatar.sprite = avatar;
            }
        }
        else
        {
            Debug.Log("PlayerInfo id spirit = 0");
        }
    }


    #region Personnal attributes

    /// <summary>
    /// <para>The concerned player, Player1 or not Player1</para>
    /// </summary>
    public Player player;

    /// <summary>
    /// <para>The player level</para>
    /// </summary>
    public Text playerLevel;

    /// <summary>
    /// <para>The player rank icon</para>
    /// </summary>
    public Image rankIcon;

    /// <summary>
    /// <para>The player level icon</para>
    /// </summary>
    public Image levelIcon;

    /// <summary>
    /// <para>The level1 sprite for the level icon</para>
    /// </summary>
    public Sprite level1;

    /// <summary>
    /// <para>The level2 sprite for the level icon</para>
    /// </summary>
    public Sprite level2;

    /// <summary>
    /// <para>The level3 sprite for the level icon</para>
    /// </summary>
    public Sprite level3;

    /// <summary>
    /// <para>The avatar sprite</para>
    /// </summary>
    public Image playerAvatar;

    /// <summary>
    /// True for lobby panels; it gates both Start's self-fill and the level text.
    /// </summary>
    public bool isP0 = true;

    #endregion

    /// <summary>
    /// Clears the images' sprites before dropping the references to them.
    /// </summary>
    void OnDestroy()
    {
        playerName = null;
        spiritName = null;
        rank = null;
        playerLevel = null;
        spirit.sprite = null;
        spirit = null;
        rankIcon.sprite = null;
        rankIcon = null;
        levelIcon.sprite = null;
        levelIcon = null;
        playerAvatar.sprite = null;
        playerAvatar = null;
        level1 = null;
        level2 = null;
        level3 = null;
    }
}
