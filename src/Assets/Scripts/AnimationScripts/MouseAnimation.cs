using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class: Mouse Animation
/// 
/// Description: This class is used to control the animationf of the mouse enemy
/// </summary>

public class MouseAnimation : MonoBehaviour
{

    /// <summary>
    /// Public, so the inspector value replaces 1.0. It is copied into currentMovementSpeed only in
    /// Start and when Idle ends, so an edit made while walking takes effect after the next idle.
    /// </summary>
    public float RODENT_WALK_SPEED = 1.0f;      //Walk speed
    /// <summary>
    /// Set when the walk timer runs out and kept through Stop Walking and Idle, until Idle restores
    /// the walk speed after 4 seconds.
    /// </summary>
    private const float RODENT_IDLE_SPEED = 0.0f;       //Idle speed

    private Animator RodentAnim;                                //the rodent animator

    /// <summary>
    /// Start overwrites this with the object named "Head", so any inspector assignment is replaced
    /// on spawn.
    /// </summary>
    public GameObject Target;                                   //public accessible target object
    private float currentMovementSpeed;                    //the current movement speed
    /// <summary>
    /// The switch matches these strings exactly and has no default, so a misspelled state leaves
    /// the mouse frozen in its current animation.
    /// </summary>
    string State;

    /// <summary>
    /// Becomes false once layer 0 of the animator is in a state named "Death". After that the Walk
    /// case stops moving and rotating the mouse.
    /// </summary>
    public bool alive;                                   //Bool that determines if the mouse is alive

    private int randSpawnIn;                                    //rand spawn number
    private GameObject newRandSpawnIn;                          //a rand game from the spawnpoint list
    /// <summary>
    /// The Death check runs every frame, so this flag makes sure the spawn point taken in Start
    /// goes back to the shared list only once.
    /// </summary>
    private bool respawnNeeded = true;                          //bool that creates a new spawnpoint if there is respawn needed
    CircleCollider2D Edge;                                      //Edge of the level
    CircleCollider2D Middle;                                    //Middle of the level
    GameObject[] enemies;                                       //contains the game objects enemies
    Vector3 randNewTargetPoint;                                 //Vector 3 thats holds the random rpoint of the new target
    float angle;                                                //angle
    Vector3 directionMoving;                                    //direction the mouse is moving
    float distToNewTargetPoint;                                 //distance to the new target point
    float rotate;                                               //rotate
    /// <summary>
    /// Advances every frame in every state. Walk compares it with timeToIdle and Idle compares it
    /// with 4 seconds, and each of those transitions resets it to 0.
    /// </summary>
    float transitionTimer;                                      //the timer for the transition state
    /// <summary>
    /// Whole seconds from 10 to 19, because the integer overload of Random.Range excludes its
    /// maximum.
    /// </summary>
    public float timeToIdle;                                    //timer that shows the time to idle
    /// <summary>
    /// Stops the quadrant checks from choosing a new target every frame while the mouse stays in
    /// the same square. It is cleared when the target is reached and after each enemy scan.
    /// </summary>
    public bool insideTheKnot;                                  //bool that check if the mouse is inside the knot
    /// <summary>
    /// Latches the bounds check so the target is mirrored only once while the mouse is 40 or more
    /// units from Edge. It is cleared when the target is reached.
    /// </summary>
    public bool outsideBounds;                                  //bool that checks if the mouse is outside the knot
    /// <summary>
    /// Seconds since the last enemy scan. Each frame it is compared with a new random value from 3
    /// to 5, so the scan interval varies.
    /// </summary>
    float refreshEnemyDistCheck;                                //refreshs the distance formt he enemy

