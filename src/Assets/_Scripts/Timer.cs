using UnityEngine;

public class Timer : MonoBehaviour {
    //instance of this script so other games may reference it
    public static Timer instance;

    //the various forms of the timer along the bottom
	private float centiseconds;
	private int seconds, minutes;

    //if the first tap has happened
    bool firstTap;
	
	void Awake()
	{

	}
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
        if(firstTap == false)
        {
            if (Input.GetMouseButtonDown(0))
                firstTap = true;
        }
	}
}
