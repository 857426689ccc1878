/*
 * Editor-time tool, since ExecuteInEditMode runs Update outside play mode. Inspector booleans act
 * as one-shot buttons: each is cleared, then runs one LevelStepCalculator query against stepsList
 * and logs the result. Only LevelAtXP keeps valueWanted as a float; the others truncate it to int.
 * The test flag rebuilds a visual preview of the level-to-XP curve from prefab instances parented
 * under this transform.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class LevelBezierTest : MonoBehaviour
{
	private AnimationCurve curve;

	public GameObject prefab;

	[SerializeField]
	public LevelStepCalculator.LevelSteps[] stepsList;

	public bool test;

	public float valueWanted;

	public bool LevelAtXP;

	public bool XPAtLevel;

	public bool XPInLevel;

	public bool LevelPercentAtXp;

	private void Update()
	{
		if (this.LevelAtXP)
		{
			this.LevelAtXP = false;
			Debug.Log(string.Concat(new object[]
			{
				"Level ",
				LevelStepCalculator.GetLevelAtXp(this.valueWanted, this.stepsList),
				" at ",
				this.valueWanted,
				"XP."
			}));
		}
		if (this.XPAtLevel)
		{
			this.XPAtLevel = false;
			Debug.Log(string.Concat(new object[]
			{
				LevelStepCalculator.GetXpAtLevel((int)this.valueWanted, this.stepsList),
				"XP at Level ",
				(int)this.valueWanted
			}));
		}
		if (this.XPInLevel)
		{
			this.XPInLevel = false;
			Debug.Log(string.Concat(new object[]
			{
				LevelStepCalculator.GetXpInLevel((int)this.valueWanted, this.stepsList),
				"XP in Level ",
				(int)this.valueWanted
			}));
		}
		if (this.LevelPercentAtXp)
		{
			this.LevelPercentAtXp = false;
			Debug.Log(string.Concat(new object[]
			{
				LevelStepCalculator.GetLevelPercentProgress((int)this.valueWanted, this.stepsList) * 100f,
				"% in current Level at ",
				(int)this.valueWanted,
				" xp."
			}));
		}
		if (this.test)
		{
			this.test = false;
			int childCount = base.transform.childCount;
			// childCount is captured before the loop and index 0 is always destroyed, because each
			// DestroyImmediate shifts the remaining children down. The loop therefore removes
			// every original child.
			for (int i = 0; i < childCount; i++)
			{
				UnityEngine.Object.DestroyImmediate(base.transform.GetChild(0).gameObject);
			}
			this.curve = new AnimationCurve();
			// maxXp is the largest step XP and is used to scale point heights, so the highest step
			// maps to 1080.
			float maxXp = 0f;
			for (int j = 0; j < this.stepsList.Length; j++)
			{
				if (this.stepsList[j].xp > maxXp)
				{
					maxXp = this.stepsList[j].xp;
				}
				// Level becomes the curve's time axis and XP its value, so Evaluate(level)
				// interpolates XP between steps.
				this.curve.AddKey(this.stepsList[j].level, this.stepsList[j].xp);
			}
			// 50 points are drawn, sampling the curve at levels 0 through 49.
			for (int k = 0; k < 50; k++)
			{
				RectTransform rectTransform = UnityEngine.Object.Instantiate<GameObject>(this.prefab).GetComponent<RectTransform>();
				rectTransform.SetParent(base.transform, true);
				// k / 50f is float division. For example, k = 25 gives 0.5 × 1920 = 960.
				float x = k / 50f * 1920f;
				// A point whose XP equals maxXp lands at 1080, and one at half of maxXp lands at
				// 540.
				float y = this.curve.Evaluate(k) / maxXp * 1080f;
				rectTransform.anchoredPosition3D = new Vector3(x, y, 0f);
				Debug.Log(string.Concat(new object[]
				{
					"Drawing level point ",
					k,
					" at ",
					this.curve.Evaluate(k),
					" xp."
				}));
			}
		}
	}
}
