/*
 * Counts down a 3 s take-off timer while the HeadProximity float is under a threshold of 5, or 6.5
 * on the Ice level. When it runs out, it sets TakingOff, clears Landing and rearms the timer. On
 * exit it asks FireflyAnimationNew, when present, to reset its shake.
 */
using UnityEngine;

public class FireflyMovementNew : StateMachineBehaviour
{

    private float takeOffTimer;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        takeOffTimer = 3;
    }

    // Update is called once per frame
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float headProx = 5;
        if (Application.loadedLevelName.Equals("Ice"))
        {
            headProx = 6.5f;
        }

        // The timer pauses rather than resets when the head moves away or TakingOff is already
        // set; for example, 2 s near, then away, then 1 s near still triggers take-off.
        if (takeOffTimer > 0 && animator.GetFloat("HeadProximity") < headProx && !animator.GetBool("TakingOff"))
        {
            takeOffTimer -= 1 * Time.deltaTime;
        }

        else if (takeOffTimer <= 0 && animator.GetFloat("HeadProximity") < headProx)
        {
            animator.SetBool("TakingOff", true);
            animator.SetBool("Landing", false);
            takeOffTimer = 3;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.gameObject.GetComponent<FireflyAnimationNew>() != null)
        {
            animator.gameObject.GetComponent<FireflyAnimationNew>().ResetShake();
        }
    }
}
