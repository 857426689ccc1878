/*
 * Serializable beat event that pairs a beat value, a rank and a Tap or Stay action; the
 * constructor just stores all three.
 */
using System;

[Serializable]
public class BeatAction
{
	public enum BeatActionType {
		Tap, Stay
	}
	
	public SynchronizerData.BeatValue beatValue;
	public int beatRank;
	public BeatActionType beatAction;
	
	public BeatAction(SynchronizerData.BeatValue beatVal, int beatRank, BeatActionType beatAct)
	{
		this.beatValue = beatVal;
		this.beatRank = beatRank;
		this.beatAction = beatAct;
	}
}
