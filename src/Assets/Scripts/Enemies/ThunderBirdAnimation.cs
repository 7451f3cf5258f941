/*
 * Drives the thunderbird's Animator through a string-keyed state machine. Stationary waits for the
 * wake signal, which comes from RabbitManager in the Tutorial level and from LevelManager
 * elsewhere. Activating then waits for the animator to reach its Activating state. Activated
 * watches both wings' WingAnimation components to start a left or right attack, or to deactivate.
 * An attack state goes back to Activated when its wing retracts or both wings ask to deactivate.
 */
using UnityEngine;

public class ThunderBirdAnimation : MonoBehaviour {

	private Animator birdAnim;
	public GameObject myLeftWing, myRightWing;
	public bool leftAttack, rightAttack;
	/// <summary>
	/// These fields mirror animator bools of the same names and are pushed to the Animator whenever
	/// they change.
	/// </summary>
	private bool Activating, Activated, Deactivating;

	private string birdState = string.Empty;

	// Use this for initialization
	void Start () {
		birdAnim = GetComponent<Animator>();
		birdState = "Stationary";
		birdAnim.SetBool("Left Attack", leftAttack);
		birdAnim.SetBool("Right Attack", rightAttack);
		birdAnim.SetBool("Activating", Activating);
		birdAnim.SetBool("Activated", Activated);
		birdAnim.SetBool("Deactivating", Deactivating);
		birdAnim.SetBool("LevelComplete", false);
	}
	
	// Update is called once per frame
	void Update () {
		// The Tutorial level does not read LevelManager here.
		if(Application.loadedLevelName != "Tutorial"){
			birdAnim.SetBool("LevelComplete", LevelManager.instance.levelComplete);
		}
		switch(birdState){

		case "Stationary":
			if(Application.loadedLevelName == "Tutorial"){
				if(RabbitManager.instance.awakenThunderbird){
					Activating = true;
					Invoke("SetActivating",0.5f);//Activating is a bit slow so this gives it a head start
					birdState = "Activating";
				}
			}else {
				if(LevelManager.instance.bossActivated){
					Activating = true;
					Invoke("SetActivating",0.5f);//Activating is a bit slow so this gives it a head start
					birdState = "Activating";
				}
			}
			break;
		case "Activating":
			// Activating is cleared only once the animator has entered that state.
			if(birdAnim.GetCurrentAnimatorStateInfo(0).IsName("Activating")){
				Activating = false;
				birdAnim.SetBool("Activating", Activating);
				Activated = true;
				birdAnim.SetBool("Activated",Activated);
				birdState = "Activated";
			}
			break;
		case "Activated":
			// When both wings ask to deactivate, the bird returns to Stationary with Deactivating
			// set. IAmStationary(1) clears that flag.
			if(myLeftWing.GetComponent<WingAnimation>().leftDeactivate && myRightWing.GetComponent<WingAnimation>().rightDeactivate){
				Activated = false;
				birdAnim.SetBool("Activated", Activated);
				Deactivating = true;
				birdAnim.SetBool ("Deactivating", Deactivating);
				birdState = "Stationary";

			}
			if(myLeftWing.GetComponent<WingAnimation>().attackTimer <= 5.0 && myLeftWing.GetComponent<WingAnimation>().leftGo){
				leftAttack = true;
				birdAnim.SetBool("Left Attack", leftAttack);
				birdState = "Left Attack";
			}else {
				leftAttack = false;
				birdAnim.SetBool("Left Attack", leftAttack);
			}
			// The right check runs after the left one. If both qualify in the same frame, both
			// bools are set and birdState ends as "Right Attack".
			if(myRightWing.GetComponent<WingAnimation>().attackTimer <= 5.0 && myRightWing.GetComponent<WingAnimation>().rightGo){
				rightAttack = true;
				birdAnim.SetBool("Right Attack", rightAttack);
				birdState = "Right Attack";
			}else {
				rightAttack = false;
				birdAnim.SetBool("Right Attack", rightAttack);
			}
			break;

		case "Left Attack":
			if(myLeftWing.GetComponent<WingAnimation>().leftDeactivate && myRightWing.GetComponent<WingAnimation>().rightDeactivate){
				Activated= true;
				birdAnim.SetBool("Activated", Activated);
				birdState = "Activated";
			}
			if(myLeftWing.GetComponent<WingAnimation>().Retracting){
				Activated = true;
				birdAnim.SetBool("Activated",Activated);
				birdState = "Activated";
			}
			break;
		case "Right Attack":
			if(myLeftWing.GetComponent<WingAnimation>().leftDeactivate && myRightWing.GetComponent<WingAnimation>().rightDeactivate){
				Activated= true;
				birdAnim.SetBool("Activated", Activated);
				birdState = "Activated";
			}
			if(myRightWing.GetComponent<WingAnimation>().Retracting){
				Activated = true;
				birdAnim.SetBool("Activated",Activated);
				birdState = "Activated";
			}
			break;
		}
	
	}

	/// <summary>
	/// Only a value of 1 clears the left attack bool. Any other value does nothing.
	/// </summary>
	public void LeftRetract(int _leftRetInt){
		if(_leftRetInt == 1){
			leftAttack = false;
			birdAnim.SetBool("Left Attack", leftAttack);
		}
	}
	public void RightRetract(int _rightRetInt){
		if(_rightRetInt == 1){
			rightAttack = false;
			birdAnim.SetBool("Right Attack", rightAttack);
		}
	}

	/** This function checks if the bird is back at its origin and returns it back to being stationary
	 */
	public void IAmStationary(int _statInt){
		if(_statInt == 1){
			Deactivating = false;
			birdAnim.SetBool("Deactivating", Deactivating);
		}
	}
	private void SetActivating(){
		birdAnim.SetBool("Activating", Activating);
	}
}
