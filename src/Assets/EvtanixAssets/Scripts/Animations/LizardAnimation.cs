/*
 * Runs a lizard enemy as a string-keyed state machine mirrored into Animator bools. Respawn leads
 * to Walk, where it wanders toward a target point and watches for the snake along a line of sight.
 * Camo and Dissappear take it underground, Reappear brings it back to Walk, and a head touch while
 * underground triggers a brief Bump flash. Before the switch, Update steers the target away from
 * nearby enemies, the central knot and the far edge, and advances the underground and camouflage
 * timers. Each lizard claims one spawn point from LizardSpawnManager's shared list and returns it
 * once when the Animator reaches Death.
 */
using UnityEngine;

public class LizardAnimation : MonoBehaviour {

    Animator lizardAnim;

    public GameObject Target;

    string State;
    public bool alive = true;

    int randSpawnIn;
    GameObject newRandSpawnIn;

    bool respawnNeeded = true;

    public float idleWalk = 2;

    CircleCollider2D circCollider;
    CircleCollider2D Edge;

    GameObject[] enemies;

    Vector3 randNewTargetPoint;
    Vector3 directionMoving;
    float distToNewTargetPoint;

    public float amountOfTimerTillUncamo = 5f;        //the amount of time stuck underground
    public float snakeSeenTimerTillCamo = 0.5f;       //the amount of time the snake sees me before it goes underground
    public float uncamoTime = 1.1f;                    //the amount of time it takes to prepare to uncamo

    float timeToUncamo;
    public float timeTillCamo;

    float rotate;

    public Transform startView;                        //the starting spot of the view lines
    public Transform endView;                          //the ending spot of the view lines
    bool seeSnake;                                    //if the snake is seen
    public float snakeSeesMeTimer;                     //the amount of time the snake sees it

    float waitTimeTillUncamo;                          //the amount of time stuck underground, or walking out of the snake's sight

    bool underGround;                                 //if the lizard is underground

    public bool insideTheKnot;                        //if the lizard is in the middle knot

    public bool outsideBounds;                        //if the lizard is outside the boundaries

    float refreshEnemyDistCheck;                       //refreshes the enemies

    bool hasFlashed;                                  //has flashed

    float timeForFlash;                                //the timer for if the lizard flashes

    // Use this for initialization
    void Start() {
        alive = true;
        // Whole seconds from 5 to 9 of walking before the lizard hides on its own, since the
        // integer Random.Range excludes its upper bound.
        timeTillCamo = Random.Range(5, 10);
        // Offsets run from −39 to 38 and from −40 to 39. The target is computed from the position
        // before the lizard is moved to its spawn point.
        randNewTargetPoint = new Vector3(
                    transform.position.x - Random.Range(-39, 39),
                    transform.position.y - Random.Range(-40, 40),
                    transform.position.z
                    ); //Generates an opposite outlook from starting position

        circCollider = GetComponent<CircleCollider2D>();
        Edge = GameObject.Find("EnemyBounds").GetComponent<CircleCollider2D>();
        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        Target = GameObject.Find("Head");

        randSpawnIn = Random.Range(0, LizardSpawnManager.instance.spawnPoints.Count);
        newRandSpawnIn = LizardSpawnManager.instance.spawnPoints[randSpawnIn];
        // Removing the point from the shared list keeps other lizards from claiming it until this
        // one dies.
        LizardSpawnManager.instance.spawnPoints.Remove(newRandSpawnIn);

        transform.position = newRandSpawnIn.transform.position;


        lizardAnim = GetComponent<Animator>();
        State = "Respawn";
    }


    void Update() {


        refreshEnemyDistCheck += Time.deltaTime;
        // The threshold is a fresh random value between 3 and 5 each frame, so refreshes come at
        // irregular intervals.
        if (refreshEnemyDistCheck>= Random.Range(3f, 5f)) {

            enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject enemy in enemies) {
                // Another enemy within 3 units of the target or of this lizard mirrors the target
                // through the origin. Two such hits in one pass cancel out.
                float distWithRandomTarget = Vector3.Distance(enemy.transform.position, randNewTargetPoint);
                if (distWithRandomTarget < 3 && enemy != gameObject) {
                    randNewTargetPoint.x *= -1;
                    randNewTargetPoint.y *= -1;
                }

                float distToCenter = Vector3.Distance(enemy.transform.position, transform.position);
                if (distToCenter < 3 && enemy != gameObject) {
                    randNewTargetPoint.x *= -1;
                    randNewTargetPoint.y *= -1;
                }

                insideTheKnot = false;
                refreshEnemyDistCheck = 0f;
            }
        }

