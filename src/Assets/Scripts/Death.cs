/*
 * On exiting the attached state, removes the enemy from EnemyManager using the name stored on its
 * Enemy component.
 */
using UnityEngine;

public class Death : StateMachineBehaviour {

    private string enemyName;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        enemyName = animator.gameObject.GetComponent<Enemy>().getName();
        EnemyManager.RemoveEnemy(enemyName);
    }

}
