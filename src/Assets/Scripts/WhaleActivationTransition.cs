/*
 * On entry, rotates the whale about z from the snake head's position and moves it to the Bat
 * sorting layer. On exit it clears Activate, updates WhaleAnimation's flags and returns the whale
 * to the Whale layer.
 */
using UnityEngine;

public class WhaleActivationTransition : StateMachineBehaviour
{
    private Vector3 snakePosition;
    private float zRotation;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        snakePosition = SnakeMovement.instance.head.transform.position;

        zRotation = Mathf.Atan2(snakePosition.y, snakePosition.x) * Mathf.Rad2Deg;
        zRotation += 180f;
        // Random.Range(0, 2) returns 0 or 1; for example, a head at (1, 1) gives 45 + 180 = 225,
        // then 255 or 195.
        zRotation += Random.Range(0, 2) == 1 ? 30 : -30;

        animator.gameObject.transform.eulerAngles = new Vector3(0f, 0f, zRotation);
        animator.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Bat";
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Activate", false);
        animator.gameObject.GetComponent<WhaleAnimation>().actionInProgress = false;
        animator.gameObject.GetComponent<WhaleAnimation>().activationAnimationPlayed = true;
        animator.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Whale";
    }
}
