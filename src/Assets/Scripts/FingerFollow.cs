/*
 * Turns this object each frame to face a target point: normally the pointer position, clamped to
 * the camera view. When ReverseReverse is called with the collider that was hit, CalculateAngle
 * picks a bounce heading using raycasts. The object is then locked to that heading, and
 * RegainControl hands steering back after 1.5 seconds. Steering starts only after a first tap. The
 * public statics canMove, firstTap, reversingDirection and Dizzy hold shared state, and
 * FreezeSnake clears canMove directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FingerFollow : MonoBehaviour
{
    public static bool canMove = true;
    public static float Speed;
    public float maxDistanceDelta;

    private Vector3 Direction;
    public Vector3 mouseCoords;
    private float Angle;
    /// <summary>
    /// Layer indices. The head raycast skips both of these layers, and the bounce search casts only
    /// against layer 10.
    /// </summary>
    private int playerLayerOn = 11;
    private int segmentLayerOn = 10;
    /// <summary>
    /// Distance in units used to turn the last bounce direction into a point to reflect from again.
    /// </summary>
    private int giveADistance = 10;
    /// <summary>
    /// Upper limit on passes of the bounce search loop in CalculateAngle.
    /// </summary>
    private int failSafeNum = 27;
    public static bool firstTap;
    public static bool reversingDirection;
    /// <summary>
    /// Bounce heading in degrees, counterclockwise from the +x axis.
    /// </summary>
    private float finalReflectedAngle;

    /// <summary>
    /// Unit vector of the last bounce heading, reused when a second hit comes during a reversal.
    /// </summary>
    private Vector2 newLeader;
    public float angleOffset;
    public float angleToCheck;

    private float moveIntheX;
    private float moveIntheY;

    /// <summary>
    /// Set when RegainControl ends, and cleared only by a new first tap or another hit. While it is
    /// set, the head keeps steering along finalReflectedAngle.
    /// </summary>
    private bool justRegained;

    public static bool Dizzy;

    /// <summary>
    /// Handle to the running RegainControl, so a later hit or tap can stop it.
    /// </summary>
    private IEnumerator regainControlCoroutne;

    // Use this for initialization
    void Start()
    {
        Input.multiTouchEnabled = false;
        Speed = 8f;
        // Integer division gives 6, stored as 6f.
        maxDistanceDelta = 600 / 100;
        canMove = false;
        firstTap = false;
        reversingDirection = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The target is a point 3 units ahead along the bounce heading, so the pointer is ignored
        // until control returns.
        if (justRegained || reversingDirection)
        {
            mouseCoords = transform.position + new Vector3(Mathf.Cos(finalReflectedAngle * Mathf.Deg2Rad), Mathf.Sin(finalReflectedAngle * Mathf.Deg2Rad), transform.position.z)*3;
        }
        else
        {
            mouseCoords = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,0));
        }

        // Control starts only on a press while neither frozen nor reversing. In the Tutorial level
        // it also needs RabbitManager's snakeDead and the tutorial panel hidden.
        if(!firstTap && Input.GetMouseButton(0) && !reversingDirection && !SnakeMovement.instance.frozen)
        {
            if(!Application.loadedLevelName.Equals("Tutorial"))
            {
                firstTap = true;
                canMove = true;
                Dizzy = false;
                justRegained = false;
                // Read the pointer again, because the target chosen above may have been the bounce
                // point.
                mouseCoords = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            }
            else if(RabbitManager.instance.snakeDead && !TutorialUI.instance.displayPanel)
            {
                firstTap = true;
                canMove = true;
                Dizzy = false;
                justRegained = false;
                mouseCoords = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            }
        }
        

        // orthographicSize is half the view height and aspect times it is half the width. For
        // example, a camera at (0,0) with size 5 and aspect 1.6 clamps x to -8..8 and y to -5..5.
        // Here top holds the lower y edge and bottom the upper one.
        float camHeight = Camera.main.orthographicSize;
        float camWidth = Camera.main.aspect * camHeight;
        float farLeft = Camera.main.transform.position.x - camWidth;
        float farRight = Camera.main.transform.position.x + camWidth;
        float top = Camera.main.transform.position.y - camHeight;
        float bottom = Camera.main.transform.position.y + camHeight;
        if (mouseCoords.x > farRight)
        {
            mouseCoords.x = farRight;
        }
        else if(mouseCoords.x < farLeft)
        {
            mouseCoords.x = farLeft;
        }

        if (mouseCoords.y > bottom)
        {
            mouseCoords.y = bottom;
        }
        else if (mouseCoords.y < top)
        {
            mouseCoords.y = top;
        }

        // Both points are cast to int, so the head stops while the target is in the same unit
        // cell. For example, (2.7,-0.4) and (2.1,0.3) both become (2,0).
        if(new Vector2((int)mouseCoords.x, (int)mouseCoords.y) == new Vector2((int)transform.position.x, (int)transform.position.y) && !Application.loadedLevelName.Equals("Cutscene"))
        {
            canMove = false;
        }
        else if(firstTap && !LevelManager.instance.levelComplete && !reversingDirection && !canMove && !SnakeMovement.instance.frozen
            && !Application.loadedLevelName.Equals("Cutscene"))
        {
            canMove = true;
        }

        // Rotates the head towards the target point
        if (canMove)
        {
            // Rotating about z makes the local +x axis point at the target.
            Direction = mouseCoords - transform.position;
            Angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(Angle, Vector3.forward);
        }
        else if(reversingDirection)
        {
            // ReverseReverse clears firstTap, so during a reversal the head is held on the bounce
            // heading.
            if(!canMove && !firstTap)
            {
                Dizzy = true;
                transform.rotation = Quaternion.AngleAxis(finalReflectedAngle, Vector3.forward);
            }

            // A new press ends the reversal early. On the next frame the first-tap block can then
            // restart steering while the button is held.
            if(Input.GetMouseButtonDown(0))
            {
                StopCoroutine(regainControlCoroutne);
                reversingDirection = false;
            }
        }

    }

    /// <summary>
    /// On the first hit, the current target direction is reflected. On a hit during a reversal, the
    /// timer restarts and the reflection is based on a point 10 units along the previous bounce
    /// direction.
    /// </summary>
    public void ReverseReverse(Collider2D hit)
    {
        if(!reversingDirection)
        {
            canMove = false;
            firstTap = false;
            reversingDirection = true;
            CalculateAngle(hit, mouseCoords);
            Dizzy = true;
            justRegained = false;
            regainControlCoroutne = RegainControl();
            StartCoroutine(regainControlCoroutne);
        }
        else//If you're hit again WHILE you are still reversing, do this.
        {
            StopCoroutine(regainControlCoroutne);
            // newLeader is a unit vector here. It becomes a point for CalculateAngle, which then
            // sets it back to a unit vector.
            newLeader.x = transform.position.x + newLeader.x * giveADistance;
            newLeader.y = transform.position.y + newLeader.y * giveADistance;
            CalculateAngle(hit, newLeader);
            canMove = false;
            Dizzy = true;
            reversingDirection = true;
            justRegained = false;
            firstTap = false;
            regainControlCoroutne = RegainControl();
            StartCoroutine(regainControlCoroutne);
        }
    }

    /// <summary>
    /// Casts from the head toward Target, no farther than Target itself. finalMask is every layer
    /// except 10 and 11: 1&lt;&lt;11 is 2048 and 1&lt;&lt;10 is 1024, so the inverted 3072 is used.
    /// </summary>
    private RaycastHit2D GetRayCastHit(Vector2 Target)
    {
        Vector2 origin = transform.position;

        int playerLayerMask = 1 << playerLayerOn;
        int segmentLayerMask = 1 << segmentLayerOn;
        int bothLayerMask = playerLayerMask | segmentLayerMask;
        int finalMask = ~bothLayerMask;

        RaycastHit2D raycastHit = Physics2D.Raycast(origin, Target - origin, Vector2.Distance(Target, origin), finalMask);
        return raycastHit;
    }

    /// <summary>
    /// After 1.5 seconds, movement is restored unless the snake is frozen. justRegained keeps the
    /// bounce heading until the next tap.
    /// </summary>
    IEnumerator RegainControl()
    {
        yield return new WaitForSeconds(1.5f);

        if(!SnakeMovement.instance.frozen)
        {
            canMove = true;
        }
        Dizzy = false;
        reversingDirection = false;
        justRegained = true;
    }

    /// <summary>
    /// Maps Atan2 output from -180..180 into 0..360 with a single shift. For example, -90 becomes
    /// 270.
    /// </summary>
    private float revertAngle(float angle)
    {
        if(angle < 0)
        {
            angle += 360;
        }

        return angle;
    }

    /// <summary>
    /// Wraps any angle by whole turns. For example, 725 has quotient 2 and becomes 5, and -400 has
    /// quotient 1 and becomes -400 + 720 = 320.
    /// </summary>
    private float revertAngle2(float angle)
    {
        

            if(angle > 360)
            {
                int quotient = (int)angle / 360;

                angle -= 360 * quotient;
            }

            else if(angle < 0)
            {
                int quotient = (int)Mathf.Abs(angle) / 360;

                angle += 360 * (quotient + 1);
            }

         

            return angle;
    }

    /// <summary>
    /// Sets finalReflectedAngle and newLeader. The surface normal is taken as the direction from
    /// the hit collider's bounds center to the ray's hit point. The plain reflection is used when
    /// it is more than angleToCheck degrees from that normal and its 100-unit ray meets no segment.
    /// Otherwise two candidates are rotated step by step until one ray is clear.
    /// </summary>
    private void CalculateAngle(Collider2D colliderHit, Vector2 followThis)
    {
        int failSafe = 0;
        Vector2 origin = transform.position;
        RaycastHit2D raycastHitCenter = GetRayCastHit(followThis);

        Vector2 incidentPoint = raycastHitCenter.point;

        Vector2 normalVector = (incidentPoint - (Vector2)colliderHit.bounds.center).normalized;
        Vector2 incidentVector = (followThis - origin).normalized;
        Vector2 reflectedAngle = Vector3.Reflect(incidentVector, normalVector);

        int segmentLayerMask = 1 << segmentLayerOn;
        RaycastHit2D hitMiddle = Physics2D.Raycast(incidentPoint, reflectedAngle, 100, segmentLayerMask);

        //If the reflected ray is not far enough from the normal vector or hits a segment, then run the special code
        if (Vector3.Angle(reflectedAngle, normalVector) > angleToCheck && hitMiddle.collider == null)
        {
            finalReflectedAngle = Mathf.Atan2(reflectedAngle.y, reflectedAngle.x) * Mathf.Rad2Deg;
        }
        else
        {
            // The second candidate starts pointing straight back along the incoming path.
            Vector2 reflectedAngleNeg = incidentVector * -1f;

            RaycastHit2D hitRight;
            RaycastHit2D hitLeft;

            // true means the reflected candidate turns by +angleOffset each pass and the back
            // candidate by -angleOffset; false means the reverse.
            bool positiveOrNegative = false;

            float reflectedAngleFloat = Mathf.Atan2(reflectedAngle.y, reflectedAngle.x) * Mathf.Rad2Deg;
            float reflectedAngleNegFloat = Mathf.Atan2(reflectedAngleNeg.y, reflectedAngleNeg.x) * Mathf.Rad2Deg;
            

            //Reverts the angle back to 0-360 instead of - 180 to 180
            //Covers if a reflectAngleFloat is at 0 and reflectAngleNegFloat is at 180
            if (reflectedAngleFloat <= 0 && reflectedAngleNegFloat >= 0)
            {
                // absoluteReflected measures the distance from 0 and absoluteNegReflected the
                // distance from -180. For example, -30 gives 30 and 150, so the result is false.
                float absoluteReflected = reflectedAngleFloat * -1;
                float absoluteNegReflected = Mathf.Abs((reflectedAngleFloat * -1) - 180);

                //DETERMINES IF ANGLE IS POSITIVE(OFFSET HAS TO BE ADDED) OR NEGATIVE(OFFSET HAS TO BE SUBTRACTED)
                if (absoluteReflected <= absoluteNegReflected)
                {
                    positiveOrNegative = false;

                }
                else if (absoluteNegReflected <= absoluteReflected)
                {
                    positiveOrNegative = true;
                }

                reflectedAngleFloat = revertAngle(reflectedAngleFloat);
                reflectedAngleNegFloat = revertAngle(reflectedAngleNegFloat);
            }
            //Covers if a reflectAngleNegFloat is at 0 and reflectAngleFloat is at 180
            else if (reflectedAngleNegFloat <= 0 && reflectedAngleFloat >= 0)
            {
                float absoluteNegReflected = reflectedAngleNegFloat * -1;
                float absoluteReflected = Mathf.Abs((reflectedAngleNegFloat * -1) - 180);

                //DETERMINES IF ANGLE IS POSITIVE(OFFSET HAS TO BE ADDED) OR NEGATIVE(OFFSET HAS TO BE SUBTRACTED)
                if (absoluteNegReflected <= absoluteReflected)
                {
                    positiveOrNegative = true;

                }
                else if (absoluteReflected <= absoluteNegReflected)
                {
                    positiveOrNegative = false;
                }

                reflectedAngleFloat = revertAngle(reflectedAngleFloat);
                reflectedAngleNegFloat = revertAngle(reflectedAngleNegFloat);
            }
            //In case it's not one of these two cases
            else
            {
                reflectedAngleFloat = revertAngle(reflectedAngleFloat);
                reflectedAngleNegFloat = revertAngle(reflectedAngleNegFloat);

                // Both candidates are on the same side here. For example, a reflected angle of 100
                // and a back angle of 40 give true.
                if (reflectedAngleFloat >= reflectedAngleNegFloat)
                {
                    positiveOrNegative = true;
                }
                else
                {
                    positiveOrNegative = false;
                }
            }

            //This do loop finds an angle whose ray hits no segment
            do
            {
                // Each pass turns both candidates by angleOffset in opposite directions and casts
                // from the hit point. The loop stops when either ray is clear or after 27 passes;
                // with an offset of 5, that is at most 135 degrees.
                failSafe++;

                //Add the offset (makes angle less drastic),
                //and find the colliders they're colliding with. 
                if (positiveOrNegative)
                {
                    reflectedAngleFloat += angleOffset;
                    reflectedAngleNegFloat -= angleOffset;
                }
                else
                {
                    reflectedAngleFloat -= angleOffset;
                    reflectedAngleNegFloat += angleOffset;
                }

                float moveX = Mathf.Cos(reflectedAngleFloat * Mathf.Deg2Rad);
                float moveY = Mathf.Sin(reflectedAngleFloat * Mathf.Deg2Rad);

                reflectedAngle = new Vector2(moveX, moveY);

                moveX = Mathf.Cos(reflectedAngleNegFloat * Mathf.Deg2Rad);
                moveY = Mathf.Sin(reflectedAngleNegFloat * Mathf.Deg2Rad);

                reflectedAngleNeg = new Vector2(moveX, moveY);

                hitRight = Physics2D.Raycast(incidentPoint, reflectedAngle, 100, segmentLayerMask);
                hitLeft = Physics2D.Raycast(incidentPoint, reflectedAngleNeg, 100, segmentLayerMask);

            } while (!(hitRight.collider == null || hitLeft.collider == null) && failSafe < failSafeNum);

            // If both rays are still blocked, neither branch below runs, and finalReflectedAngle
            // keeps its previous value.
            if (failSafe == failSafeNum)
            {
                Debug.LogError("While Loop failed to find a Raycast that fits requirements");
            }

                // The reflected candidate wins when both rays are clear. If it is within
                // angleToCheck of the straight-back direction, it is pushed away by the same gap.
                // For example, a back direction of 180, a candidate of 170 and a threshold of 20,
                // with false, gives 160.
                if (hitRight.collider == null)
            {
                finalReflectedAngle = revertAngle2(reflectedAngleFloat);

                float normalAngle = revertAngle(Mathf.Atan2(incidentVector.y * -1, incidentVector.x * -1) * Mathf.Rad2Deg);

                if (Mathf.Abs(normalAngle - finalReflectedAngle) < angleToCheck)
                {
                    float differenceofAngle = Mathf.Abs(normalAngle - finalReflectedAngle);
                    
                    if (positiveOrNegative)
                    {
                        finalReflectedAngle += differenceofAngle;

                    }
                    else
                    {
                        finalReflectedAngle -= differenceofAngle;
                    }
                }
            }
            else if (hitLeft.collider == null)
            {
                // This is the mirror of the branch above, with the push reversed because the back
                // candidate turns the opposite way.
                finalReflectedAngle = revertAngle2(reflectedAngleNegFloat);

                float normalAngle = revertAngle(Mathf.Atan2(incidentVector.y * -1, incidentVector.x * -1) * Mathf.Rad2Deg);

                if (Mathf.Abs(normalAngle - finalReflectedAngle) < angleToCheck)
                {
                    float differenceofAngle = Mathf.Abs(normalAngle - finalReflectedAngle);
                    
                    if (positiveOrNegative)
                    {
                        finalReflectedAngle -= differenceofAngle;
                    }
                    else
                    {
                        finalReflectedAngle += differenceofAngle;
                    }
                }
            }
        }

        moveIntheX = Mathf.Cos(finalReflectedAngle * Mathf.Deg2Rad);
        moveIntheY = Mathf.Sin(finalReflectedAngle * Mathf.Deg2Rad);

        newLeader = new Vector2(moveIntheX, moveIntheY).normalized;
    }
}
