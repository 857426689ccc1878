/*
 * Runs the fight's rock-paper-scissors choice panel for the local fighter. Show resets the panel
 * and animates it in, Displayed starts a fill that drains over the configured time, LockSymbol
 * fixes one symbol and may reveal the equipped jinrai, and LockJinrai picks one of them. Slots 0,
 * 1 and 2 of each per-symbol array stand for Rock, Paper and Scissors. A jinrai is usable when
 * Fighters[0]'s doki points reach its base cost times the stats manager's modifier. The
 * unlockSymbol and switchSymbol handicaps can change unlocking and the locked symbol.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SymbolPanelAnimation : Handicapable {

	[Serializable]
	public struct JinraiObjects
	{
		public Animator animator;
		public Image skin;
		public Image border;
		public Image dokiProgression;
	}

	[Serializable]
	public struct SymbolObjects
	{
		public Animator animator;
		public Image filling;
		public RectTransform holder;
	}
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; only the latest instance is kept.
	/// </summary>
	public static SymbolPanelAnimation instance;

    public EquipmentRarityColors jinraiColors;
	public Animator symbolPanelAnimator;
	public SymbolObjects[] symbolObjects = new SymbolObjects[3];
	public JinraiObjects[] jinraiObjects = new JinraiObjects[3];

	public event Action<Symbol.SymbolType> SymbolLocked;
	public event Action<Symbol.SymbolType> JinraiLocked;
	public event Action SymbolDisplayed;

	public IHandicap unlockSymbol;
	public IHandicap switchSymbol;

	private Symbol.SymbolType _symbolChosen;
	private Symbol.SymbolType _jinraiChosen;
	private float _fillingTime;
	/// <summary>
	/// Fill progress from 0 to 1, advanced in Update while _displayed is true.
	/// </summary>
	private float _currentActionTime;
	private bool _displayed;
    public EventSystem eventSystem;
    public bool canInteract;
    private float[] _dokiCosts;
    private JinRai[] _choosenJinrais;

	public Symbol.SymbolType LastChoosenSymbol
	{
		get
		{
			return _symbolChosen;
		}
	}
    /// <summary>
    /// True while doki points still cover the cheapest equipped jinrai; with none equipped the
    /// minimum stays int.MaxValue.
    /// </summary>
    private bool isDokiFull
    {
        get
        {
            return FighterManager.instance.Fighters[0].DokiManager.DokiPoint >= GetMinJinraiCost();
        }
    }

    private int GetMinJinraiCost()
    {
        int minCost = int.MaxValue;

        for(int i = 0; i < _choosenJinrais.Length; i++)
        {
            if(_choosenJinrais[i] != null)
            {
                // The modified cost is truncated to int: a base of 100 with a modifier of 0.85
                // gives 85.
                minCost = Mathf.Min(minCost, (int)(_dokiCosts[i] * GameManager.instance.statsManager.GetModifiedDokiCost(Player.Player1, _choosenJinrais[i].typeId)));
            }
        }

        return minCost;
    }

    void Awake()
    {
        instance = this;
        base.Awake();
    }

	void Start () 
	{
		_fillingTime = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.fillingTime.ToString());
		_displayed = false;
		_currentActionTime = 0f;

		// Every slot starts at int.MaxValue; InitJRIcons replaces the cost only for an equipped
		// jinrai.
		_dokiCosts = new float[3]{ int.MaxValue, int.MaxValue, int.MaxValue };
		_choosenJinrais = new JinRai[3];
        InitJRIcons(PhotonGameNetwork.instance.FighterInfo.jinrai1, jinraiObjects[0].skin, jinraiObjects[0].border, 0);
        InitJRIcons(PhotonGameNetwork.instance.FighterInfo.jinrai2, jinraiObjects[1].skin, jinraiObjects[1].border, 1);
        InitJRIcons(PhotonGameNetwork.instance.FighterInfo.jinrai3, jinraiObjects[2].skin, jinraiObjects[2].border, 2);

        unlockSymbol = new UnlockSymbolNormal();
		switchSymbol = new SwitchSymbolNormal();
	}

    private void InitJRIcons(UserJinRai userJinrai, Image skin, Image border, int dokiPosition)
    {
        if(userJinrai != null)
        {
            var jinrai = GameManager.instance.JinraisItems.GetFromId(userJinrai.jinRaiId);
            _choosenJinrais[dokiPosition] = jinrai;
            _dokiCosts[dokiPosition] = jinrai.dokiCost; 
            skin.sprite = jinrai.icon;
            var type = GameManager.instance.JinraiTypes.GetFromId(jinrai.typeId);
            // The border colour is indexed by the jinrai type's category.
            border.color = jinraiColors.list[(int)type.category];
        }
        else
        {
            // An empty slot's icon and border are made fully transparent.
            skin.color = new Color(1f, 1f, 1f, 0f);
            border.color = new Color(1f, 1f, 1f, 0f);
        }
    }

	void Update () 
	{
		if (_displayed)
		{
			// With _fillingTime of 5 s, progress is 0.5 after 2.5 s and each fill shows 0.5; at 1
			// the fill stops and progress resets.
			_currentActionTime += Time.deltaTime / _fillingTime;
			symbolObjects[0].filling.fillAmount = 1f - _currentActionTime;
			symbolObjects[1].filling.fillAmount = 1f - _currentActionTime;
			symbolObjects[2].filling.fillAmount = 1f - _currentActionTime;
			if (_currentActionTime >= 1f)
			{
				_displayed = false;
				_currentActionTime = 0f;
			}
		}	
	}

	public void LockSymbol(string symbolName)
	{
	    // Ignored until EnableInteraction runs and after Hide; only the first symbol per round is
	    // taken.
	    if (!canInteract)
	        return;

		if (_symbolChosen == Symbol.SymbolType.None)
		{
		    TutorialManager.TutorialNextStep(symbolName + "Symbol");
			// Enum.Parse throws on a name that is not a SymbolType member.
			object o = Enum.Parse(typeof(Symbol.SymbolType), symbolName);
			if (o != null)
				LockSymbol((Symbol.SymbolType)(int)o, true);
		}
	}

	public void LockSymbol(Symbol.SymbolType symbol, bool comeFromBtn = false)
	{
		// The switch handicap may replace the pressed symbol, and everything below uses its
		// result.
		symbol = (Symbol.SymbolType)(int)switchSymbol.Execute(new object[] { symbol }, this)[0];
		_symbolChosen = symbol;

		// The chosen button is moved to the front and pressed; the other two are disabled.
		if (_symbolChosen != Symbol.SymbolType.Rock)
		{
			symbolObjects[0].animator.SetTrigger("Disabled");
		}
		else
		{
			symbolObjects[0].holder.SetAsLastSibling();
			symbolObjects[0].animator.SetTrigger("Pressed");
		}

		if (_symbolChosen != Symbol.SymbolType.Paper)
		{
			symbolObjects[1].animator.SetTrigger("Disabled");
		}
		else
		{
			symbolObjects[1].holder.SetAsLastSibling();
			symbolObjects[1].animator.SetTrigger("Pressed");
		}

		if (_symbolChosen != Symbol.SymbolType.Scissors)
		{
			symbolObjects[2].animator.SetTrigger("Disabled");
		}
		else
		{
			symbolObjects[2].holder.SetAsLastSibling();
			symbolObjects[2].animator.SetTrigger("Pressed");
		}

		if (SymbolLocked != null)
			SymbolLocked(_symbolChosen);

		// True only with more than half a second left. With 5 s of filling, progress 0.95 means
		// 4.75 s used, which is not under 4.5, so no jinrai is offered.
		var enoughTimeBeforeJinrai = _currentActionTime * _fillingTime < _fillingTime - 0.5f;

		// Jinrai are offered only for a button press with time left and at least one affordable
		// jinrai; otherwise JinraiLocked is raised with None.
		if (GetJinraiAvailableCount() <= 0 || !comeFromBtn || !enoughTimeBeforeJinrai)
		{
			JinraiLocked(Symbol.SymbolType.None);
		}
		else
		{
			// Every equipped slot is shown, affordable or not, together with its doki progress.
			if (IsJinraiChosen(Symbol.SymbolType.Rock))
			{
				jinraiObjects[0].animator.SetTrigger("Show");
				ProcessJinraiDokiProgression(Symbol.SymbolType.Rock);
			}

			if (IsJinraiChosen(Symbol.SymbolType.Paper))
			{
				jinraiObjects[1].animator.SetTrigger("Show");
				ProcessJinraiDokiProgression(Symbol.SymbolType.Paper);
			}

			if (IsJinraiChosen(Symbol.SymbolType.Scissors))
			{
				jinraiObjects[2].animator.SetTrigger("Show");
				ProcessJinraiDokiProgression(Symbol.SymbolType.Scissors);
			}
		}
	}

	public void LockJinrai(string symbolName)
	{
        if (!canInteract)
            return;

		// Accepted only after a symbol is locked and while no jinrai is chosen.
		if (_symbolChosen != Symbol.SymbolType.None && _jinraiChosen == Symbol.SymbolType.None)
		{
            TutorialManager.TutorialNextStep(null);
		    object o = Enum.Parse(typeof(Symbol.SymbolType), symbolName);
			if (o != null)
				LockJinrai((Symbol.SymbolType)(int)o);
		}
	}

	public void LockJinrai(Symbol.SymbolType jinrai)
	{
		// A jinrai that cannot be paid for, or that the tutorial bars, is ignored.
		if (!IsJinRaiEnabled(jinrai))
			return;

		SoundManager.PlayUI(SoundManager.UISounds.JinraiButton, false, false);

        _jinraiChosen = jinrai;

		if (IsJinraiChosen(Symbol.SymbolType.Rock) && jinrai != Symbol.SymbolType.Rock)
			jinraiObjects[0].animator.SetTrigger("Hide");
		if (IsJinraiChosen(Symbol.SymbolType.Paper) && jinrai != Symbol.SymbolType.Paper)
			jinraiObjects[1].animator.SetTrigger("Hide");
		if (IsJinraiChosen(Symbol.SymbolType.Scissors) && jinrai != Symbol.SymbolType.Scissors)
			jinraiObjects[2].animator.SetTrigger("Hide");

		if (JinraiLocked != null)
		{
			// Indexing by (int)jinrai - 1 needs Rock, Paper and Scissors to be one above their
			// slot indices 0, 1 and 2.
			jinraiObjects[(int)jinrai - 1].animator.SetTrigger("Press");
			JinraiLocked(jinrai);
		}

        // If doki still covers the cheapest jinrai, the choice is cleared again so the string
        // overload accepts another one.
        if (jinrai != Symbol.SymbolType.None && isDokiFull)
        {
            _jinraiChosen = Symbol.SymbolType.None;
        }

		_displayed = false;
	}

	private int GetJinraiAvailableCount()
	{
		var count = 0;
		if (IsJinRaiEnabled(Symbol.SymbolType.Rock))
			count++;
		if (IsJinRaiEnabled(Symbol.SymbolType.Paper))
			count++;
		if (IsJinRaiEnabled(Symbol.SymbolType.Scissors))
			count++;

		return count;
	}

	public void Unlock()
	{
		// The unlock handicap runs, receiving this panel, before the choices are cleared.
		unlockSymbol.Execute(null, this);

	    _jinraiChosen = Symbol.SymbolType.None;
		_symbolChosen = Symbol.SymbolType.None;

		symbolObjects[0].filling.fillAmount = 1f;
		symbolObjects[1].filling.fillAmount = 1f;
		symbolObjects[2].filling.fillAmount = 1f;

		jinraiObjects[0].animator.SetTrigger("Idle");
		jinraiObjects[1].animator.SetTrigger("Idle");
		jinraiObjects[2].animator.SetTrigger("Idle");
	}

	private bool IsJinRaiEnabled(Symbol.SymbolType symbol)
	{
		// During a tutorial, jinrai stay disabled unless it answers CanShowJinrai.
		if (TutorialManager.CurrentTutorial != null && !TutorialManager.TutorialQuestion("CanShowJinrai"))
			return false;

		// Any symbol other than Rock, Paper or Scissors falls back to slot 0.
		int jinraiIndex = 0;
		switch (symbol)
		{
		case Symbol.SymbolType.Rock:
			jinraiIndex = 0;
			break;

		case Symbol.SymbolType.Paper:
			jinraiIndex = 1;
			break;

		case Symbol.SymbolType.Scissors:
			jinraiIndex = 2;
			break;
		}

        // Affordable when doki points reach the modified cost, or when the doki percent is exactly
        // 1 and the slot has a real cost.
        if (_choosenJinrais[jinraiIndex] != null)
            return FighterManager.instance.Fighters[0].DokiManager.DokiPoint >= _dokiCosts[jinraiIndex] * GameManager.instance.statsManager.GetModifiedDokiCost(Player.Player1, _choosenJinrais[jinraiIndex].typeId) ||
                    FighterManager.instance.Fighters[0].DokiManager.DokiPercent == 1f &&
                    _dokiCosts[jinraiIndex] != int.MaxValue;
        else
            return false;
	}

	private bool IsJinraiChosen(Symbol.SymbolType symbol)
	{
		int jinraiIndex = 0;
		switch (symbol)
		{
		case Symbol.SymbolType.Rock:
			jinraiIndex = 0;
			break;

		case Symbol.SymbolType.Paper:
			jinraiIndex = 1;
			break;

		case Symbol.SymbolType.Scissors:
			jinraiIndex = 2;
			break;
		}

        return _choosenJinrais[jinraiIndex] != null;
	}

    private void ProcessJinraiDokiProgression(Symbol.SymbolType symbol)
    {
        int jinraiIndex = 0;
        switch(symbol)
        {
            case Symbol.SymbolType.Rock:
                jinraiIndex = 0;
                break;

            case Symbol.SymbolType.Paper:
                jinraiIndex = 1;
                break;

            case Symbol.SymbolType.Scissors:
                jinraiIndex = 2;
                break;
        }

        var jinrai = _choosenJinrais[jinraiIndex];

        if (jinrai == null)
            return;

        float dokiValue = FighterManager.instance.Fighters[0].DokiManager.DokiPoint;
        float maxValue = _dokiCosts[jinraiIndex] * GameManager.instance.statsManager.GetModifiedDokiCost(Player.Player1, jinrai.typeId);
        // Shows the held share of the cost: 30 points against a cost of 120 fill 0.25, and at or
        // above the cost the bar is hidden.
        dokiValue = Mathf.Clamp(dokiValue, 0f, maxValue);
        float value = dokiValue / maxValue;

        if(value >= 1f)
        {
            jinraiObjects[jinraiIndex].dokiProgression.enabled = false;
        }
        else
        {
            jinraiObjects[jinraiIndex].dokiProgression.enabled = true;
            jinraiObjects[jinraiIndex].dokiProgression.fillAmount = value;
        }
    }

	public void Show()
	{
        TutorialManager.TutorialNextStep("ShowSymbol");
        Unlock();
		symbolPanelAnimator.SetTrigger("Show");
        // Without a tutorial, input opens at once; with one, it waits for Displayed.
        if(!TutorialManager.IsPresent)
            EnableInteraction();
	}

	public void Displayed()
	{
        if(TutorialManager.IsPresent)
		    EnableInteraction();

		_displayed = true;

		if (SymbolDisplayed != null)
			SymbolDisplayed();

		TutorialManager.TutorialNextStep("SymbolAppear");
	}

    /// <summary>
    /// Starts the fight system's filling and restarts the local fill from zero before allowing
    /// input.
    /// </summary>
    private void EnableInteraction()
    {
        FightSystem.instance.StartFilling();
        _currentActionTime = 0f;
        canInteract = true;
    }

	public void Hide()
	{
        // Input is closed before the hide animation starts.
        canInteract = false;
		symbolPanelAnimator.SetTrigger("Hide");
	}

	public void Hided()
	{
	}

	void OnDestroy()
	{
		// Clears the static field and all event subscribers so they no longer reference this
		// panel.
		instance = null;
		jinraiColors = null;
		symbolPanelAnimator = null;
		symbolObjects = null;
		jinraiObjects = null;

		SymbolLocked = null;
		JinraiLocked = null;
		SymbolDisplayed = null;

		unlockSymbol = null;
		switchSymbol = null;
	}
}
