/*
 * Difficulty-tagged list of beat actions, from Easy to Expert, held as plain data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BeatPattern : BaseC
{
	public enum PatternDifficulty {
		Easy, Normal, Hard, Expert
	}
	
	public PatternDifficulty patternDifficulty;
	
	public List<BeatAction> beatActions;
}
