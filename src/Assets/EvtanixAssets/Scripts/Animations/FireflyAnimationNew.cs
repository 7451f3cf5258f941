/*
 * Moves a firefly that wanders near its spawn point and later flies into the Sun. The Animator's
 * current state decides which behaviour runs each frame. Start places it by level name, nudges it
 * away from the snake head and picks a first wander point. In Firefly_Walking it walks to that
 * point and reports its distance to the head as HeadProximity. In Firefly_TakingOff it turns to
 * the Sun and trembles, and in Firefly_Flying it rushes the Sun while reporting SunProximity.
 * Wander points alternate between up-right and down-left offsets, are re-picked on collisions, and
 * are mirrored through the origin when the firefly heads outward past EnemyBounds.
 */
using UnityEngine;

public class FireflyAnimationNew : MonoBehaviour {

    Animator fireflyAnim;

    float movingSpeed;
    float burstSpeed;
    float rotationSpeed;

    float xPosition;
    float yPosition;

    float distanceToHead;
    GameObject snakeHead;

    float distanceToSun;
    GameObject sun;
    public bool canMove = true;

    Vector3 vectorToPoint;
    float angleToPoint;
    Quaternion targetRotation;

    /// <summary>
    /// Overwritten in Start with the scene's EnemyBounds object, whatever is assigned here.
    /// </summary>
    public GameObject bounds; //Object that these fireflies should not be passing
    CircleCollider2D boundsCollider;

    Vector3 randomPoint;
    bool negativeDirectionChange;
    float distanceToPoint;

    float shakeAmount;
    float increaseFactor;

    int counter;

    public bool isTutorial;

