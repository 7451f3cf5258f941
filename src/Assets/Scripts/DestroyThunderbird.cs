/*
 * When the attached state exits, destroys the object named Thunderbird if one is found; if none is
 * found, nothing happens.
 */
using UnityEngine;

public class DestroyThunderbird : StateMachineBehaviour 
{

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject thunderbird = GameObject.Find("Thunderbird");
        if (thunderbird != null)
        {
            Destroy(thunderbird);
        }
    }

}
