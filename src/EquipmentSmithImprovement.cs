/*
 * Lets the player spend forge bonus points on three bonuses: index 0 XP, 1 cost and 2 time. Points
 * are first staged in local counters, and availableForgeSimulationPts, their running total, is
 * subtracted from the smith's available points wherever those are shown or checked. ConfirmPoints
 * saves the smith, and only a successful callback moves the staged points into it and zeroes the
 * counters. Resetting spent points and buying points each go through a gem popup and act only when
 * the exchange reports success. Every change ends in UpdateBonusInformations, which redraws the
 * selected bonus and all button states.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentSmithImprovement : MonoBehaviour
{
    [Header("Smith level")]
    public Text smithLvl;
    
    public Image xpFillingBar;
    
    public Text xpPoints;
    public Button buyPoints;

    [Header("Bonus btn")]
    public Text availablePoints;

    public GameObject xpSelection;
    public GameObject costSelection;
    public GameObject timeSelection;

    public Text xpLvl;
    public Text costLvl;
    public Text timeLvl;

    [Header("Bonus enhancement")]
    public Text bonusName;

    public Button lessPoints;
    public Button morePoints;

    /// <summary>
    /// Holds the bonus being edited, 0, 1 or 2. SelectBonus leaves it unchanged for any other
    /// index.
    /// </summary>
    private int _selectedBonusIndex;

    /// <summary>
    /// Holds the total of the three staged counters. AddPoints and RemovePoints change it together
    /// with one of them, and all four are zeroed together.
    /// </summary>
    private int availableForgeSimulationPts;

    /// <summary>
    /// Holds the points staged on each bonus but not yet sent to the smith; the display adds them
    /// on top of the spent counts.
    /// </summary>
    private int xpSimulationPts;
    private int costSimulationPts;
    private int timeSimulationPts;

    [Header("Bonus description")]
    public Text previousBonusLvl;
    public Text previousBonusDescription;
    public Text nextBonusLvl;
    public Text nextBonusDescription;

    [Header("Tools")]
    public Button resetButton;
    public Button cancelButton;
    public Button confirmButton;
    /// <summary>
    /// Does nothing while the Forge tutorial question is active. Level labels show spent points +
    /// 1, so a bonus with 0 spent reads level 1. CancelPoints runs before SelectBonus(0) so that
    /// staged points from an earlier visit are cleared before the first redraw.
    /// </summary>
    public void Open()
    {
        if (TutorialManager.TutorialQuestion("Forge"))
            return;

        var smith = GameManager.instance.smith;

        smithLvl.text = smith.smithLevel.Level.ToSpaceString();
        if (smith.smithLevel.CheckIsMaxLevel())
        {
            xpFillingBar.fillAmount = 1;
            xpPoints.text = "MAX";
        }
        else
        {
            xpFillingBar.fillAmount = smith.smithLevel.GetPercentLvlProgress();
            xpPoints.text = smith.smithLevel.GetXpInCurrentLevel().ToString("0") + " / " + smith.smithLevel.GetTotalXpInCurrentLevel().ToString("0");
        }
            
        xpLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (smith.bonusXpSpendPoints + 1);
        costLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (smith.bonusForgeSpendPoints + 1);
        timeLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (smith.bonusTimeSpendPoints + 1);

        CancelPoints();

        SelectBonus(0);

        gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides all three highlights and then shows the one for the index. For an index outside 0–2
    /// nothing is highlighted and the stored selection keeps its old value.
    /// </summary>
    public void SelectBonus(int index)
    {
        xpSelection.SetActive(false);
        costSelection.SetActive(false);
        timeSelection.SetActive(false);
        if (index == 0)
        {
            xpSelection.SetActive(true);
            bonusName.text = TranslationManager.GetTranslationStatic("SmithXPBonusName", "SmithBonus");
            _selectedBonusIndex = index;
        } else if (index == 1)
        {
            costSelection.SetActive(true);
            bonusName.text = TranslationManager.GetTranslationStatic("SmithCostBonusName", "SmithBonus");
            _selectedBonusIndex = index;
        }
        else if (index == 2)
        {
            timeSelection.SetActive(true);
            bonusName.text = TranslationManager.GetTranslationStatic("SmithTimeBonusName", "SmithBonus");
            _selectedBonusIndex = index;
        }
        UpdateBonusInformations(index);
    }

    /// <summary>
    /// The level shown is spent + staged (curLvl). The bonus curve is evaluated at curLvl for the
    /// current text and at curLvl + 1 for the next, as an absolute value rounded to a whole number.
    /// Example with MaxPerBonusPoints 5: 2 spent and 1 staged give curLvl 3, shown as 4/5 with next
    /// 5/5. At curLvl 4, 5 is not below 5, so the next texts are cleared.
    /// </summary>
    private void UpdateBonusInformations(int index)
    {
        Smith smith = GameManager.instance.smith;

        int curLvl = 0;
        int simulationIndex = 0;

        if (index == 0) {
            curLvl = smith.bonusXpSpendPoints + xpSimulationPts;
            simulationIndex = xpSimulationPts;

            xpLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (curLvl + 1).ToSpaceString();
            previousBonusDescription.text = TranslationManager.GetTranslationStatic("SmithXPBonusDescription", "SmithBonus").Replace("%value%", Mathf.Abs(smith.smithStats.bonusXpCurve.Evaluate(curLvl)).ToString("0"));
            if (curLvl + 1 < smith.MaxPerBonusPoints)
                nextBonusDescription.text = TranslationManager.GetTranslationStatic("SmithXPBonusDescription", "SmithBonus").Replace("%value%", Mathf.Abs(smith.smithStats.bonusXpCurve.Evaluate(curLvl + 1)).ToString("0"));
            else
                nextBonusDescription.text = string.Empty;
        } else if (index == 1) {
            curLvl = smith.bonusForgeSpendPoints + costSimulationPts;
            simulationIndex = costSimulationPts;

            costLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (curLvl + 1).ToSpaceString();
            previousBonusDescription.text = TranslationManager.GetTranslationStatic("SmithCostBonusDescription", "SmithBonus").Replace("%value%", Mathf.Abs(smith.smithStats.bonusForgeCostCurve.Evaluate(curLvl)).ToString("0"));
            if (curLvl + 1 < smith.MaxPerBonusPoints)
                nextBonusDescription.text = TranslationManager.GetTranslationStatic("SmithCostBonusDescription", "SmithBonus").Replace("%value%", Mathf.Abs(smith.smithStats.bonusForgeCostCurve.Evaluate(curLvl + 1)).ToString("0"));
            else
                nextBonusDescription.text = string.Empty;
        } else if (index == 2) {
            curLvl = smith.bonusTimeSpendPoints + timeSimulationPts;
            simulationIndex = timeSimulationPts;

            timeLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (curLvl + 1).ToSpaceString();
            previousBonusDescription.text = TranslationManager.GetTranslationStatic("SmithTimeBonusDescription", "SmithBonus").Replace("%value%", Mathf.Abs(smith.smithStats.bonusTimeCurve.Evaluate(curLvl)).ToString("0"));
            if (curLvl + 1 < smith.MaxPerBonusPoints)
                nextBonusDescription.text = TranslationManager.GetTranslationStatic("SmithTimeBonusDescription", "SmithBonus").Replace("%value%", Mathf.Abs(smith.smithStats.bonusTimeCurve.Evaluate(curLvl + 1)).ToString("0"));
            else
                nextBonusDescription.text = string.Empty;
        }

        previousBonusLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + " " + (curLvl + 1) + "/" + smith.MaxPerBonusPoints;
        if (curLvl + 1 < smith.MaxPerBonusPoints)
            nextBonusLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + " " + (curLvl + 2) + "/" + smith.MaxPerBonusPoints;
        else
            nextBonusLvl.text = string.Empty;

        // The plus button is enabled only while curLvl is below the last level (Max − 1) and at
        // least one point is left unstaged; with Max 5, curLvl 4 disables it. The minus button
        // needs staged points overall and on this bonus.
        morePoints.interactable = curLvl < smith.MaxPerBonusPoints - 1 && smith.AvailableForgePoints - availableForgeSimulationPts > 0;
        lessPoints.interactable = availableForgeSimulationPts > 0 && simulationIndex > 0;

        // Confirm and cancel are enabled only when something is staged. Reset is enabled when any
        // bonus has spent points on the smith itself.
        confirmButton.interactable = cancelButton.interactable = availableForgeSimulationPts > 0;
        resetButton.interactable = smith.bonusForgeSpendPoints > 0 || smith.bonusTimeSpendPoints > 0 || smith.bonusXpSpendPoints > 0;
        // Stays enabled while buyedBonusPoints is below 10, since 20 + 10 is no longer below 30.
        buyPoints.interactable = 20 + smith.buyedBonusPoints < 30;

        availablePoints.text = TranslationManager.GetTranslationStatic("AvailablePoints", "SmithBonus") + (GameManager.instance.smith.AvailableForgePoints - availableForgeSimulationPts).ToSpaceString();
    }
    /// <summary>
    /// Acts only if an unstaged point remains. The selected bonus's spent + staged total must be
    /// below MaxPerBonusPoints. If no counter moves, the redraw still runs.
    /// </summary>
    public void AddPoints()
    {
        if (GameManager.instance.smith.AvailableForgePoints - availableForgeSimulationPts > 0)
        {
            if (_selectedBonusIndex == 0 && GameManager.instance.smith.bonusXpSpendPoints + xpSimulationPts < GameManager.instance.smith.MaxPerBonusPoints)
            {
                xpSimulationPts++;
                availableForgeSimulationPts++;
            }
            else if (_selectedBonusIndex == 1 && GameManager.instance.smith.bonusForgeSpendPoints + costSimulationPts < GameManager.instance.smith.MaxPerBonusPoints)
            {
                costSimulationPts++;
                availableForgeSimulationPts++;
            }
            else if (_selectedBonusIndex == 2 && GameManager.instance.smith.bonusTimeSpendPoints + timeSimulationPts < GameManager.instance.smith.MaxPerBonusPoints)
            {
                timeSimulationPts++;
                availableForgeSimulationPts++;
            }

            UpdateBonusInformations(_selectedBonusIndex);
        }
    }
    /// <summary>
    /// Takes one staged point back from the selected bonus. The method checks only the overall
    /// staged total and relies on the minus button, which is enabled only when this bonus has
    /// staged points, to keep its counter from going negative.
    /// </summary>
    public void RemovePoints()
    {
        if (availableForgeSimulationPts > 0)
        {
            if (_selectedBonusIndex == 0)
            {
                xpSimulationPts--;
                availableForgeSimulationPts--;
            }
            else if (_selectedBonusIndex == 1)
            {
                costSimulationPts--;
                availableForgeSimulationPts--;
            }
            else if (_selectedBonusIndex == 2)
            {
                timeSimulationPts--;
                availableForgeSimulationPts--;
            }

            UpdateBonusInformations(_selectedBonusIndex);
        }
    }
    /// <summary>
    /// Staged points are not applied here; they wait for the save's callback.
    /// </summary>
    public void ConfirmPoints()
    {
        GameManager.instance.smith.UpdateSO(null, ConfirmPointCallback, true, true);
    }
    /// <summary>
    /// On success, the staged points are added to the smith, all counters are zeroed, and the
    /// labels are rebuilt from the new spent counts. On failure only a network popup is shown, and
    /// the staged points stay so the player can confirm again.
    /// </summary>
    private void ConfirmPointCallback(object obj, System.Exception exception, object userSate)
    {
        if (exception == null)
        {
            GameManager.instance.smith.AddBonusPoints(xpSimulationPts, costSimulationPts, timeSimulationPts);
            timeSimulationPts = costSimulationPts = xpSimulationPts = availableForgeSimulationPts = 0;
            xpLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusXpSpendPoints + 1);
            costLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusForgeSpendPoints + 1);
            timeLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusTimeSpendPoints + 1);
            UpdateBonusInformations(_selectedBonusIndex);
        }
        else
        {
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("TryLaterMessage", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"));
        }
    }
    /// <summary>
    /// Discards all staged points and returns the labels to spent + 1.
    /// </summary>
    public void CancelPoints()
    {
        timeSimulationPts = costSimulationPts = xpSimulationPts = availableForgeSimulationPts = 0;

        xpLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusXpSpendPoints + 1);
        costLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusForgeSpendPoints + 1);
        timeLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusTimeSpendPoints + 1);

        UpdateBonusInformations(_selectedBonusIndex);
    }
    /// <summary>
    /// Nothing changes here. The smith's points are reset only in OnResetExchange, once the popup
    /// reports a successful payment of resetBonusCost gems.
    /// </summary>
    public void ResetPoints()
    {
        PopUpUseRessources popUp = (PopUpUseRessources)PopUpManager.Instance.Show(PopUpManager.PopUpType.UseRessources, TranslationManager.GetTranslationStatic("ResetBonusPoints", "Smith"), TranslationManager.GetTranslationStatic("Smith", "Smith"));
        popUp.SetMissingRessources(GameManager.instance.smith.smithStats.resetBonusCost, Currencies.Currency.Gems);
        popUp.OnExchange += OnResetExchange;
    }
    /// <summary>
    /// After the reset, the level labels are rebuilt from the smith's counters and the panel is
    /// redrawn.
    /// </summary>
    void OnResetExchange(bool success, int ressourceCount, Currencies.Currency currencyType)
    {
        if (!success)
            return;

        GameManager.instance.smith.ResetPoints();
        xpLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusXpSpendPoints + 1);
        costLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusForgeSpendPoints + 1);
        timeLvl.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + (GameManager.instance.smith.bonusTimeSpendPoints + 1);

        UpdateBonusInformations(_selectedBonusIndex);
    }
    /// <summary>
    /// Asks for buySmithPoint gems; the purchase happens only in OnBuyPointsExchange on success.
    /// </summary>
    public void BuyPoints()
    {
        PopUpUseRessources popUp = (PopUpUseRessources)PopUpManager.Instance.Show(PopUpManager.PopUpType.UseRessources, TranslationManager.GetTranslationStatic("BuyBonusPoints", "Smith"), TranslationManager.GetTranslationStatic("Smith", "Smith"));
        popUp.SetMissingRessources(GameManager.instance.smith.smithStats.buySmithPoint, Currencies.Currency.Gems);
        popUp.OnExchange += OnBuyPointsExchange;
    }
    /// <summary>
    /// The redraw refreshes the available-point text and the plus and buy buttons after the
    /// purchase.
    /// </summary>
    void OnBuyPointsExchange(bool success, int ressourceCount, Currencies.Currency currencyType)
    {
        if (!success)
            return;
        GameManager.instance.smith.BuyBonusPoints();

        UpdateBonusInformations(_selectedBonusIndex);
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
