/*
 * When DestroyMe receives 1, records in PlayerPrefs that the tutorial is complete and the first
 * Underworld unlock is reached, then destroys the assigned snake sequence object from the next
 * Update.
 */
using UnityEngine;

public class StartMenu_SnakeSequence : MonoBehaviour {

	private Animator sequenceAnim;
	public GameObject snakeAnimationSequence;
	private bool destroySequencer = false;

	// Use this for initialization
	void Start () {
		sequenceAnim = gameObject.GetComponent<Animator>();

	}
	
	// Update is called once per frame
	void Update () {
	
		if(destroySequencer) {
			Destroy (snakeAnimationSequence);
		}
	}

	public void DestroyMe(int _myInt) {
		if (_myInt == 1) {
			PlayerPrefs.SetString("Tutorial", "Complete");
			PlayerPrefs.SetString("Underworld", "FirstUnlock");
			PlayerPrefs.Save();
			destroySequencer = true;
		}
	}
}
