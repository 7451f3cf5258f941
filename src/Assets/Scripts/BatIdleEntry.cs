/*
 * On exiting the attached state, restarts Bat_Idle on the bat and Bat_Vision_Idle on the Animator
 * of its first child.
 */
using UnityEngine;

public class BatIdleEntry : StateMachineBehaviour 
{
	private Animator visionConeAnimator;
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		visionConeAnimator = animator.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>();
		animator.Play("Bat_Idle");
		visionConeAnimator.Play("Bat_Vision_Idle");
	}
}
