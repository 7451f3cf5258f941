/*
 * Destroys the object named Whale when the attached state exits.
 */
using UnityEngine;

public class DestroyWhale : StateMachineBehaviour 
{
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        Destroy(GameObject.Find("Whale"));
	}
}