    void Start() {
        fireflyAnim = GetComponent<Animator>();
        // Tutorial fireflies stay where they were placed and never look up the Sun. They get a
        // random spin once two rabbits are dead.
        if (isTutorial) {
            canMove = false;
            transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
            if (RabbitManager.instance.rabbitsKilled >= 2) {
                transform.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));
            }
        }
        else {
            sun = GameObject.Find("Sun");
        }




        movingSpeed = 1.5f;
        burstSpeed = 10f;
        rotationSpeed = 2f;

        snakeHead = SnakeMovement.instance.head;

        bounds = GameObject.Find("EnemyBounds");
        boundsCollider = bounds.GetComponent<CircleCollider2D>();



        shakeAmount = 0.0f;
        increaseFactor = 0.2f;


        // Eight fixed spots about 30 units from the origin: the four axis points at 30, and the
        // diagonals at 22 on each axis, which is about 31.1 away.
        if (Application.loadedLevelName.Equals("Heaven_Trailer")) {
            int rand = Random.Range(0, 8);

            switch (rand) {
                case 0:
                    xPosition = -30f;
                    yPosition = 0f;
                    break;

                case 1:
                    xPosition = 30f;
                    yPosition = 0f;
                    break;

                case 2:
                    xPosition = 0f;
                    yPosition = -30f;
                    break;

                case 3:
                    xPosition = 0f;
                    yPosition = 30f;
                    break;

                case 4:
                    xPosition = 22f;
                    yPosition = 22f;
                    break;

                case 5:
                    xPosition = 22f;
                    yPosition = -22f;
                    break;

                case 6:
                    xPosition = -22f;
                    yPosition = 22f;
                    break;

                case 7:
                    xPosition = -22f;
                    yPosition = -22;
                    break;
            }
        }

        else if (Application.loadedLevelName.Equals("Heaven")) {
            // Integer coordinates from 0 to 19 are redrawn while both are under 7, so the spot
            // avoids the central 7×7 square. For example, (3, 12) is kept but (3, 5) is not. Each
            // axis then gets a random sign.
            do {
                xPosition = Random.Range(0, 20); //Top Right corner of the screen
                yPosition = Random.Range(0, 20);
            } while (xPosition < 7 && yPosition < 7); // makes sure the position is outside of the middle of the screen
            xPosition *= Random.Range(0, 2) == 0 ? 1 : -1;
            yPosition *= Random.Range(0, 2) == 0 ? 1 : -1;
        }

        // A spot within 15 units of the head moves 3 units further from it vertically.
        if (Vector2.Distance(snakeHead.transform.position, new Vector2(xPosition, yPosition)) <= 15f) {
            if (yPosition >= snakeHead.transform.position.y) {
                yPosition += 3.0f;
            }

            else {
                yPosition -= 3.0f;
            }
        }

        // In levels other than the two named ones both coordinates are still 0, so a non-tutorial
        // firefly starts at the origin.
        if (!isTutorial) {
            transform.position = new Vector3(xPosition, yPosition, 0);
        }
        // Offsets run from −5 to 5 because the integer Random.Range excludes its upper bound.
        do {
            randomPoint = new Vector3(
                   transform.position.x + Random.Range(-5, 6),
                   transform.position.y + Random.Range(-5, 6),
                   transform.position.z
                   ); //Creates a random point near the firefly

        } while (!PointBoundsCheck());


    }

    void Update() {

        // Runs before the state checks, so a mirrored target is already used for this frame's
        // movement.
        BoundsCheck();
        if (fireflyAnim.GetCurrentAnimatorStateInfo(0).IsName("Firefly_Walking")) {

            if (canMove) {
                GetComponent<SpriteRenderer>().sortingOrder = 0;

                distanceToPoint = Vector2.Distance(transform.position, randomPoint); //Distance from firefly to the new randomly generated point
                // Coming within 0.1 units counts as arrival. The flag makes successive points
                // alternate between an offset of +5..+9 on both axes and −0..−9, so the firefly
                // zigzags instead of drifting one way.
                if (distanceToPoint > -0.1f && distanceToPoint < 0.1f && !negativeDirectionChange) {

                    do {
                        randomPoint = new Vector3(
                   transform.position.x + Random.Range(5, 10),
                   transform.position.y + Random.Range(5, 10),
                   transform.position.z
                   ); //Creates a random point near the firefly
                    } while (!PointBoundsCheck());
                    negativeDirectionChange = true;

                }

                else if (distanceToPoint > -0.1f && distanceToPoint < 0.1f && negativeDirectionChange) {


                    do {
                        randomPoint = new Vector3(
                    transform.position.x - Random.Range(0, 10),
                    transform.position.y - Random.Range(0, 10),
                    transform.position.z
                  ); //Creates a random point near the firefly
                    } while (!PointBoundsCheck());
                    negativeDirectionChange = false;

                }


                vectorToPoint = randomPoint - transform.position; //Calculates vector from current position to the position its moving
                angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90f; //Calculates angle between the point and the firefly
                targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward); //Gets target rotation in quaternion form


                // Taking a fixed fraction of the remaining angle each frame eases the turn: quick
                // at first, slowing near the target.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime); //Slerps the current rotation to the point
                transform.position = Vector3.MoveTowards(transform.position, randomPoint, movingSpeed * Time.deltaTime);
            }

            if (!isTutorial) {
                distanceToHead = Vector2.Distance(transform.position, snakeHead.transform.position); //Calculates the distance from current position and the snake
                fireflyAnim.SetFloat("HeadProximity", distanceToHead);
            }
        }

        else if (fireflyAnim.GetCurrentAnimatorStateInfo(0).IsName("Firefly_TakingOff")) {

            vectorToPoint = sun.transform.position - transform.position; //Calculates vector from current position to target
            angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90f; //Calculates angle between the sun and the firefly
            targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward); //Gets target rotation in quaternion form

            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime); //Slerps the current rotation to the Sun

            // Skipped while time is stopped, so a paused firefly does not jitter.
            if (Time.timeScale != 0f) {
                Shake();
            }



        }


        else if (fireflyAnim.GetCurrentAnimatorStateInfo(0).IsName("Firefly_Flying")) {

            GetComponent<SpriteRenderer>().sortingOrder = 4;

            transform.position = Vector3.MoveTowards(transform.position, sun.transform.position, burstSpeed * Time.deltaTime);

            vectorToPoint = sun.transform.position - transform.position; //Calculates vector from current position to target
            angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90f; //Calculates angle between the sun and the firefly
            targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward); //Gets target rotation in quaternion form

            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime); //Slerps the current rotation to the Sun

            distanceToSun = Vector2.Distance(transform.position, sun.transform.position);
            fireflyAnim.SetFloat("SunProximity", distanceToSun);
        }


    }

    /// <summary>
    /// Compares the point's distance from the world origin with the collider's radius, without the
    /// collider's own position. Rejections are counted and the 11th in a row is accepted, which
    /// caps the retry loops that call this method. The counter resets on any pass.
    /// </summary>
    bool PointBoundsCheck() {
        float pointDist = Vector2.Distance(Vector3.zero, randomPoint); //calculates distance from center
        if (pointDist >= boundsCollider.radius) {
            counter++;
            if (counter > 10) {
                counter = 0;
                return true;
            }
            return false;
        }
        counter = 0;
        return true;
    }

    void BoundsCheck() {
        Vector3 position = transform.position;
        // Compares squared distance with the squared radius, which avoids a square root.
        var dist = Mathf.Abs(position.x * position.x + position.y * position.y);
        var range = boundsCollider.radius * boundsCollider.radius;
        // A positive dot product means heading for the target would take the firefly further from
        // the origin, so the point is flipped only in that case.
        if (dist >= range && Vector3.Dot(randomPoint - position, position) > 0) {
            ReverseDirection();
        }
    }

    /// <summary>
    /// Mirrors the target through the origin, so (20, −8) becomes (−20, 8) and sends the firefly
    /// back across the center.
    /// </summary>
    void ReverseDirection() {
        float randomPointX = randomPoint.x * -1.0f;
        float randomPointY = randomPoint.y * -1.0f;
        randomPoint = new Vector3(
                    randomPointX,
                    randomPointY,
                    randomPoint.z
                    );
    }


    void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject.tag.Equals("Segment") || coll.gameObject.tag.Equals("Middle") || coll.gameObject.tag.Equals("Keep Out")) {
            Bounce();
        }
    }


    /// <summary>
    /// Same alternating choice as on arrival in Update, but with no bounds check, so BoundsCheck
    /// may mirror the result later.
    /// </summary>
    void Bounce() {
        if (!negativeDirectionChange) {
            randomPoint = new Vector3(
                      transform.position.x + Random.Range(5, 10),
                      transform.position.y + Random.Range(5, 10),
                      transform.position.z
                      );
            negativeDirectionChange = true;
        }

        else if (negativeDirectionChange) {
            randomPoint = new Vector3(
                transform.position.x - Random.Range(0, 10),
                transform.position.y - Random.Range(0, 10),
                transform.position.z
                );
            negativeDirectionChange = false;
        }
    }


    void Shake() {
        // shakeAmount is the radius of a random offset added every frame. It grows by 0.2 per
        // second, so the trembling strengthens the longer takeoff lasts, until ResetShake sets it
        // back to zero.
        Vector2 randomShake = Random.insideUnitCircle * shakeAmount;
        transform.position += new Vector3(randomShake.x, randomShake.y, 0.0f);
        shakeAmount += (Time.deltaTime * increaseFactor);
    }

    public void ResetShake() {
        shakeAmount = 0.0f;
    }


}
