using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns the fighters of one fight, their life manager and the round result. It survives scene loads
/// and exposes itself through the static instance.
/// </summary>
public class FighterManager : MonoBehaviour
{
	public const int        MAX_ROUND = 4;
	static public FighterManager	instance;
	/// <summary>
	/// Static, so the round number lasts across scene loads and across FighterManager instances.
	/// </summary>
	static int		_round = 1;

	// Public vars

	public int		fighterCount;			// How much fighter we want to instanciate in this fight

	public float	subComboScaleDown;		// How much scale down the combotext value are? (0.0-1.0)
	public float	hideComboTime;			// How much time before hidding the combotext
	
	// Private vars

	private Fighter[]	_fighters;	// Fighter class instance to init player spirit
	private LifeManager	_lifeManager;
	private bool		_p1Winner;
	private bool		_p2Winner;

	private int			_loosedRank; // For show result screen

    // Public getters
    public float showKOTime = 1f;
 
	public bool	IsP1Winner					{ get { return _p1Winner; } }
	public bool	IsP2Winner					{ get { return _p2Winner; } }
	public Fighter[]	Fighters			{ get { return _fighters; } }
	public LifeManager	LifeManager			{ get { return _lifeManager; } }
	static public int	Round				{ get { return _round; } }
	public int			LossedRank			{ get { return _loosedRank; } }

	private void Awake()
	{
		instance = this;

		// Kept across scene loads. The "Destroy-Zone" tag set below marks the object for whatever
		// code collects tagged objects.
		DontDestroyOnLoad(gameObject);
		tag = "Destroy-Zone";

		_p1Winner = _p2Winner = false;

		// The disconnect event is only subscribed when the network is in use, so offline fights
		// never reach OnOpponentDisconnected.
		if (GameManager.instance != null && GameManager.instance.useNetwork)
			PhotonConnectionManager.instance.playerDisconnected += OnOpponentDisconnected;
	}
	
	private void OnOpponentDisconnected()
	{
		// Only the "Phase4" scene has talks, a revenge option and a bonus panel to shut down when
		// the opponent leaves.
		if (SceneManager.GetActiveScene().name == "Phase4" && FightOptions.instance != null)
		{
			P4TalkManager.DeactiveTalks();
			FightOptions.instance.DisableRevenge();
            if (FightOptions.instance.bonusManager.gameObject.activeInHierarchy)
            {
                FightOptions.instance.bonusManager.Cancel();
            }
		}
	}
	
	private void	Start()
	{
		LifeBarAnimator		barAnimator = null;
		LifeBarAnimator		rightBarAnimator = null;
		UserSpirit F1UserSpirit = null;
		UserSpirit F2UserSpirit = null;

		// Looking for data to fill fighter class
		F1UserSpirit = GameManager.instance.userSpirits.GetFromId(GameManager.instance.playerProfil.user.spiritId);
        
		// The slots are indexed by kind: 0 is the weapon, 2 the shield, and 1 is never filled
		// here. A negative id means nothing is equipped, so the slot stays null.
		UserEquipment[] equipments = new UserEquipment[3];
		if (F1UserSpirit.WeaponId >= 0)
        {
            equipments[0] = GameManager.instance.userWeapons.GetFromId(GameManager.instance.userWeapons.list, F1UserSpirit.WeaponId);
        }
        if (F1UserSpirit.ShieldId >= 0)
        {
            equipments[2] = GameManager.instance.userShields.GetFromId(GameManager.instance.userShields.list, F1UserSpirit.ShieldId);
		}

		GameObject	leftBarGO = GameObject.FindGameObjectWithTag ("LeftLB") ;
		if(leftBarGO)
        {
            barAnimator = leftBarGO.GetComponent<LifeBarAnimator>();
			// The second life bar is only looked up when the first one exists. If "LeftLB" is
			// missing, every fighter gets a null bar.
			if (fighterCount > 1)
            {
                rightBarAnimator = GameObject.FindGameObjectWithTag("RightLB").GetComponent<LifeBarAnimator>();
			}
		}

		_lifeManager = new LifeManager (this, subComboScaleDown, hideComboTime);	

		// Creating and filling fighter class
		_fighters = new Fighter[fighterCount];

		// Create UserStats objects
		GameManager.instance.statsManager.Init(fighterCount);

		int dokiPercentStartPoint = 100;
		// Both values come from the server-side fight settings. The doki start point is a
		// percentage of max doki, so the 100 it starts with is overwritten by the setting.
		int hurtPercent = (int)GameManager.instance.gameSettings.GetSettingFromType ("FightSystemGameSetting").GetSettingValue ($"{FightSystemGameSetting.SettingsRef.finalHurtPercent}");
		dokiPercentStartPoint = (int)GameManager.instance.gameSettings.GetSettingFromType ("FightSystemGameSetting").GetSettingValue ($"{FightSystemGameSetting.SettingsRef.dokiPercentStartPoint}");
        
		_fighters[0] = new Fighter (this, F1UserSpirit, equipments, barAnimator, dokiPercentStartPoint, hurtPercent, Player.Player1);

		// if we have another fighter (PVE/PVP cases), we add him
		// else if we have another fighter (Kami Endless case EASTER-EGG), we add ourselves several times to have ennemies

		if (fighterCount >= 2)
		{
            // With the network in use, each opponent gets its own spirit and gear. Offline, every
            // extra fighter reuses player 1's spirit and equipment array.
            for (int i = 0; i < fighterCount - 1; i++)
			{
				if (GameManager.instance.useNetwork)
                {
					FighterInfo ennemy = GameMode.GetOpponentInfo (i);
                    F2UserSpirit = ennemy.userSpirit;
                    equipments = new UserEquipment[3];
					equipments[0] = ennemy.weapon;
					equipments[2] = ennemy.shield;
                }
                else
                {
                    F2UserSpirit = F1UserSpirit;
                }

				// Fighter i + 1 is cast to Player, so the Player enum values must match the
				// indexes in _fighters.
				_fighters[i + 1] = new Fighter (this, F2UserSpirit, equipments, rightBarAnimator, dokiPercentStartPoint, hurtPercent, (Player)(i + 1));
			}
		}

		// Index 1 is used without a bounds check, so fighterCount must be at least 2 here.
		_fighters[0].LifebarSetCurrentSpirit ();
		_fighters[1].LifebarSetCurrentSpirit ();

		// Subscribe to the fighter died event
		_fighters[0].LifeFighter.SubscribeFighterKilled (FightSystem.instance.FighterKilled);

        for (int i = 1; i < _fighters.Length; ++i)
        {
            _fighters[i].LifeFighter.SubscribeFighterKilled(FightSystem.instance.FighterKilled);
        }

		// The weapon modifiers are applied 0.1 seconds after Start rather than immediately.
		Invoke ("ApplyWeaponEffects", 0.1f);

		FightPassiveBonusManager.InitAndLaunch (fighterCount);
		FightSystem.instance.Init ();

		GameManager.instance.playerProfil.UpdateSO (null, OnPlayerUpdated);
	}

