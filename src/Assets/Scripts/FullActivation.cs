/*
 * Exiting the attached state sets BeetleAnimation's static fullyActivated flag.
 */
using UnityEngine;

public class FullActivation : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BeetleAnimation.fullyActivated = true;
    }
}
