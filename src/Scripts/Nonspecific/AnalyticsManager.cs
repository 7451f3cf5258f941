/*
 * Tracks play statistics for the game, keeps running totals in PlayerPrefs, and reports events and
 * per-user profile properties to Mixpanel. Start loads or seeds the stored counters and sends the
 * open event. Update then polls the loaded scene name to send one start event per level, banks
 * level time around pauses, and sends one results event when LevelManager flags completion. Other
 * scripts, such as CrowManager, bump the per-level counters directly and call LevelQuit,
 * LevelRestartedEvent or ResetVariables. ResetVariables folds those counters into the totals and
 * re-arms both one-shot flags, and pausing or quitting the app sends a session summary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{

	const string token = "YOUR_MIXPANEL_TOKEN";
	const string versionNo = "v1.0.2";

	/// <summary>
	/// Set in Awake to the first copy; later copies destroy their whole GameObject, and the kept
	/// one survives scene loads so counters span levels.
	/// </summary>
	public static AnalyticsManager instance = null;

	/// <summary>
	/// Launch count read from PlayerPrefs and raised by one in each Start; it is 1 on the first
	/// launch through SetUp.
	/// </summary>
	public int timesPlayed = 0;
	/// <summary>
	/// Persistent per-level start counts and lifetime totals, mirrored in PlayerPrefs under keys
	/// equal to the field names.
	/// </summary>
	public int timesPlayedUnderworld = 0;
	public int timesPlayedFire = 0;
	public int timesPlayedIce = 0;
	public int timesPlayedHeaven = 0;
	public int timesPlayedTutorial = 0;
	public int totalLevelQuits = 0;
	public int totalLevelCompletes = 0;
	public int totalDamageReceived = 0;
	public int totalTimesSnipped = 0;
	public int totalTimesCollided = 0;

	/// <summary>
	/// Highest tutorial step reached; it is only ever raised, by UpdateTutorialProgress.
	/// </summary>
	int tutorialProgress = 0;

	/// <summary>
	/// Per-level counters written by gameplay scripts, then added into the totals and zeroed by
	/// ResetVariables.
	/// </summary>
	public int enemiesConsumed = 0;
	public int damageReceived = 0;
	public int timesSnipped = 0;
	public int timesCollided = 0;

	/// <summary>
	/// Wall-clock start marks; levelTime sums only the spans while the level ran unpaused.
	/// </summary>
	System.DateTime timeStartApp;
	System.DateTime timeStartLevel;
	System.TimeSpan appTime;
	System.TimeSpan levelTime;

	/// <summary>
	/// True once the current pause has been banked into levelTime, so a long pause adds its span
	/// only once, and stays true until timeStartLevel is restarted.
	/// </summary>
	bool resetTime = false;

	/// <summary>
	/// One-shot flags: the start event is pending until a listed scene is seen, and the results
	/// event until it is sent; ResetVariables re-arms both.
	/// </summary>
	bool doLevelStartEvent = true;
	bool doLevelResultsEvent = true;
	/// <summary>
	/// Stays false until Start finishes, so pause callbacks that arrive before the timers are set
	/// are ignored.
	/// </summary>
	bool doOnApplicationPause = false;

	/// <summary>
	/// Lifetime play minutes, loaded in Start and saved in AppClosedEvent.
	/// </summary>
	public float totalMinutesPlayed = 0;

	/// <summary>
	/// Counts down one second of frame time; see Update.
	/// </summary>
	float secondsTimer = 1f;
	/// <summary>
	/// Session counts sent with AppClosed and zeroed after it.
	/// </summary>
	public int levelsPlayed = 0;
	public int levelsCompleted = 0;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != null)
		{
			Destroy(gameObject);
		}
	}
	void Start()
	{
		// The token and the platform super property are set before the first event below is sent.
		Mixpanel.Token = token;
		Mixpanel.SuperProperties.Add("platform", Application.platform.ToString());
		
		// An existing launch count means a returning player, so it is bumped and stored; otherwise
		// SetUp treats this as the first launch.
		if(PlayerPrefs.HasKey("timesPlayed"))
		{
			timesPlayed = PlayerPrefs.GetInt("timesPlayed");
			++timesPlayed;
			PlayerPrefs.SetInt("timesPlayed",timesPlayed);
		}
		else
		{
			SetUp();
		}
		// Each missing key is seeded with zero so the reads below and later Get calls find a
		// stored value.
		if(!PlayerPrefs.HasKey("timesPlayedUnderworld"))
		{
			PlayerPrefs.SetInt("timesPlayedUnderworld",0);
		}
		if(!PlayerPrefs.HasKey("timesPlayedFire"))
		{
			PlayerPrefs.SetInt("timesPlayedFire",0);
		}
		if(!PlayerPrefs.HasKey("timesPlayedIce"))
		{
			PlayerPrefs.SetInt("timesPlayedIce",0);
		}
		if(!PlayerPrefs.HasKey("timesPlayedHeaven"))
		{
			PlayerPrefs.SetInt("timesPlayedHeaven",0);
		}
		if(!PlayerPrefs.HasKey("timesPlayedTutorial"))
		{
			PlayerPrefs.SetInt("timesPlayedTutorial",0);
		}
		if(!PlayerPrefs.HasKey("totalLevelQuits"))
		{
			PlayerPrefs.SetInt("totalLevelQuits",0);
		}
		if(!PlayerPrefs.HasKey("totalLevelCompletes"))
		{
			PlayerPrefs.SetInt("totalLevelCompletes",0);
		}
		if(!PlayerPrefs.HasKey("totalDamageReceived"))
		{
			PlayerPrefs.SetInt("totalDamageReceived",0);
		}
		if(!PlayerPrefs.HasKey("totalTimesSnipped"))
		{
			PlayerPrefs.SetInt("totalTimesSnipped",0);
		}
		if(!PlayerPrefs.HasKey("totalTimesCollided"))
		{
			PlayerPrefs.SetInt("totalTimesCollided",0);
		}
		if(!PlayerPrefs.HasKey("tutorialProgress"))
		{
			PlayerPrefs.SetInt("tutorialProgress",0);
		}
		if(!PlayerPrefs.HasKey("totalMinutesPlayed"))
		{
			PlayerPrefs.SetFloat("totalMinutesPlayed",0);
		}

		timesPlayedUnderworld = PlayerPrefs.GetInt("timesPlayedUnderworld");
		timesPlayedFire = PlayerPrefs.GetInt("timesPlayedFire");
		timesPlayedIce = PlayerPrefs.GetInt("timesPlayedIce");
		timesPlayedHeaven = PlayerPrefs.GetInt("timesPlayedHeaven");
		timesPlayedTutorial = PlayerPrefs.GetInt("timesPlayedTutorial");
		totalLevelQuits = PlayerPrefs.GetInt("totalLevelQuits");
		totalLevelCompletes = PlayerPrefs.GetInt("totalLevelCompletes");
		totalDamageReceived = PlayerPrefs.GetInt("totalDamageReceived");
		totalTimesSnipped = PlayerPrefs.GetInt("totalTimesSnipped");
		totalTimesCollided = PlayerPrefs.GetInt("totalTimesCollided");
		tutorialProgress = PlayerPrefs.GetInt("tutorialProgress");
		totalMinutesPlayed = PlayerPrefs.GetFloat("totalMinutesPlayed");
		// Persists the seeded keys and the new launch count together.
		PlayerPrefs.Save();
		
		// Sent after loading so it carries this launch's count; for example, a third launch sends
		// timesPlayed 3.
		GameOpenedEvent();

		timeStartApp = System.DateTime.Now;

		doOnApplicationPause = true;
	}
	void Update()
	{
		// Once a second of frame time has elapsed, the next frame adds 1/60 minute (0.016667).
		// Adding 1 instead of resetting keeps the overshoot: a timer at 0.02 with deltaTime 0.05
		// goes to -0.03, then to 0.97 on the following frame.
		if (secondsTimer > 0)
		{
			secondsTimer -= Time.deltaTime;
		}
		else
		{
			secondsTimer += 1;

			totalMinutesPlayed += 0.016667f;
		}

		// Polled every frame until a listed scene is loaded. Each branch bumps and saves that
		// level's count, and LevelStartedEvent clears the flag so this runs once per level; any
		// other scene name leaves the flag set.
		if (doLevelStartEvent)
		{
			if (Application.loadedLevelName == "Underworld")
			{
				++timesPlayedUnderworld;
				PlayerPrefs.SetInt("timesPlayedUnderworld", timesPlayedUnderworld);
				PlayerPrefs.Save();

				LevelStartedEvent(Application.loadedLevelName, timesPlayedUnderworld);
			}
			else if (Application.loadedLevelName == "Fire")
			{
				++timesPlayedFire;
				PlayerPrefs.SetInt("timesPlayedFire", timesPlayedFire);
				PlayerPrefs.Save();

				LevelStartedEvent(Application.loadedLevelName, timesPlayedFire);
			}
			else if (Application.loadedLevelName == "Ice")
			{
				++timesPlayedIce;
				PlayerPrefs.SetInt("timesPlayedIce", timesPlayedIce);
				PlayerPrefs.Save();

				LevelStartedEvent(Application.loadedLevelName, timesPlayedIce);
			}
			else if (Application.loadedLevelName == "Heaven")
			{
				++timesPlayedHeaven;
				PlayerPrefs.SetInt("timesPlayedHeaven", timesPlayedHeaven);
				PlayerPrefs.Save();

				LevelStartedEvent(Application.loadedLevelName, timesPlayedHeaven);
			}
			else if (Application.loadedLevelName == "Tutorial")
			{
				++timesPlayedTutorial;
				PlayerPrefs.SetInt("timesPlayedTutorial", timesPlayedTutorial);
				PlayerPrefs.Save();

				LevelStartedEvent(Application.loadedLevelName, timesPlayedTutorial);

				// Entering the tutorial marks step 1, which is ignored if a higher step is already
				// stored.
				UpdateTutorialProgress(1);
			}
		}
		else
		{
			// Inside a level, a timeScale of 0 counts as a pause. On its first frame the running
			// span is banked into levelTime, and on the first unpaused frame the start mark is
			// reset, so paused time is not counted.
			if (Time.timeScale == 0)
			{
				if (!resetTime)
				{
					levelTime = levelTime.Add(System.DateTime.Now - timeStartLevel);
				}

				resetTime = true;
			}
			else if (resetTime)
			{
				timeStartLevel = System.DateTime.Now;
				resetTime = false;
			}
		}


		// Results go out once, on the first frame LevelManager reports completion, because
		// LevelResultsEvent clears the flag.
		if (LevelManager.instance != null)
		{
			if (LevelManager.instance.levelComplete && doLevelResultsEvent)
			{
				LevelResultsEvent();
			}
		}
	}

	void GameOpenedEvent()
	{
		string name = "gameOpened";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("versionNo", versionNo);
		properties.Add("timesPlayed", timesPlayed);
		
		Mixpanel.SendEvent(name, properties);
	}
	/// <summary>
	/// Clears the start flag and starts the level clock. A count of 1 means the first start of this
	/// level ever, which also overwrites the highestLevelPlayed profile property with this level's
	/// name.
	/// </summary>
	void LevelStartedEvent(string levelName, int timesPlayedLevel)
	{
		doLevelStartEvent = false;
		timeStartLevel = System.DateTime.Now;

		levelsPlayed++;

		string name = "levelStarted";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("levelName", levelName);
		properties.Add("timesPlayed", timesPlayedLevel);

		Mixpanel.SendEvent(name, properties);

		if (timesPlayedLevel == 1)
		{
			properties = new Dictionary<string, object>();

			properties.Add("highestLevelPlayed", levelName);
			
			Mixpanel.SendPeople(properties, "set");
		}
	}
	/// <summary>
	/// Banks the final unpaused span before reporting, so levelTime covers the whole run. The
	/// per-level counters are not zeroed here; that waits for ResetVariables, which also persists
	/// totalLevelCompletes.
	/// </summary>
	public void LevelResultsEvent()
	{
		levelTime = levelTime.Add(System.DateTime.Now - timeStartLevel);

		totalLevelCompletes++;

		doLevelResultsEvent = false;
		
		List<GameObject> snake = SnakeMovement.instance.GetSnake();

		levelsCompleted++;

		string name = "levelResults";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("levelName", Application.loadedLevelName);
		properties.Add("enemiesConsumed", enemiesConsumed);
		properties.Add("damageReceived", damageReceived);
		properties.Add("timesEatenSelf", timesSnipped);
		properties.Add("timesCollided", timesCollided);
		properties.Add("totalSegments", snake.Count);
		properties.Add("levelTime", levelTime.ToString());

		Mixpanel.SendEvent(name, properties);

		// Finishing Heaven marks the game completed. Finishing Tutorial sets the profile progress
		// straight to 100%, without changing the stored tutorialProgress step.
		if (Application.loadedLevelName == "Heaven")
		{
			properties = new Dictionary<string, object>();

			properties.Add("gameCompleted", true);
			
			Mixpanel.SendPeople(properties, "set");
		}
		else if (Application.loadedLevelName == "Tutorial")
		{
			properties = new Dictionary<string, object>();

			properties.Add("tutorialCompleted", true);
			properties.Add("tutorialProgress", "100%");
			
			Mixpanel.SendPeople(properties, "set");
		}
	}
	/// <summary>
	/// Counts the quit in memory only; it is saved when UpdateTotalVariables runs. The levelTime
	/// reported here is what has been banked so far, without the span since timeStartLevel.
	/// </summary>
	public void LevelQuit()
	{
		totalLevelQuits++;

		List<GameObject> snake = SnakeMovement.instance.GetSnake();

		string name = "levelQuit";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("levelName", Application.loadedLevelName);
		properties.Add("enemiesConsumed", enemiesConsumed);
		properties.Add("damageReceived", damageReceived);
		properties.Add("timesEatenSelf", timesSnipped);
		properties.Add("timesCollided", timesCollided);
		properties.Add("totalSegments", snake.Count);
		properties.Add("levelTime", levelTime.ToString());
		// Computed as GetEnemyCount() minus enemiesConsumed, so 12 counted and 5 consumed gives 7.
		properties.Add("enemiesLeft", EnemyManager.instance.GetEnemyCount() - enemiesConsumed);
		properties.Add("bossActivated", LevelManager.instance.bossActivated);

		Mixpanel.SendEvent(name, properties);
	}
	/// <summary>
	/// Reports the same snapshot as LevelQuit, then calls ResetVariables so the restarted level
	/// begins with zeroed counters and sends a fresh start event.
	/// </summary>
	public void LevelRestartedEvent()
	{
		List<GameObject> snake = SnakeMovement.instance.GetSnake();

		string name = "levelRestart";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("levelName", Application.loadedLevelName);
		properties.Add("enemiesConsumed", enemiesConsumed);
		properties.Add("damageReceived", damageReceived);
		properties.Add("timesEatenSelf", timesSnipped);
		properties.Add("timesCollided", timesCollided);
		properties.Add("totalSegments", snake.Count);
		properties.Add("levelTime", levelTime.ToString());
		properties.Add("enemiesLeft", EnemyManager.instance.GetEnemyCount() - enemiesConsumed);
		properties.Add("bossActivated", LevelManager.instance.bossActivated);

		Mixpanel.SendEvent(name, properties);

		ResetVariables();
	}
	/// <summary>
	/// Called on pause and on quit. It saves the lifetime minutes and reports the session, then
	/// zeroes the session counters so a resumed session starts from zero.
	/// </summary>
	void AppClosedEvent(string totalGameTime)
	{
		PlayerPrefs.SetFloat("totalMinutesPlayed", totalMinutesPlayed);
		PlayerPrefs.Save();

		string name = "AppClosed";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("levelsPlayed", levelsPlayed);
		properties.Add("levelsCompleted", levelsCompleted);
		properties.Add("playTime", totalGameTime);


		Mixpanel.SendEvent(name, properties);

		properties = new Dictionary<string, object>();

		properties.Add("lastPlayed", System.DateTime.UtcNow.ToString());
		properties.Add("totalMinutesPlayed", totalMinutesPlayed);
		
		Mixpanel.SendPeople(properties, "set");

		appTime = new System.TimeSpan(0, 0, 0);
		levelsPlayed = 0;
		levelsCompleted = 0;
	}

	/// <summary>
	/// Runs on first launch only. It stores a launch count of 1 and creates the profile with a
	/// default for each property that is updated later.
	/// </summary>
	void SetUp()
	{
		PlayerPrefs.SetInt("timesPlayed",1);
		timesPlayed = 1;

		string timeNow = System.DateTime.UtcNow.ToString();

		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("distinctID", Mixpanel.DistinctID);
		properties.Add("platform", Application.platform.ToString());
		properties.Add("firstPlayed", timeNow);
		properties.Add("lastPlayed", timeNow);
		properties.Add("highestLevelPlayed", "None");
		properties.Add("gameCompleted", false);
		properties.Add("tutorialProgress", "0%");
		properties.Add("tutorialCompleted", false);
		properties.Add("levelsQuit", 0);
		properties.Add("levelsCompleted", 0);
		properties.Add("damageReceived", 0);
		properties.Add("timesEatenSelf", 0);
		properties.Add("timesBounced", 0);
		properties.Add("totalMinutesPlayed", 0f);
		
		Mixpanel.SendPeople(properties, "set");
	}

	/// <summary>
	/// Adds the per-level counters into the lifetime totals, then saves and pushes them. It must
	/// run once per level before those counters are zeroed, as ResetVariables does; a second call
	/// would add the same counts again.
	/// </summary>
	void UpdateTotalVariables()
	{
		totalDamageReceived += damageReceived;
		totalTimesSnipped += timesSnipped;
		totalTimesCollided += timesCollided;

		PlayerPrefs.SetInt("totalLevelQuits", totalLevelQuits);
		PlayerPrefs.SetInt("totalLevelCompletes", totalLevelCompletes);
		PlayerPrefs.SetInt("totalDamageReceived", totalDamageReceived);
		PlayerPrefs.SetInt("totalTimesSnipped", totalTimesSnipped);
		PlayerPrefs.SetInt("totalTimesCollided", totalTimesCollided);
		PlayerPrefs.Save();

		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("levelsQuit", totalLevelQuits);
		properties.Add("levelsCompleted", totalLevelCompletes);
		properties.Add("damageReceived", totalDamageReceived);
		properties.Add("timesEatenSelf", totalTimesSnipped);
		// The profile's timesBounced takes the collision total.
		properties.Add("timesBounced", totalTimesCollided);
		
		Mixpanel.SendPeople(properties, "set");
	}

	/// <summary>
	/// Only forward steps are stored. Steps 1 to 4 map to 10%, 30%, 50% and 80% on the profile, and
	/// a higher step is stored without a profile update.
	/// </summary>
	public void UpdateTutorialProgress(int progress)
	{
		if (tutorialProgress < progress)
		{
			tutorialProgress = progress;
			PlayerPrefs.SetInt("tutorialProgress", tutorialProgress);
			PlayerPrefs.Save();

			Dictionary<string, object> properties;

			if (progress == 1)
			{
				properties = new Dictionary<string, object>();

				properties.Add("tutorialProgress", "10%");
				
				Mixpanel.SendPeople(properties, "set");
			}
			else if (progress == 2)
			{
				properties = new Dictionary<string, object>();

				properties.Add("tutorialProgress", "30%");
				
				Mixpanel.SendPeople(properties, "set");
			}
			else if (progress == 3)
			{
				properties = new Dictionary<string, object>();

				properties.Add("tutorialProgress", "50%");
				
				Mixpanel.SendPeople(properties, "set");
			}
			else if (progress == 4)
			{
				properties = new Dictionary<string, object>();

				properties.Add("tutorialProgress", "80%");
				
				Mixpanel.SendPeople(properties, "set");
			}
		}
	}

	/// <summary>
	/// Totals are updated first because they read the counters zeroed below. The one-shot flags are
	/// then re-armed so the next level sends its own start and results events.
	/// </summary>
	public void ResetVariables()
	{
		UpdateTotalVariables();

		doLevelStartEvent = true;
		doLevelResultsEvent = true;
		enemiesConsumed = 0;
		damageReceived = 0;
		timesSnipped = 0;
		timesCollided = 0;
		levelTime = new System.TimeSpan(0, 0, 0);

		resetTime = false;
	}

	/// <summary>
	/// Backgrounding ends a session: the session time goes out with AppClosed and the running level
	/// span is banked. On resume the app clock restarts, and if a level is in progress it counts as
	/// played in the new session and its clock restarts.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (doOnApplicationPause)
		{
			if (paused)
			{
				appTime = System.DateTime.Now - timeStartApp;
				AppClosedEvent(appTime.ToString());

				if (!doLevelStartEvent)
				{
					if (!resetTime)
					{
						levelTime = levelTime.Add(System.DateTime.Now - timeStartLevel);
					}

					resetTime = true;
				}
			}
			else
			{
				timeStartApp = System.DateTime.Now;

				if (!doLevelStartEvent)
				{
					levelsPlayed++;
					timeStartLevel = System.DateTime.Now;
				}
			}
		}
	}
	/// <summary>
	/// Sends the same session report on quit; no level time is banked here.
	/// </summary>
	void OnApplicationQuit()
	{
		appTime = System.DateTime.Now - timeStartApp;
		AppClosedEvent(appTime.ToString());
	}

	/// <summary>
	/// Writes each in-memory counter back to PlayerPrefs and saves; totalMinutesPlayed is not
	/// included and is saved only in AppClosedEvent.
	/// </summary>
	public void PostReset()
	{
		PlayerPrefs.SetInt("timesPlayed", timesPlayed);
		PlayerPrefs.SetInt("timesPlayedUnderworld", timesPlayedUnderworld);
		PlayerPrefs.SetInt("timesPlayedFire", timesPlayedFire);
		PlayerPrefs.SetInt("timesPlayedIce", timesPlayedIce);
		PlayerPrefs.SetInt("timesPlayedHeaven", timesPlayedHeaven);
		PlayerPrefs.SetInt("timesPlayedTutorial", timesPlayedTutorial);
		PlayerPrefs.SetInt("totalLevelQuits", totalLevelQuits);
		PlayerPrefs.SetInt("totalLevelCompletes", totalLevelCompletes);
		PlayerPrefs.SetInt("totalDamageReceived", totalDamageReceived);
		PlayerPrefs.SetInt("totalTimesSnipped", totalTimesSnipped);
		PlayerPrefs.SetInt("totalTimesCollided", totalTimesCollided);
		PlayerPrefs.SetInt("tutorialProgress", tutorialProgress);
		PlayerPrefs.Save();
	}
}
