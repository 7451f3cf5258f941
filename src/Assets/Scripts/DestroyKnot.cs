/*
 * Entering the attached state destroys the first object found with the tag Middle.
 */
using UnityEngine;

public class DestroyKnot : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(GameObject.FindGameObjectWithTag("Middle"));
    }

}
