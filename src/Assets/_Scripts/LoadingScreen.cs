using UnityEngine;

public class LoadingScreen : MonoBehaviour {
    //singleton instance reference
    public static LoadingScreen instance;
    //the image to load
	public Texture loadingScreen = null;

    //is the loading screen shown
    public bool showLoadingScreen = true;

	void Awake ()
	{
        //if there is no instance, assign it
		if (instance == null)
		{
			instance = this;
		}
        //if there is an instance but it isn't this instance,
        //destroy this instance
		if (instance != this)
		{
			Destroy(gameObject);
		}
        //make sure we don't destroy the instance on scene loads
		else
		{
			DontDestroyOnLoad(gameObject);
		}
        Application.targetFrameRate = 60;
	}

    void OnGUI()
    {
        //if the show loading screen bool is set to true and the scenes are loading
        if (showLoadingScreen && Application.isLoadingLevel && loadingScreen != null)
        {
            //draw the loading screen for the whole game (apparently)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen, ScaleMode.ScaleAndCrop);            
        }
    }
}
