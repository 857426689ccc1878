/*
 * Exposes Unity's Handheld.Vibrate as a public method, callable from UI events.
 */
using UnityEngine;

public class Vibrate : MonoBehaviour
{
	public void AndroidVibrate()
	{
		Handheld.Vibrate();
	}
}
