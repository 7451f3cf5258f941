using UnityEngine;

/// <summary>
/// Class: Otter Animation Class
/// 
/// Description: This class controls the movement of the otter enemy, 
/// along with the obstacle detection using raycasting
/// </summary>

[RequireComponent(typeof(Rigidbody2D))]
public class NewOtterAnimation : MonoBehaviour
{
    /// <summary>
    /// Wondering and PrepareJump both run TimerHandler and Move. While the state is jumping, both
    /// are skipped and Update calls otterJump.Jump() every frame until it returns true, so
    /// otterJump must be set whenever the state is jumping. Dead is entered only from the Death
    /// branch of Update.
    /// </summary>
    private enum States { Wondering, Dead, None, jumping, PrepareJump };

    //enum for the different states the ottter can be in
    private States myState;

    /// <summary>
    /// Read every frame. Once layer 0 is in a state named "Death", Update stops all movement, and
    /// hasSpawnPoint makes sure the spawn point is returned to the shared list exactly once.
    /// </summary>
    private Animator otterAnim;
    /// <summary>
    /// Random.Range picks a length between these two bounds, and it is multiplied by a point inside
    /// the unit circle. The actual offset is therefore anywhere from 0 to 20 units. For example,
    /// (0.5, 0) times 16 gives an 8-unit offset along x.
    /// </summary>
    private const float MOVE_POS_DIST_MIN = 10;
    private const float MOVE_POS_DIST_MAX = 20;

    //The distance the otter can jump at
    private const float JUMP_DISTANCE = 15;


    //distance to prepare jump
    private const float DISTANCE_TO_PREPARE = 10;

    //the timer between the jumps it makes
    private const float TIME_TO_JUMP = 6;

    //the regular move speed
    private const float REG_MOVE_SPEED = 2;

    //the field of view of the otter which is in degrees
    private const float FIELD_OF_VIEW = 25;

    //the amount of time to next check for line of sight
    private const float TIME_TO_SENSE = 0.5f;

    //time it take to change direction
    private const float TIME_TO_CHANGE_DIR = 7.5f;

    //the time it takes for the otter to rotate 
    private const float ROTATION_TIME = 1.5f;
    private const float JUMPING_MOVE_SPEED = 10;
    //can the otter move
    private bool canMove;

    //can the otter jump
    private bool canJump;

    //timer for jump
    private float jumpTimer;

    //timer for sensing
    private float senseTimer;

    //the enemy move bounds
    private CircleCollider2D bounds;

    //the boss collider
    private CircleCollider2D bossCollider;

    //timer to lerp
    private float slerpTimer;

    //timer to change dir
    private float changeDirTimer;

    //the position we want the otter to be in 
    private Vector3 positionWanted;

    //the previous rotation of the otter;
    private Quaternion previousRotation;

    //whether the otter still has a spawnpoint
    private bool hasSpawnPoint;

    //the randSpawnPoint
    private GameObject randSpawnPoint;


    //the class OtterJump which we declare to be null it will be another class that keeps track of the jump
    private OtterJump otterJump;

