/*
 * Splash screen sequence. Start calls Play when playOnAwake is set, and Play starts the
 * LaunchSplashScreen coroutine. That coroutine shows the application version, waits briefly,
 * activates the background, screen and logo, and fires the tap animator's "Start" trigger. It then
 * waits 0.3 s and ends. SwitchToMainMenu loads the scene named "SplashScreen".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreenPlayer : MonoBehaviour
{
	private enum SplashScreenStep
	{
		ePreDravoria,
		eDravoria,
		ePreBeldano,
		eBeldano,
		eEnd
	}

	public string dravoriaVideoPath;

	public string beldanoVideoPath;

	public bool playOnAwake;

	public Text versionText;

	public GameObject background;

	public GameObject logo;

	public GameObject screen;

	public Animator tapAnimator;

	public Color dravoriaBackgroundColor = Color.white;

	public Color beldanoBackgroundColor = new Color(1f, 1f, 1f, 0f);

	private void Start()
	{
		if (this.playOnAwake)
		{
			this.Play();
		}
	}

	public void Play()
	{
		base.StartCoroutine(this.LaunchSplashScreen());
	}

	public IEnumerator LaunchSplashScreen()
	{
		this.versionText.text = Application.version;
		// Each WaitForSeconds resumes on a later frame, so the two yields put at least two frames
		// between setting the text and activating the objects.
		yield return new WaitForSeconds(0.01f);
		yield return new WaitForSeconds(0.01f);

		this.background.SetActive(true);
		this.screen.SetActive(true);
		this.tapAnimator.SetTrigger("Start");
		this.logo.SetActive(true);


		yield return new WaitForSeconds(0.3f);

		yield break;
	}

	public void SwitchToMainMenu()
	{
		SceneManager.LoadScene("SplashScreen");
	}
}
