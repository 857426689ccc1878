/*
 * A menu screen that lists spirits and switches between the list, detail, equipment and Jinrai
 * panels through a small state machine. On entry it builds one item per playable or available
 * spirit and sorts the items. It then either shows the list or, when returning from the shop,
 * gambling machine or armory, reopens what was being edited. The static saveEditing records the
 * open spirit and panel: states write it on enter and clear parts of it on exit. The static
 * instance lets other screens request state changes and button states, and each request does
 * nothing when no instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpiritSelectorManager : MenuHolder
{
  /// <summary>
  /// A spiritID of zero or less means nothing is restored, because both restore paths check for a
  /// value greater than zero.
  /// </summary>
  public struct SavePreviousEditing
  {
    public int spiritID;
    public Symbol.SymbolType jinraiType;
    public EquipmentType equipmentType;
    public bool openEquipment;
  }

  /// <summary>
  /// Being static, this outlives OnExit and Deinit, which lets the menu reopen the same spirit
  /// after a visit to another menu.
  /// </summary>
  public static SavePreviousEditing saveEditing;

  [Space(10f)]
  public AnimTextValueChange moneyAnim;
  public AnimTextValueChange gemsAnim;

  public List<SpiritSelectorItemList> spiritList = new List<SpiritSelectorItemList>();
  public bool sortList = true;
  public RectTransform spiritListScrollParent;
  public Sprite magicListBackground;
  public Sprite defenseListBackground;
  public Sprite attackListBackground;
  public Sprite lockListBackground;
  public GameObject itemListPrefab;

  public SpiritSelectorItemList currentItemEdit;

  public Text countUnlockedSpirit;

  public SpiritSelectorDetails spiritDetailsObject;
  public GameObject spiritListObject;
  public GridLayoutGroup spiritGrid;
  public Button listBackButton;
  /// <summary>
  /// Only one step of history is kept, so ChangeStateToPrevious can go back just one state.
  /// </summary>
  SpiritSelectorState _previousState;
  SpiritSelectorState _currentState;

  public Button detailsBackButton;


  /// <summary>
  /// UpdateStateMachine has no case for eExternalPanel or eNone, so entering them only changes the
  /// recorded state.
  /// </summary>
  public enum SpiritSelectorState
  {
    eSpiritList,
    eSpiritDetail,
    eEquipmentPanel,
    eJinraiPanel,
    eExternalPanel,
    eNone
  }

  public JinraiSelectorManager jinraiSelector;

  private enum Step
  {
    eOnEnter,
    eOnUpdate,
    eOnExit,
    eNone
  }

  private static SpiritSelectorManager instance = null;

  /// <summary>
  /// Sets the static instance that all the Request methods and SetInteractable methods go through.
  /// </summary>
  public override void InitHolder(MenusNavigator navigator)
  {
    base.InitHolder(navigator);
    instance = this;
  }

  /// <summary>
  /// The resource display shows spirit runes while this menu is open, and OnExit switches it back
  /// to battle points.
  /// </summary>
  protected override void OnEnter()
  {
    RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.SpiritRune);
    Init();
  }

  protected override void OnUpdate()
  {
    UpdateStateMachine(Step.eOnUpdate, _currentState);
  }

  protected override void OnExit()
  {
    Deinit();
    RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.BattlePoint);
  }

  /// <summary>
  /// The list is built first so that OpenFromShop can find the saved spirit among the items.
  /// </summary>
  private void Init()
  {
    InitSpiritList();
    spiritDetailsObject.spiritManager = this;
    spiritDetailsObject.Close();
    spiritListObject.SetActive(true);
    jinraiSelector.Init();
    if(jinraiSelector.hideOnAwake)
    {
      jinraiSelector.Close();
    }

    MenuHolder.Menus previousMenu = Navigator.GetPreviousStateHistoryIgnored();
    if(previousMenu == MenuHolder.Menus.Shop || previousMenu == MenuHolder.Menus.GamblingMachine || previousMenu == MenuHolder.Menus.Armory)
    {
      OpenFromShop();
    }
    else
    {
      ChangeState(SpiritSelectorState.eSpiritList);
    }
  }

  private void Deinit()
  {
    jinraiSelector.Close();
    jinraiSelector.Deinit();
    ClearSpiritList();
  }

  /// <summary>
  /// If the saved spirit id is not positive or no item matches, no state change happens here.
  /// </summary>
  private void OpenFromShop()
  {
    if(saveEditing.spiritID > 0)
    {
      // currentItemEdit is resolved before the list state is entered, because entering eSpiritList
      // resets saveEditing.spiritID to -1.
      currentItemEdit = spiritList.Find(delegate (SpiritSelectorItemList match) { return match.spirit.id == saveEditing.spiritID; });

      if(currentItemEdit == null)
      {
        return;
      }
      else if(saveEditing.openEquipment)
      {
        spiritDetailsObject.lastEquipmentClick = saveEditing.equipmentType;
        // Mandatory to avoid sort despaw
        spiritListObject.SetActive(false);
        // Entering the list refreshes and sorts the items. Leaving it again hides it and opens the
        // detail view, which rewrites spiritID from currentItemEdit.
        ChangeState(SpiritSelectorState.eSpiritList);
        ChangeState(SpiritSelectorState.eSpiritDetail);
      }
      else if(saveEditing.jinraiType != Symbol.SymbolType.None)
      {
        spiritDetailsObject.lastSymbolClick = saveEditing.jinraiType;

        // Mandatory to avoid sort despaw
        spiritListObject.SetActive(false);
        ChangeState(SpiritSelectorState.eSpiritList);
        ChangeState(SpiritSelectorState.eJinraiPanel);
        // Makes going back from the Jinrai panel return to the detail view instead of the list.
        _previousState = SpiritSelectorState.eSpiritDetail;
      }
      else
      {
        ChangeState(SpiritSelectorState.eSpiritList);
        ChangeState(SpiritSelectorState.eSpiritDetail);
      }
    }
  }

  /// <summary>
  /// Unlike OpenFromShop, this goes straight to detail without passing through the list state.
  /// </summary>
  private void OpenSpiritDetailFromSave()
  {
    if (saveEditing.spiritID > 0)
    {
      currentItemEdit = spiritList.Find(delegate (SpiritSelectorItemList match) { return match.spirit.id == saveEditing.spiritID; });

      if (currentItemEdit == null)
        return;
      else
        ChangeState(SpiritSelectorState.eSpiritDetail);
    }
  }

  /// <summary>
  /// A spirit is skipped when it is neither playable nor available, when its path contains "TUTO",
  /// or when its JinRai affinity has no type.
  /// </summary>
  private void InitSpiritList()
  {
    ClearSpiritList();
    Spirit spirit = null;

    for (int i = 0; i < GameManager.instance.spirits.list.Count; i++)
    {
      if (!GameManager.instance.spirits.list[i].isPlayable && 
          !GameManager.instance.spirits.list[i].isAvailable)
      {
        continue;
      }

      spirit = GameManager.instance.spirits.list[i];

      if(spirit.path.Contains("TUTO"))
      {
        continue;
      }

      SpiritSelectorItemList item = Instantiate(itemListPrefab).GetComponent<SpiritSelectorItemList>();
      item.spirit = spirit;
      // A null UserSpirit here is what makes the item render as locked.
      item.userSpirit = FindUserSpiritBySpiritID(spirit.id);
      item.name = spirit.Name;
      item.classStat = GameManager.instance.spiritStats.GetFromSpiritId(spirit.id);
      JinRaiType jinraiType = GameManager.instance.JinraiTypes.GetFromId(spirit.jinraiAffinity);
      if(jinraiType == null)
      {
        continue;
      }
      item.jinraiType = jinraiType;

      // The scale is reset to one after parenting the item under the scroll content.
      item.transform.SetParent(spiritListScrollParent);
      item.transform.localScale = Vector3.one;
      item.spiritManager = this;


      spiritList.Add(item);
    }

    spirit = null;
    sortList = true;
    RefreshSpiritList();
  }

  /// <summary>
  /// Refreshes every item and counts those with a UserSpirit. Sorting happens only when sortList is
  /// set. The sibling order is then rewritten to match the list, and toggling the grid forces a
  /// layout pass. For example, 3 unlocked out of 10 items gives "&lt;UnlockSpirits&gt; 3 / 10".
  /// </summary>
  public void RefreshSpiritList()
  {
    int unlocked = 0;
    for (int i = 0; i < spiritList.Count; i++)
    {
      spiritList[i].RefreshItem();

      if (spiritList[i].userSpirit != null)
      {
        unlocked++;
      }
    }

    if(sortList)
    {
      sortList = false;
      spiritList.Sort(SpiritListSorting);
    }

    for (int i = 0; i < spiritList.Count; i++)
    {
      spiritList[i].transform.SetAsLastSibling();
    }

    spiritGrid.enabled = false;
    spiritGrid.enabled = true;

    countUnlockedSpirit.text = TranslationManager.GetTranslationStatic("UnlockSpirits", "Tower") + " " + unlocked + " / " + spiritList.Count;
  }

  /// <summary>
  /// Orders unlocked items first, then playable ones, then available ones, and ties return 0. For
  /// example, a locked playable spirit against an unlocked non-playable one returns 1, so the
  /// unlocked one comes first even though it is not playable.
  /// </summary>
  private int SpiritListSorting(SpiritSelectorItemList first, SpiritSelectorItemList second)
  {
    if (first == null && second == null)
    {
      return 0;
    }
    else if (first == null)
    {
      return 1;
    }
    else if (second == null)
    {
      return -1;
    }

    // unlocked spirit first
    if (first.userSpirit != null && second.userSpirit == null)
    {
      return -1;
    }
    else if (first.userSpirit == null && second.userSpirit != null)
    {
      return 1;
    }

    // playable second
    if (first.spirit.isPlayable && !second.spirit.isPlayable)
    {
      return -1;
    }
    else if (!first.spirit.isPlayable && second.spirit.isPlayable)
    {
      return 1;
    }

    // available second
    if (first.spirit.isAvailable && !second.spirit.isAvailable)
    {
      return -1;
    }
    else if (!first.spirit.isAvailable && second.spirit.isAvailable)
    {
      return 1;
    }

    return 0;
  }

  /// <summary>
  /// Wraps around: with 5 items, index 4 returns index 0. Returns null for an empty list or an item
  /// that is not in it.
  /// </summary>
  public SpiritSelectorItemList GetNextSpirit(SpiritSelectorItemList currentSpirit)
  {
    if (spiritList.Count <= 0)
    {
      return null;
    }

    int index = spiritList.IndexOf(currentSpirit);
    if (index < 0)
    {
      return null;
    }

    int newIndex = index + 1;
    if (newIndex >= spiritList.Count)
    {
      newIndex = 0;
    }

    return spiritList[newIndex];
  }

  /// <summary>
  /// Wraps the other way: index 0 returns the last item, Count - 1.
  /// </summary>
  public SpiritSelectorItemList GetPreviousSpirit(SpiritSelectorItemList currentSpirit)
  {
    if (spiritList.Count <= 0)
    {
      return null;
    }

    int index = spiritList.IndexOf(currentSpirit);
    if (index < 0)
    {
      return null;
    }

    int newIndex = index - 1;

    if (newIndex < 0)
    {
      newIndex = spiritList.Count - 1;
    }

    return spiritList[newIndex];
  }

  /// <summary>
  /// DestroyImmediate removes the old objects at once, before InitSpiritList instantiates new ones
  /// in the same call.
  /// </summary>
  private void ClearSpiritList()
  {
    int count = spiritList.Count;
    for (int i = 0; i < count; i++)
    {
      DestroyImmediate(spiritList[i].gameObject);
    }

    spiritList.Clear();
  }

  // ****************************************************
  // STATE MACHINE                                      //
  // ****************************************************

  public void ChangeState(SpiritSelectorState _State)
  {
    _previousState = _currentState;
    _currentState = _State;
    UpdateStateMachine(Step.eOnExit, _previousState);
    UpdateStateMachine(Step.eOnEnter, _currentState);
  }

  /// <summary>
  /// Swaps the current and previous states, so two calls in a row return to the state where they
  /// started.
  /// </summary>
  public void ChangeStateToPrevious()
  {
    SpiritSelectorState saveState = _previousState;
    _previousState = _currentState;
    _currentState = saveState;

    UpdateStateMachine(Step.eOnExit, _previousState);
    UpdateStateMachine(Step.eOnEnter, _currentState);
  }

  /// <summary>
  /// No state does any work on eOnUpdate. Only eOnEnter and eOnExit have effects.
  /// </summary>
  private void UpdateStateMachine(Step _Step, SpiritSelectorState _State)
  {
    switch (_State)
    {
      case SpiritSelectorState.eSpiritList:
        {
          if (_Step == Step.eOnUpdate)
          { }
          else if (_Step == Step.eOnEnter)
          {
            spiritListObject.SetActive(true);
            RefreshSpiritList();
            // Clearing the id means a later return from the shop finds nothing to restore.
            saveEditing.spiritID = -1;
          }
          else if (_Step == Step.eOnExit)
          {
            spiritListObject.SetActive(false);
          }
        }
        break;

      case SpiritSelectorState.eSpiritDetail:
        {
          if (_Step == Step.eOnUpdate)
          { }
          else if (_Step == Step.eOnEnter)
          {
            if (currentItemEdit != null)
            {
              spiritDetailsObject.Open(currentItemEdit);
              saveEditing.spiritID = currentItemEdit.spirit.id;
            }
          }
          else if (_Step == Step.eOnExit)
          {
            spiritDetailsObject.Close();
            // Leaving the detail view saves the user spirits to local storage.
            Save();
          }
        }
        break;

      case SpiritSelectorState.eEquipmentPanel:
        {
          if (_Step == Step.eOnUpdate)
          { }
          else if (_Step == Step.eOnEnter)
          {
            // saveEditing is written only when the equipment panel actually opened for an unlocked
            // spirit.
            if (currentItemEdit != null && currentItemEdit.userSpirit != null && EquipmentSelectorManager.RequestOpenPanelWithSpirit(currentItemEdit.userSpirit, spiritDetailsObject.lastEquipmentClick))
            {
              saveEditing.spiritID = currentItemEdit.spirit.id;
              saveEditing.equipmentType = spiritDetailsObject.lastEquipmentClick;
              saveEditing.openEquipment = true;
            }
          }
          else if (_Step == Step.eOnExit)
          {
            saveEditing.openEquipment = false;
          }
        }
        break;
      case SpiritSelectorState.eJinraiPanel:
        {
          if (_Step == Step.eOnUpdate)
          { }
          else if (_Step == Step.eOnEnter)
          {
            // The resource display switches to Jinrai parchment even when the panel fails to open,
            // and exiting this state switches it back to spirit runes.
            RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.JinraiParchment);
            if (currentItemEdit != null && currentItemEdit.userSpirit != null && jinraiSelector.OpenAtSpirit(currentItemEdit.userSpirit, spiritDetailsObject.lastSymbolClick))
            {
              saveEditing.spiritID = currentItemEdit.spirit.id;
              // The whole selector is deactivated while the Jinrai panel is shown, and this
              // state's exit reactivates it.
              gameObject.SetActive(false);
              saveEditing.jinraiType = spiritDetailsObject.lastSymbolClick;
            }
          }
          else if (_Step == Step.eOnExit)
          {
            gameObject.SetActive(true);
            saveEditing.jinraiType = Symbol.SymbolType.None;
            RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.SpiritRune);
          }
        }
        break;
    }
  }

  public void OpenSpiritSelector()
  {
    gameObject.SetActive(true);
  }

  /// <summary>
  /// Returns the first UserSpirit with that spirit id, or null when the user does not own the
  /// spirit.
  /// </summary>
  private UserSpirit FindUserSpiritBySpiritID(int spiritId)
  {
    List<UserSpirit> userSpirits = GameManager.instance.userSpirits.list;
    for (int i = 0; i < userSpirits.Count; ++i)
    {
      if (userSpirits[i].spiritId == spiritId)
      {
        return userSpirits[i];
      }
    }
    return null;
  }

  public static bool RequestChangeStateToPrevious()
  {
    if (instance == null) { return false; }
    instance.ChangeStateToPrevious();
    return true;
  }

  public static bool RequestChangeState(SpiritSelectorState _State)
  {
    if (instance == null) { return false; }
    instance.ChangeState(_State);
    return true;
  }

  public static bool RequestOpenDetailFromSave()
  {
    if (instance == null) { return false; }
    instance.OpenSpiritDetailFromSave();
    return true;
  }

  /// <summary>
  /// spiritList[0] is the first item after sorting, so this is an unlocked spirit whenever the user
  /// owns any.
  /// </summary>
  public static void RequestOpenDetailFirstSpirit()
  {
    if (instance == null) { return; }
    if (instance.spiritList.Count <= 0) { return; }
    instance.currentItemEdit = instance.spiritList[0];
    RequestChangeState(SpiritSelectorState.eSpiritDetail);
  }

  public static void RequestOpenJinraiPanelFirstSpirit()
  {
    if (instance == null) { return; }
    if (instance.spiritList.Count <= 0) { return; }
    instance.currentItemEdit = instance.spiritList[0];
    // Preselects the Rock symbol so that the Jinrai panel opens on that symbol.
    instance.spiritDetailsObject.lastSymbolClick = Symbol.SymbolType.Rock;
    instance.ChangeState(SpiritSelectorState.eJinraiPanel);
  }

  public void Save()
  {
    SaveManager.instance.Save(GameManager.instance.userSpirits, true);
  }

  public static void SetInteractableListBackButton(bool interactable)
  {
    if (instance == null) { return; }
    instance.listBackButton.interactable = interactable;
  }

  public static void SetInteractableDetailBackButton(bool interactable)
  {
    if (instance == null) { return; }
    instance.detailsBackButton.interactable = interactable;
  }

  public static void SetInteractableDetailWeaponButton(bool interactable)
  {
    if (instance == null) { return; }
    instance.spiritDetailsObject.buttonWeapon.interactable = interactable;
  }

  public static void SetInteractableDetailShieldButton(bool interactable)
  {
    if (instance == null) { return; }
    instance.spiritDetailsObject.buttonShield.interactable = interactable;
  }

  /// <summary>
  /// Clearing the static instance turns every static request into a no-op once the menu is
  /// destroyed.
  /// </summary>
  void OnDestroy()
  {
    instance = null;
    jinraiSelector = null;
    itemListPrefab = null;
    magicListBackground = null;
    defenseListBackground = null;
    attackListBackground = null;
    lockListBackground = null;
    moneyAnim = null;
    gemsAnim = null;
    spiritListScrollParent = null;
    itemListPrefab = null;
    spiritList.Clear();
    spiritList = null;
    currentItemEdit = null;
    countUnlockedSpirit = null;
    spiritDetailsObject = null;
    spiritListObject = null;
    spiritGrid = null;
    listBackButton = null;
    detailsBackButton = null;
    jinraiSelector = null;
  }
}
