/*
 * Destroys the animated GameObject whenever its animator leaves the attached state.
 */
using UnityEngine;

public class TailDestruction : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Destroy(animator.gameObject);
	}
}
