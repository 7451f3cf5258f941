/*
 * Runs a toad enemy as a per-frame state machine: Respawn, Idle, Aim, Charge, Attack, Hop, then
 * back to Idle. Animator bools mirror each state. Spawn positions come from
 * ToadSpawnManager.instance, which keeps OpenNodes and indexOfNodes as parallel lists, so position
 * i holds a free node and its ring index. A toad removes its node from both lists while it holds
 * it, swaps it for a free neighbour when it hops, and puts it back once the Death animation
 * starts. Distance to the object tagged "Head" is recalculated at the end of each Update, so each
 * state reads the previous frame's value.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToadAnimation : MonoBehaviour
{
    public enum toadState
    {
        Respawn,
        Idle,
        Aim,
        Charge,
        Attack,
        Hop
    };
    public toadState curState;

    private Animator toadAnim;
    bool rotatingLeft, rotatingRight;

    private GameObject Target;
    private Transform targetTransform; 
    private float Distance;
    public GameObject ProjectilePrefab;
    private Transform ProjectileSpawn;

    GameObject currentNode;

    int randomSpawnNumber, nodeIndex;

    bool Killed;
    bool setUpHop, canGoLeft, canGoRight;

    int leftNodeIndex, rightNodeIndex;

    /// <summary>
    /// rangeEnter starts aiming, and rangeExit, checked separately, stops it.
    /// </summary>
    public float rangeEnter = 0f;
    public float rangeExit = 0f;
    public float rotationSpeed = 0f;
    public float moveSpeed = 0f;

    float curTime;
    /// <summary>
    /// Seconds spent in Aim and in Charge, timed by curTime, which each transition resets.
    /// </summary>
    public float aimTimer;
    public float chargeTimer;

    Vector3 vectorToPoint;
    float angleToPoint;
    Quaternion targetRotation;

    Vector3 lastFwd;
    Vector3 curFwd;

    float ang;

    void Start()
    {
        curState = toadState.Respawn; 
        Target = GameObject.FindGameObjectWithTag("Head");
        targetTransform = Target.transform;
        ProjectileSpawn = this.transform.GetChild(0);
        toadAnim = this.gameObject.GetComponent<Animator>();
        toadAnim.SetBool("Respawn", true);
        toadAnim.SetBool("Idle", false);
        toadAnim.SetBool("Charge", false);
        toadAnim.SetBool("Attack", false);
        toadAnim.SetBool("Hop", false);
        toadAnim.SetBool("Turn_Left", false);
        toadAnim.SetBool("Turn_Right", false);

        Killed = false;

        //Pick random node to spawn at
        randomSpawnNumber = Random.Range(0, ToadSpawnManager.instance.OpenNodes.Count);
        // Reads both lists at the same position and removes the entry from both, which keeps them
        // aligned.
        currentNode = ToadSpawnManager.instance.OpenNodes[randomSpawnNumber];
        ToadSpawnManager.instance.OpenNodes.Remove(currentNode);
        nodeIndex = ToadSpawnManager.instance.indexOfNodes[randomSpawnNumber];
        ToadSpawnManager.instance.indexOfNodes.Remove(nodeIndex);
    }

    void Update()
    {
        switch (curState)
        {
            case toadState.Respawn:
                UpdateRespawnState();
                break;
            case toadState.Idle:
                UpdateIdleState();
                break;
            case toadState.Aim:
                UpdateAimState();
                break;
            case toadState.Charge:
                UpdateChargeState();
                break;
            case toadState.Attack:
                UpdateAttackState();
                break;
            case toadState.Hop:
                if (!toadAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
                {
                    UpdateHopState();
                }
                break;
        }

        //Free the node when toad dies
        if (toadAnim.GetCurrentAnimatorStateInfo(0).IsName("Death") && !Killed)
        {
            ToadSpawnManager.instance.OpenNodes.Add(currentNode);
            ToadSpawnManager.instance.indexOfNodes.Add(nodeIndex);
            Killed = true;
        }

        curTime += Time.deltaTime;
        Distance = Vector3.Distance(transform.position, targetTransform.position);
    }

    void UpdateRespawnState()
    {
        transform.position = currentNode.transform.position;
        // Faces the world origin using the same Atan2 - 90 mapping used for aiming.
        Vector3 directionVec = new Vector3(0, 0, 0) - this.transform.position;
        var angle = Mathf.Atan2(directionVec.y, directionVec.x) * Mathf.Rad2Deg - 90;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        curTime = 0f;
        toadAnim.SetBool("Respawn", false);
        toadAnim.SetBool("Idle", true);
        curState = toadState.Idle;
    }

    void UpdateIdleState()
    {
        if (Distance <= rangeEnter)
        {
            curTime = 0f;
            toadAnim.SetBool("Idle", false);
            curState = toadState.Aim;
        }
   }

    void UpdateAimState()
    {
        vectorToPoint = targetTransform.position - transform.position;
        angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90;
        targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward);
        if (Time.timeScale != 0)
        {
            // RotateTowards turns at most rotationSpeed degrees per call, which is per frame and
            // not scaled by time. The turn is skipped while the game is paused.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed);
        }
        curFwd = transform.up;
        ang = Vector3.Angle(curFwd, lastFwd);
        if ((ang > 0.01f)) // some small threshold to avoid signing flip-flops
        {
            // The sign of the cross product's z tells the turning side: a negative z sets
            // Turn_Left. lastFwd only advances once the turn exceeds 0.01 degrees.
            if (Vector3.Cross(curFwd, lastFwd).z < 0)
                ang = -ang;
            if (Vector3.Cross(curFwd, lastFwd).z < 0)
            {
                toadAnim.SetBool("Turn_Left", true);
                toadAnim.SetBool("Turn_Right", false);
            }
            else if (Vector3.Cross(curFwd, lastFwd).z >= 0)
            {
                toadAnim.SetBool("Turn_Left", false);
                toadAnim.SetBool("Turn_Right", true);
            }
            lastFwd = curFwd;
        }
        if (Distance > rangeExit)
        {
            curTime = 0f;
            toadAnim.SetBool("Turn_Left", false);
            toadAnim.SetBool("Turn_Right", false);
            toadAnim.SetBool("Idle", true);
            curState = toadState.Idle;
        }
        // Both exits are checked in the same frame. If both hold, this later one wins and the toad
        // charges.
        if (curTime >= aimTimer)
        {
            curTime = 0f;
            toadAnim.SetBool("Turn_Left", false);
            toadAnim.SetBool("Turn_Right", false);
            toadAnim.SetBool("Charge", true);
            curState = toadState.Charge;
        }
    }

    void UpdateChargeState()
    {
        if (curTime >= chargeTimer)
        {
            // The toad does not attack while the Death animation is playing, so the wait simply
            // repeats.
            if (!toadAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
            {
                curTime = 0f;
                toadAnim.SetBool("Charge", false);
                toadAnim.SetBool("Attack", true);
                curState = toadState.Attack;
            }
        }

    }

    void UpdateAttackState()
    {
        if (!toadAnim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            // Fires one projectile from the first child's position and rotation, then moves to
            // hopping.
            Instantiate(ProjectilePrefab, ProjectileSpawn.transform.position, ProjectileSpawn.transform.rotation);
            Debug.Log("Instantiate");
            curTime = 0f;

            // setUpHop makes the next UpdateHopState pick a destination node once.
            setUpHop = true;
            canGoLeft = false;
            canGoRight = false;

            toadAnim.SetBool("Attack", false);
            toadAnim.SetBool("Hop Aim", true);
            curState = toadState.Hop;
        }
    }

    void UpdateHopState()
    {
        if (setUpHop)
        {
            // Nodes form a ring of six indices, 0 to 5, and the neighbours wrap around. For
            // example, nodeIndex 0 gives left 5 and right 1, and nodeIndex 5 gives right 0.
            leftNodeIndex = nodeIndex - 1;
            rightNodeIndex = nodeIndex + 1;

            if (leftNodeIndex == -1) { leftNodeIndex = 5; }
            if (rightNodeIndex == 6) { rightNodeIndex = 0; }

            // A neighbour is free only if its index is still in indexOfNodes. The left neighbour
            // is preferred, and the right one is searched only when the left is taken.
            for (int i = 0; i < ToadSpawnManager.instance.indexOfNodes.Count; i++)
            {
                if (ToadSpawnManager.instance.indexOfNodes[i] == leftNodeIndex)
                {
                    canGoLeft = true;
                    HopPoints(i);
                }
            }
            if (!canGoLeft)
            {
                for (int i = 0; i < ToadSpawnManager.instance.indexOfNodes.Count; i++)
                {
                    if (ToadSpawnManager.instance.indexOfNodes[i] == rightNodeIndex)
                    {
                        canGoRight = true;
                        HopPoints(i);
                    }
                }
            }
            
            // With both neighbours occupied the toad stays on its node and goes back to Idle.
            if (!canGoLeft && !canGoRight)
            {
                curState = toadState.Idle;
            }
        }

        // currentNode already points to the destination here, so the toad turns to face it before
        // moving.
        vectorToPoint = currentNode.transform.position - transform.position;
        angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90;
        targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward);
        if (Time.timeScale != 0)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed);
        }
        curFwd = transform.up;
        ang = Vector3.Angle(curFwd, lastFwd);
        if ((ang > 0.01f)) // some small threshold to avoid signing flip-flops
        {
            if (Vector3.Cross(curFwd, lastFwd).z < 0)
                ang = -ang;
            if (Vector3.Cross(curFwd, lastFwd).z < 0)
            {
                rotatingRight = false;
                rotatingLeft = true;
            }
            else if (Vector3.Cross(curFwd, lastFwd).z >= 0)
            {
                rotatingLeft = false;
                rotatingRight = true;
            }
            lastFwd = curFwd;
        }

        toadAnim.SetBool("Turn_Left", rotatingLeft);
        toadAnim.SetBool("Turn_Right", rotatingRight);
        // The toad only moves once it faces the node to within 1 degree, at moveSpeed units per
        // second.
        if (Quaternion.Angle(transform.rotation, targetRotation) < 1) //1 degree angle
        {
            toadAnim.SetBool("Turn_Left", false);
            toadAnim.SetBool("Turn_Right", false);
            toadAnim.SetBool("Hop Aim", false);

            toadAnim.SetBool("Hop", true);
            float step = moveSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, currentNode.transform.position, step);
        }
        // Within 0.25 units it snaps exactly onto the node and becomes Idle.
        if (Vector3.Distance(transform.position, currentNode.transform.position) < 0.25f)
        {
            transform.position = currentNode.transform.position;
            toadAnim.SetBool("Hop", false);
            toadAnim.SetBool("Idle", true);
            curState = toadState.Idle;
        }
    }

    /// <summary>
    /// Swaps the held node for the free one at position i. The old node and index are appended
    /// first, which leaves position i unchanged, then read from position i and removed from both
    /// lists so they stay aligned.
    /// </summary>
    void HopPoints(int i)
    {
        ToadSpawnManager.instance.OpenNodes.Add(currentNode);
        currentNode = ToadSpawnManager.instance.OpenNodes[i];
        ToadSpawnManager.instance.OpenNodes.Remove(currentNode);

        ToadSpawnManager.instance.indexOfNodes.Add(nodeIndex);
        nodeIndex = ToadSpawnManager.instance.indexOfNodes[i];
        ToadSpawnManager.instance.indexOfNodes.Remove(nodeIndex);
        i = ToadSpawnManager.instance.indexOfNodes.Count;

        setUpHop = false;
    }

}
