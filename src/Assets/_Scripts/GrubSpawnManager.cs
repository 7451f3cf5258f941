using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Keeps a pool of precomputed grub spawn points around the origin. Each point is pushed out of the
/// keep-out ring and nudged away from the head as it stood when the pool was filled.
/// </summary>
public class GrubSpawnManager : MonoBehaviour
{
    //how many random start positions the game should keep track of
    private const int numStartPositions = 100;
    //how many start positions to make if the list runs out of positions
    private const int newPosNum = 10;
    //how far off the circle of the quicksand should the starting position be placed
    private const float distanceOffset = 1.5f;
    //the distance the game will check for in order to place the starting position 
    //(in this case cheks to see if it is at least 20i nits away from the head's position)
    private const float distanceFromHead = 20.0f;
    //const variable for the z value
    private const float z = 0.0f;
    //list of positions to choose from
    private List<Vector3> positions;

    //this class as an instance so that others may reference it
    public static GrubSpawnManager instance;
    //the circle collider of the quicksand
    private CircleCollider2D Bound;
    //the circle collider of the keep out zone in the middle
    private CircleCollider2D Knot;
    //the info about the head of the snake
    private GameObject head;

    /// <summary>
    /// The three objects are looked up by name, so each must exist in the scene with the needed
    /// collider or this throws. The seed is Unity's global one and changes every other Random user
    /// too.
    /// </summary>
    void Awake()
    {
        //define the private instance to be this class if there aren't any others
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(this);
        }
        //create a new list
        positions = new List<Vector3>();
        //find the circle collider of the keep out zone and the quicksand
        Knot = GameObject.Find("KeepOutZone").GetComponent<CircleCollider2D>();
        Bound = GameObject.Find("EnemyBounds").GetComponent<CircleCollider2D>();
        //find the head
        head = GameObject.Find("Head");
        //initialize the seed so that the random numbers keep changing
        UnityEngine.Random.seed = Environment.TickCount;
        //start making the positions by calling the new positions function
        MakeNewPositions(numStartPositions);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //function to choose the proper position from the list
    public Vector3 choosePosition()
    {
        // The int overload excludes the upper bound, so any index is valid while the list is
        // non-empty, which the refill below keeps true.
        int rand = UnityEngine.Random.Range(0, positions.Count);

        Vector3 pos = positions[rand];
        positions.RemoveAt(rand);

        // Refilling as soon as the last point is taken means the next call never indexes an empty
        // list.
        if (positions.Count == 0)
        {
            MakeNewPositions(newPosNum);
        }

        return pos;
    }

    //function to make new positions based on an int parameter
    void MakeNewPositions(int num)
    {
        //loop through int parameter number of times
        for (int i = 0; i < num; i++)
        {
            //choose a random angle based off 360 degrees
            float angle = UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad;

            //assign the x and y values based off the cos and sin functions, also calculate in the radius
            //in order to make it returning a position that is on the circle, in this case ovular since the radius 
            //is being multiplied
            float x = Mathf.Cos(angle) * ((Bound.radius * (UnityEngine.Random.value - 0.02f)) * 1.25f);
            // The angle is a whole degree from 0 to 359. x and y draw separate scales, each from
            // -0.025 to 1.225 of Bound.radius, and a negative scale flips that axis.
            float y = Mathf.Sin(angle) * ((Bound.radius * (UnityEngine.Random.value - 0.02f)) * 1.25f);

            //checks to see if the radius is resulting in a position outside the game area
            if (Mathf.Abs(x * x + y * y) > Bound.radius * Bound.radius)
            {
                // Example: x at 1.225 radius and y at 0 comes back to 0.98 radius.
                x /= 1.25f;
                y /= 1.25f;
            }

            //checks to see if the radius of the target postion is too close to the keep out zone
            float keepOut = Mathf.Abs(x * x + y * y);
            // Squared distances avoid a square root. With a Knot radius of 2 the minimum distance
            // is 3, compared as 9.
            float knot = Knot.radius * distanceOffset * (Knot.radius * distanceOffset);

            //if it is in fact towards close or in the keep out zone, then it places it in a good location using vectors
            if (keepOut <= knot)
            {
                // A point at the exact origin normalizes to zero and Atan2(0, 0) gives 0, so it
                // lands on the positive x axis.
                Vector2 direction = (new Vector2(x, y) - new Vector2(0.0f, 0.0f)).normalized;

                float radians = Mathf.Atan2(direction.y, direction.x);

                x = Mathf.Cos(radians) * (Knot.radius * distanceOffset);
                y = Mathf.Sin(radians) * (Knot.radius * distanceOffset);
            }

            //does the same as the keep out zone except checks distance from the head instead
            if (Vector2.Distance(head.transform.position, new Vector2(x, y)) <= distanceFromHead)
            {
                // The point only shifts 3 units along y and is not checked again against the head
                // distance or the bounds.
                if (y >= head.transform.position.y)
                {
                    y += 3f;
                }
                else
                {
                    y -= 3f;
                }
            }

            //finally adds the position to the list if all went well
            positions.Add(new Vector3(x, y, z));
        }
    }
}