    // Use this for initialization
    void Start()
    {
        //setting the timeToIdle variable
        timeToIdle = Random.Range(10, 20);

        //spawn is alive
        alive = true;

        //local rodent_movement is wak speed
        currentMovementSpeed = RODENT_WALK_SPEED;

        //getting teh circle colliders from the level
        Edge = GameObject.Find("EnemyBounds").GetComponent<CircleCollider2D>();
        // Both lookups need active objects named "EnemyBounds" and "Knot Collider", each with a
        // CircleCollider2D. GetComponent on a failed Find throws.
        Middle = GameObject.Find("Knot Collider").GetComponent<CircleCollider2D>();

        //getting the target object
        Target = GameObject.Find("Head");

        //array of enemies
        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        //rand spawn between 0 and the number of spawn points
        randSpawnIn = Random.Range(0, MouseSpawnManager.instance.spawnPoints.Count);

        //get the new spawner in
        newRandSpawnIn = MouseSpawnManager.instance.spawnPoints[randSpawnIn];

        //remove it from the list as the mouse has spawn in that point
        MouseSpawnManager.instance.spawnPoints.Remove(newRandSpawnIn);

        //getting a new random point
        randNewTargetPoint.x = Random.Range(-39, 39);
        //if the new random point is in the middle of the level
        if (randNewTargetPoint.x >= -5.5f && randNewTargetPoint.x <= 5.5f)
        {
            //add six to move it away 
            randNewTargetPoint.x += 6;
        }

        //getting a random y point
        randNewTargetPoint.y = Random.Range(-39, 39);
        //if the new random point is in the middle of the level
        if (randNewTargetPoint.y >= -5.5f && randNewTargetPoint.y <= 5.5f)
        {
            //add six to move it away
            randNewTargetPoint.y += 6;
        }

        //the z point is at 0
        randNewTargetPoint.z = 0f;

        //transform the mouse into the new spawn in
        transform.position = newRandSpawnIn.transform.position;

        //getting the rodent animator
        RodentAnim = GetComponent<Animator>();

        //state is start walking
        State = "Start Walking";

        //disbale all the bools in the animatore
        RodentAnim.SetBool("Respawn", false);
        // All animator bools start false, so the "Start Walking" case on the first frame is the
        // only transition that gets raised.
        RodentAnim.SetBool("Walk", false);
        RodentAnim.SetBool("Idle", false);
        RodentAnim.SetBool("Start Walking", false);
        RodentAnim.SetBool("Stop Walking", false);
    }

