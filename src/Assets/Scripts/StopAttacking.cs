/*
 * Exiting the attached state sets BeetleAnimation's static isNotAttacking flag.
 */
using UnityEngine;

public class StopAttacking : StateMachineBehaviour {

	 override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        BeetleAnimation.isNotAttacking = true;
	} 
}
