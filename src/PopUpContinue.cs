/*
 * Shows a boss-fight continue prompt. It refreshes boss event data, fills in the boss's name,
 * life, level, rank, group score and entries out of 3, and then prices continuing in energy or
 * gems. The arguments it is called with are ignored, because the price is decided in the callback.
 * If the refresh fails, the player goes back to the main menu and sees a network error popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpContinue : PopUpUseRessources
{
    public Text bossName;
    public Text rank;
    public Text totalDamage;
    public Text inflictedDamage;
    public Text bossLevel;
    public Text entry;
    public Image bossAvatar;

    public override void SetMissingRessources(int ressource, Currencies.Currency currency, bool feedbackPopup = true)
    {
        // All display and pricing is deferred to GetRankCallback.
        GameManager.instance.bossEvents.UpdateSO(null, GetRankCallback);
    }

    void GetRankCallback(object obj, System.Exception error, object userState)
    {

        if (error == null)
        {
            bossName.text = "The Prisoner";
            totalDamage.text = GameManager.instance.bossEvents.boss.currentLife + " / " + GameManager.instance.bossEvents.boss.maxLife;
            bossLevel.text = GameManager.instance.bossEvents.GetBossLevel();
            rank.text = GameManager.instance.bossEvents.GetRank().ToString();
            inflictedDamage.text = GameManager.instance.bossEvents.groupBoss.score.ToSpaceString();
            int currentEntry = GameManager.instance.bossEvents.GetEntry();
            entry.text = currentEntry + " / 3";

            // With any entry left, continuing costs 1 Energy; at 0 entries it costs 2 Gems. false
            // turns off the base feedback popup.
            if (currentEntry > 0)
            {
                base.SetMissingRessources(1, Currencies.Currency.Energy, false);
            }
            else
            {
                base.SetMissingRessources(2, Currencies.Currency.Gems, false);
            }

            // The CanvasGroup is removed and "Show" is triggered only after the data has arrived,
            // so the popup appears already filled in.
            Destroy(GetComponent<CanvasGroup>());
            GetComponent<Animator>().SetTrigger("Show");
            
        }
        else
        {
            SmoothSceneLoader.SwitchToScene("Main Menu", delegate (object o) {

                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("TryLaterMessage", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"));
            }
);
        }
    }
}
