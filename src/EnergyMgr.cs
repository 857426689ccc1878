using System;
using UnityEngine;

/// <summary>
/// The player's energy, spent to start fights: the recovery settings and timer of its
/// EnergyTracker, run every frame. One is kept across scenes.
/// </summary>
public class EnergyMgr : MonoBehaviour
{
    public static EnergyMgr instance;

    public EnergyTracker tracker = new EnergyTracker();

    private float _recoverTime;

    public int MaxEnergy
    {
        get { return tracker.MaxEnergy; }
    }

    public bool Empty
    {
        get { return tracker.Energy <= 0; }
    }

    public bool Full
    {
        get { return tracker.isMaxEnergy; }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        _recoverTime += Time.deltaTime;
        tracker.UpdateTimePassed(ref _recoverTime);
    }

    public void AddEnergy(int energy, Action<object, Exception, object> callback = null)
    {
        tracker.AddEnergy(energy, callback);
    }

    public void SpendEnergy(int energy, Action<bool> callback)
    {
        tracker.SpendEnergy(energy, callback);
    }

    /// <summary>
    /// True when the player has energy to spend; otherwise, when asked, the EnergyEmpty popup
    /// offers a refill (onRefill once refilled, onClose when closed).
    /// </summary>
    public static bool CheckMaxEnergy(bool showPopup, PopUpEnergy.OnEnergyRefill onRefill = null, bool allowGoToShop = true, Action onClose = null)
    {
        if (instance != null && !instance.Empty)
        {
            return true;
        }
        if (showPopup)
        {
            PopUpEnergy popup = (PopUpEnergy)PopUpManager.Instance.Show(PopUpManager.PopUpType.EnergyEmpty,
                TranslationManager.GetTranslationStatic("EnergyEmptyMessage", "Energy"), TranslationManager.GetTranslationStatic("EnergyEmptyTitle", "Energy"), string.Empty);
            popup.OnEnergyRefillImpl = onRefill;
            popup.allowGoToShop = allowGoToShop;
            if (onClose != null)
            {
                popup.SetCloseCallBack(onClose);
            }
        }
        return false;
    }
}
