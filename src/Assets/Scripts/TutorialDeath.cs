/*
 * On exit, destroys the animated object and adds one kill each to RabbitManager and
 * AnalyticsManager.
 */
using UnityEngine;

public class TutorialDeath : StateMachineBehaviour 
{

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
        RabbitManager.instance.rabbitsKilled++;
        AnalyticsManager.instance.enemiesConsumed++;
    }
}
