using UnityEngine;

public class TouchIndicationManager : MonoBehaviour {
    //instance of this script so that others can reference it
	public static TouchIndicationManager instance;

    //mouse input variable that will hold the information about the mouse
	public Vector3 mouseInput;

    //variable to keep track of if the game can be tapped or not
	public bool canTouch = true;

	void Awake () 
	{
        //make the instance equal to this script
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
        //start off the mouse vector as nothing
		mouseInput = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{
        //grab a vector from screen space to world cooridates
		mouseInput = Camera.main.ScreenToWorldPoint (Input.mousePosition);
        //set the transform position of the trail renderer to the target of where you tapped
		transform.position = new Vector3 (mouseInput.x, mouseInput.y, -5);

        //if the game can be tapped but the game is moving
        if (canTouch && FingerFollow.canMove && FingerFollow.firstTap)
        {
            //if the mouse button is currently pressed
            if (Input.GetMouseButton(0))
            {
                //set the emission of the particle system to true
                GetComponent<ParticleSystem>().enableEmission = true;
                //set the trail renderer to a time of 0.25 so that it will go at a certain speed when the mouse is down
                GetComponent<TrailRenderer>().time = .25f;
            }
            else
            {
                //otherwise turn off the particles and the trail
                GetComponent<ParticleSystem>().enableEmission = false;
                GetComponent<ParticleSystem>().Clear();
                GetComponent<TrailRenderer>().time = -1;
            }
        }
        else
        {
            GetComponent<ParticleSystem>().enableEmission = false;
            GetComponent<ParticleSystem>().Clear();
            GetComponent<TrailRenderer>().time = -1;
            Cursor.visible = true;
        }
        
	}
}
