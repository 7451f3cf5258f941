using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-frame state machine keyed by the string State ("Idle", "Fleeing", "Diving", "Submerged",
/// "Emerging"). Values must match the switch labels exactly, because an unmatched string runs no
/// case at all.
/// </summary>
public class OtterAnimation : MonoBehaviour
{
    // below two variables are constants to tune the speed at which the otter moves and swims
    const float REG_MOVE_SPEED = 1.5f;
    const float FLEE_MOVE_SPEED = 3.0f; 
    // No need to define the slerp speed as a constant now, because i found that if we adjust the move speed value the slerp speed needs to sustain a higher value SO conjecture there is no point in defining a minimum or fixed constant value for slerping the otter

    private Animator otterAnim;

    public bool otterMove = true;

    public GameObject Target;

    float distanceFromSnake;

    private string State;

    public GameObject jumpPoint1;
    public GameObject jumpPoint2;
    public GameObject jumpPoint3;
    public GameObject jumpPoint4;

    public List<GameObject> iceHoles;

    public int pickedIceHole;

  
    int randomIceHoleAppearence;

    int randomSpawnPoint;
    CircleCollider2D Edge;
    Vector3 Direction;
    bool hasSpawnPoint = true;
    bool negativeDirectionChange = false;

    public Vector3 randomPoint;

    float angle;

    GameObject newSpawnPoint;

    Vector3 toThisIceHole;

    bool Reversed;

    float distanceToPoint;

    void Start ()
    {
        Edge = GameObject.Find("EnemyBounds").GetComponent<CircleCollider2D>();
        Target = GameObject.Find("Head");

        // Takes a spawn point out of the shared pool so otters spawning later pick a different
        // one. The pool needs at least one entry here or indexing throws, and the point is handed
        // back on death.
        randomSpawnPoint = UnityEngine.Random.Range(0, OtterSpawnManager.instance.spawnPoints.Count);
        newSpawnPoint = OtterSpawnManager.instance.spawnPoints[randomSpawnPoint];
        OtterSpawnManager.instance.spawnPoints.Remove(newSpawnPoint);
        transform.position = newSpawnPoint.transform.position;

        otterAnim = GetComponent<Animator>();
        State = "Idle";
        otterAnim.SetBool("Idle", true);
        otterAnim.SetBool("Diving", false);
        otterAnim.SetBool("Submerged", false);
        otterAnim.SetBool("Emerging", false);

        iceHoles.Add(jumpPoint1);
        iceHoles.Add(jumpPoint2);
        iceHoles.Add(jumpPoint3);
        iceHoles.Add(jumpPoint4);

        // Integer Random.Range excludes its upper bound, so the first target is 0 to 9 units left
        // of and below the spawn.
        randomPoint = new Vector3(transform.position.x - UnityEngine.Random.Range(0, 10), transform.position.y - UnityEngine.Random.Range(0, 10), transform.position.z);
    }

    void Update()
    {
        if(otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            // Clearing otterMove freezes the Idle and Fleeing branches, which only move the otter
            // while it is true.
            otterMove = false;
            // The Death state lasts many frames, so hasSpawnPoint makes sure the point is added
            // back to the pool only once.
            if (hasSpawnPoint)
            {
                OtterSpawnManager.instance.spawnPoints.Add(newSpawnPoint);
                hasSpawnPoint = false;
            }
        }

        distanceFromSnake = Vector2.Distance(gameObject.transform.position, Target.transform.position);

        BoundsCheck();
        switch (State)
        {
            case "Idle":
                if(otterMove)
                {
                    //Checks for a random point 
                    distanceToPoint = Vector2.Distance(transform.position, randomPoint);
                    // Arriving within 0.1 of the target picks a new one. Picks alternate between
                    // an up-right hop (x +8..14, y +5..9) and a down-left hop (x -8..14, y -0..9),
                    // so the otter wanders back and forth.
                    if (distanceToPoint > -0.1f && distanceToPoint < 0.1f && negativeDirectionChange == false)
                    {
                        randomPoint = new Vector3(transform.position.x + UnityEngine.Random.Range(8, 15), transform.position.y + UnityEngine.Random.Range(5, 10), transform.position.z);
                        negativeDirectionChange = true;
                    }
                    else if (distanceToPoint > -0.1f && distanceToPoint < 0.1f && negativeDirectionChange == true)
                    {
                        randomPoint = new Vector3(transform.position.x - UnityEngine.Random.Range(8, 15), transform.position.y - UnityEngine.Random.Range(0, 10), transform.position.z);
                        negativeDirectionChange = false;
                    }

                    //Calculate the Direction to look towards the Random Point
                    // Set the value of rotation so that the direction faces the random point
                    Direction = randomPoint - transform.position;
                    // Atan2 measures from the +x axis while the sprite faces +y, hence the -90.
                    // Heading (0, 1) gives 90 - 90 = 0, no turn.
                    angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg - 90;
                    // "-90" degrees to make them look forwards

                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), FLEE_MOVE_SPEED * Time.deltaTime);
                    transform.position = Vector3.MoveTowards(transform.position, randomPoint, REG_MOVE_SPEED * Time.deltaTime);

                    //Check how close the Snake's head is to the this obejct using the distance between the head and the otter.
                    if (distanceFromSnake < 3.0f)
                    {
                        // Integer range 0..3 indexes the first four entries of iceHoles.
                        pickedIceHole = UnityEngine.Random.Range(0, 4);
                        Reversed = false;
                        State = "Fleeing";
                    }
                }

             
                break;

            case "Fleeing":
                if(otterMove)
                {
                    // Fleeing starts under 3 units but only ends past 7.5, so a head hovering near
                    // one distance does not toggle the state every frame.
                    if (distanceFromSnake > 7.5f)
                    {
                        State = "Idle";
                    }

                    // The otter heads for the ice hole until a snake collision or the bounds set
                    // Reversed. After that it follows the mirrored randomPoint until it starts
                    // fleeing again.
                    if (Reversed == false)
                    {
                        transform.position = Vector3.MoveTowards((Vector2)transform.position, (Vector2)iceHoles[pickedIceHole].transform.position, FLEE_MOVE_SPEED * Time.deltaTime);

                        // Set the Rotation (of the otter) when the Otter is about to change to diving state - This FIXES the problem in which the otter's rotation remains set to zero if the transition is quick happening just when the otters' rotating is about to set rotation to the direction the way it is facing. , this will lead to the otter jumping in at the wrong angle
                        Direction = iceHoles[pickedIceHole].transform.position - transform.position;
                        angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg - 90;
                        // Slerp closes a fraction of the remaining turn each frame: at 60 fps, 3.0
                        // * 0.0167 is about 0.05, so roughly 5% of the gap.
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), FLEE_MOVE_SPEED * Time.deltaTime);
                        // "-90" degrees to make them look forwards
                    }

                    //WHILE ITS REVERSED OVERIDE ITS ORIGINAL FACING. Utilizing the transform.rotation AND Slerp to transition from one facing direction to another.

                    //This section is used for when a collision is detected with the boudns. It thereforce deals with the otter's direction change value to adjust the spawn direciton according to new position of snake compared to the otter.

                    if (Reversed == true)
                    {
                        Direction = randomPoint - transform.position;
                        angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg - 90;
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), FLEE_MOVE_SPEED * Time.deltaTime);
                        // "-90" degrees to make them look forwards
                        transform.position = Vector3.MoveTowards(transform.position, randomPoint, REG_MOVE_SPEED * Time.deltaTime);
                    }
                }
              
                break;

            case "Diving":
                otterAnim.SetBool("Idle", false);
                otterAnim.SetBool("Diving", true);
                // This runs every frame while Diving, queuing another call each time. IsSubmerged
                // cancels the rest once the first one fires.
                Invoke("IsSubmerged", 0.2f);
                break;

            case "Submerged":
                otterAnim.SetBool("Diving", false);
                otterAnim.SetBool("Submerged", true);

                // Stays under water until the head is more than 10 units away.
                if (distanceFromSnake > 10)
                {
                    State = "Emerging";
                }
                break;

            case "Emerging":
                // Applied on every frame this state lasts, adding a half turn each time.
                transform.rotation = transform.rotation * Quaternion.AngleAxis(180, Vector3.forward);
                otterAnim.SetBool("Submerged", false);
                otterAnim.SetBool("Emerging", true);

                // Returns to Idle as soon as the Animator is not playing Otter_Emerging.
                if (!(otterAnim.GetCurrentAnimatorStateInfo(0).IsName("Otter_Emerging")))
                {
                    otterAnim.SetBool("Emerging", false);
                    otterAnim.SetBool("Idle", true);
                    State = "Idle";
                }
                break;
        }
    }

   
    void OnTriggerEnter2D(Collider2D other)
    {
        // A water hole only counts while fleeing. The large factor (30 * deltaTime, about 0.5 at
        // 60 fps) turns the otter most of the way toward the hole before the dive.
        if (other.gameObject.tag == "Water Hole" && State == "Fleeing")
        {
            Direction = iceHoles[pickedIceHole].transform.position - transform.position;
            angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg - 90;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), 30 * Time.deltaTime);
            State = "Diving";
        }

        if (other.gameObject.tag == "Head" || other.gameObject.tag == "Tail" || other.gameObject.tag == "Segment" || other.gameObject.tag == "Middle")
        {
            ReverseDirection();
        }
    }

    void IsSubmerged()
    {
        CancelInvoke("IsSubmerged");
        State = "Submerged";
    }

    // Final Check is to use the bounds, This function works with the OtterBounds Gameobject
    void BoundsCheck()
    {
        Vector3 pos = transform.position;
        // Compares squared distances from the world origin: with radius 20 this fires once x*x +
        // y*y >= 400.
        float otterRadius = Mathf.Abs(pos.x*pos.x + pos.y*pos.y);
        float boundsRadius = Edge.radius * Edge.radius;

        // The dot product is positive only when the target lies further outward than the otter.
        // Position (20, 0) and target (25, 3) give (5, 3)·(20, 0) = 100, while an otter already
        // heading inward is left alone.
        if (otterRadius >= boundsRadius && Vector3.Dot(randomPoint - pos, pos) > 0)
        {
            // when we reverse i.e. we flip the current X and Y of the randomPoint that's set generated by idle. Flip it from positive to negative by multiplying it by -1.0f.
          
            ReverseDirection();
        }

    }

    void ReverseDirection()
    {
        Reversed = true;
        // Flip the X and Y values from negative to postive (0 to 100) / positive to negative (0 to -100).
        float x, y;
        // Mirrors the target through the world origin, not through the otter: (12, -4) becomes
        // (-12, 4).
        x = randomPoint.x * -1;
        y = randomPoint.y * -1;
        randomPoint = new Vector3(x , y , randomPoint.z);
    }

    private int PickNewPoint()
    {
        int temp = pickedIceHole;

        //while the temp point does not have the same value as iceholes, generate another icehole
        while (temp == pickedIceHole)
        {
            temp = UnityEngine.Random.Range(0, iceHoles.Count);
        }
        //another IceHole is generated
        return temp;

    }
}
