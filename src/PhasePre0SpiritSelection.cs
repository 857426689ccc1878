using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arena screen's spirit: a tile per spirit the player owns, the player's current spirit, its
/// affinity and the icons of its three jinrais.
/// </summary>
public class PhasePre0SpiritSelection : MonoBehaviour
{
    public UserNetwork user;
    public Image spiritImage;
    public Image[] jinraiIcons = new Image[3];

    public PhasePre0Manager manager;
    /// <summary>
    /// Copied once per owned spirit under tilesParent.
    /// </summary>
    public PhasePre0SpiritLiteInfo tileTemplate;
    public Transform tilesParent;
    public Image affinityIcon;
    public Text affinityName;

    /// <summary>
    /// Makes the tiles, then picks the profile's spirit as the current one.
    /// </summary>
    public void CreateArenaScreen()
    {
        UserSpirit userSpirit = GameManager.instance.userSpirits.GetFromId(user.spiritId);
        Spirit spirit = GameManager.instance.spirits.GetFromId(userSpirit.spiritId);
        spiritImage.sprite = spirit.GetSkin(userSpirit.GetSelectedSkinName());

        foreach (PhasePre0SpiritLiteInfo old in tilesParent.GetComponentsInChildren<PhasePre0SpiritLiteInfo>(true))
        {
            if (old != tileTemplate)
            {
                Destroy(old.gameObject);
            }
        }
        PhasePre0SpiritLiteInfo current = null;
        foreach (UserSpirit owned in GameManager.instance.userSpirits.list)
        {
            PhasePre0SpiritLiteInfo tile = Instantiate(tileTemplate, tilesParent);
            tile.gameObject.SetActive(true);
            tile.manager = manager;
            tile.spiritSelector = this;
            tile.Setup(owned);
            tile.GetComponent<Button>().onClick.AddListener(tile.ChangeCurrentSpirit);
            if (owned == userSpirit)
            {
                current = tile;
            }
        }
        current.ChangeCurrentSpirit();
    }

    /// <summary>
    /// Shows the affinity (its jinrai type) of the manager's current spirit.
    /// </summary>
    public void UpdateSpiritAffinity()
    {
        Spirit spirit = GameManager.instance.spirits.GetFromId(manager.currentSpiritId);
        JinRaiType type = GameManager.instance.JinraiTypes.GetFromId(spirit.jinraiAffinity);
        affinityIcon.sprite = type != null ? type.AffinityIcon : null;
        affinityName.text = type != null ? type.Name : string.Empty;
    }

    /// <summary>
    /// An empty slot hides its icon.
    /// </summary>
    public void UpdateJinraisButton(PhasePre0JinraisSelection selection)
    {
        for (int i = 0; i < jinraiIcons.Length; i++)
        {
            UserJinRai userJinrai = selection.jinRaiChosen[i].infos;
            jinraiIcons[i].gameObject.SetActive(userJinrai != null);
            if (userJinrai != null)
            {
                jinraiIcons[i].sprite = GameManager.instance.JinraisItems.GetFromId(userJinrai.jinRaiId).icon;
            }
        }
    }

    public void Deinit()
    {
        user = null;
    }
}
