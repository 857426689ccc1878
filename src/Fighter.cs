/*
 * Builds one fighter from a chosen spirit and equipment. The constructor registers the spirit's
 * stats for its player and only then creates the DokiManager and LifeFighter, which read those
 * stats and the bar animator. Lifebar setup, equipment stat modifiers and per-round re-init are
 * separate calls, and the Player value doubles as this fighter's index in FighterManager's array.
 */
using UnityEngine;

public class Fighter
{
	Player					player;
	UserSpirit				_choosenSpirit;
	Spirit					_spirit;
	UserEquipment[]			_equipments;
	DokiManager				_dokiManager;
	LifeFighter				_lifeFighter;
	public Fighterz			fighterGo;
	public LifeBarAnimator		barAnimator;

	public Fighter (FighterManager fM, UserSpirit fighterSpirit, UserEquipment[] equipments,
		LifeBarAnimator barAnimator, int dokiPercentStartPoints, float finalHurtPercent, Player player)
	{
		_choosenSpirit = fighterSpirit;
		_spirit = GameManager.instance.spirits.GetFromId (_choosenSpirit.spiritId);
		_equipments = equipments;
		this.player = player;

		// Set before the managers below are built, since the DokiManager constructor draws on this
		// bar animator.
		this.barAnimator = barAnimator;

		// Define spirit stat with bonus

		if (this.player == Player.Player1)
        {
			// C'est le joueur (nous)
			GameManager.instance.statsManager.SetSpirit (_choosenSpirit, GameManager.instance.spiritStats.GetFromSpiritId (_spirit.id), this.player);
		}
		else
		{
			// Arena and PVE register the same stats as Player1, BossEvent uses the event spirit
			// stats, and any other mode registers nothing here.
			switch (GameMode.FightMode)
			{
			case GameMode.Mode.Arena:
				// C'est en PvP
				GameManager.instance.statsManager.SetSpirit(_choosenSpirit, GameManager.instance.spiritStats.GetFromSpiritId(_spirit.id), this.player);
				break;

			case GameMode.Mode.BossEvent:
				GameManager.instance.statsManager.SetSpirit (_choosenSpirit, GameManager.instance.spiritStats.GetEventSpirit (), this.player);
				break;
			
			case GameMode.Mode.PVE:
				// C'est un entrainement ou la campagne
				GameManager.instance.statsManager.SetSpirit(_choosenSpirit, GameManager.instance.spiritStats.GetFromSpiritId (_spirit.id), this.player);
				break;
			}
		}

		// Created after SetSpirit because the DokiManager reads its max doki from the stats just
		// registered.
		_dokiManager = new DokiManager (this, dokiPercentStartPoints);
		_lifeFighter = new LifeFighter (this, finalHurtPercent);
	}
    #region getter/setters

    public LifeFighter LifeFighter 
    {
        get { return _lifeFighter; } 
    }

    public UserSpirit ChoosenSpirit 
    {
        get { return _choosenSpirit; } 
    }

    public Spirit Spirit 
    {
        get { return _spirit; } 
    }

    public int HammerAttack 
    {
        // Requires an equipment in slot 0, the weapon slot that FighterManager fills.
        get { return _equipments[0].statModifier.atkModifier; } 
    }

    public DokiManager DokiManager
    {
        get { return _dokiManager; }
    }
    
    public Player Player
    {
        get { return player; }
    }
	#endregion

	public void LifebarSetCurrentSpirit ()
	{
		// Set name and get avatar on lifebar component and populate with player infos (from server)
		string playerName = string.Empty;
		if (player == Player.Player1)
		{
			playerName = GameManager.instance.playerProfil.user.userName;
		}
		else
		{
			// The opponent's name comes from the network data when present, else "None".
			playerName = (PhotonGameNetwork.instance != null && PhotonGameNetwork.instance.OpponentFighterInfo != null) ?
				PhotonGameNetwork.instance.OpponentFighterInfo.user.userName :
				"None";
		}
		barAnimator.SetAvatarImage (GameManager.instance.spirits.GetFromId (_choosenSpirit.spiritId).GetAvatar (_choosenSpirit.GetSelectedSkinName()));
        barAnimator.SetPlayerName (playerName);
        barAnimator.SetSpiritName (_spirit.name);
		_lifeFighter.SetLifebarPoints();
	}

	// Make fighter lourd and beef
	public void ApplyWeaponModifier()
	{
		if (_equipments != null) 
		{
			for (int i = 0; i < _equipments.Length; i++) 
			{
				if (_equipments [i] != null) 
				{
					// Each equipment present is marked Permanent before Apply; empty slots are
					// skipped.
					_equipments [i].statModifier.Permanent = true;
					_equipments [i].statModifier.Apply (player);
				}
			}

			// The set bonus pairs slots 0 and 2, the weapon and shield slots FighterManager fills,
			// and is applied only if a set exists.
			StatModifier setStats = GameManager.instance.equipmentSets.GetSetStats (_equipments[0], _equipments[2]);
			if (setStats != null) 
			{
				setStats.Apply (player);
			}
		}
	}

	public void SubscribeFighterKilled (AnimationEventHandler method)
	{
		_lifeFighter.fighterKilled += method;
	}

	public void InitRound(LifeBarAnimator barAnimator)
	{
		// The bar animator is replaced first so the life and doki round inits draw on the new bar.
		this.barAnimator = barAnimator;
		this.LifeFighter.InitLifeRound ();
		this.DokiManager.InitDokiRound ();
		barAnimator.SetAvatarImage(GameManager.instance.spirits.GetFromId (ChoosenSpirit.spiritId).GetAvatar (ChoosenSpirit.GetSelectedSkinName ()));
	}
}
