using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script qui gère l'apparition des handicap et la persistence dans plusieurs écrans.
/// De plus, appel les fonctions qui doivent fonctionner lorsqu'un handicap est actif (feedback par exemple).
/// </summary>
public class HandicapMgr : MonoBehaviour , IEventCaller
{
    private static HandicapMgr instance;
    public static bool LaunchingHandicap
    {
        get
        {
            // Reads false before the manager exists or after it is destroyed.
            if (instance == null)
            {
                return false;
            }

            return instance._launchingHandicap;
        }
    }

    public static HandicapMgr Instance
    {
        get
        {
            return instance;
        }
    }
    #region Delegate
    /// <summary>
    /// the param active mean active the modification, else deactivate (or return to normal)
    /// </summary>
    /// <param name="handicaps"></param>
    /// <param name="active"></param>
    public delegate void HandicapHandler(List<IHandicap> handicaps, bool active, Player launchedPlayer, int duration);
    #endregion
    #region Event
    public event HandicapHandler OnHandicap;
    #endregion
    /// <summary>
    /// les handicaps qui sont actuellement actifs
    /// </summary>
    private List<RaisedHandicap> _handicapRaised;
    /// <summary>
    /// Géré l'animation de feedback quand un handicap est actif
    /// </summary>
    public GameObject feedbackAnimator;
    private string _lastHandicapName;
    private Player _lastHandicapLaunchedPlayer;
    private bool _launchingHandicap;

    [Header("Jinrai Fail")]
    public GameObject faileGo;
    #region Start
    private void Awake()
    {
        // Only the first manager registers; a second one never becomes the instance.
        if (instance == null)
        {
            instance = this;
        }
    }    

    /// <summary>
    /// Initialisation de la liste des handicaps en cours + listening sur RoundSetter pour la durée des handicaps
    /// </summary>
    void Start ()
    {
        _handicapRaised = new List<RaisedHandicap>();

        // Durations count down on each slot end reported by RoundSetter.
        RoundSetter.instance.slotEnded += new System.Action<int>(RoundSetter_slotEnded);
    }
    #endregion

    #region RoundSetter
    /// <summary>
    /// A la fin de chaque slot, lancé par RoundSetter, reduit la "durée" (nombre de slot avant la fin de l'handicap) de l'handicap.
    /// Si le handicap arrive à la fin de sa durée, il est désactivé.
    /// </summary>
    /// <param name="currentSlot"></param>
    private void RoundSetter_slotEnded(int currentSlot)
    {
        for (int i = _handicapRaised.Count - 1; i >= 0; i--)
        {
            _handicapRaised[i].duration -= 1;
            Debug.Log("HandicapMgr:RoundSetter_slotEnded: Handicap duration : " + _handicapRaised[i].duration);
            // Expiry happens below zero, so a duration of 2 lasts through three slot ends.
            if(_handicapRaised[i].duration < 0)
            {
                // Each handicap list holds a normal entry at 0 and a handicapped one at 1.
                Debug.Log("HandicapMgr:RoundSetter_slotEnded: Handicap ended : " + _handicapRaised[i].raisedHandicap[1].GetType().ToString());
                // active : false permet d'enlever l'handicap après la durée effétué.
                // launchedPlayer : Besoin de savoir sur quel joueur on veut enlever l'handicap.
                RaiseHandicap(_handicapRaised[i].raisedHandicap, false, -1, _handicapRaised[i].launchedPlayer);
            }
        }
    }
    #endregion

    #region Methods
    public bool CheckCure(Player player)
    {
        bool result = false;
        // An antidote on the adversary triggers the counter two seconds later; only the last
        // player is kept, so overlapping calls share it.
        if(FightPassiveBonusManager.TypeIsActive(PassiveBonusType.Antidote, player.GetAdversary()))
        {
            _lastHandicapLaunchedPlayer = player;
            Invoke("ExecuteCounterHandicap", 2f);
            result = true;
        }
        return result;

    }

    public void ThrowFail(Player player)
    {
        // Places the fail effect one unit above the fighter's head bone before it shows.
        faileGo.transform.position = FighterManager.instance.Fighters[(int)player].fighterGo.GetComponent<Spine.Unity.SkeletonUtility>().GetBoneTransform("Particle_Head").position + new Vector3(0, 1);
        Invoke("ExecuteThrowFail", 2.7f);
    }

    void ExecuteThrowFail()
    {
        faileGo.SetActive(true);
    }

