using UnityEngine;
using System.Text.RegularExpressions;

public class HeadColliderScript : MonoBehaviour {
	//public static var to see if the snake's head is moving or not
	public static bool colliding;

    //reference to the head's controller
	public GameObject theLeader;

	//first time the tutorial goes through collision
	//if the head should flash white when it hits the wall
	public static bool firstBounce = false;
	public static bool showBounceText = false;
    public static bool isHit = false;

    //variable to keep track of which layer the head is currently on. since segments are added dynamically, it is hard to keep track
    private int LayerOn = 10;
    //if the hit sound has been played
	private bool hitSoundPlayed = false;
    
    void Start()
	{
        //set ishit to false since it is the start of collision
        ResetHit();
		colliding = false;
        //check to see if the tutorial level is loaded
        if (Application.loadedLevelName == "Tutorial")
        {
            //if so then set the bounce detectors accordingly
            firstBounce = true;
            showBounceText = false;
        }
	}

	// Update is called once per frame
	void Update () 
	{

	}

	//checks for the trigger for each of the different tags that there are
	void OnTriggerEnter2D (Collider2D coll)
	{
        //if the current level is the tutorial and the head's been hit for the first time
        if(Application.loadedLevelName == "Tutorial" && firstBounce)
        {
            //do this if it is normal guy in the tutorial or the fox in the tutorial
            if(coll.CompareTag("Enemy") || coll.CompareTag("Middle"))
            {
                //set it so that it can't do it again
                firstBounce = false;
                //show the tap text
                TutorialUI.instance.ShowTapText();
            }
        }

		//code for the BatAnimation script if the game object that collided with the head has one
		BatAnimation ba = coll.gameObject.GetComponent<BatAnimation> ();

        //neglect the head hitting its tail
		if (coll.gameObject.tag == "Checker" || coll.gameObject.tag == "Tail") 
		{
			return;
		}

        //if it is a segment and the snake is currently building itself up
		if (coll.gameObject.tag == "Segment" && SnakeMovement.instance.addingSegment)
		{
			return;
		}

        //neglect the head hitting the lightning, the projectiles (besides the worms since they are a segment and a projectile), and the middle area
		if (coll.gameObject.tag == "Lightning" || coll.gameObject.tag == "Projectile" || coll.gameObject.tag == "Keep Out") 
		{
			return;
		}

        //if the game object has the bat animation script and it isn't in the idle state then it'll neglect collision
		if (ba != null && ba.GetState () != BatAnimation.BatState.idle) 
		{
			return;
		}

        //if the collided object is a segment and the head is currently NOT building itself up
		if (coll.gameObject.tag == "Segment" && !SnakeMovement.instance.addingSegment) 
		{
            //if the current level isn't the ending or if the fake segments aren't on
            if (Application.loadedLevelName != "Ending" && !SnakeMovement.instance.invulnerable)
            {
                //increment the analytics
                AnalyticsManager.instance.timesSnipped++;
                //grab the segment that the head collided with
                string name = coll.gameObject.name;
                //grab a string from the segment number
                string numString = Regex.Match(name, @"\d+").Value;
                //cast that to an int
                int num = int.Parse(numString);

                //remove the segments, giving the head the index of the collided segment
                SnakeMovement.instance.RemoveSegments(num);

                //if the sound hasn't played yet
                if (!hitSoundPlayed)
                {
                    //play the hit sound and make sure it doesn't play twice
                    AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[5]);
                    hitSoundPlayed = true;
                }

                //set the static var
                isHit = true;

                //have the isHit reset after a certain amount of time
                Invoke("ResetHit", 1.25f);
            }
		}

        //if the collided object is not to be ignored
        else if(coll.gameObject.tag != "Ignore")
        {
            //call the main head's reverse and reverse function
            //this happens for enemies and the middle of the keep out zone
            theLeader.GetComponent<FingerFollow>().ReverseReverse(coll);

            AnalyticsManager.instance.timesCollided++;
        }        
	}

    void OnTriggerExit2D(Collider2D coll)
    {
        hitSoundPlayed = false;
    }
    //function to reset the hit isnide the class
    void ResetHit()
    {
        isHit = false;
    }
}
