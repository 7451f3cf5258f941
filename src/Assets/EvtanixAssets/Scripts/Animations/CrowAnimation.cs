/*
 * Drives a crow between three behaviours. While in Random, its EnemyMovement component moves it
 * and this script does nothing. CrowManager's attack event makes it dive at a given segment. The
 * disengage event, or touching part of the Snake, sends it back to its home waypoint, where
 * EnemyMovement is turned back on. Every state change records the current rotation and resets the
 * timer, so the turn to the new heading eases from that snapshot. The waypoint is claimed in Awake
 * and handed back through OpenWaypoint when the crow is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyMovement))]
public class CrowAnimation : MonoBehaviour {
    enum State { Random, Attack, Disengage };
    /// <summary>
    /// Multiplier on movementSpeed during an attack, so the dive is half again as fast as the
    /// return.
    /// </summary>
    private const float speedUpValue = 1.5f;

    private GameObject wayPoint;
    private State mystate;
    private Animator crowAnim;
    private GameObject seg;
    private float angle;
    private EnemyMovement randMove;
    /// <summary>
    /// Seconds over which perc rises from 0 to 1. Slerp clamps its factor at 1, so a rotationSpeed
    /// of 2 finishes the turn after 0.5 s.
    /// </summary>
    private float lerpTime = 1.0f;

    public float movementSpeed;
    public float rotationSpeed;

    private float perc;
    private float timePassed;
    private Quaternion originalRotation;


    void Awake() {
        wayPoint = CrowManager.instance.GetHomeWayPoint();
        mystate = State.Random;

        CrowManager.instance.attack += AttackFunc;
        CrowManager.instance.disengage += DisengageFunc;
        timePassed = 0.0f;
        transform.position = wayPoint.transform.position;
        randMove = GetComponent<EnemyMovement>();
        crowAnim = GetComponent<Animator>();
    }

    void Update() {
        switch (mystate) {
            case State.Attack:
                AttackUpdate();
                break;
            case State.Disengage:
                DisengageUpdate();
                break;

        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        // Reacts only while EnemyMovement is disabled, that is during an attack or a return, and
        // only to colliders whose parent is named Snake.
        if (!randMove.enabled && col.transform.parent != null && col.transform.parent.name == "Snake"){
            mystate = State.Disengage;
            crowAnim.SetBool("Attacking", false);
            Vector2 vectorToTarget = ((Vector2)(wayPoint.transform.position - transform.position)).normalized;
            // Atan2 measures from the +X axis while the sprite faces +Y, hence the 90° offset: a
            // target straight to the right gives 0 − 90 = −90°.
            angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
            originalRotation = transform.rotation;

            timePassed = 0.0f;
        }
    }

    void AttackUpdate() {
        incrementTimer();
        transform.position = Vector3.MoveTowards(transform.position, seg.transform.position, Time.deltaTime * (movementSpeed * speedUpValue));
        transform.rotation = Quaternion.Slerp(originalRotation, Quaternion.AngleAxis(angle, Vector3.forward), perc * rotationSpeed);
    }

    void DisengageUpdate() {
        incrementTimer();
        transform.position = Vector3.MoveTowards(transform.position, wayPoint.transform.position, Time.deltaTime * movementSpeed);
        transform.rotation = Quaternion.Slerp(originalRotation, Quaternion.AngleAxis(angle, Vector3.forward), perc * rotationSpeed);

        // MoveTowards lands exactly on the waypoint once it is within one step, so this comparison
        // is eventually met.
        if (transform.position == wayPoint.transform.position) {
            mystate = State.Random;
            timePassed = 0.0f;
            randMove.enabled = true;
        }
    }

    void AttackFunc(GameObject Segment) {
        seg = Segment;
        mystate = State.Attack;
        crowAnim.SetBool("Attacking", true);
        Vector3 vectorToTarget = ((Vector2)(Segment.transform.position - transform.position)).normalized;
        angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
        originalRotation = transform.rotation;

        randMove.enabled = false;
        timePassed = 0.0f;
    }

    void DisengageFunc() {
        // Ignoring a repeated event keeps the return turn from restarting from a fresh rotation
        // snapshot.
        if (mystate == State.Disengage) {
            return;
        }

        mystate = State.Disengage;
        crowAnim.SetBool("Attacking", false);
        Vector2 vectorToTarget = ((Vector2)(wayPoint.transform.position - transform.position)).normalized;
        angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
        originalRotation = transform.rotation;

        randMove.enabled = false;
        timePassed = 0.0f;
    }

    void OnDestroy() {
        CrowManager.instance.attack -= AttackFunc;
        CrowManager.instance.disengage -= DisengageFunc;
        CrowManager.instance.OpenWaypoint(wayPoint);
    }

    void incrementTimer() {
        timePassed += Time.deltaTime;
        if (timePassed > lerpTime) {
            timePassed = lerpTime;
        }
        perc = timePassed / lerpTime;
    }
}
