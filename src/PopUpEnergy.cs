/*
 * Offers two ways to refill energy: pay gems for a fixed amount, or watch a rewarded ad for
 * another amount. Init sets the amounts and labels and must run before either button is used. The
 * gem path refreshes the profile, checks the balance, applies the exchange locally and commits it,
 * and undoes the local change if the commit fails. Without enough gems it either sends the player
 * to the gem shop on close or re-enables the ad button. A successful refill by either path calls
 * OnEnergyRefillImpl.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class PopUpEnergy : PopUpInfo
{
    public delegate void OnEnergyRefill();

    public Text pubEnergyCountTxt;
    public Text gemsEnergyCountTxt;
    public Text gemsEnergyCostTxt;

    public Button gemButton;
    public Button pubButton;

    /// <summary>
    /// Optional listener; it may stay null.
    /// </summary>
    public OnEnergyRefill OnEnergyRefillImpl;

    /// <summary>
    /// All three are 0 until Init sets them.
    /// </summary>
    int _gemsEnergyCost = 0;
    int _energyGemsCount = 0;
    int _energyPubCount = 0;

    /// <summary>
    /// When false, a player short of gems keeps the popup open with only the ad button usable.
    /// </summary>
    public bool allowGoToShop = true;

    public void Init(int pubEnergyCount, int gemsEnergyCount, int gemsEnergyCost)
    {
        pubEnergyCountTxt.text = pubEnergyCount.ToSpaceString();
        gemsEnergyCountTxt.text = gemsEnergyCount.ToSpaceString();
        gemsEnergyCostTxt.text = gemsEnergyCost.ToSpaceString();

        _energyGemsCount = gemsEnergyCount;
        _energyPubCount = pubEnergyCount;
        _gemsEnergyCost = gemsEnergyCost;
    }

    public void OnPubClick()
    {
        StartCoroutine(ShowRewardedAd());
        
    }
    

    public void OnGemClick()
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("PopUpJinraiPurchase::OnConfirmClick : GameManager is null. Operation aborted.");
            return;
        }

        // Both buttons are locked against repeat taps while the request runs; only the no-shop
        // branch below re-enables one of them.
        gemButton.interactable = false;
        pubButton.interactable = false;

        GameManager.instance.playerProfil.UpdateSO(null, OnPlayerProfilUpdated);          
    }

    void OnPlayerProfilUpdated(object playerProfil, Exception ex, object userState)
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("PopUpEnergy::OnPlayerProfilUpdated : GameManager is null. Operation aborted.");
            return;
        }

        if (ex == null)
        {
            // The balance is read after the refresh, so the check uses server data. With a cost of
            // 50, a balance of 50 passes and 49 goes to the shop branch.
            int gemEnergyCount = GameManager.instance.playerProfil.user.gems;

            if (gemEnergyCount >= _gemsEnergyCost)
            {
                if (EnergyMgr.instance == null)
                {
                    Debug.LogError("PopUpEnergy::OnPlayerProfilUpdated : EnergyMgr not found... Can't exchange energy.");
                    return;
                }

                GameManager.instance.playerProfil.user.energy += _energyGemsCount;
                GameManager.instance.playerProfil.user.gems -= _gemsEnergyCost;

                // Gems and energy are committed together under one call.
                GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Gems, UpdateTag.Energy }, true }, OnPlayerProfilSent);
            }
            else
            {
                if (allowGoToShop == true)
                {
                    // Runs when the popup closes, so the gem purchase flow opens after Hide.
                    SetCloseCallBack(() =>
                    {
                        RessourcesMgr.StaticGetMoreGems();
                    });

                    Hide();
                }
                else
                {
                    pubButton.interactable = true;
                }
            }
        }
        else
        {
            Debug.Log("PopUpSpiritPurchase::OnPlayerProfilUpdated : Failed to update player profil from data base. Reason = " + ex.Message);
        }
    }

    void OnPlayerProfilSent(object playerProfil, Exception ex, object userState)
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("PopUpSpiritPurchase::OnPlayerProfilSent : GameManager is null. Operation aborted.");
            return;
        }

        if (ex == null)
        {
            if (OnEnergyRefillImpl != null)
            {
                OnEnergyRefillImpl();
            }

            Hide();
        }
        else
        {
            // Reverses the local exchange so the totals match what the server kept.
            GameManager.instance.playerProfil.user.energy -= _energyGemsCount;
            GameManager.instance.playerProfil.user.gems += _gemsEnergyCost;

            Debug.Log("PopUpSpiritPurchase::OnPlayerProfilSent : Failed to sent player profil to data base. Reason = " + ex.Message);
        }
    }

    /// <summary>
    /// Initializes advertising, waits frame by frame until it reports ready, then shows
    /// "rewardedVideo" with HandleShowResult as the result callback.
    /// </summary>
    public IEnumerator ShowRewardedAd()
    {
        Advertisement.Initialize("YOUR_GAME_ID");

        while (!Advertisement.IsReady())
        {
            yield return null;
        }


        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Only Finished grants energy. That commit has no callback, so the refill listener runs
    /// without waiting for it. CanDestroy runs for every result.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                GameManager.instance.playerProfil.user.energy += _energyPubCount;
                GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Energy } });
                if (OnEnergyRefillImpl != null)
                {
                    OnEnergyRefillImpl();
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        CanDestroy();
    }

}
