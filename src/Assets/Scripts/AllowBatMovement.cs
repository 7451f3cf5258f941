/*
 * When the attached animator state exits, returns the object's BatAnimation to its idle state.
 */
using UnityEngine;

public class AllowBatMovement : StateMachineBehaviour 
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        animator.gameObject.GetComponent<BatAnimation>().SetState(BatAnimation.BatState.idle);
	}

}
