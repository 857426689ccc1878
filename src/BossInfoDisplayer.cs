/*
 * Shows boss fight results. The rank is read once and printed at once. The damage text then counts
 * up from zero to the group's boss score over a set time, using a coroutine that rewrites the text
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BossInfoDisplayer : MonoBehaviour
{
    public Text inflictedDamage;
    public Text rank;
    private int _rank;
    private int _inflictedDamages;
    public float inflictedDamageAnimationTime = 1.0f;

    public void AnimateInflictedDamages()
    {
        _rank = GameManager.instance.bossEvents.GetRank();
        _inflictedDamages = GameManager.instance.bossEvents.groupBoss.score;
        rank.text = Extension.ToSpaceString(_rank);
        inflictedDamage.text = "0";
        StartCoroutine(NumbersAnimation(inflictedDamageAnimationTime, inflictedDamage, 0, _inflictedDamages));
    }

    private IEnumerator NumbersAnimation(float time, Text component, int startNb, int endNb)
    {
        float curTime = 0;

        while (curTime < 1f)
        {
            // Advances by the share of the duration used this frame, so at 1 second and 60 fps the
            // factor grows about 0.017 per frame. Lerp clamps the factor, so the final frame shows
            // exactly endNb.
            curTime += Time.deltaTime / time;

            component.text = (Extension.ToSpaceString(Mathf.RoundToInt(Mathf.Lerp(startNb, endNb, curTime))));

            yield return new WaitForEndOfFrame();
        }
    }
}
