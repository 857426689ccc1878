using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arena screen's spirit: the player's current spirit and the icons of its three jinrais.
/// </summary>
public class PhasePre0SpiritSelection : MonoBehaviour
{
    public UserNetwork user;
    public Image spiritImage;
    public Image[] jinraiIcons = new Image[3];

    public void CreateArenaScreen()
    {
        UserSpirit userSpirit = GameManager.instance.userSpirits.GetFromId(user.spiritId);
        Spirit spirit = GameManager.instance.spirits.GetFromId(userSpirit.spiritId);
        spiritImage.sprite = spirit.GetSkin(userSpirit.GetSelectedSkinName());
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