    /// <summary>
    /// Permet de lancer un handicap sur un autre périphérique.
    /// </summary>
    /// <param name="handicaps"></param>
    /// <param name="active"></param>
    /// <param name="duration"></param>
    /// <returns></returns>
    public bool RaiseHandicap(List<IHandicap> handicaps, bool active, int duration  , Player launchedPlayer)
    {
        bool handicapAdded = false;

        //Ajout de l'handicap
        if (active)
        {
            // One entry per handicap type and player; the type is compared by the normal entry at
            // index 0.
            if (!_handicapRaised.Exists(hR => hR.raisedHandicap[0].GetType().ToString() == handicaps[0].GetType().ToString() && hR.launchedPlayer == launchedPlayer))
            {
                RaisedHandicap newHandicap = new RaisedHandicap(handicaps, active, duration  , launchedPlayer);
                _handicapRaised.Add(newHandicap);
                handicapAdded = true;

                // OnHandicap is called without a null check, so at least one Handicapable must be
                // listening.
                OnHandicap(newHandicap.raisedHandicap, true, launchedPlayer, duration);
                Debug.Log("HandicapMgr:RaiseHandicap: Handicap added : " + handicaps[1].GetType().ToString());
            }
            else
            {
                // Re-raising resets the duration of this player's entry of the type.
                _handicapRaised.Find(hR => hR.raisedHandicap[0].GetType().ToString() == handicaps[0].GetType().ToString() && hR.launchedPlayer == launchedPlayer).duration = duration;
                Debug.Log("HandicapMgr:RaiseHandicap: Handicap reset : " + handicaps[1].GetType().ToString());
            }

            // Stored for the delayed ExecuteHandicap feedback.
            _lastHandicapName = handicaps[0].GetType().ToString().Replace("Normal", string.Empty);
        }
        //Retire l'handicap
        else
        {
            int removeIndex = _handicapRaised.FindIndex(hR => hR.raisedHandicap[0].GetType().ToString() == handicaps[0].GetType().ToString() && hR.launchedPlayer ==  launchedPlayer);
            if (removeIndex >= 0)
            {
                // Listeners are told before the entry is removed.
                OnHandicap(handicaps, false, launchedPlayer, 0);
                _handicapRaised.RemoveAt(removeIndex);
                Debug.Log("HandicapMgr:RaiseHandicap: Handicap removed : " + handicaps[1].GetType().ToString());
            }
            else
            {
                Debug.LogError("HandicapMgr:RaiseHandicap: Try to disable " + handicaps[0].GetType().ToString()
                    + " but handicap not found.");
            }
        }
        return handicapAdded;
    }

    /// <summary>
    /// Removes every handicap that launchedPlayer raised.
    /// </summary>
    public void CureHandicaps(Player launchedPlayer)
    {
        for (int i = _handicapRaised.Count - 1; i >= 0; i--)
        {
            if (_handicapRaised[i].launchedPlayer == launchedPlayer)
            {
                RaiseHandicap(_handicapRaised[i].raisedHandicap, false, -1, launchedPlayer);
            }
        }
    }

    public void ExecuteHandicapLate()
    {
        Invoke("ExecuteHandicap", 2f);
    }
    /// <summary>
    /// Lance le feedback du dernier handicap ajouté.
    /// </summary>
    private void ExecuteHandicap()
    {
        ExecuteHandicapFeedback(_lastHandicapName);
    }

    /// <summary>
    /// Execution du feedback d'handicap
    /// </summary>
    /// <param name="handicap"></param>
    public void ExecuteHandicapFeedback(IHandicap handicap)
    {
        ExecuteHandicapFeedback(handicap.GetType().ToString());
    }

    /// <summary>
    /// Execution du feedback d'handicap
    /// </summary>
    /// <param name="handicapName"></param>
    public void ExecuteHandicapFeedback(string handicapName)
    {
        handicapName = handicapName.Replace("Handicap", string.Empty);
        handicapName = handicapName.Replace("Normal", string.Empty);
        // Stays true until EventImplementation is called from the feedback animation.
        _launchingHandicap = true;
        feedbackAnimator.SetActive(true);
    }
    #endregion

    private void ExecuteCounterHandicap()
    {
        FightPassiveBonusManager.ExecuteBonus(_lastHandicapLaunchedPlayer.GetAdversary());
    }

    #region CallableFunc
    /// <summary>
    /// Called from inspector
    /// </summary>
    /// <param name="argument"></param>
    public void EventImplementation(string argument = null)
    {
        if (_launchingHandicap)
        {
            _launchingHandicap = false;
        }
    }
    #endregion

    private void OnDestroy()
    {
        instance = null;
        // Clearing listeners drops references to destroyed objects.
        OnHandicap = null;
        _handicapRaised = null;
        feedbackAnimator = null;
        faileGo = null;
    }

    /// <summary>
    /// Class utilisé pour savoir quel HaP est utilisé + sa durée + quel joueur l'a lancé.
    /// </summary>
    private class RaisedHandicap
    {
        public List<IHandicap> raisedHandicap;
        public bool active;
        public int duration;
        public Player launchedPlayer;

        public RaisedHandicap(List<IHandicap> raisedHandicap, bool active, int duration, Player launchedPlayer)
        {
            // Copies the list so later changes by the caller don't affect the stored entry.
            this.raisedHandicap = new List<IHandicap>(raisedHandicap);
            this.active = active;
            this.duration = duration;
            this.launchedPlayer = launchedPlayer;
        }
    }
}
