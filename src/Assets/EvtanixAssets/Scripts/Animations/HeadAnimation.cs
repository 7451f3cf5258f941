/*
 * Feeds the head's Animator the sqrLength from the ProximityChecker under the same parent, plus
 * the shared FingerFollow.Dizzy flag, seeding both in Start. If no checker is found, proximity
 * climbs by 10 per second until it is at least 15; from 12 that takes about 0.3 s.
 */
using UnityEngine;

public class HeadAnimation : MonoBehaviour {
    Animator headAnim;
    float proximity;

    void Start() {
        headAnim = GetComponent<Animator>();
        headAnim.SetFloat("Proximity", transform.parent.GetComponentInChildren<ProximityChecker>().sqrLength);
        headAnim.SetBool("Dizzy", FingerFollow.Dizzy);
    }

    void Update() {
	
        if (transform.parent.GetComponentInChildren<ProximityChecker>() != null) {
            proximity = transform.parent.GetComponentInChildren<ProximityChecker>().sqrLength;

            headAnim.SetFloat("Proximity", proximity);
            
        }
        else {
            if (proximity < 15.0f) {
                proximity += 10 * Time.deltaTime;
            }
            headAnim.SetFloat("Proximity", proximity);
        }
        
        headAnim.SetBool("Dizzy", FingerFollow.Dizzy);

        
	}
}
