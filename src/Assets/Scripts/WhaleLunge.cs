/*
 * Starts WhaleAnimation's lunge on entry, then eases the whale's rotation toward the snake head
 * each frame.
 */
using UnityEngine;

public class WhaleLunge : StateMachineBehaviour
{
    private GameObject whale;
    private Vector3 direction;
    private float angle;
    private float rotationDelta;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        whale = animator.gameObject;
        rotationDelta = 0.5f;
        whale.GetComponent<WhaleAnimation>().BeginLunge();
    }

    // Update is called once per frame
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        direction = (SnakeMovement.instance.head.transform.position - whale.transform.position);
        // Atan2 measures from +x, so subtracting 90 points the object's local +y at the head; a
        // head straight above gives 90 - 90 = 0.
        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;
        // t = 0.5 × deltaTime moves only a small fraction of the way each frame, about 0.8% at 60
        // fps, so the turn lags behind the head.
        whale.transform.rotation = Quaternion.Slerp(whale.transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), rotationDelta * Time.deltaTime);
    }
}
