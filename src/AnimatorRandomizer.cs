/*
 * Sets an integer Animator parameter to a random whole number. It does this in Start, on every
 * enable and, when animateOnTime is set, each time more than spacingTime seconds of frame time
 * have built up.
 */
using UnityEngine;
using System;

public class AnimatorRandomizer : MonoBehaviour {

    public string parametterName;
    public float maxRndRange;

    public bool randomizeOnEnable;
	public bool animateOnTime;
	public Animator animator;

    private float _currentTime;
	public float spacingTime = 1f;

    // Use this for initialization
    void Start ()
    {
        RandomizeParametter();
    }

    void OnEnable()
    {
        RandomizeParametter();
    }
	
	// Update is called once per frame
	void Update () {
		if(animateOnTime)
		{
			_currentTime += Time.deltaTime;

			if(_currentTime > spacingTime)
			{
				RandomizeParametter();
                // The timer is reset to zero rather than reduced by spacingTime, so any time past
                // the threshold is dropped.
                _currentTime = 0f;
			}
		}
	}

    void RandomizeParametter()
    {
        // Random.Range with floats includes both ends, so with maxRndRange 3 the value lands in 0
        // to 300, which becomes 0 to 3 after dividing by 100. Flooring then gives 0, 1 or 2, and 3
        // only when the maximum is drawn exactly.
        float rndParametter = UnityEngine.Random.Range(0f, maxRndRange * 100f);
        rndParametter /=100f;

        animator.SetInteger(parametterName, Mathf.FloorToInt(rndParametter));
    }
}
