using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SplashScreenManager : MonoBehaviour {
    //delay before unity splash screen
    public float splashScreenDelay;
    
    //text color, text, and black background
    public Text tapText;
    private Color textColor;
    public Image blackScreen;

    //bools to rotate the tap text back and forth
    bool fadingIn, fadingOut;
    //bool to see if the splash screen is done
    bool splashScreenDone;
    //bool to show the loading screen
    bool showLoadingScreen;

    void Start()
    {
        //set the text color alpha to be all the way off
        textColor = new Color(1, 1, 1, 0);
        tapText.color = textColor;
        //enable the black background
        blackScreen.enabled = true;

        //wait for the unity splash screen to complete
        StartCoroutine("WaitForUnitySplashScreen");

        //if the player pref is equal to either of the following then set the tutorial to a first mini game
        //this is done so that the tutorial starts off teaching for the first mini game and not the general 
        //case
        if (PlayerPrefs.GetString("Underworld") == "FirstUnlock" || PlayerPrefs.GetString("Underworld") == "Unlocked")
        {
            PlayerPrefs.SetString("Tutorial", "Complete");
        }
    }

    // Update is called once per frame
    void Update()
    {
        //if the screen has been tapped and the intro is done, then load the scene
        if (Input.GetMouseButton(0) && splashScreenDone && !showLoadingScreen)
        {
            StartCoroutine("LoadScene");
        }

        //if the tap text is supposed to fade in or out
        if(fadingIn)
        {
            //and it is less than 1, then increment the alpha and assign it to the text color
            if(tapText.color.a < 1)
            {
                textColor.a += 0.01f;
                tapText.color = textColor;

                //once it get above 1, set is to fade out
                if(tapText.color.a >= 1)
                {
                    fadingIn = false;
                    fadingOut = true;
                }
            }
        }
        if (fadingOut)
        {
            //go and darken the color at a difference rate until it passes the alpha threshold
            //once it does it, it fades it in tho
            if(tapText.color.a > 0.25f)
            {
                textColor.a -= 0.01f;
                tapText.color = textColor;

                if (tapText.color.a <= 0.25f)
                {
                    fadingIn = true;
                    fadingOut = false;
                }
            }
        }
    }

    void BeginTextFadeIn()
    {
        fadingIn = true;
    }

    IEnumerator WaitForUnitySplashScreen()
    {
        //wait for the a certain amount of time to start off
        yield return new WaitForSeconds(splashScreenDelay);

        //in the meantime, crossfade the black screen
        blackScreen.CrossFadeAlpha(0, 1, true);
        yield return new WaitForSeconds(1f);

        //set the splash screen to done
        splashScreenDone = true;
        //call the text fade in function to start the flashing text
        Invoke("BeginTextFadeIn", 1f);
    }
    
    //coroutine to load the scene
    IEnumerator LoadScene()
    {
        //play the touch sound
        AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[1]);
        //toggle showing the loading screen
        showLoadingScreen = true;
        //wait a quarter second
        yield return new WaitForSeconds(.25f);

        //load the start menu if the first level has been unlocked
        if (PlayerPrefs.GetString("Underworld") == "FirstUnlock" || PlayerPrefs.GetString("Underworld") == "Unlocked")
        {
            Application.LoadLevel("StartMenu");
        }
        //load the tutorial otherwise
        else
        {
            Application.LoadLevel("Tutorial");
        }
    }

    //function to handle the loading screen
    void OnGUI()
    {
        //if the boolean is true, then render the loading screen
        if (showLoadingScreen)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadingScreen.instance.loadingScreen, ScaleMode.ScaleAndCrop);
        }
    }
    
}
