/*
 * Drives a scripted tutorial level: it spawns a ghost rabbit, then fireflies in stages as kills
 * rise, fades out and destroys a ghost snake, and later spawns bonus fireflies. Update is the
 * single loop. It reads the kill count and the tutorial panel state to choose the next wave. When
 * the level completes, a coroutine wakes the thunderbird and mutes the music. It also enables a
 * white overlay whose alpha rises each frame until the start menu loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RabbitManager : MonoBehaviour {
	public static RabbitManager instance;
	public GameObject ghostSnake;
	public GameObject ghostRabbitPrefab;
	public GameObject fireFlyPrefab;
	public GameObject thunderBird;
	private GameObject currentRabbit;
	private int rabbitsSpawned = 0;
	public int rabbitsKilled = 0;
	/// <summary>
	/// Snake length below which bonus fireflies spawn; the thresholds two and four lower each add
	/// one more firefly.
	/// </summary>
	public int minibossActivLength = 20;
	private int rabbitsAlive;
	public Transform[] spawnPoint;
	/// <summary>
	/// Cycles 0, 1, 2 and is added to index 5, so bonus fireflies rotate over spawn points 5, 6 and
	/// 7.
	/// </summary>
	private int spawnPointDisplacement = 0;
	public bool fadingSnake;
	public bool snakeDead;
	public bool awakenThunderbird;
	private Color segmentColor;
	public GameObject whiteScreen;

	// Use this for initialization
	void Start () {
		instance = this;
		Invoke("SummonRabbit", 1.5f);
	}
	
	// Update is called once per frame
	void Update () {
		rabbitsAlive = rabbitsSpawned - rabbitsKilled;
		// Each gate pairs a kill count with a panel index, so each panel opens once even though
		// this runs every frame.
		if(rabbitsKilled == 1 && TutorialUI.instance.panelCounter == 0) {
			TutorialUI.instance.ActivatePanel();
			fadingSnake = true;
		} else if(rabbitsKilled == 2 && TutorialUI.instance.panelCounter == 2) {
			TutorialUI.instance.ActivatePanel();
			AnalyticsManager.instance.UpdateTutorialProgress(2);
		} else if(rabbitsKilled == 5 && TutorialUI.instance.panelCounter == 3) {
			AnalyticsManager.instance.UpdateTutorialProgress(3);
		}
		// Example: after the ghost rabbit dies (1 spawned, 1 killed), one firefly appears; after
		// that one dies (2, 2), three more come, taking spawned to 5.
		if(!TutorialUI.instance.displayPanel) {
			if(rabbitsSpawned == 1 && rabbitsKilled == 1) {
				currentRabbit = (GameObject) Instantiate(fireFlyPrefab);
				currentRabbit.transform.position = spawnPoint[1].position;
				rabbitsSpawned++;
			} else if(rabbitsSpawned == 2 && rabbitsKilled == 2) {
				Invoke("BouncePopupBox", 1f);
				currentRabbit = (GameObject) Instantiate(fireFlyPrefab);
				currentRabbit.transform.position = spawnPoint[2].position;
				currentRabbit = (GameObject) Instantiate(fireFlyPrefab);
				currentRabbit.transform.position = spawnPoint[3].position;
				currentRabbit = (GameObject) Instantiate(fireFlyPrefab);
				currentRabbit.transform.position = spawnPoint[4].position;
				rabbitsSpawned = rabbitsSpawned + 3;
			} else if(rabbitsSpawned >= 5 && rabbitsKilled >= 5 && rabbitsAlive == 0 && SnakeMovement.instance.GetSnake().Count < minibossActivLength && snakeDead) {
				SpawnBonusFirefly();
				if(SnakeMovement.instance.GetSnake().Count < minibossActivLength - 2) {
					SpawnBonusFirefly();
				}
				if(SnakeMovement.instance.GetSnake().Count < minibossActivLength - 4) {
					SpawnBonusFirefly();
				}
			}
		}
		if(LevelManager.instance.levelComplete && !thunderBird.activeInHierarchy) {
			// The coroutine activates the thunderbird before its first yield, so this check fails
			// from the next frame on.
			StartCoroutine("ActivateThunderbird");
		}
		if(whiteScreen.GetComponent<Image>().enabled == true) {
			// Alpha rises by 0.5 per second, so a transparent overlay reaches 1 in about two
			// seconds.
			whiteScreen.GetComponent<Image>().color = new Color(1f, 1f, 1f, whiteScreen.GetComponent<Image>().color.a + 0.5f * Time.deltaTime);
		}
		if(whiteScreen.GetComponent<Image>().color.a >= 1) {
			Application.LoadLevel("StartMenu");
		}

		// Fade out the starting snake
		if(fadingSnake) {
			// Every segment takes the head's colour with alpha lowered by 0.01 per frame, so an
			// opaque snake fades in about 100 frames.
			segmentColor = ghostSnake.GetComponent<AutomatedSnakeMovement>().head.GetComponent<SpriteRenderer>().color;
			foreach(GameObject segment in ghostSnake.GetComponent<AutomatedSnakeMovement>().GetSnake()) {
				segment.GetComponent<SpriteRenderer>().color = new Color(segmentColor.r, segmentColor.g, segmentColor.b, segmentColor.a - 0.01f);
			}
			if(ghostSnake.GetComponent<AutomatedSnakeMovement>().head.GetComponent<SpriteRenderer>().color.a <= 0) {
				fadingSnake = false;
				Destroy(ghostSnake);
				// Setting snakeDead unlocks the bonus firefly wave above.
				snakeDead = true;
			}
		}
	}

	private void SummonRabbit() {
		currentRabbit = (GameObject) Instantiate(ghostRabbitPrefab);
		currentRabbit.transform.position = spawnPoint[0].position;
		rabbitsSpawned++;
	}

	private void SpawnBonusFirefly() {
		currentRabbit = (GameObject) Instantiate(fireFlyPrefab);
		currentRabbit.transform.position = spawnPoint[5 + spawnPointDisplacement].position;
		rabbitsSpawned++;
		if(spawnPointDisplacement < 2) {
			spawnPointDisplacement++;
		} else {
			spawnPointDisplacement = 0;
		}
	}

	private void EnableWhiteScreen() {
		whiteScreen.GetComponent<Image>().enabled = true;
	}

	private void BouncePopupBox() {
	}

	IEnumerator ActivateThunderbird() {
		thunderBird.SetActive(true);
		yield return new WaitForSeconds(4f);
		awakenThunderbird = true;
		AudioManager.instance.musicSource.volume = 0f;
		AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[2]);
		// The menu loads about 4 s plus 2.3 s plus the two-second fade after activation.
		Invoke("EnableWhiteScreen", 2.3f);
	}
}
