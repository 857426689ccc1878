using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's rank on the results screen, with the points won or lost in the fight.
/// </summary>
public class RankManager : MonoBehaviour
{
    public Text rankTxt;
    public Text deltaTxt;
    public Image rankIcon;
    public float animationTime = 1f;

    /// <summary>
    /// Counts the rank from startRank to rank.
    /// </summary>
    public void Init(int startRank, int rank, int raisedPoints)
    {
        SetDelta(raisedPoints);
        StartCoroutine(Animate(startRank, rank));
    }

    public void RankInit(int raisedPoints, int rank, UserNetwork user)
    {
        SetDelta(raisedPoints);
        rankTxt.text = rank.ToString();
        rankIcon.sprite = GameManager.instance.rankSkins.GetRankSkin(rank).icon;
    }

    private void SetDelta(int raisedPoints)
    {
        deltaTxt.text = (raisedPoints >= 0 ? "+" : string.Empty) + raisedPoints;
    }

    private IEnumerator Animate(int from, int to)
    {
        for (float t = 0f; t < animationTime; t += Time.deltaTime)
        {
            rankTxt.text = Mathf.RoundToInt(Mathf.Lerp(from, to, t / animationTime)).ToString();
            yield return null;
        }
        rankTxt.text = to.ToString();
    }
}
