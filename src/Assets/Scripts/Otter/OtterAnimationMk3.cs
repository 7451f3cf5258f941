using UnityEngine;

/// <summary>
/// Behaviour follows the Animator's current state name. This script moves and turns the otter for
/// that state and feeds HeadProximity, FacingJumpDestination and SunProximity back to the Animator.
/// </summary>
public class OtterAnimationMk3 : MonoBehaviour
{
    private Animator otterAnim;
    private CircleCollider2D[] circleColliders;
    private float movingSpeed;
    private float jumpSpeed;
    private float rotationSpeed;
    private float distanceToHead;
    private GameObject snakeHead;

    // Movement Flying 
    private Vector3 vectorToPoint;
    private float angleToPoint;
    private Quaternion targetRotation;

    // Bounds Checking 
    public GameObject bounds;
    private CircleCollider2D boundsCollider;
    private Vector3 randomPoint;
    private bool negativeDirectionChange = false;

    // Resolving Joined flight problem
    private float distanceToPoint;
    private int counter;
    private bool hasSpawnPoint = true;
    private GameObject randSpawnPoint;

    // Jumping Mechanism
    private Vector3 jumpDestination;
    private float jumpDistance = 15.0f;
    private bool destinationDecided = false;
    private bool collidersOn = true;
    private float distanceToJumpDestination;

    void Start ()
    {
        // Tuning variables
        otterAnim = GetComponent<Animator>();
        // Every CircleCollider2D on the otter is collected so all of them are switched off and on
        // together around a jump.
        circleColliders = GetComponents<CircleCollider2D>();
        movingSpeed = 1.8f;
        jumpSpeed = 10.0f;
        rotationSpeed = 2.0f;


        snakeHead = SnakeMovement.instance.head;

        bounds = GameObject.Find("EnemyBounds");
        boundsCollider = bounds.GetComponent<CircleCollider2D>();

        // Same pool rule as spawning elsewhere: the point is removed so later otters pick another,
        // and returned once on death. The pool must not be empty here.
        int randomSpawnPoint = Random.Range(0, OtterSpawnManager.instance.spawnPoints.Count);
        randSpawnPoint = OtterSpawnManager.instance.spawnPoints[randomSpawnPoint];
        OtterSpawnManager.instance.spawnPoints.Remove(randSpawnPoint);

        transform.position = new Vector3(randSpawnPoint.transform.position.x, randSpawnPoint.transform.position.y, 0);

        // This loop ends: PointBoundsCheck reports true after more than 10 consecutive misses, so
        // there are at most 11 draws.
        while (true)
        {
            randomPoint = new Vector3(transform.position.x + Random.Range(-5, 6), transform.position.y + Random.Range(-5, 6), transform.position.z);
            if (PointBoundsCheck() == true)
            {
                break;
            }
        }

    }


