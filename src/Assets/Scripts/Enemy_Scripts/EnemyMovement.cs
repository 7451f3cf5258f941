using UnityEngine;

//controlls the movement of all non-bug enemies
public class EnemyMovement : MonoBehaviour
{
    Animator anim;
    enum EnemyType {grub, puffin, crow };
    EnemyType enemy;

    public float rotationSpeed;//speed the object rotates towards its new position
    public float minMovementSpeed;//minimum speed moving toward new position 
    public float maxMovementSpeed;//maximum speed moving toward new position
    public float minTimer;//minimum time to get to new position
    public float maxTimer;//maximum time to get to new position
    public float minDirLength;//minimum length of new direction
    public float maxDirLength;//maximum length of new direction
    public float distanceToCheck;//how close can things get to the player
    CircleCollider2D Edge;

    float randAnglePos;//random angle created to randomly define direction in 360 degrees
    float angle;//angle for rotation

    float lerpTime = 1.25f;//time needed to smooth out between rotations

    bool chooseNewPos;//determines when to pick a new target position 
    bool canCollide;//prevents hitting segments when just spawned in 
    bool tooClose;//determines if too close or not 
    bool pause;
    bool isDead;

    float movementSpeed;//speed moving toward new position 
    float movementRatio;//ration of new movement to min
    float timer;//timer used to reach new position by a certain time
    Vector3 newPos;//new position to head toward
    bool negativeDirectionChange;

    GameObject Head;
    float originalRotationSpeed;
    float originalMovementSpeed;

    int playerLayer = 11;
    int segmentLayer = 10;

    Quaternion originalRotation;

    float timePassed;
    float perc;

    private void Awake()
    {
        // Both objects are looked up by name, so a scene without "EnemyBounds" or "Head" fails
        // here or on the first Update.
        Edge = GameObject.Find("EnemyBounds").GetComponent<CircleCollider2D>();
        Head = GameObject.Find("Head");

        originalRotationSpeed = rotationSpeed;

        // The attached animation component decides the type. If none matches, the enum default
        // (grub) and the 1.25 second lerpTime stay in effect.
        if (GetComponent<GrubAnimation>() != null)
        {
            enemy = EnemyType.grub;
            lerpTime = 1.5f;
        }
        else if (GetComponent<CrowAnimation>() != null)
        {
            enemy = EnemyType.crow;
            lerpTime = 1.0f;
        }
        else if (GetComponent<PuffinAnimation>() != null)
        {
            enemy = EnemyType.puffin;
            lerpTime = 1.25f;
        }

        timePassed = 0.0f;



    }

    void Start ()
    {
        anim = GetComponent<Animator>();// finds the animator 
        chooseNewPos = true;//a.k.a start off by choosing a position to go to 
        canCollide = true;//allow it to collide with things 
        tooClose = false;//false until proved otherwise 
        pause = false;
        
    }

    void Update ()
    {
        //three methods called in update :)
        
        if(!tooClose && !isDead)
        {
            // Vector3 == is an approximate comparison, so arriving at newPos counts even with tiny
            // float error.
            if (chooseNewPos || transform.position == newPos)
            {
               Choose();// chosses new position to move to
            }

            // timePassed is clamped to lerpTime so perc never goes past 1.
            timePassed += Time.deltaTime;
            if(timePassed >  lerpTime)
            {
                timePassed = lerpTime;
            }

            perc = timePassed / lerpTime;

            //move and rotate toward the point, and take into account the movement ratio to make it move as soon as the timer has passed
           transform.position = Vector3.MoveTowards(transform.position, newPos, Time.deltaTime * movementSpeed);
          // Slerp clamps its factor to 1, so a larger rotationSpeed or movementRatio finishes the
          // turn early. With lerpTime 1.25, rotationSpeed 2 and ratio 1 the turn ends at 0.625s.
          transform.rotation = Quaternion.Slerp(originalRotation, Quaternion.AngleAxis(angle, Vector3.forward), perc * rotationSpeed * movementRatio); ;
        }    

        // Nothing in this class clears isDead, so once the Death state plays, the enemy stops
        // choosing and moving for good.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            isDead = true;
        }

