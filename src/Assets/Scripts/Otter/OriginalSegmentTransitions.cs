/*
 * Drives a snake segment's Animator by mirroring the shared head-hit flag into "Hit" each frame,
 * switching "Glowing" off after three seconds, and playing the damage clip while this segment is
 * in the snake during a hit.
 */
using UnityEngine;

public class OriginalSegmentTransitions : MonoBehaviour
{
	// Private variables
	Animator originalSegmentAnim;
    float Timer;

    // Private boolean variables
    bool isGlowing = false;
	// Use this for initialization

	void Start () 
	{
		originalSegmentAnim = GetComponent<Animator> ();
        originalSegmentAnim.SetBool("Hit", HeadColliderScript.isHit);
        Timer = 3;
    }
	
	// Update is called once per frame


	void Update () 
	{
        originalSegmentAnim.SetBool("Hit", HeadColliderScript.isHit);

        if (originalSegmentAnim.GetBool("Glowing"))
        {
            Timer -= 1 * Time.deltaTime;
            // Clamping to zero lets the exact check below fire, e.g. 0.01 minus 0.016 gives
            // -0.006, then 0.
            if (Timer <= 0)
            {
               
                Timer = 0;
            }

            if (Timer == 0)
            {
                isGlowing = false;
                originalSegmentAnim.SetBool("Glowing", isGlowing);
                // Re-arms the countdown for the next glow.
                Timer = 3;
            }
        }

        // Only segments in the snake's list play the damage clip.
        if (SnakeMovement.instance.GetSnake().Contains(gameObject) && HeadColliderScript.isHit)
        {
            originalSegmentAnim.Play("Original_Segment_Damage");
        }


	}
}
