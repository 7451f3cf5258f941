using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraMovement : MonoBehaviour {
	public Transform Parent;
	public Transform Boss;
	private Vector3 Velocity;
	private List<ZoomConfig> zoomConfigs;
	private int currentConfigNumber;
	private float endingCameraSize;
	private float maxXClamp;
	private float minXClamp;

	private float maxYClamp;
	private float minYClamp;
	private float maxSpeed;

	private bool zooming;
	private float zoomSpeed;
	private float startCameraSize;
	private float targetCameraSize;

	//camera shake stuff
	private float shake;
	private float decreaseFactor;
	public bool isShaking;
	public bool canShake;

	//Boss Variables
	public bool bossTime; //Determines when the boss is there and when it is not
	private int bossActivationLength; //Length needed for the boss to activate/follow the camera
	private int resolutionDeterminant; //Checks the resolution of the game
	private bool doGhostSnakeFadeOut; //Checks if the snake disappears (for tutorial)

	/* function to check the resolution of the game */
	void Awake() {
		// Awake runs before Start, so this bucket is ready when Start picks a zoom table. 16:9
		// (1.78) gives 1, 16:10 (1.6) gives 2, 3:2 (1.5) gives 3 and 4:3 (1.33) gives 4.
		if (Camera.main.aspect >= 1.7f)
			resolutionDeterminant = 1;
		else if (Camera.main.aspect >= 1.6f)
			resolutionDeterminant = 2;
		else if (Camera.main.aspect >= 1.5f)
			resolutionDeterminant = 3;
		else
			resolutionDeterminant = 4;
	}

	/* function to begin stuff on the start of the level */
	void Start () {
		Velocity = Vector3.zero; //set velocity to zero from the start

		//set the zoom configurations; USES RESOLUTION DETERMINANT
		zoomConfigs = new List<ZoomConfig>();

		//trailer zoom configurations
		if(Application.loadedLevelName.Equals("Underworld_Trailer") || Application.loadedLevelName.Equals("Ice_Trailer") || Application.loadedLevelName.Equals("Heaven_Trailer")) {
			zoomConfigs.Add(new ZoomConfig(9, 33.8f, 39.7f, 7, 8));
			zoomConfigs.Add(new ZoomConfig(10, 32.6f, 38.6f, 9, 10));
			zoomConfigs.Add(new ZoomConfig(11, 31.3f, 37.55f, 11, 12));
			zoomConfigs.Add(new ZoomConfig(12, 30, 36.58f, 13, 14));
			zoomConfigs.Add(new ZoomConfig(13, 28.79f, 35.66f, 15, 16));
			zoomConfigs.Add(new ZoomConfig(14, 27.44f, 34.66f, 17, 18));
			zoomConfigs.Add(new ZoomConfig(15, 26.23f, 33.72f, 19, 20));
		//resolution one configurations
		} else if(resolutionDeterminant == 1) {
			if (Application.loadedLevelName == "Tutorial") {
				zoomConfigs.Add(new ZoomConfig(8,20.3f,26.5f,7,8));
				zoomConfigs.Add(new ZoomConfig(8, 20.3f, 26.5f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(9, 18.8f, 25.5f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(10, 17.2f, 24.5f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(11, 15.5f, 23.5f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(12, 13.6f, 22.5f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(13, 11.9f, 21.5f, 19, 20));
			} else {
				zoomConfigs.Add(new ZoomConfig(7, 36f, 41.7f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(8, 34.3f, 40.6f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(9, 32.6f, 39.6f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(10, 30.9f, 38.7f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(11, 29.1f, 37.6f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(12, 27.3f, 36.5f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(13, 25.6f, 35.52f, 19, 20));
				// Only the non-Tutorial, non-trailer tables set endingCameraSize; elsewhere it
				// stays zero.
				endingCameraSize = 27.4f;
			}
		//resolution two configurations
		} else if(resolutionDeterminant == 2) {
			if (Application.loadedLevelName == "Tutorial") {
				zoomConfigs.Add(new ZoomConfig(8, 21.8f, 26.5f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(8, 21.8f, 26.5f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(9, 20.3f, 25.5f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(10, 18.6f, 24.5f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(11, 16.9f, 23.5f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(12, 15.4f, 22.5f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(13, 13.8f, 21.5f, 19, 20));
			} else {
				zoomConfigs.Add(new ZoomConfig(7, 37.3f, 41.7f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(8, 35.6f, 40.6f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(9, 34, 39.6f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(10, 32.5f, 38.7f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(11, 30.8f, 37.6f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(12, 29.2f, 36.5f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(13, 27.7f, 35.52f, 19, 20));
				endingCameraSize = 30.5f;
			}
		//resolution three configurations
		} else if(resolutionDeterminant == 3) {
			if (Application.loadedLevelName == "Tutorial") {
				zoomConfigs.Add(new ZoomConfig(9, 21.4f, 25.5f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(9, 21.4f, 25.5f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(10, 19.9f, 24.5f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(11, 18.5f, 23.5f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(12, 16.2f, 22.5f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(13, 14.8f, 21.5f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(14, 13.3f, 20.5f, 19, 20));
			} else {
				zoomConfigs.Add(new ZoomConfig(8, 36.54f, 40.54f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(9, 35.08f, 39.62f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(10, 33.56f, 38.59f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(11, 32.15f, 37.62f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(12, 30.58f, 36.53f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(13, 29.07f, 35.61f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(14, 27.56f, 34.53f, 19, 20));
				endingCameraSize = 32.5f;
			}
		} else if(resolutionDeterminant == 4) {
			if (Application.loadedLevelName == "Tutorial") {
				zoomConfigs.Add(new ZoomConfig(10, 20.9f, 24.5f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(10, 20.9f, 24.5f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(11, 20.4f, 23.5f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(12, 18.9f, 22.5f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(13, 17.5f, 21.5f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(14, 15.8f, 20.5f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(15, 14.5f, 19.5f, 19, 20));
			} else {
				zoomConfigs.Add(new ZoomConfig(9, 36.3f, 39.7f, 7, 8));
				zoomConfigs.Add(new ZoomConfig(10, 35.1f, 38.6f, 9, 10));
				zoomConfigs.Add(new ZoomConfig(11, 33.8f, 37.55f, 11, 12));
				zoomConfigs.Add(new ZoomConfig(12, 32.5f, 36.58f, 13, 14));
				zoomConfigs.Add(new ZoomConfig(13, 31.29f, 35.66f, 15, 16));
				zoomConfigs.Add(new ZoomConfig(14, 29.94f, 34.66f, 17, 18));
				zoomConfigs.Add(new ZoomConfig(15, 28.73f, 33.72f, 19, 20));
				endingCameraSize = 36.55f;
			}
		}
	
		currentConfigNumber = 0;
		zoomSpeed = 1.0f; //the speed of the zooming in and out

		//sets the starting zoom out configuration (starting level)
		Camera.main.orthographicSize = zoomConfigs[currentConfigNumber].GetCameraSize(); //sets the camera size (the zoom out)
		// Clamps are symmetric about the origin: the minimum is the negated maximum.
		minXClamp = -zoomConfigs[currentConfigNumber].GetXClamp(); //minimum x clamp
		maxXClamp = zoomConfigs[currentConfigNumber].GetXClamp(); //maximum x clamp
		minYClamp = -zoomConfigs[currentConfigNumber].GetYClamp(); //minimum y clamp
		maxYClamp = zoomConfigs[currentConfigNumber].GetYClamp(); //maximum y clamp

		//what to set max speed to
		if (Application.loadedLevelName.Equals("Cutscene")) {
			// Cutscene uses a higher SmoothDamp speed cap.
			maxSpeed = 30.0f;
		} else {
			maxSpeed = 10.0f;
		}
		zooming = false;

		//sets the shaking camera configurations
		shake = 0.2f;
		decreaseFactor = 0.05f;
		isShaking = false;
		canShake = true;

		//Boss variable assignments
		bossActivationLength = 27;

		//setting ghost sprite fader
		if (Application.loadedLevelName.Equals("Tutorial")) {
			doGhostSnakeFadeOut = true;
		}
	} //end Start()
	
	void FixedUpdate () {
		// Outside boss mode the camera eases toward Parent, held inside the current clamps, with z
		// carried over. In boss mode it moves toward Boss at 30 units per second.
		if (!bossTime) {
			/*
			 * describes the section of the camera that we see. mathf.clamp(value,minx,maxx) forces value to remain between the
			 * minx and maxx values; this ensures the camera always stays "in view"
			 * vector3.smoothdamp(from,to,ref vel,smooth,maxspeed) is basically a smooth lerp from start to end point (by default at a speed lt max speed)
			 * vector3.smoothdamp(start point, end point, mixed thing that is zero, increasing smooth makes it less rough, inc speed makes it move faster)
			 */
			transform.position = Vector3.SmoothDamp(transform.position,
				new Vector3(
					Mathf.Clamp(Parent.position.x, minXClamp, maxXClamp), 
					Mathf.Clamp(Parent.position.y, minYClamp, maxYClamp), 
					transform.position.z), ref Velocity, 0.5f, maxSpeed);
		} else if (bossTime) {
			//move towards the boss and follow it with the camera
			transform.position = Vector3.MoveTowards (transform.position, new Vector3 (Boss.position.x, Boss.position.y, transform.position.z), 30f * Time.deltaTime);

			//never move once back at boss
			FingerFollow.firstTap = false;
			// These flags are cleared again on every step spent following the boss.
			FingerFollow.canMove = false;
			if (Application.loadedLevelName.Equals("Ending")) {
				// In Ending the camera snaps onto the boss each step, overriding the move just
				// above.
				transform.position = new Vector3 (Boss.position.x, Boss.position.y, transform.position.z);
			}
			// Only x and y are compared because the camera keeps its own z. MoveTowards lands
			// exactly on its target once it is within one step, so this test does become true.
			if ((Vector2)transform.position == (Vector2)Boss.position) {
				//make sure bossTime != true, but that bossactivated is
				if (Application.loadedLevelName.Equals ("Tutorial")) {
					if (!RabbitManager.instance.awakenThunderbird && !LevelManager.instance.bossActivated) {
						// bossActivated is set before Invoke so the call is scheduled only once;
						// otherwise every step spent at the boss would queue another
						// FollowTheSnake.
						LevelManager.instance.bossActivated = true;
						Invoke ("FollowTheSnake", 7f);
					}
				} else if (!Application.loadedLevelName.Equals ("Ending") && !LevelManager.instance.bossActivated) {
					LevelManager.instance.bossActivated = true;
					Invoke ("FollowTheSnake", 1f);
				}
			}
		}

		//Determines when the camera follows the boss or the snake
		if (!Application.loadedLevelName.Equals ("Tutorial") && !Application.loadedLevelName.Equals("Ending")) {
			if (SnakeMovement.instance.GetSnake().Count < bossActivationLength) {
				bossTime = false;
			} else if (SnakeMovement.instance.GetSnake().Count >= bossActivationLength && !LevelManager.instance.bossActivated) {
				bossTime = true;
			}
		} else if (Application.loadedLevelName.Equals("Tutorial")) {
			if (SnakeMovement.instance.GetSnake().Count >= RabbitManager.instance.minibossActivLength && !LevelManager.instance.bossActivated) {
				bossTime = true;
			}

			// Runs on every step after the length test, so while awakenThunderbird holds the
			// camera stays on the boss. The Tutorial Invoke above also requires it to be false, so
			// nothing here hands the camera back.
			if (RabbitManager.instance.awakenThunderbird) {
				bossTime = true;
			}
		} else if (Application.loadedLevelName.Equals("Ending")) {
			if (EndingManager.instance.cutsceneBegun) {
				bossTime = true;
			}
		}

		//zooming in/out depending on the snake size
		if (Application.loadedLevelName != "Ending") { //no zooming at ending
			// This moves at most one config per FixedUpdate. A snake far outside the range walks
			// through several configs over consecutive steps, retargeting each time. Ending skips
			// this so its own zoom is not overridden.
			if (SnakeMovement.instance.GetSnake().Count > zoomConfigs[currentConfigNumber].GetMaxSnakeLength()) {
				ZoomOut();
			} else if (SnakeMovement.instance.GetSnake().Count < zoomConfigs[currentConfigNumber].GetMinSnakeLength()) {
				ZoomIn();
			}
		}

		//do zoom
		if (zooming) {
			// Inside FixedUpdate, Time.deltaTime is the fixed step. MoveTowards stops exactly on
			// the target, so the equality check below does end the zoom.
			Camera.main.orthographicSize = Mathf.MoveTowards (Camera.main.orthographicSize, targetCameraSize, zoomSpeed * Time.deltaTime);
			if (Camera.main.orthographicSize == targetCameraSize) { //finish zooming
				zooming = false;
			}
		}

		//specific zoom for ending level
		if (Application.loadedLevelName == "Ending" && EndingManager.instance.zoomOut && !zooming) {
			zooming = true;
			targetCameraSize = endingCameraSize;
			// The speed scales with the target size. For example, 27.4 gives 1.37 units per
			// second, so a 20 unit gap takes about 14.6 s.
			zoomSpeed = 0.05f * endingCameraSize;
			// Clearing the flag makes this zoom one-shot, and the !zooming test keeps it from
			// retargeting a zoom already running.
			EndingManager.instance.zoomOut = false;
		}
	} //end FixedUpdate

	/* function that increases the camera size (zooms out) */
	public void ZoomOut() {

		// Stops at the last config, so further growth keeps the widest view.
		if (currentConfigNumber < zoomConfigs.Count-1) {
			currentConfigNumber++; //update the config number

			//set the clamps
			minXClamp = -zoomConfigs [currentConfigNumber].GetXClamp ();
			maxXClamp = zoomConfigs [currentConfigNumber].GetXClamp ();
			minYClamp = -zoomConfigs [currentConfigNumber].GetYClamp ();
			maxYClamp = zoomConfigs [currentConfigNumber].GetYClamp ();

			//set the zoom out
			zooming = true;
			targetCameraSize = zoomConfigs [currentConfigNumber].GetCameraSize ();
		}
	} //end ZoomOut

	/* function that decreases the camera size */
	public void ZoomIn() {
		// Stops at config 0.
		if (currentConfigNumber > 0) {
			currentConfigNumber--; //update the config number

			//set the clamps
			minXClamp = -zoomConfigs [currentConfigNumber].GetXClamp ();
			maxXClamp = zoomConfigs [currentConfigNumber].GetXClamp ();
			minYClamp = -zoomConfigs [currentConfigNumber].GetYClamp ();
			maxYClamp = zoomConfigs [currentConfigNumber].GetYClamp ();

			//set the zoom in
			zooming = true;
			targetCameraSize = zoomConfigs [currentConfigNumber].GetCameraSize ();
		}
	} //end ZoomIn
				
	/* function for when the snake is at the boss */
	void FollowTheSnake() {
		// Clearing bossTime returns the camera to the snake. Outside Tutorial the length check
		// cannot turn it back on because bossActivated is already set.
		bossTime = false;

		//fade the ghost snake away
		if (doGhostSnakeFadeOut) {
			RabbitManager.instance.ghostSnake = GameObject.Find ("Ghost Snake Boss");
			RabbitManager.instance.fadingSnake = true; //starts the fade
			doGhostSnakeFadeOut = false;
		}
	}

	/* sets the config values that are needed outside of the class */
	public void GetXClamps(out float minXClamp, out float maxXClamp) {
		minXClamp = -zoomConfigs[currentConfigNumber].GetXClamp(); //minimum x clamp
		maxXClamp = zoomConfigs[currentConfigNumber].GetXClamp(); //maximum x clamp
	}

	public void GetYClamps(out float minYClamp, out float maxYClamp) {
		minYClamp = -zoomConfigs[currentConfigNumber].GetYClamp(); //minimum y clamp
		maxYClamp = zoomConfigs[currentConfigNumber].GetYClamp(); //maximum y clamp
	}
		
} //end CameraMovement
