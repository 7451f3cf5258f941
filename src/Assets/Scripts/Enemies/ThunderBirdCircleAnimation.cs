using UnityEngine;

public class ThunderBirdCircleAnimation : MonoBehaviour {

	private Animator anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		anim.SetBool("LevelComplete", false);
	}
	
	// Update is called once per frame
	void Update () {
		// In the Tutorial, LevelComplete is never updated and keeps Start's false.
		if(Application.loadedLevelName != "Tutorial"){
		anim.SetBool("LevelComplete", LevelManager.instance.levelComplete);
		}
	}
}
