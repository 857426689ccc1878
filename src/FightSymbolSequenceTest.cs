/*
 * Keyboard probe for the shared fightSymbolSequences store. A records the inspector's
 * fightSequence, capped by maxSequenceLength. B logs the symbol the store predicts after
 * playedSequence.
 */
using UnityEngine;

public class FightSymbolSequenceTest : MonoBehaviour
{
	public Symbol.SymbolType[] fightSequence;

	public int maxSequenceLength;

	public Symbol.SymbolType[] playedSequence;

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			GameManager.instance.fightSymbolSequences.AddFight(this.fightSequence, this.maxSequenceLength);
		}
		if (Input.GetKeyDown(KeyCode.B))
		{
			Debug.Log("Next predicted symbol : " + GameManager.instance.fightSymbolSequences.NextPredictedSymbol(this.playedSequence));
		}
	}
}
