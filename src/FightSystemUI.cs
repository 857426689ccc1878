/*
 * Drives the fight screen: the intro, the fighter reveal, the per-slot countdown, react feedback
 * sprites and the boss-event continue offer. Animator state changes arrive through
 * IOEventBehaviour.OnIOEvent. The end of the intro leads to SwitchIntroToFight, InitFightSlot and
 * FightSystem.DisplayFighterz, and the end of the JanKenPon state closes the symbol choice through
 * FightSystem.SendSymbol. LaunchFight, which also runs on each roundEnded, and FightSystem's
 * AnimationEnded both run JankenPonAnimation, which advances the slot and starts the next
 * countdown.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class FightSystemUI : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy.
    /// </summary>
    public static FightSystemUI instance;

    /// <summary>
    /// Raised by StartThunderAnim; cleared in OnDestroy.
    /// </summary>
    public event System.Action OnResize;

    public Animator introPerchemin, lifeBars, dokiBars, vortex, janKenPon;
    public SymbolPanelAnimation symbolPanelAnimation;
    public ReactPanelAnimation reactPanelAnimation;
    public GameObject introPercheminP1, introPercheminP2, allRoll, speedLigneP1, leftSpeedLine, speedLigneP2, rightSpeedLine;
    public GameObject reactPrefab;
    /// <summary>
    /// DisplayReact picks one of these per reaction.
    /// </summary>
    public Sprite badSprite, okSprite, greatSprite, perfectSprite, missSprite;
    public Transform displayReactHelper;
    /// <summary>
    /// Set by SwitchIntroToFight; WaitForPlayer polls it.
    /// </summary>
    private bool introFinished;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads FightSystem.instance, so FightSystem's Awake must already have run. The feedback
    /// sprites' textures are registered with the memory manager.
    /// </summary>
    private void Start()
    {
        TextureMemoryManager.AddTextureStatic(badSprite.texture);
        TextureMemoryManager.AddTextureStatic(okSprite.texture);
        TextureMemoryManager.AddTextureStatic(greatSprite.texture);
        TextureMemoryManager.AddTextureStatic(perfectSprite.texture);
        TextureMemoryManager.AddTextureStatic(missSprite.texture);

        IOEventBehaviour.OnIOEvent += new IOEventBehaviour.IOEventHandler(IOEventBehaviour_OnIOEvent);

        FightSystem.instance.roundSetter.roundEnded += LaunchFight;

        StartCoroutine(TestPref());
    }

    /// <summary>
    /// Checks every 0.125s and logs once reactPrefab becomes null.
    /// </summary>
    private IEnumerator TestPref()
    {
        while (reactPrefab != null)
        {
            yield return new WaitForSeconds(0.125f);
        }
        Debug.Log("******************************************** reactPrefab NULL ******************************************************");
    }

    /// <summary>
    /// Starts the intro chain; the animator's state callbacks drive the rest.
    /// </summary>
    public void LaunchIntro()
    {
        speedLigneP1.SetActive(true);
        introPerchemin.SetTrigger("Start");

        TutorialManager.TutorialNextStep("FightSystemStartIntro");
    }

    /// <summary>
    /// Removes the intro objects and the remaining speed lines, then opens the fight slot.
    /// </summary>
    public void SwitchIntroToFight()
    {
        Destroy(introPercheminP1.gameObject);
        Destroy(introPercheminP2.gameObject);
        Destroy(speedLigneP1);
        Destroy(speedLigneP2);
        allRoll.SetActive(false);
        leftSpeedLine.SetActive(false);
        rightSpeedLine.SetActive(false);
        introFinished = true;
        StartCoroutine(InitFightSlot());
    }

    /// <summary>
    /// Shows the bars and vortex, then after 0.75s runs FightSystem.DisplayFighterz as a coroutine
    /// of this component.
    /// </summary>
    public IEnumerator InitFightSlot()
    {
        lifeBars.SetTrigger("Show");
        dokiBars.SetTrigger("Show");
        vortex.SetTrigger("Show");
        yield return new WaitForSeconds(0.75f);
        StartCoroutine(FightSystem.instance.DisplayFighterz());
    }

    /// <summary>
    /// Reacts to animator state changes by action name; names not listed here are ignored.
    /// </summary>
    private void IOEventBehaviour_OnIOEvent(StateBehaviour state, string actionName)
    {
        switch (state)
        {
            case StateBehaviour.Enter:
                {
                    // Entering the intro swaps the first speed line for the second.
                    if (actionName == "Intro")
                    {
                        Destroy(speedLigneP1);
                        speedLigneP2.SetActive(true);
                    }
                    break;
                }
            case StateBehaviour.Exit:
                {
                    if (actionName == "Intro")
                    {
                        Destroy(speedLigneP2);
                        leftSpeedLine.SetActive(true);
                        rightSpeedLine.SetActive(true);
                    }
                    // The end of the intro-to-fight transition tears down the intro.
                    if (actionName == "IntroToFight")
                    {
                        SwitchIntroToFight();
                    }

                    // The end of the countdown hides the symbol panel and closes player 1's choice
                    // window.
                    if (actionName == "JanKenPon")
                    {
                        StartCoroutine(StartThunderAnim());
                        FightSystem.instance.SendSymbol();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Shows the waiting text only after the intro has finished, checking every 0.125s.
    /// </summary>
    public IEnumerator WaitForPlayer()
    {
        while (!introFinished)
        {
            yield return new WaitForSeconds(0.125f);
        }
        InfoText.instance.Show("Waiting for player !", true);
    }

    public void LaunchFight()
    {
        Debug.Log("LaunchFight");
        InfoText.instance.Show("Fight !", false);
        StartCoroutine(instance.JankenPonAnimation());
    }

    /// <summary>
    /// Waits 1s, then keeps waiting while a passive bonus or handicap is still playing. Unless the
    /// fight has ended, the slot is advanced first. The panel and countdown appear only while the
    /// new CurrentSlot is below SlotRoundsNumber: with 3 slots per round, a slot of 3 after
    /// SlotEnded shows nothing.
    /// </summary>
    public IEnumerator JankenPonAnimation()
    {
        yield return new WaitForSeconds(1f);
        while (FightPassiveBonusManager.LaunchingBonus || HandicapMgr.LaunchingHandicap)
        {
            yield return new WaitForSeconds(0.2f);
        }

        if (!FightSystem.instance.IsFightEnded)
        {
            FightSystem.instance.roundSetter.SlotEnded();
            if (FightSystem.instance.roundSetter.CurrentSlot < RoundSetter.SlotRoundsNumber)
            {
                symbolPanelAnimation.Show();
                yield return new WaitForSeconds(2f);
                janKenPon.SetTrigger("Start");
            }
            yield break;
        }

        yield break;
    }

    /// <summary>
    /// Acts only in BossEvent mode. With at least 1 energy the popup asks for 2 energy. Otherwise
    /// it asks for the gem value of 2 energy if the user can pay it. When the user cannot pay, the
    /// fight ends at once through OnContinue(false, ...).
    /// </summary>
    public void TryContinue()
    {
        if(GameMode.FightMode == GameMode.Mode.BossEvent)
        {
            bool continueWithMoney = true;
            PopUpContinue popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.Continue, string.Empty, string.Empty, string.Empty, null, null) as PopUpContinue;

            if(GameManager.instance.playerProfil.user.energy >= 1)
            {
                popup.SetMissingRessources(2, Currencies.Currency.Energy);
            }
            else
            {
                int numGem = GameManager.instance.currencies.Convert(2, Currencies.Currency.Energy, Currencies.Currency.Gems);
                if(GameManager.instance.playerProfil.user.gems >= numGem)
                {
                    popup.SetMissingRessources(numGem, Currencies.Currency.Gems);
                }
                else
                {
                    continueWithMoney = false;
                }
            }
            if(continueWithMoney)
            {
                popup.OnExchange += OnContinue;
            }
            else
            {
                OnContinue(false, -1, Currencies.Currency.Gems);
            }
        }

    }

    /// <summary>
    /// Success registers a new boss entry; anything else ends the fight instantly.
    /// </summary>
    private void OnContinue(bool success, int ressourceCount, Currencies.Currency currencyType)
    {
        if(success)
        {
            GameManager.instance.bossEvents.SetEntry(SetEntryCallback, null);
        }
        else
        {
            StartCoroutine(FightSystem.instance.EndFightInstant());
        }
    }

    /// <summary>
    /// On success fighter 0 is healed by 100 and revived. On error a retry popup is shown, and its
    /// answer loops back here or ends the fight.
    /// </summary>
    private void SetEntryCallback(object obj, Exception error, object userstate)
    {
        if (error == null)
        {
            FighterManager.instance.Fighters[0].LifeFighter.AddCurrentLife(100, true, true);
            FighterManager.instance.Fighters[0].fighterGo.Revive();
        }
        else
        {
            PopUpYesNo popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo,
                                                        TranslationManager.GetTranslationStatic("RetryMessage", "Errors"),
                                                        TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
                                                        string.Empty,
                                                        null, null, true) as PopUpYesNo;
            popup.OnClickedHandler += popup_OnClickedHandler;
        }
    }

    private void popup_OnClickedHandler(bool isYes, object userState = null)
    {
        if (isYes)
        {
            GameManager.instance.bossEvents.SetEntry(SetEntryCallback, null);
        }
        else
        {
            StartCoroutine(FightSystem.instance.EndFightInstant());
        }
    }

    /// <summary>
    /// Hides the symbol panel and notifies OnResize subscribers.
    /// </summary>
    public IEnumerator StartThunderAnim()
    {
        symbolPanelAnimation.Hide();
        if (OnResize != null)
        {
            OnResize();
        }
        yield return null;
    }

    /// <summary>
    /// After 1s hides the react panel and both parchments.
    /// </summary>
    public IEnumerator StopThunderAnim()
    {
        yield return new WaitForSeconds(1f);

        reactPanelAnimation.Hide();
        FightSystem.instance.percheminJ1.Hide();
        FightSystem.instance.percheminJ2.Hide();
    }

    /// <summary>
    /// Skipped whenever the tutorial forces an OK. A missed reaction shows the miss sprite.
    /// Category 0 shows bad, or perfect for an inaction, and categories 1, 2 and 3 show ok, great
    /// and perfect. Any other category keeps the prefab's own sprite.
    /// </summary>
    public void DisplayReact(bool success, int category, bool inaction = false)
    {
        if (TutorialManager.TutorialQuestion("ForceOk"))
        {
            return;
        }
        GameObject react = Instantiate(reactPrefab);
        Vector3 scale = react.transform.localScale;
        // Parenting without keeping world position and then restoring the saved scale keeps the
        // prefab's own size under the helper.
        react.transform.SetParent(displayReactHelper,false);
        react.transform.localScale = scale;
        RectTransform reactRect = react.GetComponent<RectTransform>();
        reactRect.anchoredPosition3D = Vector3.zero;
        Image reactImage = react.GetComponentInChildren<Image>();
        if (reactImage != null)
        {
            if (!success)
            {
                reactImage.sprite = missSprite;
            }
            else
            {
                switch (category)
                {
                    case 0:
                        {
                            if (!inaction)
                            {
                                reactImage.sprite = badSprite;
                            }
                            else
                            {
                                reactImage.sprite = perfectSprite;
                            }
                            break;
                        }
                    case 1:
                        {
                            reactImage.sprite = okSprite;
                            break;
                        }
                    case 2:
                        {
                            reactImage.sprite = greatSprite;
                            break;
                        }
                    case 3:
                        {
                            reactImage.sprite = perfectSprite;
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribing with a new delegate works because delegates for the same method and target
    /// compare equal.
    /// </summary>
    private void OnDestroy()
    {
        reactPrefab = null;
        badSprite = null;
        okSprite = null;
        greatSprite = null;
        perfectSprite = null;
        missSprite = null;
        introPerchemin = null;
        lifeBars = null;
        dokiBars = null;
        vortex = null;
        janKenPon = null;
        symbolPanelAnimation = null;
        reactPanelAnimation = null;
        introPercheminP1 = null;
        introPercheminP2 = null;
        allRoll = null;
        speedLigneP1 = null;
        leftSpeedLine = null;
        speedLigneP2 = null;
        rightSpeedLine = null;
        displayReactHelper = null;
        OnResize = null;
        IOEventBehaviour.OnIOEvent -= new IOEventBehaviour.IOEventHandler(IOEventBehaviour_OnIOEvent);
        instance = null;
    }
}
