using UnityEngine;

public class Fireball : MonoBehaviour {

    Animator fireAnim;
    GameObject salamanderReff;

    bool timeToLaunch;

	// Use this for initialization
	void Start () {
        //take the attacking state from the salamander
        timeToLaunch = GetComponentInParent<SalamanderAnimation>().isAttacking;

        //get the animator component
        fireAnim = GetComponent<Animator>();

        //pass the attacking state to the animator
        fireAnim.SetBool("Attacking", timeToLaunch);
    }
	
	// Update is called once per frame
	void Update () {
        //pass the attacking state to the animator
        timeToLaunch = GetComponentInParent<SalamanderAnimation>().isAttacking;
        fireAnim.SetBool("Attacking", timeToLaunch);
    }
}
