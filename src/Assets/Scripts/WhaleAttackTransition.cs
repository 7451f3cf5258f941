/*
 * Exiting the attached state clears Lunge and WhaleAnimation's actionInProgress flag.
 */
using UnityEngine;

public class WhaleAttackTransition : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Lunge", false);
        animator.gameObject.GetComponent<WhaleAnimation>().actionInProgress = false;
    }
}
