/*
 * While in the attached state the whale draws on the Ground layer at order 4. On exit it goes back
 * to the Whale layer, but its sortingOrder stays at 4.
 */
using UnityEngine;

public class WhaleLayerChange : StateMachineBehaviour 
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Ground";
        animator.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Whale";
    }
}