    // Use this for initialization
    void Start()
    {
        //temp int is a random number between zero up to the count of the number of spawnpoints in the spawnpoint list
        int temp = Random.Range(0, OtterSpawnManager.instance.spawnPoints.Count);

		//getting the rand spawnpoint from the spawn point list with the index tmep 
		randSpawnPoint = OtterSpawnManager.instance.spawnPoints[temp];

        //remove the spawnpoint from the spawnpointlist as it's going to spawn there and there's no need to have one
		OtterSpawnManager.instance.spawnPoints.Remove(randSpawnPoint);

        //forcing the otter to start at the spawn point at the index temp
		transform.position = new Vector3 (randSpawnPoint.transform.position.x, randSpawnPoint.transform.position.y, 0);
        
        //the otter has a spawnpoing so true
		hasSpawnPoint = true;

        //sets the state to be wondering
        myState = States.Wondering;

        //otter can move on spawn
        canMove = true;

        //otter can jump on spawn
        canJump = true;

        //resetting the jump timer
        jumpTimer = 0;

        //resetting the slerp timer (which lerps the direciton per frame the otter is supposed to be in)
        slerpTimer = 0;

        //getting the ref to the animator
        otterAnim = GetComponent<Animator>();

        //timer for when the otter senses.
        senseTimer = 0;

        //timer for when teh otter changes direction
        changeDirTimer = 0;

        //the previous rotaiton of the otter when it spawns which it dossnt have any
        previousRotation = transform.rotation;

        //the jump class
        otterJump = null;

        //debug for ottr not having access to the animator
        if (otterAnim == null)
        {
            // Start carries on after this log, and the SetBool calls at the end of Start and the
            // state check in Update all read otterAnim.
            Debug.LogError("OTTER DOESN'T HAVE ANIMATOR");
        }

        //getting the enemybounds circlecollider
        bounds = GameObject.Find("EnemyBounds").GetComponent<CircleCollider2D>();

        //debug for not having a bounds
        if(bounds == null)
        {
            // bounds supplies the radius used by EnemyBoundsCheck and ChooseJumpingDirection, and
            // its layer is used in two raycast masks. The sensing ray excludes that layer, while
            // the bounds ray hits only that layer.
            Debug.LogError("COULD'T FIND ENEMY BOUNDS");
        }

        //getting the bosscollider
        bossCollider = GameObject.Find("Knot Collider").GetComponent<CircleCollider2D>();

        //debug message for not having a bosscollider
        if(bossCollider == null)
        {
            // BossBoundsCheck pads the knot's squared radius by a tenth of the radius. With r = 5
            // the threshold is 25 + 0.5 = 25.5. ChooseJumpingDirection divides by |bounds.radius −
            // bossCollider.radius|, so the two radii must differ.
            Debug.LogError("Couldn't find Knot collider");
        }

        //setting the animator bools to false
        otterAnim.SetBool("StartJumping", false);
        otterAnim.SetBool("StartLanding", false);
    }

    // Update is called once per frame
    void Update()
    {
        //if the otter is not in the death animation
        if (!otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            //if the otter is in the jumping state and the jump function of the jump class is finished
            if (myState == States.jumping && otterJump.Jump())
            {
                //set default variables
                SetDefaultVariables();
            }

            //if the otter is not dead or the otter isn't jumping 
            if (myState != States.Dead && myState != States.jumping)
            {
                //handle the timers
                TimerHandler();
            }

            //if the otter is in the wondering or the prepare jump state
            if (myState == States.Wondering || myState == States.PrepareJump)
            {
                //move the otter
                Move();
            }
        }
        //if the otter is in the death animation
        else
        {
            //if the otter hasnt been readded to the list
            if (hasSpawnPoint)
            {
                //dont let the otter move
                canMove = false;

                //dont let the otter jump
                canJump = false;

                //state of the otter should be dead
                myState = States.Dead;

                //add the spawn back into the spawn list
                OtterSpawnManager.instance.spawnPoints.Add(randSpawnPoint);
               
                //the otter has no spawn point at this point 
                hasSpawnPoint = false;
            }
        }
    }

    //the function to gather the average position of the snake
    Vector3 AverageSnakePos()
    {
        //getting the snake list from snakemovement class
        System.Collections.Generic.List<GameObject> snake = SnakeMovement.instance.GetSnake();

        //x and y starts at zero
        float X = 0;
        // Only x and y are averaged, and z comes from the first segment, so GetSnake must return
        // at least one segment. Segments at (0,0), (2,0) and (4,6) give an average of (2,2).
        float Y = 0;

        //foreach segment within the snake
        foreach (GameObject segment in snake)
        {
            //add their x and y's to x and y
            X += segment.transform.position.x;
            Y += segment.transform.position.y;
        }

        //return the new vector 3 taht consists of the x,y divided by count of the list, and the z stays the same
        return new Vector3(X/ snake.Count, Y / snake.Count, snake[0].transform.position.z);
    }

