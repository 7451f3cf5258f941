/*
 * Turns the object's EnemyMovement component back on when the attached animator state is exited.
 */
using UnityEngine;

public class AllowGrubMovement : StateMachineBehaviour 
{

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        animator.GetComponent<EnemyMovement>().enabled = true;
	}
}
