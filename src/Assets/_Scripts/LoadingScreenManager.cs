using UnityEngine;

/// <summary>
/// Shows the loading animation over the camera while Application.isLoadingLevel is true and parks
/// it at x 500 otherwise. The existing z is always kept.
/// </summary>
public class LoadingScreenManager : MonoBehaviour {
    //for the animations
    Animator loadingAnim;

    //singleton instance reference
    public static LoadingScreenManager instance;
    //bool to state if it is or is not loading
    public bool isLoading;
    //sprite renderer of the actual loading screen
    public SpriteRenderer loadingScreen;
    //rpite renderer of a black background (will be changed)
    public SpriteRenderer blackBackground;

    //Unity defined invsible and visible colors represented by the alpha component
    Color Invisible;
    Color Visible;

    void Awake()
    {
        //if there is no instance then make it this
        if (instance == null)
        {
            instance = this;
        }
        //else destroy the object since there is already an instance
        else
        {
            // A duplicate removes its whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        //set isLoading to wfalse
        isLoading = false;

        //grab the animator and set the isLoading bool
        loadingAnim = GetComponent<Animator>();
        // The Animator must have a bool parameter named "Loading".
        loadingAnim.SetBool("Loading", isLoading);

        //assign the visible and invisible colors to the corresponding alpha values
        Invisible = new Color(1, 1, 1, 0);
        Visible = new Color(1, 1, 1, 1);
        //set the posiiton
        transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
    }
	
	// Update is called once per frame
	void Update () {
        //if the game is currently loading
        if (Application.isLoadingLevel)
        {
            //then set the isLoading bool inside the class to true
            isLoading = true;
            //get the position of the camera in order for the loading animation to stay on screen at all time durint loading
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
        }
        else
        {
            //else the game isn't currently loading and we want it to sit off screen until the next time its called
            isLoading = false;
            //set its position off screen
            transform.position = new Vector3(500, 0, transform.position.z);
        }
        // Set every frame, so the Animator always mirrors the current load state.
        loadingAnim.SetBool("Loading", isLoading);
	}
}
