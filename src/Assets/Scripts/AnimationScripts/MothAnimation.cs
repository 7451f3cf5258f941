using UnityEngine;

/// <summary>
/// Class: Moth Animation
/// 
/// Description: This class is used to contorol the animations of the moth enemy.
/// </summary>
public class MothAnimation : MonoBehaviour {


    Vector3 axis = Vector3.up;                  //Direction that the moth circles
    public GameObject outpost;                  //Reference to the outpost it will orbit

    public float radius = 2.0f;                 //Variable that holds the length away from the outpost that the moth should go
    public float radiusSpeed = 0.5f;            //Speed that the moth gets to it's desired radius length
    public float rotationSpeed = 80.0f;         //Speed the moth will roatate around the outpost

    Vector3 desiredPosition;                    //The place the moth wants to go
    float mothRotation;                         //The rotation of the moth
    float distance;                             //Distance

    Animator mothAnimator;                      //A reference to the animator component

    bool canMove = true;                        //Bool that stes if the moth can move 
    bool outpostAdded;                          //Bool to see if the outpost was re-added to the openOutpost list after he dies
    bool death;                                 //Bool if the animator is in the death animation
    bool reverse;                               //Bool to check if the moth should reverse
    bool waiting;                               //Bool to see if the moth is waiting
    bool frontDetection;                        //Bool to check if the moth has detected the front of any object

    int playerLayer = 11;                       //Int thats holds the player layer
    int segementLayer = 10;                     //Int that holsd the segement layer

    float yDiff;                                //Holds the distance in the Y location between the moth and the outpost

	// Use this for initialization
	void Start () {

        waiting = false;
        death = false;
        reverse = false;
        frontDetection = false;
        //getting the first outpost in the in the list from the outposmanager
        outpost = OutpostManager.instance.openOutposts[0];

        //remove it from the outpost manager list
        OutpostManager.instance.openOutposts.Remove(outpost);

        //setting the radius the moth circles at
        radius = 4;

        //set the position of the moth 
        transform.position = outpost.transform.position + (Vector3)(Random.insideUnitCircle.normalized * radius);

        //getting the direction of the rotation between the outpost and the moth
        Vector2 rotation = (Vector2)transform.position - (Vector2)outpost.transform.position;
        
        //using that rotation, get the angle in which to rotate
        mothRotation = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;

        //Set the rotation on  the z axis
        transform.eulerAngles = new Vector3(0, 0, mothRotation);

        //getting a reference to the animator component
        mothAnimator = GetComponent<Animator>();

        //the outpost hasnt beeing added to the outpost manager
        outpostAdded = false;
    }

    // Update is called once per frame
    void Update() {

        if (!death && !waiting)
        {
            //Checks to see if the outpost is infront of it, and there is space behind them
            RayCastCheck();

            //if the moth is able to move
            if (canMove)
            {
                //if the moth isnt in the reverse state
                if (!reverse)
                {
                    //rotate around the outpost on the z axis
                    transform.RotateAround(outpost.transform.position, Vector3.forward, rotationSpeed * Time.deltaTime);

                    //determine the place where the moth needs to be according to the outpost postion and his current place
                    desiredPosition = (transform.position - outpost.transform.position).normalized * radius + outpost.transform.position;

                    //top down approach and move towards that positon than adjust the radius
                    transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);
                }
                //if the moth is in the reverse state
                else if (reverse)
                {
                    //rotate around the outpost but in the negative direction on the z axis
                    transform.RotateAround(outpost.transform.position, Vector3.back, rotationSpeed * Time.deltaTime);

                    //determine the place where the moth needs to be according to the outpost postion and his current place
                    desiredPosition = (transform.position - outpost.transform.position).normalized * radius + outpost.transform.position;

                    //top down approach and move towards that positon than adjust the radius
                    transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);
                }
            }
        }
        //get the animation state info
        if (mothAnimator.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            //If the outpost hasn't been added back to the outpost manager
            if (!outpostAdded)
            {
                //add it back
                OutpostManager.instance.openOutposts.Add(outpost);

                //moth has started the death animation
                outpostAdded = true;
                death = true;
            }
        }
    }


    void RayCastCheck()
    {
        //two ray cast hit objects
        RaycastHit2D hit;
        RaycastHit2D behindCheck;

        //and the x and y coordinates
        float x;
        float y;
     
        //get the position of the moth using the outpost's position 
        Vector2 rotation = (Vector2)transform.position - (Vector2)outpost.transform.position;

        //getting the angle
        float mothRot2 = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;

        //getting a layer mask that consists of the player layer and segment layer
        int layerMask = (1 << playerLayer) | (1 << segementLayer);

        //if the moth is not in the reverse state
        if (!reverse)
        {
            //getting the x and y coordinates in front of the moth

            //the x and y coordinates thatrepersnet where the raycast should be fired from
            x = Mathf.Cos((mothRot2 + 90.0f) * Mathf.Deg2Rad);
            y = Mathf.Sin((mothRot2 + 90.0f) * Mathf.Deg2Rad);
        }
        //if the moth is in the reverse state
        else
        {
            //getting the x and the y coordinates in the back of the moth

            //the x and y coordinates thatrepersnet where the raycast should be fired from
            x = Mathf.Cos((mothRot2 - 90.0f) * Mathf.Deg2Rad);
            y = Mathf.Sin((mothRot2 - 90.0f) * Mathf.Deg2Rad);
        }

        //creating a new vector two from the x and y 
        Vector2 pos = new Vector2(transform.position.x + x, transform.position.y + y);

        //getting the raycast hit result
        hit = Physics2D.Raycast(pos, new Vector2(x, y), 1f, layerMask);

        //if the raycast collider is trhu and the moth isnt already checking froward
        if (hit.collider != null && frontDetection == false)
        {
            //the moth is checking his front surroundings
            frontDetection = true;

            //if the moth is not in the reverse state
            if (!reverse)
            {
                //getting the x and y coordinates for the left raycast

                //the x and y coordinates thatrepersnet where the raycast should be fired from
                x = Mathf.Cos((mothRot2 - 90.0f) * Mathf.Deg2Rad);
                y = Mathf.Sin((mothRot2 - 90.0f) * Mathf.Deg2Rad);
            }
            //if the moth is in the reverse state
            else
            {
                //getting the x and the y coordinates in the back of the moth

                //the x and y coordinates thatrepersnet where the raycast should be fired from
                x = Mathf.Cos((mothRot2 + 90.0f) * Mathf.Deg2Rad);
                y = Mathf.Sin((mothRot2 + 90.0f) * Mathf.Deg2Rad);
            }

            //creating a new vector 2
            pos = new Vector2(transform.position.x + x, transform.position.y + y);

            //getting the result of the raycast
            behindCheck = Physics2D.Raycast(pos, new Vector2(x, y), 4f, layerMask);

            //If the raycast hit
            if (behindCheck.collider != null)
            {
                //cancle the not waiting function (Think mordern war for those that know the term)
                CancelInvoke("NotWaiting");

                //the moth should not move and should wait
                canMove = false;
                waiting = true;

                //after 1/4 of a second the moth should be able to move
                Invoke("NotWaiting", .25f);
            }
            else
            {
                //reverse the moth
                reverse = !reverse;
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + 180); 
            }
        }
        else if (hit.collider == null)
        {
            //make the moth moveable again
            canMove = true;
            frontDetection = false;
        }
    }

    //the not waiting function
    void NotWaiting()
    {
        waiting = false;
    }
}
