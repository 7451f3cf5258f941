/*
 * Runs one otter jump; the caller calls Jump each frame until it returns true. While the otter's
 * up axis is more than half a degree off the wanted direction, it turns toward it over up to a
 * second while creeping forward. Once it is aligned, it disables the collider and starts the jump
 * animation. After the animator reaches the in-air state, the otter moves along its up axis until
 * it is distanceNeeded from where it stood at construction. The landing animation starts just
 * before that point, and the collider comes back on at the end.
 */
using UnityEngine;

public class OtterJump
{
    private const float JUMPING_MOVE_SPEED = 8;
    private const float JUMP_MOVE_SPEED = 4;
    private const float JUMP_ROTATION_TIMER = 1;

    private readonly float distanceNeeded;
    private readonly Vector3 directionWanted;

    /// <summary>
    /// Distance travelled is measured from here, so the creeping during the turn also counts toward
    /// the jump.
    /// </summary>
    private Vector3 startingPosition;

    private float jumpToRotationTimer;
    private GameObject otter;
    private Collider2D otterCollider;
    /// <summary>
    /// Rotation at construction, the fixed start of every slerp step.
    /// </summary>
    private Quaternion previousRot;
    private Animator otterAnim;
    private bool canMove;
    private bool startLanding;


	public OtterJump(float _distanceNeeded, Vector3 _direction, GameObject _otter)
	{
        distanceNeeded = _distanceNeeded;
		directionWanted = _direction;
		jumpToRotationTimer = 0;
        otter = _otter;
        otterCollider = otter.GetComponent<Collider2D>();
        previousRot = otter.transform.rotation;
        startingPosition = otter.transform.position;
        if(otterCollider == null)
        {
            Debug.LogError("Otter doesn't have a collider");
        }
        otterAnim = otter.GetComponent<Animator>();
        if(otterAnim == null)
        {
            Debug.LogError("Otter doesn't have an animator");
        }
	}

    public bool Jump()
    {
        if(!canMove)
        {
            // Movement waits for the animator to reach the in-air state, so straight travel lags
            // behind the start of the jump animation.
            if (otterAnim.GetCurrentAnimatorStateInfo(0).IsName("NewOtter_InAir"))
            {
                canMove = true;
            }
        }

        if(Vector3.Angle(otter.transform.up, directionWanted) > 0.5f)
        {
            if(JumpMovement(directionWanted * distanceNeeded))
            {
                otterCollider.enabled = false;
                otterAnim.SetBool("StartJumping", true);
            }
        }
        else if(canMove)
        {
            otter.transform.Translate(Vector3.up * Time.deltaTime * JUMPING_MOVE_SPEED);
            if(Vector3.Distance(otter.transform.position, startingPosition) >= distanceNeeded)
            {
                otterCollider.enabled = true;
                otterAnim.SetBool("StartJumping", false);
                otterAnim.SetBool("StartLanding", false);
                return true;
            }
            else if(!startLanding && (Vector3.Distance(otter.transform.position, startingPosition) + Time.deltaTime * (JUMP_MOVE_SPEED * 4)) >= distanceNeeded)
            {
                otterAnim.SetBool("StartLanding", true);
                startLanding = true;
            }
        }
        return false;
    }

    private bool JumpMovement(Vector3 wantedPos)
    {
        // Timer is clamped to one second, so the slerp fraction reaches 1 and stays there.
        if (jumpToRotationTimer < JUMP_ROTATION_TIMER)
            jumpToRotationTimer += Time.deltaTime;
        if (jumpToRotationTimer > JUMP_ROTATION_TIMER)
            jumpToRotationTimer = JUMP_ROTATION_TIMER;
        // Atan2 gives the direction's angle from the x axis; subtracting 90 makes the local up
        // axis point along it, for example direction (1,0) gives -90 degrees.
        Quaternion rot = Quaternion.AngleAxis((Mathf.Atan2(directionWanted.y, directionWanted.x) * Mathf.Rad2Deg) - 90, Vector3.forward);

        otter.transform.rotation = Quaternion.Slerp(previousRot, rot, Mathf.Clamp01(jumpToRotationTimer / JUMP_ROTATION_TIMER));

        otter.transform.Translate(Vector3.up * Time.deltaTime * JUMP_MOVE_SPEED);

        if (Vector3.Angle(otter.transform.up, wantedPos.normalized) <= 0.5f)
        {
            return true;
        }
        return false;
    }


}
