using UnityEngine;
using System.Collections;

/// <summary>
/// Reads and writes area progress as PlayerPrefs strings, where only "Unlocked" counts as open and
/// "FirstUnlock" marks the next area as newly reached.
/// </summary>
public class LevelManager : MonoBehaviour {
	//static instance of this script which can be referenced by others
	public static LevelManager instance;
    //various lengths that are used to keep track of when the bat should be activated
	private int bossActivationLength = 27;
	private int bossDeactivationLength = 20;
    //various bools that keep track of certain events that happen in the game
	public bool levelComplete = false;
	public bool bossActivated = false;
	public bool activatedSoundPlayed = false;
	public bool underworldUnlocked = false;
	public bool iceUnlocked = false;
	public bool heavenUnlocked = false;
	public bool fireUnlocked = false;
    //bool to check if the boss actually needs to be activated
	private bool doOnce = true;

    /// <summary>
    /// instance is overwritten every time, so the last LevelManager to wake wins. A missing key
    /// reads as an empty string and leaves its flag false.
    /// </summary>
    void Awake()
    {
        //set it to this instance
        instance = this;

        //check to see if the game has been kicked out once beating an area
        //if it has then leave it as unlocked, if not then leave it locked
        if (PlayerPrefs.GetString("Underworld") == "Unlocked")
        {
            underworldUnlocked = true;
        }
        if (PlayerPrefs.GetString("Fire") == "Unlocked")
        {
            fireUnlocked = true;
        }
        if (PlayerPrefs.GetString("Ice") == "Unlocked")
        {
            iceUnlocked = true;
        }
        if (PlayerPrefs.GetString("Heaven") == "Unlocked")
        {
            heavenUnlocked = true;
        }

        //if there is no underworld player prefs:
        //set the underworld one to first unlock
        if (!PlayerPrefs.HasKey("Underworld"))
        {
            PlayerPrefs.SetString("Underworld", "FirstUnlock");
        }
    }

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
        //big if statement for checking to see when to play the boss activation sound
        //in the main levels the length of the snake is checked against the boss activation length
        if (Application.loadedLevelName.Equals("Underworld") || Application.loadedLevelName.Equals("Fire") || Application.loadedLevelName.Equals("Ice") || Application.loadedLevelName.Equals("Heaven"))
        {
            // Once the snake reaches 27 segments the sound plays only once for this instance and
            // the music stays muted; shrinking below 27 does not undo it.
            if (SnakeMovement.instance.GetSnake().Count >= bossActivationLength)
            {
                //if the activated sound hasn't actually been played justt set that to true
                //in order that it doesn't spam the event log
                if (!activatedSoundPlayed)
                {
                    AudioManager.instance.musicSource.volume = 0.0f;
                    // mySfxClips needs at least three clips.
                    AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[2]);

                    activatedSoundPlayed = true;
                }
            }
        }
        //the tutorial looks at the activation length of the rabbit miniboss
        else
        {
            if (Application.loadedLevelName.Equals("Tutorial"))
            {
                if (SnakeMovement.instance.GetSnake().Count >= RabbitManager.instance.minibossActivLength)
                {
                    if (!activatedSoundPlayed)
                    {
                        AudioManager.instance.musicSource.volume = 0.0f;
                        AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[2]);

                        activatedSoundPlayed = true;
                    }
                }
            }
        }

        //set the tapping to false since tapping is stuttery
        FingerFollow.canMove = false;

        // This runs every frame. The check against "Unlocked" keeps an opened area from being set
        // back to "FirstUnlock", along the chain Underworld, Fire, Ice, Heaven.
        if(Application.loadedLevelName == "Underworld" && PlayerPrefs.GetString("Fire") != "Unlocked")
        {
            PlayerPrefs.SetString("Fire", "FirstUnlock");
        }
        if(Application.loadedLevelName == "Fire" && PlayerPrefs.GetString("Ice") != "Unlocked")
        {
            PlayerPrefs.SetString("Ice", "FirstUnlock");
        }
        if (Application.loadedLevelName == "Ice" && PlayerPrefs.GetString("Heaven") != "Unlocked")
        {
            PlayerPrefs.SetString("Heaven", "FirstUnlock");
        }
        //save it always
        PlayerPrefs.Save();

        //once the level is complete return to the menu, only once (the tutorial returns through its white-out, RabbitManager)
        if (levelComplete && doOnce && !Application.loadedLevelName.Equals("Tutorial"))
        {
            // levelComplete stays true, so without this flag a new coroutine would start every
            // frame.
            doOnce = false;
            StartCoroutine(WinReturnToMenu());
        }
    }

	IEnumerator WinReturnToMenu()
	{
        // WaitForSeconds uses scaled time, so a time scale of 0 holds this wait.
        yield return new WaitForSeconds(5f);
        if(Application.loadedLevelName == "Heaven")
        {
            Application.LoadLevel("Ending");
        }
        else
        {
            Application.LoadLevel("StartMenu");
        }

    }
}
