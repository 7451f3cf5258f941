/*
 * Turns the BoxCollider2D on only between 30% and 70% of the attached state, and clears Breathing
 * on exit.
 */
using UnityEngine;

public class StopFrostBreath : StateMachineBehaviour
{
    float completionPercent = 0;
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime counts whole plays in its integer part; for example, 0.5 turns the
        // collider on, while 0.8 or 1.5 turns it off.
        completionPercent = stateInfo.normalizedTime;

        if (completionPercent > .3f && completionPercent < .7f)
        {
            animator.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }

        else
        {
            animator.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        animator.SetBool("Breathing", false);
    }
}
