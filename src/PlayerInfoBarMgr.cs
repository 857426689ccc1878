/*
 * Fills the player bar with level, name, XP progress and avatar at Start, and runs the avatar
 * picker. A scrollable popup previews each chosen avatar, validating saves its id to the profile,
 * and closing without validating restores the previous sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerInfoBarMgr : MonoBehaviour
{
    public PlayerProfil playerProfil;
    public UserSpirits userSpirits;
    public Avatars avatars;

    public Text playerLevelTxt;
    public Text playerName;
    public Image playerAvatar;
    public Image fillXpBar;
    public Text percentFillingXpBar;

    private int _lastAvatarId;
    private Sprite _oldAvatar;
    private bool _validate;

    void Awake()
    {

    }

    void Start()
    {
        FillInfo();
    }

    private void FillInfo()
    {
        playerLevelTxt.text = playerProfil.user.level.Level.ToString();
        playerName.text = playerProfil.user.userName;
        fillXpBar.fillAmount = playerProfil.user.level.GetPercentLvlProgress();
        // fillAmount is a 0 to 1 fraction; 0.456 gives 45.6, which is shown as "46%".
        percentFillingXpBar.text = (fillXpBar.fillAmount * 100).ToString("00") + "%";

        Sprite avatar = avatars.GetFromId(playerProfil.user.avatarId);
        // When no sprite comes back, the sprite set in the editor stays.
        if (avatar != null)
        {
            playerAvatar.sprite = avatar;
        }
    }

    public void OnAvatarClick()
    {
        PopUpManager popupman = PopUpManager.Instance;
        PopUpScrollable popup;
        string title = TranslationManager.GetTranslationStatic("AvatarTitle", "Profil");
        popup = (PopUpScrollable)popupman.Show(PopUpManager.PopUpType.Scrollable, string.Empty, title, string.Empty);

        Avatars avatars = GameManager.instance.avatars;
        List<PopUpScrollable.ScrollableObject> scroll = new List<PopUpScrollable.ScrollableObject>();
        for (int i = 0; i < avatars.list.Count; ++i)
        {
            if (!avatars.list[i].isDefault && avatars.list[i].winnable)
            {
                scroll.Add(new PopUpScrollable.ScrollableObject() { objectId = avatars.list[i].id, img = avatars.list[i].Icon});
            }
        }

        popup.LoadScrollabledList(scroll, OnAvatarChanged, OnAvatarValidate);
        popup.SetCloseCallBack(OnAvatarCancel);

        // Snapshot for cancel: the sprite before any preview, and -1 until the player picks an
        // avatar.
        _oldAvatar = playerAvatar.sprite;
        _lastAvatarId = -1;
        _validate = false;

        // Gesture input is off while the popup is open and is turned back on in OnAvatarCancel,
        // the popup's close callback.
        FingerGestures.Instance.gameObject.SetActive(false);
    }

    private void OnAvatarChanged(PopUpScrollable.ScrollableObject item)
    {
        _lastAvatarId = item.objectId;
        // Preview only; nothing is saved until OnAvatarValidate.
        playerAvatar.sprite = item.img;
    }

    private void OnAvatarValidate()
    {
        _validate = true;
        GameManager.instance.playerProfil.user.avatarId = _lastAvatarId;
        GameManager.instance.playerProfil.Commit();
    }

    private void OnAvatarCancel()
    {
        // Closing also follows a validation, so the sprite is restored only when nothing was
        // validated.
        if (!_validate)
        {
            playerAvatar.sprite = _oldAvatar;
        }

        _validate = false;
        _lastAvatarId = -1;
        _oldAvatar = null;

        FingerGestures.Instance.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        playerProfil = null;
        userSpirits = null;
        avatars = null;

        playerLevelTxt = null;
        playerName = null;
        percentFillingXpBar = null;

        playerAvatar.sprite = null;
        playerAvatar = null;

        fillXpBar.sprite = null;
        fillXpBar = null;

        _oldAvatar = null;
    }
}