        // This runs even while tooClose or dead, so the bounds are always enforced.
        BoundsCheck();//makes sure it doesnt go  outside bounds
        if(enemy == EnemyType.grub)
            ProximityCheck();//slows  down when close enough 

    }

    /// <summary>
    /// using a random angle gets a direction to move toward 
    /// </summary>
    void Choose()
    {
        // Cancelling first keeps only one pending ChangePosBool, so an older timer can't cut the
        // new leg short.
        CancelInvoke("ChangePosBool");

        float z = 0.0f;

        // A random angle in radians over the full circle, from 0 to 2π.
        randAnglePos = Random.value * 2 * Mathf.PI;

        //creates a direction
        float x = Mathf.Cos(randAnglePos);
        float y = Mathf.Sin(randAnglePos);

        //controlls how far the object can go before choosing a new position
        float length = Random.Range(minDirLength, maxDirLength);

        //"length of direction" times the componet of the vecotor
        //recreates a vector by extending the directional vecots legnth by a scale
        x *= length;
        // The target is an offset from the current position, between minDirLength and maxDirLength
        // away.
        x += transform.position.x;
        y *= length;
        y += transform.position.y;

        //sets the new pos
        newPos = new Vector3(x, y, z);

        //finding angle between current rotation and new position  
        Vector3 dir = (newPos - transform.position).normalized;

        //calculates the angle in degrees to eventually rotate object 
        if(GetComponent<CrowAnimation>() != null )
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
        else
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;


        //if enemy is a grub :)
        if (enemy == EnemyType.grub)
        {
            //sets the moving speed, timer amount and ratio
            movementSpeed = Random.Range(minMovementSpeed, maxMovementSpeed);
            // Kept so ProximityCheck can restore the speed after a grub stops near the head.
            originalMovementSpeed = movementSpeed;
            // For example, min 2 and a rolled speed of 3 give a ratio of 1.5, so faster grubs also
            // turn faster.
            movementRatio = movementSpeed / minMovementSpeed;
            timer = Random.Range(minTimer, maxTimer);
        }
        else
        {
            timer = minTimer;
            movementSpeed = minMovementSpeed;
            movementRatio = 1.0f;
        }

        chooseNewPos = false;//done choosing position 

        Invoke("ChangePosBool", timer);//done moving so idle for a short time

        // The Slerp in Update always starts from the rotation held when the target was picked, not
        // the current frame's rotation.
        originalRotation = transform.rotation;

        timePassed = 0.0f;
        
    }

    //prevents them from moving til they timer has ellapsed
    void ChangePosBool()
    {
        chooseNewPos = true;//now true so it allows for a new position 
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        //if it collides with a segment or the players face reflect their current paths
        if (enabled)
        {
            // Unity still sends trigger messages to disabled components, so enabled is checked by
            // hand.
            if (col.gameObject.tag.Equals("Segment") || col.gameObject.tag.Equals("Middle") || col.gameObject.tag.Equals("Keep Out"))
            {
                if (enemy == EnemyType.grub)
                {
                    ReflectDirection(col);
                }
                else
                {
                    ReverseDirectionNew();
                }
            }
            
        }
    }

    //check the distance between the head and enemy and determines
    //if to slow down or not
    public void ProximityCheck()
    {
        //direction = p2 - p1
        Vector2 direction = (Vector2)Head.transform.position - (Vector2)transform.position;
        
       // distance = ((x2 - x1)^2 + (y2 - y1)^2)^0.5  ((WAYYYY FASTER!))
        float distance = direction.sqrMagnitude;

        // The squared distance is compared directly, so distanceToCheck is in squared units. A
        // value of 4 stops the grub within 2 units.
        if (distance < distanceToCheck)
        {
            movementSpeed = 0.0f;
            rotationSpeed = 0.0f;
            tooClose = true;
            
        }
        else
        {
            tooClose = false;
            movementSpeed = originalMovementSpeed;
            rotationSpeed = originalRotationSpeed;
        }
    }

    void BoundsCheck()
    {
       Vector3 currentPosition = transform.position;
        // The bounds are treated as a circle centred on the world origin, compared as squared
        // lengths.
        float magnitude = Mathf.Abs(currentPosition.x * currentPosition.x + currentPosition.y * currentPosition.y);

        float rad = Edge.radius * Edge.radius;

        //if its moving ouside move  back inside :)
        if (magnitude >= rad && Vector3.Dot(newPos - currentPosition, currentPosition) > 0)
        {
            ReverseDirection();
            CancelInvoke("ChangePosBool");
            timer = Random.Range(minTimer, maxTimer);
            Invoke("ChangePosBool", timer);
        }
        
    }

    void ReverseDirectionNew()
    {
        // Hits alternate between a jump up and right and a jump down and left. The int overload of
        // Random.Range excludes the max, so the offsets are 5 to 9, then 0 to 9.
        if (!negativeDirectionChange)
        {
            newPos = new Vector3(transform.position.x + Random.Range(5, 10), transform.position.y + Random.Range(5, 10), transform.position.z);
            negativeDirectionChange = true;
        }
        else if (negativeDirectionChange)
        {
            newPos = new Vector3(transform.position.x -Random.Range(0, 10), transform.position.y - Random.Range(0, 10), transform.position.z);
            negativeDirectionChange = false;
        }
        

        CancelInvoke("ChangePosBool");

        //recalculates angle using new position 
        Vector3 dir = (newPos - transform.position).normalized;

        //calculates the new angle based on new direction 
        if (GetComponent<CrowAnimation>() != null)
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
        else
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        timer = minTimer;
        
        movementSpeed = minMovementSpeed;
        movementRatio = 1.0f;

        //wait for this amount of time
        chooseNewPos = false;//started a new timer so cant accept any more 

        //set true when the timer has passed,ekkkkkkk
        Invoke("ChangePosBool", timer);

        //cache the last rotation so lerping works :)
        originalRotation = transform.rotation;

        //resets timer every time hits somehting
        timePassed = 0.0f;
    }

    void ReverseDirection()
    {
        // Mirrors the target through the world origin, which sends it back toward the inside of
        // the bounds.
        float xDir = -newPos.x;
        float yDir = -newPos.y;

        newPos = new Vector3(xDir, yDir, newPos.z);

        CancelInvoke("ChangePosBool");

        if (gameObject.GetComponent<PuffinAnimation>() == null)
        {
            timer = Random.Range(minTimer, maxTimer);
        }
        else
        {
            timer = minTimer;
        }
        Invoke("ChangePosBool", timer);

        Vector3 dir = newPos - transform.position;
        //calculates the new angle based on new direction 
        if (GetComponent<CrowAnimation>() != null)
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
        else
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        originalRotation = transform.rotation;

        timePassed = 0.0f;
    }
    
    void ReflectDirection(Collider2D hitObject)
    {
        Vector2 hitNormal;//direction for the surface hit

        //direction created from two positions
        //always normalize after adding so it stays constant 
        Vector2 dir = (newPos - transform.position).normalized;

        // The ray follows the current path only as far as the target.
        RaycastHit2D hit = Physics2D.Raycast(transform.position,dir, Vector2.Distance(newPos, transform.position));
        try
        {
            Vector2 collisionPoint = hit.point;

            //finding normal directions of said intersection
           hitNormal = (collisionPoint - (Vector2)hitObject.bounds.center).normalized;

            //reflection of direction
            Vector2 refDir = Vector3.Reflect(dir, hitNormal).normalized;

            //create a new direction based on reflected path :)
            float distance = Random.Range(minDirLength, maxDirLength);

            //creates a new direction
            float x = refDir.x;
            float y = refDir.y;

            //"length of direction" times the componet of the vecotor
            //recreates a vector by extending the directional vecots legnth by a scale
            x *= distance;
            x += transform.position.x;
            y *= distance;
            y += transform.position.y;

            //sets the new pos, do not add, just set it
            newPos = new Vector3(x, y, transform.position.z);

            //finding angle between current rotation and new position  
            Vector2 newDir = (Vector2)newPos - (Vector2)transform.position;
            // No crow offset is applied, since only grubs reach this method. The pending
            // ChangePosBool timer is left running.
            angle = Mathf.Atan2(newDir.y, newDir.x) * Mathf.Rad2Deg;

            originalRotation = transform.rotation;

            timePassed = 0.0f;
        }
        catch
        {
            Debug.LogError("Reflect Direction didn't work, Probably the raycast");
        }
        
    }
}
