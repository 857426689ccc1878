using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

/// <summary>
/// Sound manager.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// The numeric value is the index into audioGroups, so the enum order must match the inspector
	/// array order.
	/// </summary>
	public enum AudioGroup
	{
		Music,      //0.Music to Music
		UI,         //1. UI to SFX1
		FX,         //2. 3DSFX to SFX2
		Jinrai,     //3. also FX to SFX3
		None        //4. none, so just setting to audiosources to check the info in the inspector
	}

	#region FX_sounds
	/// <summary>
	/// Entries are looked up by value, not index, so reordering only breaks serialized inspector
	/// data.
	/// </summary>
	public enum FXSound
	{
		JANKENPON,     //0 la dispute
        WinSymbol,     //1 l'effet de transition
        LooseSymbol,   //2 l'effet de transition
        HammerHit,     //3 le hammer
        ShieldImpact,  //4 shield qui pop
        Hit,           //5 le coup (provisoire)
        HitDefended,   //6 le coup qui a été défendu (provisoire)
        OpponentFound, //7 Whoosh dans l'effet de transition
        KO,            //8 l'effet à la fin d'un combat
        IntroJinrai,   //9 l'effet quand on ouvre son koukaalim
        DefaultProjectile, //10
        Gong,     // Le son du gong, play au premier round d'un fight        
        GongEnd,     // Le son du gong final de fin de round
        PandaAtkOk,       //Panda RT attack
        PandaRoadTripExplosion,//Panda special attack explosion (not used)
		DragonAtkOk,            //dragon slight change
		Dash,				//kitsy jinrai : quickdash
		KitsyAtkOk,				//litteral kitsy attack impact (mind-melt)
		// Symbol sounds
		ScissorsFX1,
		ScissorsFX2,
		ScissorsFX3,
		RockFX1,
		RockFX2,
		PaperFX1,
		PaperFX2,
		PaperFX3,
		PaperFX4,
		BearuAtkOk, // bite - oryabounga special impact
		HyenaAtkOk, // Hyena AU Run atk ok
		HyenaAtkOkStart, //atk ok start voice
		OniHammer, //oni - Hammer hit on ground
		OniAtkOk, //Oni - AtkOk
		OniJRAtk, //Oni - AtkJr
		OniDeath, //Oni - when supporter die
		EldiabloATK, //Eldiablo - Special attack when win
        None,
	}
	#endregion

	#region Jinrai_sounds
	public enum JinraiSound
	{
		DefaultHeal, //0
		DefaultCurse,  //1 un coup manqué chez l'adverse
        DefaultAttack,  //2 un coup effectué chez l'adverse
        DefaultMelee,      //3
		Chicken,    //4 coup manqué
        JuggernautSatelite,    //5 explosion des satelites chez l'adverse
        WahsingMachine,    //6 explosion sur soi même
        FifoShuriken,    //7
        BirdySwordsBox,    //8 l'effet des épées qui tombent
        ChickenExplosion,  //9 explosion chez l'adverse
        BirdyCage,     //10 l'effet quand la cage claque
        FifoScarecrow,     //11
        BirdyCAC,      //12 l'AC bird
        JuggernautCAC, //13 l'AC jugger
        PandaRoadTrip,     //14
		PandaFireMen, // supporter 
        PandaOverload, //16 teleporting to opponent (A3)
		PandaKapoera, //17 spelling panda (A2)
        PandaTag, //18
        DragonRip,             // Dragon J Preview - when it grows bigger
        Dragon7thDragon,       // Dragon J arrow
        DragonDarkSoul,        // Dragon J shield preview
        DragonBanish,          // Dragon J attack active
        DragonBirthGift,       // Dragon J ranged effect
        BirdyOctopus,          //24 Bird A2
        BirdyHatTrick,         //25 Bird AC3
		KitsyCuddle, // Kitsy ac1
        KitsyUnicornPower,      // Kitsy AC2
        KitsyDreamsBarrier,     // Kitsy A3
        KitsySunHeat,           //29 Kitsy A1
        KitsyStorm,             //30 Kitsy A2
        FifoSlightDisrupt,      //31 FifoDisrupt
        FifoKamiForce,             //32 Fifo A3
        JuggernautFightFury,  // jugger A2
        JuggernautShieldBreaker, // jugger AC2
        StitchMutilation, // stitch AC1
        StitchSavageRushRush, // Eldiablo AC2
        StitchSavageRushFight, // Stitch AC2
        StitchForceOfNature, // Stitch A2
        StitchForestSoul, // Stitch - Stitch A3
        StitchBrambles, // Stitch - Defence
        BearuPiePrank, // st+ac
        BearyJuggling, // bear+ac
        BearuTargetedCat, // bear ac1
        BearuHappyTrick, // bear ac3
        BearuClownPrank, // bear a1
        HyenaJRAtk, //hyene jr atk
        HyenaJRCAC, //hyene jr ac
        HyenaJRDef, //hyene jr def
        HyenaJRGood, //hyene jr good atkok
        HyenaJRBad, //hyene jr bad atknok
        HyenaJRAtkExplo, //hyene atkbad explosion
        EldiabloJRAtk, //hyene jr atk
        EldiabloJRCAC, //hyene jr ac
        EldiabloJRDef, //hyene jr def
        EldiabloJRGood, //hyene jr good atkok
        EldiabloJRBad, //hyene jr bad atknok
        None
	}
	#endregion

	#region MUSIC_sounds
	public enum MusicSound
	{
		SplashScreen,       //0
		MainMenu,           //1
		Dojo,               //2 (Jouer)
		Room,               //3 (Multi/Solo)
		Parchment,          //4
		Tower,              //5
		Armory,             //6
		Garden,             //7
		Fight,              //8
		PhasePre0,             //9 Musique en attendant le board et quand on appuie sur prêt
		Phase0,             //10 Musique a la fin du fight lors des mise a jour des badges
		Phase4,             //11 Musique pendant le skip (pendant la fin d'un combat)
		Win,                //12 Music lorsque tu gagne (3 victoire d'affilé)
		Loose,              //13 Musique lorsque tu lose (3 perte d'affilé)
		Shop,               //14 
		Gambling,           //15 Musique de la machine à sous
		MiniGame,           //16 Musique de la machine à sous
		WonGame,            //17 Music lorsque tu remportes le fight final
		LostGame,           //18 Music lorsque tu perd le fight final
        BossFightStart,     //19 Music a trois part prédéterminé pour les combat de boss uniquement
		BossFightMiddle,		//20
		BossFightEnd,			//21
        None, 
	}
	#endregion

	#region UI_sounds
	public enum UISounds
	{
		Tap,            //0 bouton dans les panel 1,3 
		Click,          //1 bouton qui font changer l'equip et [Switch les preview de skiningsstock 2]
		Popup,          //2
		Delete,         //3 equipement qui qui disparait
		Add,            //4 Nouvelle equipement dispo
		Switch,         //5 Changement du panel en haut
		Open,           //6 Ouverture d'un panel (Local/Online/Kouka) 
		Close,          //7 fermeture du panel 1 (Local/Online/Kouka)
		Cancel,         //8 Bouton noir
		Selected,       //9
		ChangePanel,    //10
		SymbolChoice,   //11 quand on choisie son symbol 
		AttackOK,       //12
		AttackNOK,      //13
		DefenseOK,        //14
		DefenseNOK,     //15
		TapSplashScreen, //16
		DrawOK,         //17
		DrawNOK,        //18
		Jinrai,         //19 quand on ouvre un jinrai
		TimerBarPop,    //20
		SymbolRock,     //21
		SymbolPaper,    //22
		SymbolScissors, //23
		Gambling,       //24 machine a sous ou [Draw 25]
		Equip,          //25 Equipé un Equipement
		Unequip,        //26 déséquipé un Equipement
		Forge,          //27 Forger un Equipement
		GamblingButton, //28 Bouton qui stop la bar de la machine de sous 1 et 2
		GamblingFeedback, //29 Écran qui s'ouvre lorsqu'on a gagné ou perdu dans la machine à sous 
		JinraiButton,   //30 les boutons dans les jinraies
        PurchaseSound,  //31 Packshop
		None,
	}
	#endregion

	/// <summary>
	/// Holds the exposed parameters "MusicVolume" and "FXVolume" that Start sets.
	/// </summary>
	public AudioMixer mixer;
	/// <summary>
	/// Drives the fade and music-transition triggers; animation events are expected to call
	/// OnFadeEnd and SwitchMusicAtTransition.
	/// </summary>
	public Animator anim;
	/// <summary>
	/// Indexed by (int)AudioGroup: 0 Music, 1 UI, 2 FX, 3 Jinrai, 4 None; a shorter array throws on
	/// Play or Stop.
	/// </summary>
	public AudioSource[] audioGroups;
	public static SoundManager instance;
	public List<SoundMusic> musics;
	public List<SoundUI> uiFX;
	public List<SoundFX> fX;
	public List<SoundJinrai> jinrai;
	/// <summary>
	/// Compared by clip name with nextPlayingMusic so the same music is not restarted on a screen
	/// change.
	/// </summary>
	private SoundMusic currentPlayingMusic;
	private SoundMusic nextPlayingMusic;

	#region unity_override
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{

		// Keeps a single manager across scenes: a later copy destroys itself before touching the
		// music.
		if (instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			// Picks the music for the first scene before the instance is registered;
			// OnLevelWasLoaded does not read the static instance.
			OnLevelWasLoaded(0);
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			gameObject.tag = "Destroy-Zone";
		}
	}

	public FloatCurve dbCurve;
	/// <summary>
	/// Converts saved 0..1 slider values to mixer attenuation. Example: curve gives 0.75, so (1 -
	/// 0.75) * -80 = -20 dB; 1 gives 0 dB, 0 gives -80 dB.
	/// </summary>
	private void Start()
	{
		float val = 0f;

		if (PlayerPrefs.HasKey("MusicVolume"))
		{
			val = dbCurve.curve.Evaluate(PlayerPrefs.GetFloat("MusicVolume"));
		}
		else
		{
			// With no saved value, full volume (0 dB) is used.
			val = 1f;
		}
        mixer.SetFloat("MusicVolume", (1f - val) * -80f);

		if (PlayerPrefs.HasKey("FXVolume"))
		{
			val = dbCurve.curve.Evaluate(PlayerPrefs.GetFloat("FXVolume"));
		}
		else
		{
			val = 1f;
		}
        mixer.SetFloat("FXVolume", (1f - val) * -80f);
	}

	/// <summary>
	/// Raises the level was loaded event.
	/// </summary>
	/// <param name="level">Level.</param>
	private void OnLevelWasLoaded(int level)
	{
		Scene scene = SceneManager.GetActiveScene();

		string sceneName = scene.name;

		// What the last scene or menu left pending (the boss music's sequence, the switch to the
		// Phase4 music) stops: the music is chosen anew.
		StopAllCoroutines();
		CancelInvoke("SwitchToP4Music");

		// The menu is one scene, so the navigator's current state name chooses the music instead
		// of the scene name.
		if (sceneName == "Main Menu")
		{
			sceneName = MenusNavigator.GetCurrentStateStatic().ToString();
		}

		switch (sceneName)
		{
			case "Dravoria Splashscreen":
				nextPlayingMusic = musics.Find(s => s.track == MusicSound.SplashScreen);
				this.ChangeMusicWithTransition();
				break;
			case "SplashScreen":
				nextPlayingMusic = musics.Find(s => s.track == MusicSound.SplashScreen);
				this.ChangeMusicWithTransition();
				break;
			case "MainMenu":
				nextPlayingMusic = musics.Find(s => s.track == MusicSound.MainMenu);
				this.ChangeMusicWithTransition();
				break;
            case "Tower":
                nextPlayingMusic = musics.Find(s => s.track == MusicSound.Tower);
                this.ChangeMusicWithTransition();
                break;
            case "Armory":
                nextPlayingMusic = musics.Find(s => s.track == MusicSound.Armory);
                this.ChangeMusicWithTransition();
                break;
            case "Arena":
                nextPlayingMusic = musics.Find(s => s.track == MusicSound.PhasePre0);
                this.ChangeMusicWithTransition();
                break;
			case "Phase0":
				nextPlayingMusic = musics.Find(s => s.track == MusicSound.Phase0);
				this.ChangeMusicWithTransition();
				break;
			case "SystemFight":
				// Boss fights play start then middle with no crossfade; the middle part keeps
				// looping because Play sets loop to true.
				if (GameMode.FightMode == GameMode.Mode.BossEvent)
				{
					Queue<SoundMusic> sequence = new Queue<SoundMusic>();
					sequence.Enqueue(musics.Find(s => s.track == MusicSound.BossFightStart));
					sequence.Enqueue(musics.Find(s => s.track == MusicSound.BossFightMiddle));
					StartCoroutine(PlaySequence(sequence, false));

				}
				else
				{
					nextPlayingMusic = musics.Find(s => s.track == MusicSound.Fight);
					this.ChangeMusicWithTransition();
				}
				break;
			case "Phase4":
					// Without a FighterManager nothing changes and the previous music keeps
					// playing.
					if (FighterManager.instance != null)
					{
					MusicSound musicToLoad = MusicSound.None;
					if (FighterManager.instance.IsP1Winner) {
						musicToLoad = MusicSound.WonGame;
					} else {
						musicToLoad = MusicSound.LostGame;
					}
					nextPlayingMusic = musics.Find(s => s.track == musicToLoad);
					this.ChangeMusicWithTransition();
					// After the win or loss music has played once, it switches to the Phase4
					// music. This throws if no entry for that track exists.
					this.Invoke("SwitchToP4Music", nextPlayingMusic.clip.length);
				}
				break;
			case "GamblingMachine":
				nextPlayingMusic = musics.Find(s => s.track == MusicSound.Gambling);
				this.ChangeMusicWithTransition();
				break;
			default:
				// An unknown scene clears the next music; the current one keeps playing until a
				// change is requested.
				nextPlayingMusic = null;
				break;
		}
	}

	/// <summary>
	/// Switches to each queued music in turn, waiting the full clip length of the one just started
	/// before moving on.
	/// </summary>
	private IEnumerator PlaySequence(Queue<SoundMusic> sequence, bool transition)
	{
		System.Action switchMusic;
		if (transition) {
			switchMusic = ChangeMusicWithTransition;
		} else {
			switchMusic = ChangeMusicWithoutTransition;
		}
		if (sequence!=null && sequence.Count>0) {
			nextPlayingMusic = sequence.Dequeue ();
			switchMusic.Invoke ();
			while (sequence.Count>0) {
				yield return new WaitForSeconds (nextPlayingMusic.clip.length);
				nextPlayingMusic = sequence.Dequeue ();
				switchMusic.Invoke ();
			}
		}
	}

	private void SwitchToP4Music()
	{
		 nextPlayingMusic = musics.Find(s => s.track == MusicSound.Phase4);
		this.ChangeMusicWithTransition();
	}
	#endregion



	#region methods


	/// <summary>
	/// Play the specified clip, group and loop.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="group">Group.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c>stop and play.</param>
	public void Play(AudioClip clip, AudioGroup group, bool loop = false, bool stopAndPlay = false)
	{
		// Loop and Stop apply to the whole group source, so they also affect one-shots already
		// playing there.
		audioGroups[(int)group].loop = loop;
		if (stopAndPlay)
			audioGroups[(int)group].Stop();
		// Music replaces the source clip so it can loop and be stopped; other groups use
		// PlayOneShot so overlapping sounds mix.
		if (group == AudioGroup.Music)
		{
			audioGroups[(int)group].clip = clip;
			audioGroups[(int)group].Play();
		}
		else
		{
			audioGroups[(int)group].PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Play the specified track, group, loop and stopAndPlay.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="group">Group.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public void Play(UISounds track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
	{
		if (track == UISounds.None)
		{
			return;
		}
		try
		{
			// A missing entry makes Find return null, and the exception from .clip is caught and
			// logged here.
			AudioClip clip = uiFX.Find(s => s.track == track).clip;
			Play(clip, group, loop, stopAndPlay);
		}
		catch (System.Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}
	}

	/// <summary>
	/// Play the specified track, group, loop and stopAndPlay.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="group">Group.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public void Play(FXSound track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
	{
		if (track == FXSound.None)
		{
			return;
		}
		try
		{
			AudioClip clip = fX.Find(s => s.track == track).clip;
			Play(clip, group, loop, stopAndPlay);
		}
		catch (System.Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}

	}

	/// <summary>
	/// Play the specified track, group, loop and stopAndPlay.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="group">Group.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public void Play(MusicSound track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
	{
		if (track == MusicSound.None)
		{
			return;
		}
		try
		{
			// Set before playing, so a failed clip lookup still updates currentPlayingMusic.
			currentPlayingMusic = musics.Find(s => s.track == track);
			AudioClip clip = currentPlayingMusic.clip;
			Play(clip, group, loop, stopAndPlay);
		}
		catch (System.Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}
	}

	/// <summary>
	/// Play the specified track, group, loop and stopAndPlay.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="group">Group.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public void Play(JinraiSound track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
	{
		if (track == JinraiSound.None)
		{
			return;
		}
		try
		{
			AudioClip clip = jinrai.Find(s => s.track == track).clip;
			Play(clip, group, loop, stopAndPlay);
		}
		catch (System.Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}
	}

    /// <summary>
    /// Play a random clip of the specified track.
    /// </summary>
    /// <param name="track">Track.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    /// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
    public void PlayRandomFX(FXSound track, bool loop = false, bool stopAndPlay = false)
	{
		// Several entries with the same track form the random pool; with none, nothing plays and
		// nothing is logged.
		List<SoundFX> fxlist = fX.FindAll(s => s.track == track);
		if (fxlist != null && fxlist.Count > 0)
		{
			int rand = UnityEngine.Random.Range(0, fxlist.Count);
			this.Play(fxlist[rand].clip, AudioGroup.FX, loop, stopAndPlay);
		}

	}
    /// <summary>
    /// Stop the specified group.
    /// </summary>
    /// <param name="group">Group.</param>
    public void Stop(AudioGroup group)
	{
		audioGroups[(int)group].Stop();
	}

	/// <summary>
	/// Pause the specified group.
	/// </summary>
	/// <param name="group">Group.</param>
	public void Pause(AudioGroup group)
	{
		audioGroups[(int)group].Pause();
	}

	/// <summary>
	/// Fades the out.
	/// </summary>
	/// <param name="group">Group.</param>
	public void FadeOut(AudioGroup group)
	{
		// Jinrai and None have no fade trigger and are ignored.
		switch (group)
		{
			case AudioGroup.Music:
				anim.SetTrigger("FOMusic");
				break;
			case AudioGroup.UI:
				anim.SetTrigger("FOUI");
				break;
			case AudioGroup.FX:
				anim.SetTrigger("FOFX");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Raises the fade end event.
	/// </summary>
	/// <param name="group">Group.</param>
	public void OnFadeEnd(AudioGroup group)
	{
		// Stops the group once a fade finishes; every branch below is empty.
		this.audioGroups[(int)group].Stop();
		switch (group)
		{
			case AudioGroup.Music:
				break;
			case AudioGroup.UI:
				break;
			case AudioGroup.FX:
				break;
			case AudioGroup.Jinrai:
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Only fires the animator trigger; the actual switch happens when the animation calls
	/// SwitchMusicAtTransition.
	/// </summary>
	public void ChangeMusicWithTransition()
	{
		if (nextPlayingMusic == null)
		{
			this.audioGroups[0].Stop();
			return;
		}
		// The same clip name means no transition, so the current music carries on uninterrupted.
		if (currentPlayingMusic == null || currentPlayingMusic.clip.name != nextPlayingMusic.clip.name)
		{
			anim.SetTrigger("TransitionMusic");
		}

	}
	/// <summary>
	/// Same checks as the transition version, but switches at once.
	/// </summary>
	public void ChangeMusicWithoutTransition()
	{
		if (nextPlayingMusic == null)
		{
			this.audioGroups[0].Stop();
			return;
		}
		if (currentPlayingMusic == null || currentPlayingMusic.clip.name != nextPlayingMusic.clip.name)
		{
			this.SwitchMusicAtTransition();
		}

	}

	/// <summary>
	/// Always plays the next music looping and restarted from the start.
	/// </summary>
	public void SwitchMusicAtTransition()
	{
		audioGroups[0].Stop();
		if (nextPlayingMusic != null)
		{
			Play(nextPlayingMusic.track, SoundManager.AudioGroup.Music, true, true);
		}
	}
	#endregion

	#region static methods
	/// <summary>
	/// Plaies the U.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public static void PlayUI(UISounds track, bool loop = false, bool stopAndPlay = false)
	{
		// These static wrappers let callers play sounds before the manager exists or after it is
		// destroyed without a null check.
		if (instance == null)
			return;
		try
		{
			instance.Play(track, AudioGroup.UI, loop, stopAndPlay);
		}
		catch (Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}

	}

	/// <summary>
	/// Playies the F.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public static void PlayFX(FXSound track, bool loop = false, bool stopAndPlay = false, bool random = false)
	{
		if (instance == null)
			return;
		try
		{
			if (random)
			{
				instance.PlayRandomFX(track, loop, stopAndPlay);
			}
			else
			{
				instance.Play(track, AudioGroup.FX, loop, stopAndPlay);
			}
		}
		catch (Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}

	}

	/// <summary>
	/// Plaies the U.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public static void PlayMusic(MusicSound track, bool loop = false, bool stopAndPlay = false)
	{
		if (instance == null)
			return;
		try
		{
			instance.Play(track, AudioGroup.Music, loop, stopAndPlay);
		}
		catch (Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}

	}

	/// <summary>
	/// Plaies the U.
	/// </summary>
	/// <param name="track">Track.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="stopAndPlay">If set to <c>true</c> stop and play.</param>
	public static void PlayJinrai(JinraiSound track, bool loop = false, bool stopAndPlay = false)
	{
		if (instance == null)
			return;
		try
		{
			instance.Play(track, AudioGroup.Jinrai, loop, stopAndPlay);
		}
		catch (Exception)
		{
			Debug.Log("cant find audioclip " + track);
		}

	}

	/// <summary>
	/// Entry point for scene changes or menu state changes that should re-evaluate the music.
	/// </summary>
	public static void OnLevelLoaded()
	{
		if (instance == null)
			return;
		instance.OnLevelWasLoaded(0);
	}


	#endregion
}