    // Update is called once per frame
    void Update()
    {
        //if the mouse has not refreshed in a couple of seconds
        if (refreshEnemyDistCheck >= Random.Range(3f, 5f))
        {
            //array of the enemies
            enemies = GameObject.FindGameObjectsWithTag("Enemy");

            //foreachenemy
            foreach (GameObject enemy in enemies)
            {
                //get the distance to the random point from what he enemies distance is
                float distTo = Vector3.Distance(enemy.transform.position, randNewTargetPoint);

                //if its more than 1
                if (distTo > 1)
                {
                    //multiple both x and y by negative number
                    randNewTargetPoint.x *= -1;
                    randNewTargetPoint.y *= -1;
                }

                //get the distance to the mouse from what he enemies distance is
                float distToMouse = Vector3.Distance(enemy.transform.position, transform.position);

                //is more than 1 again
                if (distToMouse > 1)
                {
                    //change the x and y rnd point my multiplying it by -1
                    randNewTargetPoint.x *= -1;
                    randNewTargetPoint.y *= -1;
                }
                //the mouse is not inside the knot as far as the last iteration knows
                insideTheKnot = false;

                //restart the refresh timer
                refreshEnemyDistCheck = 0;
            }
        }

        //increse the timer
        refreshEnemyDistCheck += Time.deltaTime;
        // Both timers advance after the scan block, so a reset inside the scan still counts this
        // frame's deltaTime.
        transitionTimer += Time.deltaTime;

        //door 1 quadrant two check
        if (transform.position.x > 0 && transform.position.x <= 12 &&
        transform.position.y > 0 && transform.position.y <= 12 && !insideTheKnot)
        {
            //randomly chose a vector point here
            randNewTargetPoint.x = Random.Range(18, 15);
            randNewTargetPoint.y = Random.Range(18, 15);

            //the moouse is currently in the knot
            insideTheKnot = true;
        }
        //door 2 / quadrant one check
        else if (transform.position.x <= 0 && transform.position.x >= -12 &&
        transform.position.y > 0 && transform.position.y <= 12 && !insideTheKnot)
        {
            //randomly chose a vector point here
            randNewTargetPoint.x = Random.Range(-18, -13);
            // Integer ranges exclude the maximum: x is -18 to -14 and y is 7 to 11. insideTheKnot
            // keeps this to one pick per entry into the square.
            randNewTargetPoint.y = Random.Range(7, 12);

            //the moouse is currently in the knot
            insideTheKnot = true;
        }
        //door 3 / quadrant four check
        else if (transform.position.x > 0 && transform.position.x <= 12 &&
        transform.position.y <= 0 && transform.position.y >= -12 && !insideTheKnot)
        {
            //randomly chose a vector point here
            randNewTargetPoint.x = Random.Range(13, 18);
            // x is 13 to 17 and y is -18 to -14.
            randNewTargetPoint.y = Random.Range(-18, -13);

            //the moouse is currently in the knot
            insideTheKnot = true;
        }
        //door 3 / qaudrant three check
        else if (transform.position.x <= 0 && transform.position.x >= -12 &&
        transform.position.y <= 0 && transform.position.y >= -12 && !insideTheKnot)
        {
            //randomly chose a vector point here
            randNewTargetPoint.x = Random.Range(-18, -13);
            randNewTargetPoint.y = Random.Range(-18, -13);

            //the moouse is currently in the knot
            insideTheKnot = true;
        }

        //if the mouse got outside of the level bounds
        if(Vector3.Distance(Edge.transform.position, transform.position) >= 40 && !outsideBounds)
        {
            //change the random point by multiplying it by -1
            randNewTargetPoint.x *= -1;
            // Negating both axes mirrors the target through the world origin. For example, (30,
            // -20) becomes (-30, 20).
            randNewTargetPoint.y *= -1;

            //its going to bounce but mouse is currently outside the level
            outsideBounds = true;
        }

        

        //get the state of the current animation info
        if (RodentAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            //the mouse is no longer alive
            alive = false;
         
            //if respawn is needed
            if (respawnNeeded)
            {
                //add it back to the list
                MouseSpawnManager.instance.spawnPoints.Add(newRandSpawnIn);

                //respawn is no longer needed
                respawnNeeded = false;
            }
        }

        #region State Machine
        //the state machine for the mouse
        switch (State)
        {
            //if the state is start walking
            case "Start Walking":

                //enable start walking bool in the animator script
                RodentAnim.SetBool("Start Walking", true);

                //begin the coroutine 
                StartCoroutine("StartWalkingYield");

                // This case runs every frame until a coroutine changes State, so one
                // StartWalkingYield is started per frame during the half second. Each copy only
                // sets State to "Walk", so the repeats do no harm.
                break;

            //if the state is walking
            case "Walk":

                //disable the start walkin bool
                RodentAnim.SetBool("Start Walking", false);

                //enable the walk boolean
                RodentAnim.SetBool("Walk", true);

                //if the mouse is alive
                if (alive)
                {
                    //the distacne formt he mouse to the new rand target point
                    distToNewTargetPoint = Vector2.Distance(transform.position, randNewTargetPoint);

                    //if the distance is less than 0.1
                    if (distToNewTargetPoint < 0.1f)
                    {
                        //get a new random target point
                        randNewTargetPoint.x += Random.Range(-39, 39);
                        // The new target is an offset from the point just reached, not from the
                        // origin, so it can land beyond ±39. The radius-40 check then mirrors it
                        // back.
                        randNewTargetPoint.y += Random.Range(-39, 39);

                        //mouse is no longer inside the knot
                        insideTheKnot = false;

                        //mouse is inside the bounds
                        outsideBounds = false;
                    }

                    //getting the current direction of the mouse
                    directionMoving = (randNewTargetPoint - transform.position);
    
                    //getting teh angle that it needs to rotaet
                    rotate = Mathf.Atan2(directionMoving.y, directionMoving.x) * Mathf.Rad2Deg - 90;

                    //rotaating the mouse to the new angle
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(rotate, Vector3.forward), Time.deltaTime * 3);

                    //moving the mouse towards the rnd target point
                    transform.position = Vector3.MoveTowards(transform.position, randNewTargetPoint, currentMovementSpeed * Time.deltaTime);

                    //if the transition timer is >= the timer to idle
                    if(transitionTimer >= timeToIdle)
                    {
                        //change the rodent movment to 0 speed
                        currentMovementSpeed = RODENT_IDLE_SPEED;

                        //restart timer
                        transitionTimer = 0;

                        //randomly chose the next idle time
                        timeToIdle = Random.Range(10, 20);

                        //change the state to stop walking
                        State = "Stop Walking";
                    }

                }
                // Only this case moves or turns the mouse. Start Walking, Stop Walking and Idle
                // leave the transform unchanged.
                break;

            //if the new state is stop walkign
            case "Stop Walking":

                //disable the walk bool in the animator
                RodentAnim.SetBool("Walk", false);

                //enable the stop walking bool in the animator
                RodentAnim.SetBool("Stop Walking", true);

                // Like Start Walking, this starts one coroutine per frame until State changes.
                // Every copy sets "Idle", and Idle lasts 4 seconds, so late copies only repeat
                // that value.
                StartCoroutine("StopWalkingYield");

                break;

            //if the state is idle
            case "Idle":
                
                //distable the stop walking bool
                RodentAnim.SetBool("Stop Walking", false);

                //enable teh idle animation in the animator
                RodentAnim.SetBool("Idle", true);

                //if the transitiontimer is >= to 4
                if (transitionTimer >= 4)
                {
                    //reset the rodemvoent to the walk speed
                    currentMovementSpeed = RODENT_WALK_SPEED;

                    //restart the timer 
                    transitionTimer = 0;

                    //disable the idle bool
                    RodentAnim.SetBool("Idle", false);

                    //change the state to start walkign
                    State = "Start Walking";
                }
                // Idle clears its own bool before leaving, and Walk was cleared on entering Stop
                // Walking, so only "Start Walking" is raised on the next frame.
                break;
        }
        #endregion

    }

    #region Functions
    //Functions

    //this function runs when the monse collides with something entering it
    void OnTriggerEnter2D(Collider2D col)
    {
        //if the mouse collides with something that has a tag of head, tail , segement, middle, or enemy
        if (col.gameObject.tag == "Head" || col.gameObject.tag == "Tail" || col.gameObject.tag == "Segment"
            || col.gameObject.tag == "Middle" || col.gameObject.tag == "Enemy")
        {
            //change the current random target poitn
            randNewTargetPoint.y *= -1;
            // Touching a snake part, the knot or another enemy mirrors the target through the
            // world origin. It does not steer away from the contact point.
            randNewTargetPoint.x *= -1;
        }
    }
    //function that executions when the mouse dies
    void DeathManager()
    {
        //add the spawn back in to the spawn points
        MouseSpawnManager.instance.spawnPoints.Add(newRandSpawnIn);
    }

    //yield for the start walking
    IEnumerator StartWalkingYield()
    {
        //wait for 0.5 seconds
        yield return new WaitForSeconds(0.5f);

        //change the state to walking
        State = "Walk";
    }

    //coroutine that waits 0.5 seconds
    IEnumerator StopWalkingYield()
    {
        yield return new WaitForSeconds(0.5f);

        State = "Idle";
    }
    #endregion
}
