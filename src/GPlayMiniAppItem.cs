/*
 * Fills one profile row with the name, the ID and the state text coloured by state. The avatar is
 * built as a sprite from the profile's texture, or tinted half-transparent black when the profile
 * has no image.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GPlayMiniAppItem : MonoBehaviour
{
    public Text profilName;

    public Text ID;

    public Image profilPicture;

    public Text state;

    public void Refresh(IUserProfile profil)
    {
        if (profil.image != null)
        {
            Rect rect = new Rect();
            // The sprite covers the whole texture with its pivot at the centre. For example, a
            // 96x96 image gives the rect (0, 0, 96, 96).
            rect.Set(0, 0, profil.image.width, profil.image.height);
            this.profilPicture.sprite = Sprite.Create(profil.image, rect, new Vector2(0.5f, 0.5f));
        }
        else
        {
            this.profilPicture.color = new Color(0, 0, 0, 0.5f);
        }
        this.profilName.text = profil.userName;
        this.ID.text = profil.id;
        this.state.text = profil.state.ToString();
        // Offline and any state not listed keep white text. Each online state gets its own fixed
        // colour.
        switch (profil.state)
        {
            case UserState.Offline:
                this.state.color = Color.white;
                break;
            case UserState.Online:
                this.state.color = new Color32(0, 178, 0, 255);
                break;
            case UserState.OnlineAndAway:
                this.state.color = new Color32(253, 229, 0, 255);
                break;
            case UserState.OnlineAndBusy:
                this.state.color = new Color32(255, 57, 57, 255);
                break;
            case UserState.Playing:
                this.state.color = new Color32(57, 140, 255, 255);
                break;
            default:
                this.state.color = Color.white;
                break;
        }
    }
}
