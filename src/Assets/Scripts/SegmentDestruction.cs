/*
 * Destroys the animated object itself when the attached state exits.
 */
using UnityEngine;

public class SegmentDestruction : StateMachineBehaviour
{

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }

}
