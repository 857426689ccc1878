/*
 * On T, logs the number of parties reward.TestLevelToParty reports for going from baseLevel to
 * levelToReach.
 */
using UnityEngine;

public class LevelTester : MonoBehaviour
{
	public FightReward reward;
	public int baseLevel;
	public int levelToReach;
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			Debug.Log("For level " + baseLevel + " there is " + reward.TestLevelToParty(baseLevel, levelToReach) + " party to complete for up to level " + levelToReach + ".");
		}
	}
}
