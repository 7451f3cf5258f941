/*
 * Walks a rabbit sprite toward random target points inside a circle centred on the world origin,
 * with the radius taken from the bounds object's CircleCollider2D. Update moves the rabbit only
 * while the animator is in "Rabbit_Movement". Each time a target is reached it picks a new one,
 * alternating between offsets to the upper right and to the lower left, as tracked by
 * negativeDirectionChange. Bounce flips that same flag when a snake part enters the trigger, and
 * BoundsCheck mirrors the target when the rabbit is at the edge and still heading outward.
 */
using UnityEngine;

public class MovingRabbitAnimation : MonoBehaviour
{
    private Animator rabbitAnim;

    private float movingSpeed;
    private float rotationSpeed;
    private Vector3 vectorToPoint;
    private float angleToPoint;
    private Quaternion targetRotation;

    public GameObject bounds;
    private CircleCollider2D boundsCollider;

    private Vector3 randomPoint;
    private bool negativeDirectionChange;
    private float distanceToPoint;
    private int counter; //Used so while loop doesn't go on forever.

    void Start()
    {
        rabbitAnim = this.GetComponent<Animator>();
        rabbitAnim.SetFloat("HeadProximity", 5);

        movingSpeed = 1.5f;
        rotationSpeed = 2;

        boundsCollider = bounds.GetComponent<CircleCollider2D>();

        do
        {
            // Random.Range with int arguments excludes the maximum, so each offset is from -5 to 5
            // units.
            randomPoint
                = new Vector3(transform.position.x + Random.Range(-5, 6), transform.position.y + Random.Range(-5, 6), transform.position.z);
        } while (!PointBoundsCheck());
    }

    void Update()
    { 
        BoundsCheck();
        if (rabbitAnim.GetCurrentAnimatorStateInfo(0).IsName("Rabbit_Movement"))
        {
            GetComponent<SpriteRenderer>().sortingOrder = 0;

            distanceToPoint = Vector2.Distance(transform.position, randomPoint);
            //Checks to see if point reached and whether change direction is opposite or not
            if (distanceToPoint > -.1f && distanceToPoint < .1f && !negativeDirectionChange)
            {
                do
                {
                    // Offsets of 5 to 9 units on each axis put this target to the upper right, and
                    // the next arrival picks one to the lower left.
                    randomPoint
                        = new Vector3(transform.position.x + Random.Range(5, 10), transform.position.y + Random.Range(5, 10), transform.position.z);
                } while (!PointBoundsCheck());
                negativeDirectionChange = true;
            }
            else if(distanceToPoint > -.1f && distanceToPoint < .1f && negativeDirectionChange)
            {
                do
                {
                    randomPoint
                        = new Vector3(transform.position.x - Random.Range(5, 10), transform.position.y - Random.Range(5, 10), transform.position.z);
                } while (!PointBoundsCheck());
                negativeDirectionChange = false;
            }
            vectorToPoint = randomPoint - transform.position;
            // Atan2 measures from the +x axis, but the sprite faces its local up, hence the -90. A
            // target straight to the right gives 0 - 90 = -90 degrees, which turns up toward +x.
            angleToPoint = Mathf.Atan2(vectorToPoint.y, vectorToPoint.x) * Mathf.Rad2Deg - 90;
            targetRotation = Quaternion.AngleAxis(angleToPoint, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            // MoveTowards moves at most 1.5 units per second and never overshoots the target.
            transform.position = Vector3.MoveTowards(transform.position, randomPoint, movingSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Accepts a target inside the radius, measured from the world origin. After more than 10
    /// rejections in a row it accepts the point anyway and resets counter, so each do-while caller
    /// ends within 11 tries.
    /// </summary>
    private bool PointBoundsCheck()
    {
        float distanceToCenter = Vector2.Distance(Vector3.zero, randomPoint);
        if (distanceToCenter >= boundsCollider.radius)
        {
            counter++;
            if (counter > 10) { counter = 0; return true; }
            return false;
        }
        counter = 0;
        return true;
    }

    private void BoundsCheck()
    {
        Vector3 pos = this.transform.position;
        // Comparing squared distance with squared radius avoids a square root.
        float distance = Mathf.Abs(((pos.x * pos.x) + (pos.y * pos.y)));
        float radius = boundsCollider.radius * boundsCollider.radius; //This works because the default radius is 1
        // A positive dot product means the target lies further outward, so the target is reversed
        // only while it would carry the rabbit past the edge.
        if (distance >= radius && Vector3.Dot(randomPoint - pos, pos) > 0)
        {
            ReverseDirection();
        }
    }

    private void ReverseDirection()
    {
        // Mirrors the target through the world origin, toward the opposite side of the area.
        float x = randomPoint.x * -1;
        float y = randomPoint.y * -1;
        randomPoint = new Vector3(x, y, randomPoint.z);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag.Equals("Segment") || coll.gameObject.tag.Equals("Middle"))
        {
            Bounce();
        }
    }

    void Bounce()
    {
        if (!negativeDirectionChange)
        {
            randomPoint
               = new Vector3(transform.position.x + Random.Range(5, 10), transform.position.y + Random.Range(5, 10), transform.position.z);
            negativeDirectionChange = true;
        }
        else if (negativeDirectionChange)
        {
            randomPoint
                = new Vector3(transform.position.x - Random.Range(0, 10), transform.position.y - Random.Range(0, 10), transform.position.z);
            negativeDirectionChange = false;
        }

    }
}
