/*
 * Dialogue line with speaker, expression, bubble placement and flags, ordered by step and able to
 * resolve its text through translation.
 */
using System;
using UnityEngine;

[Serializable]
public class Dialogue : BaseC
{
	public int expressionID = -1;
	public bool isLeft;
	public bool isTutorialSkipper;
	public bool useBubble;
	public bool useLetterTime = true;
	public bool isInteractive = true;
	public string spitch = string.Empty;
	public string skipMessage = string.Empty;
	public int step = -1;
	public DialogueSpeaker speaker;
	public Vector2 bubblePosition = Vector2.zero;
	
	public Dialogue() : base()
	{
	}
	
	/// <summary>
	/// Null sorts before any dialogue, then entries go by ascending step, so this fits List.Sort.
	/// </summary>
	public static int CompareDialogueStep(Dialogue x, Dialogue y)	{
		if (x == null) {
			if (y == null) {
				return 0;
			}
			return -1;
		}
		else {
			if (y == null) {
				return 1;
			}
			if (x.step > y.step)
				return 1;
			else if (x.step < y.step)
				return -1;
			return 0;
		}
	}
	
	/// <summary>
	/// Text containing "##" is treated as wrapped: its first and last two characters are cut and
	/// the rest is split on ':'. So ##menu:title## looks up key title with menu as the second
	/// argument, and the result then goes through VarStringInterpretor.
	/// </summary>
	public string GetTranslatedSpitch()
	{
		if (!spitch.Contains("##"))
			return spitch;
		string translation = spitch;
		translation = translation.Remove(0, 2);
		translation = translation.Remove(translation.Length -2, 2);
		string[] translationData = translation.Split(':');
		if (translationData.Length == 0)
			return translation;
		if(translationData.Length == 1)
			translation = TranslationManager.GetTranslationStatic(translationData[0], string.Empty);
		else
			translation = TranslationManager.GetTranslationStatic(translationData[1], translationData[0]);
		return VarStringInterpretor.Convert(translation, null, -1);
	}
}
