/*
 * One entry in the spirit selection grid, created and refreshed by SpiritSelectorManager.
 * RefreshItem sets the background from the JinRai category, then the avatar and name, and then
 * shows a locked or unlocked look depending on whether a UserSpirit is attached. Clicking the
 * entry makes it the manager's currentItemEdit and switches the manager to the detail state.
 * UnlockSpirit builds and commits a new UserSpirit. Its callback registers the spirit, commits the
 * profile, flags the list for re-sorting and refreshes the entry. Network failures open a yes/no
 * popup that retries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpiritSelectorItemList : MonoBehaviour
{
  public SpiritSelectorManager spiritManager;

  public UserSpirit userSpirit;
  public Spirit spirit;

  public SpiritStat classStat;
  public JinRaiType jinraiType;

  public Image spiritAvatar;
  public Image spiritBackground;
  public Text spiritName;

  public Color lockColor = Color.grey;
  public GameObject lockObject;
  public Image lockObjectImage;
  public Image lockerImage;
  public Image lockerBorder;

  public GameObject availableText;

  public Button spiritButton;

  /// <summary>
  /// The background is set before Lock runs, because Lock replaces it with lockListBackground.
  /// Without a UserSpirit, the avatar is requested with an empty skin name.
  /// </summary>
  public void RefreshItem()
  {
    spiritBackground.sprite = GetBackgroundSpirit();
    spiritAvatar.sprite = spirit.GetAvatar(userSpirit != null ? userSpirit.GetSelectedSkinName() : string.Empty);
    spiritName.text = spirit.Name;

    if (userSpirit == null)
    {
      Lock();
    }
    else
    {
      Unlock();
    }

    return;
  }

  /// <summary>
  /// Playable spirits stay clickable and show only the locker icon. Spirits that are not playable
  /// are made non-interactive, and their avatar is hidden and their name cleared.
  /// </summary>
  void Lock()
  {
    lockObject.SetActive(true);
    if (spirit.isPlayable)
    {
      lockerImage.enabled = true;
      availableText.SetActive(false);
      spiritButton.interactable = true;
      lockObjectImage.enabled = false;
      spiritBackground.sprite = spiritManager.lockListBackground;
      if (userSpirit != null)
      {
        userSpirit.newSpirit = false;
      }
    }
    else
    {
      lockerImage.enabled = true;
      availableText.SetActive(true);
      spiritButton.interactable = false;
      lockObjectImage.enabled = true;
      spiritBackground.sprite = spiritManager.lockListBackground;
      // Only the alpha goes to zero here. Unlock sets the color back to white, which makes the
      // avatar visible again.
      spiritAvatar.color = spiritAvatar.color.SetAlphaZero();
      spiritName.text = string.Empty;
      if (userSpirit != null)
      {
        userSpirit.newSpirit = false;
      }
    }

  }

  /// <summary>
  /// Undoes the colors Lock changed, and re-reads the UserSpirit from the global collection by
  /// spirit id, so the entry holds the stored instance.
  /// </summary>
  void Unlock()
  {
    spiritAvatar.color = Color.white;
    spiritBackground.color = Color.white;
    spiritName.color = Color.white;
    userSpirit = GameManager.instance.userSpirits.GetFromId(spirit.id);
    lockObject.SetActive(false);
  }

  public void OnClick()
  {
    // During a tutorial, clicks on locked entries are ignored.
    if (userSpirit == null && TutorialManager.IsPresent)
    {
      return;
    }

    TutorialManager.TutorialNextStep("OnSpiritClick");
    spiritManager.currentItemEdit = this;
    spiritManager.ChangeState(SpiritSelectorManager.SpiritSelectorState.eSpiritDetail);
    if (userSpirit != null)
    {
      userSpirit.SetViewed();
    }
  }

  /// <summary>
  /// The stored detailCallback is invoked with (true, 0) only after UnlockSpiritCallback succeeds.
  /// </summary>
  public void OnUnlockClick(PopUpSell.ExchangeHandler detailCallback = null)
  {
    var popUp = PopUpManager.Instance.Show(
                  PopUpManager.PopUpType.SpiritPurchase,
                  string.Empty,
                  string.Empty,
                  string.Empty) as PopUpSpiritPurchase;

    popUp.Display(this);
    popUp.OnExchange += PurchaseCallback;
    _detailCallback = detailCallback;
  }

  /// <summary>
  /// Handles only the failure case, and only by logging.
  /// </summary>
  public void PurchaseCallback(bool success, int _SellingCost)
  {
    if (!success)
    {
      Debug.Log("Need more Gold call Shop");
    }
  }

  /// <summary>
  /// Builds the spirit locally with the default weapon and shield. The commit's callback reads this
  /// same UserSpirit back from userState.
  /// </summary>
  public void UnlockSpirit()
  {
    UserSpirit newSpirit = new UserSpirit();
    SpiritStat newClassStat = GameManager.instance.spiritStats.GetFromSpiritId(spirit.id);
    newSpirit.Init(60, spirit.jinraiAffinity, spirit.id, -1, -1, -1);
    newSpirit.Name = spirit.Name;
    newSpirit.SetWeaponId(GameManager.instance.userWeapons.GetDefault(GameManager.instance.userWeapons.list).id);
    newSpirit.SetShieldId(GameManager.instance.userShields.GetDefault(GameManager.instance.userShields.list).id);

    classStat = newClassStat;

    GameManager.instance.userSpirits.CommitOne(newSpirit, UnlockSpiritCallback, true);
  }

  public void UnlockSpiritCallback(System.Object obj, Exception error, System.Object userState)
  {
    if (error == null)
    {
      // userState carries the UserSpirit that was passed to CommitOne.
      GameManager.instance.userSpirits.Add((UserSpirit)userState);
      userSpirit = (UserSpirit)userState;
      userSpirit.newSpirit = true;
      // The newly unlocked spirit becomes the profile's spiritId before the profile is committed.
      GameManager.instance.playerProfil.user.spiritId = userSpirit.spiritId;
      GameManager.instance.playerProfil.Commit(null, CommitProfilCallback, null, true);
      // This forces the next RefreshSpiritList to sort again, so the entry moves up among the
      // unlocked spirits.
      spiritManager.sortList = true;
      GameManager.instance.JinraisCodex.UpdateSO(null, null, userSpirit, false);
      // userSpirit is now set, so RefreshItem takes the Unlock path.
      RefreshItem();
      if (_detailCallback != null)
      {
        _detailCallback(true, 0);
      }

      SoundManager.PlayUI(SoundManager.UISounds.PurchaseSound);
    }
    else
    {
      PopUpYesNo popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo,
        TranslationManager.GetTranslationStatic("RetryMessage", "Errors"),
        TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
        string.Empty) as PopUpYesNo;
      // Answering yes reruns UnlockSpirit, which builds a fresh UserSpirit and commits again.
      popup.OnClickedHandler += OnClickSpiritPopupYesNo;
    }
  }

  public void CommitProfilCallback(System.Object obj, Exception error, System.Object userState)
  {
    if (error != null)
    {
      PopUpYesNo popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo,
        TranslationManager.GetTranslationStatic("RetryMessage", "Errors"),
        TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
        string.Empty) as PopUpYesNo;
      popup.OnClickedHandler += OnClickProfilPopupYesNo;
    }
  }

  /// <summary>
  /// Commits again through CommitProfilCallback, so a further failure reopens the popup.
  /// </summary>
  void OnClickProfilPopupYesNo(bool isYes, System.Object userState = null)
  {
    GameManager.instance.playerProfil.Commit(null, CommitProfilCallback, null, true);
  }

  void OnClickSpiritPopupYesNo(bool isYes, System.Object userState = null)
  {
    if (isYes)
    {
      UnlockSpirit();
    }
  }

  /// <summary>
  /// Categories other than Attack, Defense and Magic give a null sprite.
  /// </summary>
  public Sprite GetBackgroundSpirit()
  {
    switch (jinraiType.category)
    {
      case JinRaiCategory.Attack:
        return spiritManager.attackListBackground;
      case JinRaiCategory.Defense:
        return spiritManager.defenseListBackground;
      case JinRaiCategory.Magic:
        return spiritManager.magicListBackground;
    }

    return null;
  }

  private PopUpSell.ExchangeHandler _detailCallback;
}
