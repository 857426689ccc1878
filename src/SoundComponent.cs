using UnityEngine;

/// <summary>
/// Scene-side trigger that forwards to the SoundManager singleton; every call is a no-op when no
/// SoundManager instance exists.
/// </summary>
public class SoundComponent : MonoBehaviour
{
	/// <summary>
	/// The group.
	/// </summary>
	public SoundManager.AudioGroup group = SoundManager.AudioGroup.UI;
	/// <summary>
	/// The track FX.
	/// </summary>
	public SoundManager.FXSound trackFX = SoundManager.FXSound.HammerHit;
	/// <summary>
	/// The track music.
	/// </summary>
	public SoundManager.MusicSound trackMusic = SoundManager.MusicSound.PhasePre0;
	/// <summary>
	/// The track UI.
	/// </summary>
	public SoundManager.UISounds trackUI = SoundManager.UISounds.Click;
    /// <summary>
    /// The track jinrai.
    /// </summary>
    public SoundManager.JinraiSound trackJinrai = SoundManager.JinraiSound.None;
	/// <summary>
	/// The loop.
	/// </summary>
	public bool loop;
	/// <summary>
	/// The stop and play.
	/// </summary>
	public bool stopAndPlay;
	/// <summary>
	/// The stop sound at destruction.
	/// </summary>
	public bool stopSoundAtDestruction;

	/// <summary>
	/// Plaies the sound.
	/// </summary>
	/// <param name="isRandom">If set to <c>1</c> is random.</param>
	public void PlaySound(int isRandom)
	{
		// Only the track field matching the group is used; AudioGroup.None plays nothing.
		switch (group)
		{
			case SoundManager.AudioGroup.Music:
				SoundManager.PlayMusic(trackMusic, loop, stopAndPlay);
				break;
			case SoundManager.AudioGroup.UI:
				SoundManager.PlayUI(trackUI, loop, stopAndPlay);
				break;
			case SoundManager.AudioGroup.FX:
				// Takes an int rather than a bool so it can be wired from an animation event; only
				// the value 1 picks a random variant.
				SoundManager.PlayFX(trackFX, loop, stopAndPlay,isRandom==1);
				break;
			case SoundManager.AudioGroup.Jinrai:
                SoundManager.PlayJinrai(trackJinrai, loop, stopAndPlay);
				break;
		}
	}

	/// <summary>
	/// Plaies the A jinrai sound.
	/// </summary>
	/// <param name="trackName">Track name.</param>
	public void PlayAJinraiSound(SoundManager.JinraiSound trackName)
	{
		// Uses this component's loop and stopAndPlay flags, but the track passed in instead of
		// trackJinrai.
		SoundManager.PlayJinrai(trackName, loop, stopAndPlay);
	}
			
	/// <summary>
	/// Plaies the A FX sound.
	/// </summary>
	/// <param name="trackName">Track name.</param>
	public void PlayAFXSound(SoundManager.FXSound trackName)
	{
		// Never plays a random variant, whatever PlaySound would do.
		SoundManager.PlayFX(trackName, loop, stopAndPlay);
	}

	/// <summary>
	/// Plaies the hammer sound.
	/// </summary>
	public void PlayHammerSound()
	{
		if (SoundManager.instance == null)
			return;
		SoundManager.instance.Play (SoundManager.FXSound.HammerHit, SoundManager.AudioGroup.FX, loop, stopAndPlay);
	}

	/// <summary>
	/// Stops the sound.
	/// </summary>
	public void StopSound()
	{
		if (SoundManager.instance == null)
			return;
		// Stops the whole shared source for the group, cutting every sound on it, not just those
		// started by this component.
		SoundManager.instance.Stop (group);
	}
}