        // The four blocks split the 12-unit square around the origin into quadrants. A lizard
        // inside one gets a target in a preset region on that side. insideTheKnot stops re-picking
        // each frame until the target is reached or the enemy refresh clears it.
        if ((transform.position.x > 0 && transform.position.x <= 12) && !insideTheKnot) {
            if (transform.position.y > 0 && transform.position.y <= 12) {
                randNewTargetPoint.x = Random.Range(18, 15);
                randNewTargetPoint.y = Random.Range(18, 15);
                insideTheKnot = true;
            }
        }

        if ((transform.position.x <= 0 && transform.position.x >= -12) && !insideTheKnot) {
            if (transform.position.y > 0 && transform.position.y <= 12) {
                randNewTargetPoint.x = Random.Range(-18, -13);
                randNewTargetPoint.y = Random.Range(7, 12);
                insideTheKnot = true;
            }
        }

        if ((transform.position.x > 0 && transform.position.x <= 12) && !insideTheKnot) {
            if (transform.position.y <= 0 && transform.position.y >= -12) {
                randNewTargetPoint.x = Random.Range(13, 18);
                randNewTargetPoint.y = Random.Range(-18, -13);
                insideTheKnot = true;
            }
        }

        if ((transform.position.x <= 0 && transform.position.x >= -12) && !insideTheKnot) {
            if (transform.position.y <= 0 && transform.position.y >= -12) {
                randNewTargetPoint.x = Random.Range(-18, -13);
                randNewTargetPoint.y = Random.Range(-18, -13);
                insideTheKnot = true;
            }
        }


        // Distance is measured from the EnemyBounds object's position against a fixed 40.
        // outsideBounds keeps the flip from repeating every frame.
        if (Vector3.Distance(Edge.transform.position, transform.position) >= 40 && !outsideBounds) {
            randNewTargetPoint.x *= -1;
            randNewTargetPoint.y *= -1;
            outsideBounds = true;
        }

        // Runs in Dissappear and on through Reappear, since underGround stays true until Reappear
        // finishes.
        if (underGround) {
            waitTimeTillUncamo = waitTimeTillUncamo + Time.deltaTime;
        }

        RayCast();
        // Time since the last reappearance: Walk compares it with timeTillCamo, and Reappear
        // resets it.
        timeToUncamo = timeToUncamo + Time.deltaTime;

        // The Animator reaching Death is what marks the lizard dead. Dead has no case below, so
        // the switch does nothing afterward.
        if (lizardAnim.GetCurrentAnimatorStateInfo(0).IsName("Death")) {
            alive = false;
            State = "Dead";

            if (respawnNeeded) {
                LizardSpawnManager.instance.spawnPoints.Add(newRandSpawnIn);
                respawnNeeded = false;
            }
        }

        // While the lizard is alive, a disabled circle collider leads to every Collider2D on the
        // object being re-enabled half a second later.
        if (alive && !circCollider.enabled) {
            Invoke("CheckColliderEnable", 0.5f);
        }

        // Also covers alive being set false from outside, since the field is public.
        if (alive == false) {
            lizardAnim.Play("Death");
            State = "Dead";
        }






		switch (State) {
			case "Respawn":
				lizardAnim.SetBool("Respawn", true);
				State = "Walk";
				break;

			case "Walk":
                idleWalk = 1.5f;
                RayCastSightBehavior();

				lizardAnim.SetBool("Respawn", false);
				lizardAnim.SetBool("Walk", true);

                distToNewTargetPoint = Vector2.Distance(transform.position, randNewTargetPoint);
                // On arrival the next target is offset by −12 to 11 on each axis. Both redirect
                // flags are cleared so the knot and edge checks can fire again.
                if (distToNewTargetPoint < 0.1f) {
                    //Generate a new Target
                    randNewTargetPoint.x += Random.Range(-12, 12);
                    randNewTargetPoint.y += Random.Range(-12, 12);

                    insideTheKnot = false;
                    outsideBounds = false;
                }

                if (alive) { //done just in case animation has weird delay, so the movement wont be effected
                    directionMoving = randNewTargetPoint - transform.position;
                    rotate = Mathf.Atan2(directionMoving.y, directionMoving.x) * Mathf.Rad2Deg - 90f;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(rotate, Vector3.forward), Time.deltaTime * 3f);

                    transform.position = Vector3.MoveTowards(transform.position, randNewTargetPoint, idleWalk * Time.deltaTime);
                }

