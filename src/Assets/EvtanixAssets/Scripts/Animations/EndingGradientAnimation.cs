/*
 * Once StartGradientAnimation is called, enables the Animator and grows the X and Y scale by 0.58
 * per second, about 2.3 in all, then destroys the object after 4 seconds. Start must run first so
 * the Animator is cached.
 */
using UnityEngine;

public class EndingGradientAnimation : MonoBehaviour {
    Animator anim;
    float scaleSpeed = .580f;
    bool start =false;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (start) {
            transform.localScale += new Vector3(scaleSpeed * Time.deltaTime, scaleSpeed * Time.deltaTime, 0);        
        }
	}

    public void StartGradientAnimation() {
        Invoke("DestroyGradient", 4);
        anim.enabled = true;
        start = true;
    }
    void DestroyGradient() {
        Destroy(gameObject);
    }
}
