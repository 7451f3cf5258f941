/*
 * While in the attached state, switches the firefly to Landing and clears TakingOff once
 * SunProximity drops below 1.
 */
using UnityEngine;

public class FireflyBursting : StateMachineBehaviour
{
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetFloat("SunProximity") < 1)
        {
            animator.SetBool("Landing", true);
            animator.SetBool("TakingOff", false);
        }
    }
}