    /// <summary>
    /// Runs after the profile refresh. It takes the rank the player would lose against the opponent
    /// and subtracts it from the local rank (no more than it holds: a rank stays at 0 or above), then
    /// commits rank and total battles.
    /// </summary>
    private void OnPlayerUpdated(object obj, System.Exception error, object userState)
    {
        FighterInfo opponent = GameMode.GetOpponentInfo(-1);
		_loosedRank = Mathf.Min(PhotonGameNetwork.instance.playerProfil.user.RankCalculator(opponent.user.stats.Rank, false), PhotonGameNetwork.instance.playerProfil.user.stats.Rank);
		PhotonGameNetwork.instance.playerProfil.user.stats.Rank -= _loosedRank;
		GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] {UpdateTag.Rank, UpdateTag.totalBattles} });
    }

	private void SetPlayer1Winner(SpiritAnimation anim)
	{
		// Only the first winner call schedules the KO message, so setting both winners in a draw
		// shows it just once.
		if (!_p1Winner && !_p2Winner)
			Invoke ("ShowKO", showKOTime);
		_p1Winner = true;
	}

	private void SetPlayer2Winner(SpiritAnimation anim)
	{
		if (!_p1Winner && !_p2Winner)
			Invoke ("ShowKO", showKOTime);
		_p2Winner = true;
	}

	public void SetWinner(bool P1Winner, bool P2Winner) {
		_p1Winner = P1Winner;
		_p2Winner = P2Winner;
	}

	private void ShowKO()
	{
		// The checks go in order of priority: a timeout wins over a perfect, and a perfect wins
		// over a double KO.
		if (RoundSetter.instance.RoundLimitReached) 
		{
			InfoText.instance.Show("TimeOutKO", true);
		} 
		else if (_fighters [0].LifeFighter.CurrentPercentLifePoints == 100f || _fighters [1].LifeFighter.CurrentPercentLifePoints == 100f) 
		{
            InfoText.instance.Show("PerfectKO", true);
		}
		else if (_p1Winner && _p2Winner)
		{
            InfoText.instance.Show("DOUBLE K.O", true);
		}
		else
		{
            InfoText.instance.Show("K.O", true);
		}
	}

	//Will calc winner if someone got timeout otherwise will be already defines by who is dead
	public void EndFight()
	{
		// On equal life both flags end up set: the else branch below also calls SetPlayer2Winner,
		// which leaves the double KO in place.
		if (Fighters [0].LifeFighter.pCurrentLifePoints == Fighters [1].LifeFighter.pCurrentLifePoints) {
			SetPlayer1Winner (null);
			SetPlayer2Winner (null);
		}

		if (Fighters [0].LifeFighter.pCurrentLifePoints > Fighters [1].LifeFighter.pCurrentLifePoints) {
			SetPlayer1Winner (null);
		} 

		else {
			SetPlayer2Winner (null);
		}
	}

	void	ApplyWeaponEffects()
	{
		_fighters[0].ApplyWeaponModifier();
		for (int i = 1; i < fighterCount; i++) 
		{
			_fighters[i].ApplyWeaponModifier();
        }
	}

	/// <summary>
	/// The player value is used directly as the index into Fighters.
	/// </summary>
	public void	InitFighterGo(Fighterz fighterGo, Player player)
	{
		Fighters[(int)player].fighterGo = fighterGo;
	}

	private void OnDestroy()
	{
		instance = null;
		_lifeManager.manager = null;
		_lifeManager = null;

		// Clears the references between fighters and their game objects so that neither keeps the
		// other alive after destruction.
		for (int i = 0; i < _fighters.Length; i++) 
		{
			_fighters [i].fighterGo = null;
			_fighters [i] = null;
		}

	}
}
