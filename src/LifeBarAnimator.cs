/*
 * Drives one player's HUD panel: a life bar with optional slice icons, a doki bar, name and avatar
 * fields, and a row of reusable state icons for buffs, debuffs and handicaps. Callers set values
 * through InitMaxLife, InitMaxDoki, SetDamagePoint, SetHealPoint and the doki coroutines. These
 * change the stored numbers, jump one bar image to the new value and raise flags that Update reads
 * to move the other image toward it each frame. State icons come from a fixed pool in states: a
 * slot is taken while inactive and returned by deactivating it, and SetState counts repeated
 * modifiers per type. Handicap events from HandicapMgr reach the pool through OnHandicap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LifeBarAnimator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static LifeBarAnimator Instance = null;

    public Sprite avatarImage;
    public Sprite damageImage;
    public Sprite healImage;

    public HandicapSkins handicapSkins;
    public PlayerStateSkins stateSkins;

    /// <summary>
    /// Fixed pool of icon slots. An inactive slot counts as free, and its GameObject name holds the
    /// key of the state it shows, or "None".
    /// </summary>
    public PlayerStateInfo[] states;
    /// <summary>
    /// Number of active activations per modifier type, so one icon stays up until every SetState
    /// activation of that type has a matching removal.
    /// </summary>
    Dictionary<StatModifier.ModifierType, int> statesCount;

    public DynamicHorizontalDokiBar dokiBar;
    public Image lifeBarImage;
    public Image damageBarImage;
    public Image avatarImageComponent;
    public Text playerNameText;
    public Text spiritNameText;
    public Text lifePointsText;

    /// <summary>
    /// Fill units per second for animated bars, applied in ChangeBarValueNegative and
    /// ChangeBarValuePositive.
    /// </summary>
    public float barAnimationSpeed;
    /// <summary>
    /// Delay before the trailing life image starts moving. Each hit or heal adds 0.25 while the
    /// delay is below 1.5, and it returns to 0.5 once the delay has run out.
    /// </summary>
    public float timeToStartBar;
    private float _maxDoki;
    private float _doki;
    private float _currentLife;
    private float _maxLife;
    private bool _changeDokiNegative;
    private bool _changeDokiPositive;
    private bool _changeLifePositive;
    private bool _changeLifeNegative;
    /// <summary>
    /// While either busy flag is set, Update holds that trailing animation back and counts
    /// _timeBetweenFrame up to timeToStartBar.
    /// </summary>
    private bool _isDamageBarBusy;
    private bool _ishealBarBusy;
    private float _timeBetweenFrame;
    private bool _animAlertDokiBar;
    Animator anim;
    public bool AnimAlertDokiBar
    {
        get { return _animAlertDokiBar; }
        set { _animAlertDokiBar = value; }
    }
   
    void Awake()
    {
        Instance = this;
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        // Needs HandicapMgr.Instance to exist by the time Start runs. OnDestroy removes the
        // handler.
        HandicapMgr.Instance.OnHandicap += OnHandicap;
        InitStates();

        statesCount = new Dictionary<StatModifier.ModifierType, int>();
    }

    void Update()
    {
        // Animate Doki bar value
        if (_changeDokiNegative)
        {
            float tempfillAmount = dokiBar.fillAmount;
            ChangeBarValueNegative(_maxDoki, _doki, ref tempfillAmount, true);
            dokiBar.fillAmount = tempfillAmount;
        }
        if (_changeDokiPositive)
        {
            float tempfillAmount = dokiBar.fillAmount;
            ChangeBarValuePositive(_maxDoki, _doki, ref tempfillAmount, true);
            dokiBar.fillAmount = tempfillAmount;
        }

        // Animate acual life bar value
        if (_changeLifeNegative && !_isDamageBarBusy)
        {
            // Image.fillAmount is a property and cannot be passed by ref, so it goes through a
            // local. After a hit, the damage image trails down to the life fill of the current
            // slice.
            float tempfillAmount = damageBarImage.fillAmount;
            float lifeFillAmount = GetSlicedLifeFillAmount(_currentLife);
            ChangeBarValueNegative(1, lifeFillAmount, ref tempfillAmount, false);
            damageBarImage.fillAmount = tempfillAmount;
        }
        else if(_isDamageBarBusy)
        {
            // Waiting phase after a hit: frame time is added until timeToStartBar is reached, then
            // the trailing animation starts and the delay resets to 0.5. Example: two quick hits
            // starting from 0.5 make the delay 1.0 seconds.
            if (_timeBetweenFrame >= timeToStartBar)
            {
                _isDamageBarBusy = false;
                _timeBetweenFrame = 0;
                _changeLifeNegative = true;
                timeToStartBar = 0.5f;
            }
            else
                _timeBetweenFrame += Time.deltaTime;

        }
        // After a heal, the life image climbs to the heal image's fill once its own wait is over.
        if (_changeLifePositive && !_ishealBarBusy)
        {
            float tempfillAmount = lifeBarImage.fillAmount;
            float lifeFillAmount = GetSlicedLifeFillAmount(_currentLife);
            ChangeBarValuePositive(1, lifeFillAmount, ref tempfillAmount, false);
            lifeBarImage.fillAmount = tempfillAmount;
        }
        else if(_ishealBarBusy)
        {
            // The heal wait advances and resets the same _timeBetweenFrame counter as the damage
            // wait.
            if (_timeBetweenFrame >= timeToStartBar)
            {
                _ishealBarBusy = false;
                _timeBetweenFrame = 0;
                _changeLifePositive = true;
                timeToStartBar = 0.5f;
            }
            else
                _timeBetweenFrame += Time.deltaTime;

        }
    }

    /// <summary>
    /// Frees every slot at startup by naming it "None" and deactivating it, so GetAvailableState
    /// can hand it out.
    /// </summary>
    private void InitStates()
    {
        for (int i = 0; i < states.Length; i++)
        {
            states[i].name = "None";
            states[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the first inactive slot in array order, or null when all slots are in use.
    /// </summary>
    private PlayerStateInfo GetAvailableState()
    {
        for (int i = 0; i < states.Length; i++)
        {
            if (!states[i].gameObject.activeInHierarchy)
                return states[i];
        }

        return null;
    }

    public bool IsPlayerStateActive(string stateType)
    {
        return GetActiveState(stateType) != null;
    }

    /// <summary>
    /// Matches by slot name among active slots only; SetState and HandicapRaises store the state
    /// key in that name.
    /// </summary>
    private PlayerStateInfo GetActiveState(string stateType)
    {
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].gameObject.activeInHierarchy && states[i].name == stateType)
                return states[i];
        }

        return null;
    }

    /// <summary>
    /// Only deactivation events are handled. The panel tagged LeftLB reacts when the adversary of
    /// the launching player is Player1, and the panel tagged RightLB reacts otherwise. The runtime
    /// type name of the last handicap in the list is the key of the icon to remove.
    /// </summary>
    void OnHandicap(List<IHandicap> handicaps, bool active, Player launchedPlayer, int duration)
    {
        if (!active)
        {
            string handicapType = handicaps.GetLast().GetType().ToString();

            if (launchedPlayer.GetAdversary() == Player.Player1 && tag == "LeftLB")
            {
                HandicapRaises(handicapType, active, handicaps[1].GetDescription(), duration);
            }
            else if (launchedPlayer.GetAdversary() != Player.Player1 && tag == "RightLB")
            {
                HandicapRaises(handicapType, active, handicaps[1].GetDescription(), duration);
            }
        }
    }

    /// <summary>
    /// Activation takes a free slot, names it after the handicap type, starts its duration display
    /// and uses the icon of the first skin whose handicapType occurs within that type name.
    /// Deactivation frees the matching slot at once, without the closing fill that SetState
    /// removals get.
    /// </summary>
    public void HandicapRaises(string handicapType, bool active, string handicapTooltip, int duration)
    {
        if (active)
        {
            PlayerStateInfo state = GetAvailableState();
            if (state != null)
            {
                state.name = handicapType;
                state.TooltipStringValue = handicapTooltip;
                state.Duration(duration, true);
                state.image.sprite = handicapSkins.list.Find(h => handicapType.Contains(h.handicapType)).icon;
                state.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("LifeBarAnimator:HandicapRaises: ArgumentOutOfRangeException, no more image state available.");
            }
        }
        else
        {
            PlayerStateInfo state = GetActiveState(handicapType);
            if (state != null)
            {
                state.name = "None";
                state.TooltipStringValue = string.Empty;
                state.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Health modifiers get no icon. The first activation of a type takes a free slot with the buff
    /// or debuff sprite, and later ones only refresh the tooltip and duration and raise the count.
    /// Removal lowers the count; at zero, Disable lets the slot close itself and the key is
    /// dropped. Example: after two activations, one removal keeps the icon and the second one hides
    /// it.
    /// </summary>
    public void SetState(StatModifier.ModifierType stateType, bool active, bool buff, string description, int duration)
    {
        if (stateType == StatModifier.ModifierType.PercentCurHealth ||
            stateType == StatModifier.ModifierType.CurHealth)
            return;

        if (active)
        {
            if (!statesCount.ContainsKey(stateType))
            {
                PlayerStateInfo state = GetAvailableState();

                if (state != null)
                {
                    statesCount.Add(stateType, 1);

                    state.name = stateType.ToString();
                    state.TooltipStringValue = description;
                    state.Duration(duration, true);

                    if (buff)
                        state.image.sprite = stateSkins.GetFromState(stateType).Buff;
                    else
                        state.image.sprite = stateSkins.GetFromState(stateType).Debuff;

                    state.gameObject.SetActive(true);
                }
                else
                {
                    Debug.LogError("LifeBarAnimator:SetState: ArgumentOutOfRangeException, no more image state available.");
                }
            }
            else
            {
                PlayerStateInfo state = GetActiveState(stateType.ToString());

                if (state != null)
                {
                    state.name = stateType.ToString();
                    state.TooltipStringValue = description;
                    state.Duration(duration, true);

                    statesCount[stateType]++;
                }
                else
                {
                    Debug.LogError("LifeBarAnimator:SetState: ArgumentOutOfRangeException, no more image state available.");
                }
            }
        }
        else
        {
            PlayerStateInfo state = GetActiveState(stateType.ToString());

            if (state != null)
            {
                // A removal for a type that has no count leaves the icon as it is.
                if (statesCount.ContainsKey(stateType))
                {
                    statesCount[stateType] -= 1;

                    if (statesCount[stateType] <= 0)
                    {
                        state.Disable();
                        statesCount.Remove(stateType);
                    }
                }
            }
            else
            {
                Debug.LogError("LifeBarAnimator:HandicapRaises: State image not found (" + stateType + ").");
            }
        }
    }

    /// <summary>
    /// Coroutine, so it must be run through StartCoroutine. Added doki is clamped at _maxDoki: 80
    /// of 100 plus 50 stores 100. Without animation the bar jumps at once; with animation, Update
    /// raises the bar after one yield.
    /// </summary>
    public IEnumerator SetPlusDoki(float dokiAdd, bool animated = true)
    {
        _animAlertDokiBar = false;

        if((dokiAdd + _doki) >= _maxDoki)
            _doki = _maxDoki;
        else
            _doki += dokiAdd;

        float waiting;
        if (!animated)
        {
            waiting = 0;
            dokiBar.fillAmount = _doki / _maxDoki;
        }
        else
        {
            waiting = 0;
        }
            
        yield return new WaitForSeconds(waiting);

        if (animated)
            _changeDokiPositive = true;
    }

    /// <summary>
    /// Coroutine; an amount of zero or less does nothing. Doki is floored at 0. The negative flag
    /// is raised in both modes. When not animated the bar already sits at its target, so Update
    /// only snaps it there and clears the flag.
    /// </summary>
    public IEnumerator SetLessDoki(float doki, bool animated = true)
    {
        if (doki > 0)
        {
            _animAlertDokiBar = false;

            _changeDokiNegative = true;

            if ((_doki - doki) < 0)
                _doki = 0;
            else
                _doki -= doki;

            float waiting;
            if (!animated)
            {
                waiting = 0;
                dokiBar.fillAmount = _doki / _maxDoki;
            }
            else
            {
                waiting = 0;
            }

            yield return new WaitForSeconds(waiting);

            if (animated)
                _changeDokiNegative = true;

        }
    }

    /// <summary>
    /// Overheal clamps to _maxLife.
    /// </summary>
    public void SetHealPoint(float life)
    {
        // Example: 7000 of 10000 healed by 5000 gives 10000. The heal-sprite image jumps to the
        // new fill now, and the life image follows it after the delay.
        if ((life + _currentLife) > _maxLife)
            _currentLife = _maxLife;
        else
            _currentLife += Mathf.Abs(life);

        damageBarImage.sprite = healImage;

        lifePointsText.text = LifeConverter(_currentLife) + " / " + LifeConverter(_maxLife);
        damageBarImage.fillAmount = GetSlicedLifeFillAmount(_currentLife);
        if(timeToStartBar < 1.5f)
        {
            timeToStartBar += 0.25f;
        }
        _ishealBarBusy = true;
    }

    /// <summary>
    /// Life drops by the absolute amount, floored at 0, and the life image jumps down now. When
    /// animated, the damage-sprite image trails it after the delay; otherwise it is placed just
    /// under the life fill right away.
    /// </summary>
    public void SetDamagePoint(float life, bool animated = true)
    {
        if ((_currentLife - life) < 0)
            _currentLife = 0;
        else
            _currentLife -= Mathf.Abs(life);

        damageBarImage.sprite = damageImage;

        lifePointsText.text = LifeConverter(_currentLife) + " / " + LifeConverter(_maxLife);
        lifeBarImage.fillAmount = GetSlicedLifeFillAmount(_currentLife);
        if (animated)
        {
            if (timeToStartBar < 1.5f)
            {
                timeToStartBar += 0.25f;
            }
            _isDamageBarBusy = true;
        }
        else
        {
            damageBarImage.fillAmount = lifeBarImage.fillAmount - 0.01f;
        }
    }

    public void SetPlayerName(string playerName)
    {
        playerNameText.text = playerName;
    }

    public void SetSpiritName(string spiritName)
    {
        spiritNameText.text = spiritName;
    }

    public void SetAvatarImage(Sprite avatarImage)
    {
        this.avatarImage = avatarImage;
        avatarImageComponent.sprite = avatarImage;
    }

    [Header("Multi Lifebar")]
    public int lifePointsBySlice = 10000;
    public LifeBarSlice lifeBarSlidePrefab;

    List<LifeBarSlice> _lifeBarSliceList = new List<LifeBarSlice>();
    /// <summary>
    /// Rebuilds the slice icons for a new maximum. A currentLifepoints of zero or less, including
    /// the default -1, starts at full life.
    /// </summary>
    public void InitMaxLife(int maxLife, float currentLifepoints = -1)
    {
        _maxLife = maxLife;

        if (_lifeBarSliceList != null && _lifeBarSliceList.Count > 0)
        {
            // The first entry is the scene prefab, reused as slice one. It is removed before the
            // loop so that only clones are destroyed.
            _lifeBarSliceList.RemoveAt(0);
            for (int i = 0; i < _lifeBarSliceList.Count; i++)
            {
                Destroy(_lifeBarSliceList[i].gameObject);
            }
            _lifeBarSliceList.Clear();
        }

        if (_maxLife > lifePointsBySlice)
        {
            // Example: 35000 max at 10000 per slice gives ceil(3.5) - 1 = 3 slice icons, the
            // prefab plus two clones, and the main bar the half slice.
            int numberOfBar = Mathf.CeilToInt(_maxLife / lifePointsBySlice) - 1;
            if (numberOfBar > 0)
            {

                // The scene prefab is shown and used as the first slice, so the loop creates
                // numberOfBar - 1 clones. Example: 15000 gives one slice, the prefab alone.
                lifeBarSlidePrefab.gameObject.SetActive(true);
                _lifeBarSliceList.Add(lifeBarSlidePrefab);

                for (int i = 1; i < numberOfBar; i++)
                {
                    LifeBarSlice bar = Instantiate(lifeBarSlidePrefab);
                    bar.transform.SetParent(lifeBarSlidePrefab.transform.parent);
                    bar.transform.localPosition = Vector3.zero;
                    bar.transform.localScale = Vector3.one;

                    bar.EnableSlice(true);
                    _lifeBarSliceList.Add(bar);
                }
            }
        }
        else if (lifeBarSlidePrefab != null)
            lifeBarSlidePrefab.gameObject.SetActive(false);

        if (currentLifepoints <= 0)
            _currentLife = _maxLife;
        else
            _currentLife = currentLifepoints;

        lifePointsText.text = LifeConverter(_currentLife) + " / " + LifeConverter(_maxLife);
        lifeBarImage.fillAmount = GetSlicedLifeFillAmount(_currentLife);
    }

    /// <summary>
    /// Returns the fill for the current slice and toggles slice icons. Example: 23000 at 10000 per
    /// slice lights 2 slices and returns 0.3; exactly 20000 returns 1 with 1 lit.
    /// </summary>
    private float GetSlicedLifeFillAmount(float currentLife)
    {
        float lifeFillAmount = 0;
        // With slices, the fill is the fractional part of life per slice, and slice i is lit when
        // at least i + 1 full slices lie below it. Without slices, the fill is the plain ratio to
        // _maxLife.
        if (_lifeBarSliceList.Count > 0)
        {
            lifeFillAmount = (currentLife / lifePointsBySlice);
            int intlifeFillAmount = Mathf.FloorToInt(lifeFillAmount);
            lifeFillAmount = lifeFillAmount - intlifeFillAmount;
            // A life at an exact slice multiple shows its last slice in the full main bar.
            if (lifeFillAmount == 0 && currentLife > 0)
            {
                lifeFillAmount = 1;
                intlifeFillAmount--;
            }

            for (int i = 0; i < _lifeBarSliceList.Count; i++)
            {
                _lifeBarSliceList[i].EnableSlice(i + 1 <= intlifeFillAmount);
            }

        }
        else
            lifeFillAmount = (currentLife / _maxLife);

        return lifeFillAmount;
    }

    /// <summary>
    /// The doki bar gets one slot per 100 points, rounded up: 250 gives 3. With init false the
    /// current doki is kept and only the fill is recomputed.
    /// </summary>
    public void InitMaxDoki(int dokimax, bool init = true)
    {
        _maxDoki = dokimax;

        if(init)
            _doki = dokimax;

        dokiBar.SetNbSlot(Mathf.CeilToInt(_maxDoki / 100));

        dokiBar.fillAmount = _doki / _maxDoki;
    }

    /// <summary>
    /// Steps the fill down by deltaTime times barAnimationSpeed while it is above value / maxValue,
    /// then snaps to that ratio and clears the matching flag. Example: speed 2 at 0.02 s per frame
    /// moves 0.04 per frame, so 0.8 to 0.5 takes eight steps and snaps on the ninth frame.
    /// </summary>
    private void ChangeBarValueNegative(float maxValue, float value, ref float valueTochange, bool isDoki)
    {
        if (valueTochange > (value / maxValue))
        {
            valueTochange = valueTochange - Time.deltaTime * barAnimationSpeed;
        }
        else if (valueTochange != 1)
        {
            valueTochange = (value / maxValue);

            if (isDoki)
                _changeDokiNegative = false;
            else
                _changeLifeNegative = false;
        }
    }

    /// <summary>
    /// Mirror of the negative step: rises while below the target ratio, then snaps to it and clears
    /// the positive flag.
    /// </summary>
    private void ChangeBarValuePositive(float maxValue, float value, ref float valueTochange, bool isDoki)
    {
        if (valueTochange < (value / maxValue))
        {
            valueTochange = valueTochange + Time.deltaTime * barAnimationSpeed;
        }
        else if (valueTochange != 1)
        {
            valueTochange = (value / maxValue);

            if (isDoki)
                _changeDokiPositive = false;
            else
                _changeLifePositive = false;
        }
    }

    public void Blink()
    {
        // Uses the Animator fetched from this GameObject in Awake.
        anim.SetTrigger("Blink");
    }

    public void StopBlink()
    {
        anim.SetTrigger("StopBlink");
    }

    void OnDestroy()
    {
        // The manager is checked before unhooking, so teardown still works when it is already
        // gone.
        if (HandicapMgr.Instance != null)
        {
            HandicapMgr.Instance.OnHandicap -= OnHandicap;
        }
    }

    /// <summary>
    /// One million and above shows truncated thousands with K, so 1234567 becomes "1234K". Smaller
    /// amounts are rounded to whole numbers.
    /// </summary>
    string LifeConverter(float amount)
    {
        if (amount >= 1000000f)
        {
            float newNumber = amount / 1000f;
            return (int)newNumber + "K";
        }
        else
            return amount.ToString("0");
    }
}