                // Hiding also happens without being seen, once Walk has lasted longer than
                // timeTillCamo.
                if (timeToUncamo > timeTillCamo) {
                    State = "Camo";
                }
				break;

			case "Camo":
				lizardAnim.SetBool("Walk", false);
				lizardAnim.SetBool("Camo", true);

                waitTimeTillUncamo = 0;

				State = "Dissappear";
				break;


			case "Dissappear":
				lizardAnim.SetBool("Camo", false);
                if (hasFlashed) {
                    lizardAnim.SetBool("Flash", false);
                    // After a flash, jumps the disappear clip to normalized time 1.3, past its
                    // end, instead of replaying it from the start.
                    lizardAnim.Play("Lizard_Dissappear", 0, 1.3f);
                }
                else {
                    lizardAnim.SetBool("Dissappear", true);
                }

				underGround = true;

                // Stays underground while the snake is in view, even after the wait has elapsed.
                if (waitTimeTillUncamo >= amountOfTimerTillUncamo && !seeSnake) {
                    waitTimeTillUncamo = 0f;
                    State = "Reappear";
                }
				break;


            case "Bump":
                hasFlashed = true;
                underGround = false;
                lizardAnim.SetBool("Flash", true);

                timeForFlash = timeForFlash + Time.deltaTime;
                // The flash lasts half a second, then Dissappear clears Flash.
                if(timeForFlash > 0.5f){
                    State = "Dissappear";
                }
                break;



			case "Reappear":
                lizardAnim.SetBool("Dissappear", false);
				lizardAnim.SetBool("Reappear", true);
                hasFlashed = false;

                // The timer was zeroed on leaving Dissappear and keeps running, so the lizard
                // surfaces 1.9 s later.
                if (waitTimeTillUncamo >= 1.9) {
                    lizardAnim.SetBool("Reappear", false);
                    lizardAnim.SetBool("Walk", true);
                    timeToUncamo = 0;
                    underGround = false;
                    State = "Walk";
                }
				break;

				
		}

    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Head" || col.gameObject.tag == "Tail" || col.gameObject.tag == "Segment" || col.gameObject.tag == "Middle" || col.gameObject.tag == "Enemy") {
            randNewTargetPoint.y *= -1;
            randNewTargetPoint.x *= -1;
        }

        if (col.gameObject.tag == "Head" && State == "Dissappear") {
            timeForFlash = 0;
            State = "Bump";
        }
    }

    void RayCast() {
        seeSnake = Physics2D.Linecast(startView.position, endView.position, 1 << LayerMask.NameToLayer("Segment"));
    }

    void RayCastSightBehavior() {
        // Each frame in sight zeroes the underground timer and adds to snakeSeesMeTimer; 0.5 s by
        // default stops the walk and starts Camo. The sight timer clears only after
        // amountOfTimerTillUncamo of unbroken absence, so short glimpses add up.
        if (seeSnake) {
            underGround = false;
            waitTimeTillUncamo = 0;
            snakeSeesMeTimer = snakeSeesMeTimer + Time.deltaTime;
            if (snakeSeesMeTimer >= snakeSeenTimerTillCamo) {
                idleWalk = 0;
                State = "Camo";
            }
        }
        else {
            waitTimeTillUncamo = waitTimeTillUncamo + Time.deltaTime;
            if (waitTimeTillUncamo >= amountOfTimerTillUncamo) {
                snakeSeesMeTimer = 0;
            }
        }
    }

    void DeathManager() {
        LizardSpawnManager.instance.spawnPoints.Add(newRandSpawnIn);
    }

    /// <summary>
    /// Reached through Invoke from Update. It checks alive again because the lizard may have died
    /// during the delay.
    /// </summary>
    void CheckColliderEnable() {
        if (alive) {
            foreach (Collider2D c in gameObject.GetComponents<Collider2D>()) {
                c.enabled = true;
            }
        }
    }

}
