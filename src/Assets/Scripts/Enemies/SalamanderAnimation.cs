using UnityEngine;
using System.Collections;

public class SalamanderAnimation : MonoBehaviour {

	private Animator salamanderAnim;
	public enum SalamanderStates{Asleep, Walking};
	public SalamanderStates myState;

	public float idleTimer;
	public float attackTimer;

	[HideInInspector]public bool isAttacking;

	/**
	 * This script is responsible for turning the salamanders animations on and off
	 */
	
	// Use this for initialization
	void Start () {
		myState = SalamanderStates.Asleep;
		GetComponent<SalamanderAnimation>().salamanderAnim = GetComponent<Animator>();
		SetAllAnimatorValues(false);//Sets them all to false
		idleTimer = 10.0f;
		attackTimer = 10.0f;
	}
	
	// Update is called once per frame
	void Update () {
		salamanderAnim.SetBool("Level Complete", LevelManager.instance.levelComplete);

		if(!LevelManager.instance.levelComplete){
			//If level is not complete start the state machine 
			switch(myState){
			case SalamanderStates.Asleep:
				
				AsleepState();
				break;
				
			case SalamanderStates.Walking:
				
				WalkingState();
				break;
				
			}
		}else {
			//End level complete
			SetAllAnimatorValues(false);
		}
	}

	/** This function ties into the delayed idle.
	 * It commands the animator to idle for a certain time then idle again
	 */
	private void AsleepState(){
		if(LevelManager.instance.bossActivated && !salamanderAnim.GetBool("Activating")){
			int idleMinInt = 4;
			int idleMaxInt = 8;
			idleTimer = Random.Range (idleMinInt, idleMaxInt);
			StartCoroutine("FinishActivating");
			salamanderAnim.SetBool("Activating",true);
		}
		idleTimer -= Time.deltaTime;
		if(idleTimer <= 0.1f && idleTimer >= -0.99f){
			salamanderAnim.SetBool ("Idle", true);
		}else if (idleTimer <= -1.0f){
			int idleMinInt = 5;
			int idleMaxInt = 10;
			idleTimer = Random.Range (idleMinInt, idleMaxInt);
			salamanderAnim.SetBool("Idle", false);
		}
	}

	/** This function sends the walking state so the salamander can walk and occasionally teleport
	 */
	private void WalkingState(){
		if (!LevelManager.instance.bossActivated){
			salamanderAnim.SetBool("Deactivate", true);
			myState = SalamanderStates.Asleep;
		}else {
			attackTimer -= Time.deltaTime;
			if(attackTimer <= .1f){
				salamanderAnim.SetBool("Walking", false);
				salamanderAnim.SetBool ("Attacking", true);
				int attackMin = 7;
				int attackMax = 10;
				attackTimer = Random.Range(attackMin,attackMax);
			}else {
				salamanderAnim.SetBool("Walking", true);
				salamanderAnim.SetBool ("Attacking", false);
			}
			if(!isAttacking){
				transform.Rotate(Vector3.forward,90 * Time.deltaTime);
			}
		}
	}

	/** This function finishes the wake up call to let the level continue as normal
	 */
	private IEnumerator FinishActivating(){
		yield return new WaitForSeconds(1.5f);
		salamanderAnim.SetBool("Activating",false);
		myState = SalamanderStates.Walking;
	}

	/**This function resets all the animator values
	 * @value is the bool we are setting
	 */
	private void SetAllAnimatorValues(bool value){
		salamanderAnim.SetBool("Idle",value);
		salamanderAnim.SetBool("Activating",value);
		salamanderAnim.SetBool("Deactivate",value);
		salamanderAnim.SetBool ("Walking",value);
		salamanderAnim.SetBool("Attacking", value);
	}

	/**This function is called using the animator and checks to see if the salamander should deactivate
	 * @_var is the int we are using
	 */
	public void ChangeDeactivateBool(int _var){
		if(_var == 1){
			salamanderAnim.SetBool("Deactivate",true);
		}else {
			salamanderAnim.SetBool("Deactivate",false);
		}
	}
		
	/** This function is called using the animator and checks to see if the salamander can be hit
	 * @_var is the int we are using
	 */
	public void CheckIfAttacking(int _var){
		if(_var == 1){
			isAttacking = true;
		}else {
			isAttacking = false;
		}
	}
}