    //handler of all the timers 
    void TimerHandler()
    {
        //if the otter cant jump
        if (canJump == false)
        {
            //starts the jump timer
            jumpTimer += Time.deltaTime;

            //if the jump timer is greater than the timer to jump
            if (jumpTimer >= TIME_TO_JUMP)
            {
                //the otter can jump once again
                canJump = true;

                //reset the jump timer
                jumpTimer = 0;
            }
        }

        //if the otter is in the wondering or prepare jump state
        if (myState == States.Wondering || myState == States.PrepareJump)
        {
            //start changedirtimer
            changeDirTimer += Time.deltaTime;

            //if this change directiontimer is greater then the time to change direction
            if (changeDirTimer >= TIME_TO_CHANGE_DIR)
            {
                //reset the timer to 0
                changeDirTimer = 0;

                //choose a random movment direction
                ChooseRandomMovingDirection();

                //reset the slerp timer
                slerpTimer = 0;
            }
        }

        //if the otter is in the prepare jump state
        if (myState == States.PrepareJump)
        {
            //sense timer starts
            senseTimer += Time.deltaTime;

            //if the senseTimer is less thatn a quarter of a second (this insures that this is fast enough for the otter to change directions)
            if (senseTimer <= 0.25f)
            {
                //restart the senseTimer
                senseTimer = 0;
               
                //see if the otter snake is in the field of view
                CheckPerspective();
            }
        }
        //if the otter is in the wondering state
        else if (myState == States.Wondering)
        {
            //sense timer starts
            senseTimer += Time.deltaTime;

            //if the senseTimer is < than the time to sense 
            if (senseTimer <= TIME_TO_SENSE)
            {
                //restart the sense timer
                senseTimer = 0;

                //see if the snake is in the field of view
                CheckPerspective();
            }
        }
    }

    //the fcuntion that handles finding a random moving direction
    void ChooseRandomMovingDirection()
    {
        //gettign a random positon inside the unit circle
        Vector3 position = Random.insideUnitCircle;

        //the move position distance
        float lengthOfMovement = Random.Range(MOVE_POS_DIST_MIN, MOVE_POS_DIST_MAX);

        //the wanted position is the unit circle position times by the length of movement
        positionWanted = position * lengthOfMovement;

        //the wanted position needs to be the center of the otter since it's a position relative to the otter
        positionWanted += transform.position;

        //check to see if the wanted position goes out of top of the boss (becasue the game has a 3d like look which is a top down approach)
        positionWanted = BossBoundsCheck(positionWanted, lengthOfMovement);

        //check to see if the wanted position goes out of bounds
        positionWanted = EnemyBoundsCheck(positionWanted, lengthOfMovement);

        //make the previousrotaion current since the otter will be slerping
        previousRotation = transform.rotation;
    }

    //the function that checks the line of sight per the timer time
    void CheckPerspective()
    {
        //wanted positon for the average position of the snake
        Vector3 wantedPos = AverageSnakePos();

        //normalized direction towards the wanted position
        Vector3 normalizedDir = Vector3.Normalize(wantedPos - transform.position);

        //get the direction towards the average psoition and the view of the otter
        float angleToSnake = Vector3.Angle(transform.up, normalizedDir);   //get the direction towards the snakes avg position and the otter

        //if the otter directions aree less than the fiel of view
        if (angleToSnake <= FIELD_OF_VIEW)
        {
            //if the distance between hte otter an the wanted position is less than the distance that the otter can see
            if (Vector3.Distance(wantedPos, transform.position) <= DISTANCE_TO_PREPARE)
            {
                //raycast from the otter out to the normalized directioin towards the wanted position with the max distacne the otter can see
                // the layermask is everything but the enemy bounds
                RaycastHit2D hit = Physics2D.Raycast(transform.position, normalizedDir,
                    DISTANCE_TO_PREPARE, ~(1 << bounds.gameObject.layer));

                //if the hit isnt null (if it hit anything)
                if (hit.collider != null)
                {
                    //if the collider hits it's head or any sigment or tail
                    if (hit.collider.tag == "Head" || hit.collider.tag == "Segment" || hit.collider.tag == "Tail")
                    {
                        //if the otter can jump
                        if (canJump)
                        {
                            //the otter cant jump and cant move
                            canJump = false;
                            // TimerHandler is skipped while jumping, and SetDefaultVariables
                            // zeroes jumpTimer on landing. The TIME_TO_JUMP cooldown of 6 seconds
                            // therefore starts when the jump ends, not when it begins. otterJump
                            // is assigned before Update next checks the jumping state.
                            canMove = false;

                            //change the state of the otter to jumping
                            myState = States.jumping;

                            //chose the direciton of the jump
                            Vector3 direction = ChooseJumpingDirection();
                            
                            //new otterjump thats takes in the the jump distance, the direction to jump in and hte actual gameobject
                            otterJump = new OtterJump(JUMP_DISTANCE, direction, this.gameObject);
                        }
                        //if the otter cant jump
                        else
                        {
                            //the otterstate is prepare jump
                            myState = States.PrepareJump;
                        }
                    }
                    //if it the raycast doesnt hit the player or the snake tail or head
                    else
                    {
                        //otter is preparing to jump as it can not see the snake but can see something in the distance that isnt the snake 
                        myState = States.PrepareJump;
                    }
                }
                //if the hit colliders is returning null (if it does not hit anything)
                else
                {
                    //otter is preparing to jump as the raycast did not hit anything
                    myState = States.PrepareJump;
                }
            }
            //if the distance between the otter and the wanted position is greater than the distacne the otter can see
            else
            {
                //the otter is preparing to jump as the snake is in view but too far away
                myState = States.PrepareJump;
            }
        }
        //if theire is no line of sight to snake
        else
        {
            //otter continues to wander
            myState = States.Wondering;
        }
    }

