/*
 * Moves a walrus along a path taken from WalrusManager.instance.openPaths, stepping a 0-to-1
 * position along it with iTween and looping at the ends. The walrus starts stopped, so FixedUpdate
 * does not move it until Go or SetStopped clears stopped. While it moves, a forward raycast
 * watches for the snake. If the snake is not frozen, the walrus attacks and frost breath follows 2
 * seconds later. If it is frozen, the walrus turns 180 degrees and Go reverses its direction. When
 * the Death animation starts, it stops movement and returns the path for reuse once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WalrusAnimation : MonoBehaviour
{
    public GameObject iceHole1;
    public GameObject iceHole2;

    /**Pathing Fields**/
    private Vector3[] path;
    private float pathPercentage;
    private float pathPercentageIncrement;

    private bool forward;

    /**Turning Around Fields**/
    private bool stopped;
    public bool startedTurning;

    private Vector3 direction;
    private Vector3 raycastOrigin;
    private Vector3 raycastEnd;
    private RaycastHit2D hit;
    private float raycastOriginDistance;
    private float raycastLength;
    private Dictionary<string, object> rotationProperties;

    /**Death Path Fields**/
    private bool pathAdded;

    private Animator walrusAnimator;

    private int layerMask;

    private Animator[] animatorComponents;

    private bool dying;

    // Use this for initialization
    void Start()
    {
        //Pathing Fields
        pathPercentage = Random.Range(0f, 1f);
        // The path position changes by 0.03 per second, so one full loop takes about 33 seconds.
        pathPercentageIncrement = 0.03f;
        forward = Random.Range(0, 2) == 0 ? false : true;

        //Turning Around Fields
        stopped = true;
        startedTurning = false;
        raycastOriginDistance = 3;
        raycastLength = 6;
        rotationProperties = new Dictionary<string, object>();
        // iTween options for a 180-degree, one-second linear turn, which calls Go by name when it
        // finishes.
        rotationProperties["x"] = 180;
        rotationProperties["time"] = 1;
        rotationProperties["easetype"] = iTween.EaseType.linear;
        rotationProperties["oncomplete"] = "Go";

        //Get a Path
        path = WalrusManager.instance.openPaths[0];
        WalrusManager.instance.openPaths.Remove(path);

        //Initial movement call
        Move();

        //Ignore collisions between holes/walrus
        Physics2D.IgnoreCollision(iceHole1.GetComponent<Collider2D>(), GetComponentsInChildren<Collider2D>()[0]);
        Physics2D.IgnoreCollision(iceHole1.GetComponent<Collider2D>(), GetComponentsInChildren<Collider2D>()[1]);
        Physics2D.IgnoreCollision(iceHole2.GetComponent<Collider2D>(), GetComponentsInChildren<Collider2D>()[0]);
        Physics2D.IgnoreCollision(iceHole2.GetComponent<Collider2D>(), GetComponentsInChildren<Collider2D>()[1]);

        //Get animator component
        walrusAnimator = GetComponentInChildren<Animator>();

        //Initialize layer mask
        layerMask = 1 << 8;
        layerMask = ~layerMask;
    }

    void FixedUpdate()
    {
        direction = transform.TransformDirection(Vector3.forward);
        // The ray starts 3 units ahead and runs 6 units, so it covers 3 to 9 units in front.
        raycastOrigin = transform.position + (direction * raycastOriginDistance);
        hit = Physics2D.Raycast(raycastOrigin, direction, raycastLength, layerMask);
        if (hit.collider != null && !stopped)
        {
            if (hit.transform.tag.Equals("Head") || hit.transform.tag.Equals("Segment"))
            {
                stopped = true;
                if (!SnakeMovement.instance.frozen)
                {
                    walrusAnimator.SetBool("Attacking", true);
                    Invoke("FrostBreath", 2f); 
                }
                else
                {
                    startedTurning = true;
                }
            }
        }

        //Movement controls
        if(!dying)
        {
            if (!stopped)
            {
                Move();
            }
            else if (stopped && startedTurning)
            {
                // Turn is started only once: startedTurning is cleared straight away, and stopped
                // stays true until Go runs.
                Turn();
                startedTurning = false;
            }
        }

        //Free the path when death animation plays
        if (walrusAnimator.GetCurrentAnimatorStateInfo(0).IsName("Death") && !pathAdded)
        {
            iTween.Pause(gameObject);
            dying = true;

            WalrusManager.instance.openPaths.Add(path);
            pathAdded = true;

            // With exactly two children the second one is destroyed.
            if (this.transform.childCount == 2)
            {
                Destroy(this.transform.GetChild(1).gameObject);
            }
        }
    }

    private void Move()
    {
        iTween.PutOnPath(gameObject, path, pathPercentage);

        if (forward)
        {
            pathPercentage += pathPercentageIncrement * Time.deltaTime;
        }
        else
        {
            // When moving backward, the position wraps from below 0 to 1. When moving forward, it
            // wraps to 0 only after passing 1.
            if (pathPercentage - (pathPercentageIncrement * Time.deltaTime) < 0) pathPercentage = 1;
            else pathPercentage -= pathPercentageIncrement * Time.deltaTime;
        }
        // Faces the next point on the path so the walrus looks along its direction of travel.
        transform.LookAt(iTween.PointOnPath(path, pathPercentage));
        if (pathPercentage > 1)
        {
            pathPercentage = 0;
        }
    }

    private void Turn()
    {
        iTween.RotateAdd(gameObject, new Hashtable(rotationProperties));
    }

    private void Go()
    {
        forward = !forward;
        stopped = false;
    }

    private void FrostBreath()
    {
        animatorComponents = this.gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator animator in animatorComponents)
        {
            // Only child animators whose names contain "Frost Breath" receive the Breathing flag.
            if (animator.name.Contains("Frost Breath"))
            {
                animator.SetBool("Breathing", true);
            }
        }
    }

    public void SetStopped(bool isStopped)
    {
        stopped = isStopped;
    }
}
