using UnityEngine;

public class LeaderAnimation : MonoBehaviour {
    Animator leaderAnim;
	// Use this for initialization
	void Start () {
        leaderAnim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        // Flash follows FingerFollow.Dizzy every frame.
        leaderAnim.SetBool("Flash", FingerFollow.Dizzy);
	}
}
