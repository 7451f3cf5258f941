/*
 * On leaving the attached animator state, clears the stopped flag on the nearest WalrusAnimation
 * at or above this object.
 */
using UnityEngine;

public class AllowWalrusMovement : StateMachineBehaviour 
{

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponentInParent<WalrusAnimation>().SetStopped(false);
    }

}
