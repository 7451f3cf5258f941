using UnityEngine;

/// <summary>
/// Feeds Proximity from the child ProximityChecker's sqrLength and turns glow on once canConsume is
/// true.
/// </summary>
public class TailAnimation : MonoBehaviour {

	/**
	 * This script is responsible for coordinating when the tail should wiggle and glow 
	 * It needs to be attached to a parent with the animator and the tail placed in the ANIMATOR
	 */

	private Animator tailAnim;
	private bool ending;
	public bool canConsume;

	// Use this for initialization
	void Start () {
		tailAnim = GetComponent<Animator>();

		// In the Ending level Proximity is never fed and glow starts off.
		if(Application.loadedLevelName == "Ending"){
			ending = true;
			tailAnim.SetBool("glow", false);
		}else{
			ending = false;
			tailAnim.SetFloat("Proximity", GetComponentInChildren<ProximityChecker>().sqrLength);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!ending){
			tailAnim.SetFloat("Proximity", GetComponentInChildren<ProximityChecker>().sqrLength);
		}
		// Glow is only ever set true here; nothing in this script clears it.
		if(canConsume){
			tailAnim.SetBool("glow", true);
		}
	}

}
