/*
 * Runs the final cutscene as a timed coroutine: a white flash, the reveal, a long hold, a fade
 * back to white and then the Credits scene. Start tells the audio singleton to fade its music out,
 * and StartZoomOut brings the music back with the ending track.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndingManager : MonoBehaviour 
{
	public static EndingManager instance;

	public bool cutsceneBegun = 	false;
	public bool zoomOut =			false;

	public GameObject whiteScreen;
	public GameObject ouroboros;
	public GameObject particles;
	public GameObject background;
	public GameObject gradient;
	
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		AudioManager.instance.inEndingScene = true;
		AudioManager.instance.playMusicEnding = false;
		StartCoroutine("FinalCutscene");
	}
	void Update()
	{

	}

	public void StartZoomOut()
	{
		particles.SetActive(true);
		gradient.GetComponent<EndingGradientAnimation>().StartGradientAnimation();
		AudioManager.instance.StartEndingMusic();

		zoomOut = true;
	}

	IEnumerator FinalCutscene()
	{
		//white out
		whiteScreen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(1.5f);

		ouroboros.SetActive(true);
		cutsceneBegun = true;

		whiteScreen.GetComponent<Image>().CrossFadeAlpha(0, 3, true);

		yield return new WaitForSeconds(3.1f);
		whiteScreen.GetComponent<Image>().enabled = false;

		yield return new WaitForSeconds(18f);
		whiteScreen.GetComponent<Image>().enabled = true;
		// Snaps the image fully transparent before fading it to opaque over 5 seconds; the
		// 5.1-second wait lets the fade finish before the scene changes.
		whiteScreen.GetComponent<Image>().CrossFadeAlpha(0, 0, true);
		whiteScreen.GetComponent<Image>().CrossFadeAlpha(1, 5, true);

		yield return new WaitForSeconds(5.1f);
		Application.LoadLevel("Credits");
	}
}