	void Update ()
    {
        // Make sure the otter stays inside the bounds
        BoundsCheck();

        //---------------------------------------------------
        //   States
        //---------------------------------------------------

        // If the otter has died
        if (otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            // The Death state lasts several frames, so this guard returns the spawn point only
            // once.
            if (hasSpawnPoint == true)
            {
                OtterSpawnManager.instance.spawnPoints.Add(randSpawnPoint);
                hasSpawnPoint = false;
            }
        }
        // While the otter is flying
        else if (otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Otter_Walking"))
        {
            // Restores the order that is raised to 4 during a jump.
            GetComponent<SpriteRenderer>().sortingOrder = 0;
            // Checks for a random point
            distanceToPoint = Vector2.Distance(transform.position, randomPoint);
            // Arrival within 0.1 alternates between up-right (+5..9 on each axis) and down-left
            // (0..9 back on each axis) targets. Each target is redrawn until it is in bounds or
            // PointBoundsCheck gives up.
            if (distanceToPoint > -0.1f && distanceToPoint < 0.1f && negativeDirectionChange == false)
            {
                while (true)
                {
                    randomPoint = new Vector3(transform.position.x + Random.Range(5, 10), transform.position.y + Random.Range(5, 10), transform.position.z);
                    if (PointBoundsCheck() == true)
                    {
                        break;
                    }
                }
                negativeDirectionChange = true;
            }
            else if (distanceToPoint > -0.1f && distanceToPoint < 0.1f && negativeDirectionChange == true)
            {
                while (true)
                {
                    randomPoint = new Vector3(transform.position.x - Random.Range(0, 10), transform.position.y - Random.Range(0, 10), transform.position.z);
                    if (PointBoundsCheck() == true)
                    {
                        break;
                    }
                }
                negativeDirectionChange = false;
            }

            // Rotate towards flight path using slerp
            vectorToPoint = randomPoint - transform.position;
            angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90;
            targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward);
            // With rotationSpeed 2, about 3% of the remaining angle closes per frame at 60 fps (2
            // * 0.0167).
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

            // Fly!
            transform.position = Vector3.MoveTowards(transform.position, randomPoint, movingSpeed * Time.deltaTime);

            // Set distance to head, so when head is near the otter will jump
            distanceToHead = Vector2.Distance(transform.position, snakeHead.transform.position);
            otterAnim.SetFloat("HeadProximity", distanceToHead);

        }
        // If the otter is taking off
        else if (otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Otter_TakingOff"))
        {
            // Set the jump destination to a random point in circle
            if (destinationDecided == false)
            {
                DetermineJumpDestination();
            }

            // Rotate towards jump destination using slerp
            vectorToPoint = jumpDestination - transform.position;
            angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90;
            targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

            // If otter is facing the destination, start the jump
            float angle = Quaternion.Angle(transform.rotation, targetRotation);
            // A 15° tolerance is needed because Slerp approaches the target angle each frame
            // without ever landing on it exactly.
            if (angle <= 15.0f)
            {
                otterAnim.SetBool("FacingJumpDestination", true);
            }
        }
        // If the otter is jumping
        else if (otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Otter_Jumping"))
        {
            // Turn colliders off
            if (collidersOn == true)
            {
                foreach (CircleCollider2D collider in circleColliders)
                {
                    collider.enabled = false;
                }
                collidersOn = false;
            }

            // Increase sorting order so we can see the otter jumping
            GetComponent<SpriteRenderer>().sortingOrder = 4;

            // Fly!
            transform.position = Vector3.MoveTowards(transform.position, jumpDestination, jumpSpeed * Time.deltaTime);
            
            // Rotate towards jump destination using slerp
            vectorToPoint = jumpDestination - transform.position;
            angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90;
            targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

            // Set distance to jumping destination, otter will land once close enough
            distanceToJumpDestination = Vector2.Distance(transform.position, jumpDestination);
            otterAnim.SetFloat("SunProximity", distanceToJumpDestination);
            // Reset the bool to false, so the destination isnt read
            otterAnim.SetBool("FacingJumpDestination", false);
        }
        // If the otter is landing
        else if(otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Otter_Landing"))
        {
            // turn colliders back on
            if (collidersOn == false)
            {
                foreach (CircleCollider2D collider in circleColliders)
                {
                    collider.enabled = true;
                }
                collidersOn = true;
            }

            // Reset the jump destination choice
            destinationDecided = false;
        }
    }

    /// <summary>
    /// Used when the otter has started to take off
    /// Points chosen will be a minimum distance of 10 units away
    /// and a maximum distance of 33 units away
    /// If no point can be found after 15 tries, the otter will
    /// jump towards its spawn point
    /// </summary>
    private void DetermineJumpDestination()
    {
        // count only grows on rejected points; an accepted point ends the loop through
        // destinationDecided.
        int count = 0;
        do
        {
            // create random point in circle in the direction that the otter is facing
            Vector2 pointInCircle = UnityEngine.Random.insideUnitCircle;
            // Normalizing keeps only the direction, so every candidate lies exactly jumpDistance
            // (15) from the otter. From (20, 0), direction (1, 0) gives (35, 0), 35 from the
            // origin, and is rejected; (0, 1) gives (20, 15), 25 away, and is accepted.
            pointInCircle.Normalize();
            pointInCircle *= jumpDistance;
            pointInCircle += (Vector2) transform.position;

            // did we get a destination between a certain amount of units away from the TOP DOWN camera?
            float distanceToSnakeCamera = Vector2.Distance(pointInCircle, new Vector2(0,0));
            if (distanceToSnakeCamera >= 10.0f && distanceToSnakeCamera <= 33.0f)
            {
                // yes, so we have a destination!
                destinationDecided = true;

                // set jump destination
                jumpDestination = new Vector3(pointInCircle.x, pointInCircle.y, transform.position.z);
            }
            else
            {
                count++;
            }

        } while (destinationDecided == false && count < 15);

        // if we couldnt find an appropriate point in circle in a certain amoutn of tries
        // set destination to spawn point
        if (destinationDecided == false)
        {
            Debug.Log("jump to spawnpoint");
            // randSpawnPoint is still held after its removal from the pool, so it can serve as the
            // fallback target.
            jumpDestination = new Vector3(randSpawnPoint.transform.position.x, randSpawnPoint.transform.position.y, 0);
            destinationDecided = true;
        }
    }
    
    /// <summary>
    /// Returns true if the generated point is within the boundary
    /// otherwise, returns false
    /// </summary>
    private bool PointBoundsCheck()
    {
        // find out if the random point is within bounds
        float distanceToCenter = Vector2.Distance(Vector3.zero, randomPoint);

        // if the MAGNITUDE (distance from vector to camera) is greater than the boundary's radius, return false
        if (distanceToCenter >= boundsCollider.radius)
        {
            // counter persists across calls and is shared by every loop using this check. It
            // resets on any in-bounds point, so the give-up counts consecutive misses: the 11th
            // returns true.
            counter++;

            // if we have tried so many times to get a point in bounds, just say its good enough and return true
            if(counter > 10)
            {
                counter = 0;
                return true;
            }
            return false;
        }
        //used when the vector from the otter to random point is LESS than the BOUNDS DISTANCE, i.e. if the otters position + its idle direction adds up to smaller than THE BOUNDSCOLLIDER RADIUS, then the otter good to fly towards that open random point, however make sure the otter does not get jammed in the bounds.
        counter = 0;
        return true;
    }

    /// <summary>
    /// Make sure the otter does not go outside of the boundary
    /// </summary>
    void BoundsCheck()
    {
        // find out if otter is within bounds
        Vector3 otterPosition = transform.position;
        // Squared distance from the origin against the squared radius: with radius 25 this fires
        // at x*x + y*y >= 625.
        float otterRadius = Mathf.Abs(otterPosition.x * otterPosition.x + otterPosition.y * otterPosition.y);
        float boundsRadius = boundsCollider.radius * boundsCollider.radius;

    ////This is also used when the vector from the otter to random point is GREATER THAN the BOUNDS DISTANCE, the otter should reverse (through a function reverse direction i.e, otherwise the otter will idle its way outside the map. It reverses only while the random point leads further out, so an otter jammed in the bounds does not keep flipping.

        // if otter is outside bounds and heading further out, reverse direction
        if (otterRadius >= boundsRadius && Vector3.Dot(randomPoint - otterPosition, otterPosition) > 0)
        {
            ReverseDirection();
        }
    }

    void ReverseDirection()
    {
        // Flip the X and Y values from negative to postive (0 to 100) / positive to negative (0 to -100).
        float x, y;
        // Mirrors through the world origin: target (25, 3) for an otter at (20, 0) becomes (-25,
        // -3), across the arena.
        x = randomPoint.x * -1;
        y = randomPoint.y * -1;
        randomPoint = new Vector3(x, y, randomPoint.z);
    }
    
    void OnTriggerEnter2D(Collider2D coll)
    {
        // bounce off snake
        if (coll.gameObject.tag.Equals("Segment") || coll.gameObject.tag.Equals("Middle") || coll.gameObject.tag.Equals("Keep Out"))
        {
            Bounce();
        }
    }

    private void Bounce()
    {
        // create a point half
        // increase Y axxis
        if (negativeDirectionChange == false)
        {
            // These targets skip PointBoundsCheck and may lie outside the bounds. BoundsCheck then
            // mirrors them once the otter reaches the edge heading outward.
            randomPoint = new Vector3(transform.position.x + Random.Range(5, 10), transform.position.y + Random.Range(5, 10), transform.position.z);
            negativeDirectionChange = true;
        }
        else if (negativeDirectionChange == true)
        {
            randomPoint = new Vector3(transform.position.x - Random.Range(0, 10), transform.position.y - Random.Range(0, 10), transform.position.z);
            negativeDirectionChange = false;
        }

    }
}
