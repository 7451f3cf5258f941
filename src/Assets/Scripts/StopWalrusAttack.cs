/*
 * On exiting the attached state, clears Attacking and sets startedTurning on the WalrusAnimation
 * at or above this object.
 */
using UnityEngine;

public class StopWalrusAttack : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Attacking", false);
        animator.gameObject.GetComponentInParent<WalrusAnimation>().startedTurning = true;
    }
}
