using System;
using UnityEngine;

/// <summary>
/// The reaction panel of a symbol fight: once shown, its timer bar empties over actionTime
/// seconds (the fight setting); the player's attack or defence, or the timer running out
/// (inaction), locks the reaction with the bar's values at that moment. A Handicapable:
/// timerReact, which runs the timer, is swapped by a ReactTimer handicap.
/// </summary>
public class ReactPanelAnimation : Handicapable
{
    public Animator reactPanelAnimator;
    public MultiFillingColorBar reactTimer;
    public float actionTime = 2f;
    public IHandicap timerReact = new ReactTimerNormal();

    public event Action<SymbolFight.ActionType, MultiFillingColorBar.FillingValues> ReactLocked;

    /// <summary>
    /// Share of actionTime gone, 0 to 1.
    /// </summary>
    public float _currentActionTime;
    private bool _reacting;

    private void Start()
    {
        actionTime = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.actionTime.ToString());
    }

    public void Show()
    {
        reactPanelAnimator.SetTrigger("Show");
        _currentActionTime = 0f;
        reactTimer.FillAmount = 1f;
        _reacting = true;
    }

    public void Hide()
    {
        reactPanelAnimator.SetTrigger("Hide");
        _reacting = false;
    }

    private void Update()
    {
        if (_reacting)
        {
            timerReact.Execute(new object[] { actionTime }, this);
            reactTimer.FillAmount = 1f - _currentActionTime;
            if (_currentActionTime >= 1f)
            {
                Lock(SymbolFight.ActionType.Inaction);
            }
        }
    }

    /// <summary>
    /// Button handler: 0 attacks, 1 defends.
    /// </summary>
    public void React(int action)
    {
        Lock((SymbolFight.ActionType)action);
    }

    private void Lock(SymbolFight.ActionType action)
    {
        if (!_reacting)
        {
            return;
        }
        _reacting = false;
        MultiFillingColorBar.FillingValues values = new MultiFillingColorBar.FillingValues
        {
            category = reactTimer.Category,
            categoryValue = reactTimer.CategoryValue,
            minCategoryValue = reactTimer.MinCategoryValue,
            maxCategoryValue = reactTimer.MaxCategoryValue,
            fillingValue = reactTimer.FillAmount
        };
        if (ReactLocked != null)
        {
            ReactLocked(action, values);
        }
    }
}
