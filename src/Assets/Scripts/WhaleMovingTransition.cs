/*
 * On entry, turns the whale by a random 90–269 degrees from its current heading; for example, 10
 * becomes 100–279. On exit it clears Moving and WhaleAnimation's actionInProgress.
 */
using UnityEngine;

public class WhaleMovingTransition : StateMachineBehaviour
{
    private float zRotation;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        zRotation = animator.gameObject.transform.eulerAngles.z;
        zRotation += Random.Range(90, 270);
        animator.gameObject.transform.eulerAngles = new Vector3(0f, 0f, zRotation);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Moving", false);
        animator.gameObject.GetComponent<WhaleAnimation>().actionInProgress = false;
    }
}