    //function that handles the movement of the otter
    void Move()
    {
        //if the position rounded down is the same as the wantedposition rounded down
        if (new Vector2((int)positionWanted.x, (int)positionWanted.y) ==
            new Vector2((int)transform.position.x, (int)transform.position.y))
        {
            //reset the slerp timer
            slerpTimer = 0;

            //reset the change direction timer
            changeDirTimer = 0;

            //chose a new random movement direciton
            ChooseRandomMovingDirection();
        }

        //if the otter can move
        if (canMove)
        {
            //if the slerp timer is less than the rotation time
            if (slerpTimer < ROTATION_TIME)
            {
                //start the slerp timer
                slerpTimer += Time.deltaTime;
            }
            //if the slerp timer is greater than the rotation time 
            else if (slerpTimer > ROTATION_TIME)
            {
                //make the slerp timer the rotation time
                slerpTimer = ROTATION_TIME;
            }

            //make a direciton vector3 that is the wanted position minus the current position
            Vector3 direction = positionWanted - transform.position;

            //a new rotation quanternion that holds the angle that the otter needs to go to 
            Quaternion wantedRotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90,
                Vector3.forward);


            //rotate the otter from the previous rotation that the otter began the lerp with to the new rotation 
            // by that ratio of slerptimer to the rotationtime
            transform.rotation = Quaternion.Slerp(previousRotation, wantedRotation, Mathf.Clamp01(slerpTimer / ROTATION_TIME));
            
            //every frame move the otter by the up vector times hte regular movement speed
            transform.Translate(Vector3.up * Time.deltaTime * REG_MOVE_SPEED);
        }
    }

    //function that lets the otter choose the jumping direciton
    Vector3 ChooseJumpingDirection()
    {
        //standard vector3 of the jump positon
        Vector3 pos;

        //wanted positon from the boss, is initislly vector of zeroes
        Vector3 wantedPosBoss = Vector3.zero;

        //wanted position from the enemy bounds
        Vector3 wantedPosBounds = Vector3.zero;

        //wanted position equal the direciton between the otter and the bosscollider times the bosscollider radius
        wantedPosBoss = (transform.position - bossCollider.transform.position).normalized * bossCollider.radius;

        //wanted position equal the direciton between the otter and the bounds times the bounds radius
        wantedPosBounds = (transform.position - bounds.transform.position).normalized * bounds.radius;

        //direction that it needs to move twoards the wantedBossPOs
        Vector3 dirTowardsBoss = wantedPosBoss - transform.position;

        //direction that it needs to move twoards the wantedBounds position
        Vector3 dirTowardsBounds = wantedPosBounds - transform.position;

        //angle the otter needs to turn twoards teh boss
        float angleOfBoss = Mathf.Atan2(dirTowardsBoss.y, dirTowardsBoss.x) * Mathf.Rad2Deg;

        //angle the otter needs to turn towards the bounds
        float angleOfBounds = Mathf.Atan2(dirTowardsBounds.y, dirTowardsBounds.x) * Mathf.Rad2Deg;

        //the weighted posiiton of the boss (where that weight is relative to the distance)
        float weightedPositionBoss = (Vector3.Distance(wantedPosBoss, transform.position) / Mathf.Abs(bounds.radius - bossCollider.radius));

        //the weighted posiiton of the bounds (where that weight is relative to the distance)
        float weightedPositionBounds = (Vector3.Distance(wantedPosBounds, transform.position) / Mathf.Abs(bounds.radius - bossCollider.radius));

        //the average angle thats found between the weighted poistion by the hte angle towards that radius
        float averageangle = (weightedPositionBoss * angleOfBoss + weightedPositionBounds * angleOfBounds) * Mathf.Deg2Rad;

        //posiiton vector3 is found by the by getting cos of average angle for the x cordinate and teh sin of the average angle for the y value and same new z position
        pos = new Vector3(Mathf.Cos(averageangle), Mathf.Sin(averageangle), transform.position.z);

        //getting the directions between the average snake pos and the otter
        Vector3 avgsnakePos = (AverageSnakePos() - transform.position).normalized;

        //dot product between the snake and the position
        if (Vector3.Dot(pos, avgsnakePos) >= 0)
        {
            //if the dot is greater tahn zero jump in the opposite direction
            pos *= -1;
        }
        
        //return the new positon, either fliped or unflipped
        return pos;
    }

    //oncollider enter
    void OnTriggerEnter2D(Collider2D collider)
    {
        //if the state isnt jumping
        if (myState != States.jumping)
        {
            //the normalized direciton towarrds the other collider
            Vector3 direction = Vector3.Normalize(collider.gameObject.transform.position - transform.position);

            //hte angle between the direciton and the curren tup direciton of the otter
            float angleBetween = Vector3.Angle(transform.up, direction);

            //if these two angles are less than 50 
            if (Mathf.Abs(angleBetween) <= 50)
            {
                //restart teh slerp timer
                slerpTimer = 0;

                //restart teh change direction timer
                changeDirTimer = 0;

                //make the position wanted the opposite direction
                positionWanted *= -1;

                //make the previousrotaion current since the otter is going to rotation
                previousRotation = transform.rotation;
            }
        }
    }

    //The function that handles the enemybounds check
    Vector3 EnemyBoundsCheck(Vector3 pos, float lengthOfMovement)
    {
        //the squared position by the x and y of the wanted position squared
        float squaredPosition = (pos.x * pos.x + pos.y * pos.y);

        //get the squared radius of bounds
        float squaredRadius = bounds.radius * bounds.radius;

        //if the square positon is less than or eqaul to the sqauredradius of bounds
        if (squaredPosition <= squaredRadius)
        {
            //return the position as is
            return pos;
        }

        //if the position is greater
        else if (squaredPosition > squaredRadius)
        {
            //make a debug message to tell me the wanted pos
            Debug.Log("Wanted pos = " + pos);

            //make a raycast that goes from the wanted position
            //the direction is from the wanted position back towards the otter, 
            //the disntace that the otter would cover if it did it came from that direciton 
            //and the layer mask is only the enemyboudns
            RaycastHit2D hit = Physics2D.Raycast(pos, (transform.position - pos).normalized, lengthOfMovement, 1 << bounds.gameObject.layer);

            //if the colldier is null 
            if (hit.collider == null)
            {
                //the raycast didnt hit the enemy bounds which should be the case cuase its ouside of it
                Debug.LogError("RAYCAST DIDN'T HIT ENEMYBOUNDS");

                //return zero due to error
                return Vector3.zero;
            }
            //if the raycast does hit it
            else
            {
                //get the distance the position from the hit point
                float dist = Vector3.Distance(pos, hit.point);

                //dirTowardsZero the direction from the hit collider the zero point
                Vector3 dirTowardsZero = (Vector3.zero - (Vector3)hit.point).normalized;

                //the wanted location equalst the hit pont plus  the directoin towards teh zero point times the distance it would need to travel onthis
                Vector3 wantedLocation = (Vector3)hit.point + (dirTowardsZero * dist);

                //return the final location which is the position of the otter plus the normalized direciton towards the wanted location
                //not exactly sure why, but a raw wanted location method made the otter continously attack the bounds, save for the otter spawnin
                // outside it which he teleported back in everytime so it was a bounce in place demon

                return transform.position + (wantedLocation - transform.position).normalized * lengthOfMovement;
            }
        }
        // Reached only when the squared length is NaN, because both comparisons above are false
        // for NaN. Both comparisons measure from the world origin, not from bounds.transform.
        return Vector3.zero;
    }

    //boss bounds check function
    Vector3 BossBoundsCheck(Vector3 pos, float lengthOfMovement)
    {
        // the squarestted wanted position which is the same code as above though the result varaible
        // is a little different
        float SquaredPositions = (pos.x * pos.x + pos.y * pos.y);

        //hte squaredradius of the boss which is also different as there's a +.1f at the end 
        //because this gets rid of rounding errors that the otter goes through the door
        float squaredRadius = bossCollider.radius * bossCollider.radius + bossCollider.radius * .1f;

        //if the squared position is grater than the squareradius
        if (SquaredPositions >= squaredRadius)
        {
            //cast a ray from the otter towards the wanted position with the length of movement
            //final checking if the layermask is the bosscollider
            RaycastHit2D hit = Physics2D.Raycast(transform.position, (pos - transform.position).normalized, lengthOfMovement, 1 << bossCollider.gameObject.layer);

            //if the otter collider isnt null (if it hit something)
            if (hit.collider != null)
            {
                //return a positon
                return VectorBounceOffBoss(hit, pos, true, lengthOfMovement);
            }

            //if the otter collider is null
            else
            {
                //return the pos
                return pos;
            }
        }
        //if the squared position is less than the squared radius
        else
        {
            //uses the distance between the wanted pos and the current position 
            //the raycast is then calculated from that position and is towards the wanted position
            //with the distance being as it was. The layermask is the boss colliders and is seen in the
            //veectorBounceOffBoss
            float dist = Vector3.Distance(pos, transform.position);

            //raycast from the position of the otter towards teh wanted position with the layer mask of the bosscollier
            RaycastHit2D hit = Physics2D.Raycast(transform.position, (pos - transform.position).normalized, dist, 1 << bossCollider.gameObject.layer);

            //return the vector3 
            return VectorBounceOffBoss(hit, pos, false, dist);
        }
    }

    //vector bounce off boss function
    Vector3 VectorBounceOffBoss(RaycastHit2D hit, Vector3 pos, bool hasHit, float lengthOfMovement)
    {
        //debug message showing the otter's movement bounces off boss
        Debug.Log("Movement bounce off boss");

        //if the otter hit something
        if (hasHit)
        {
            //dirTowardshit positon is the normalized direction between the hot positon and the bosscollider trnasform position
            Vector3 dirTowardsHitPos = ((Vector3)hit.point - bossCollider.transform.position).normalized;

            // a float for the distance that the wanted position should have if it wasnt hitting the boss
            float distLeftOver = lengthOfMovement - Vector3.Distance(pos, hit.point);

            //test wanted position being (radius of boss + the disntLeftOver "virtual" disntace) times the direction towards the hit position
            Vector3 wantedLocation = (bossCollider.radius + distLeftOver) * dirTowardsHitPos;

            //return the new position being the transform plus the hit direciton towards the new wanted position times the length of movement
            return transform.position + (wantedLocation - transform.position).normalized * lengthOfMovement;
        }

        //if the hit collider didnt hit the boss
        else
        {
            //dirTowardshit positon is the normalized direction between the hot positon and the bosscollider trnasform position
            Vector3 dirTowardsHitPos = ((Vector3)hit.point - bossCollider.transform.position).normalized;

            //distance away from the raycast hit point and the wht the wanted position should have been
            float dist = Vector3.Distance(hit.point, pos);

            //test wanted position being (radius of boss + the dist "virtual" disntace) times the direction towards the hit position
            Vector3 wantedLocation = (bossCollider.radius + dist) * dirTowardsHitPos;

            //return the new position being the transform plus the hit direciton towards the new wanted position times the distance
            return transform.position + (wantedLocation - transform.position).normalized * dist;
        }
    }

    //the set default variables function
    void SetDefaultVariables()
    {
        //otter can now move
        canMove = true;

        //otter is now in the wondreing state
        myState = States.Wondering;
        
        //change the direction that the otter is oging to go in
        ChooseRandomMovingDirection();

        //reset the sense timer
        senseTimer = 0;

        //reset the jump timer
        jumpTimer = 0;

        //reset the chnge direciton timer
        changeDirTimer = 0;

        //restart the slerp timer
        slerpTimer = 0;

        //reset the previous rotation
        previousRotation = transform.rotation;

        //set the otterjump variable to null
        otterJump = null;
    }
}
