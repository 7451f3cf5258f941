/*
 * Places a grub at a spot from GrubSpawnManager in Awake, before Start runs. Each frame it feeds
 * the Animator its distance to the Head object as Proximity, and turns EnemyMovement off once the
 * Animator is in Death.
 */
using UnityEngine;

public class GrubAnimation : MonoBehaviour {
    GameObject Target;
    Animator grubAnim;
    float distance;

    void Awake() {
        transform.position = GrubSpawnManager.instance.choosePosition();
    }
    // Use this for initialization
    void Start() {
        Target = GameObject.Find("Head");
        grubAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        if (grubAnim.GetCurrentAnimatorStateInfo(0).IsName("Death")) {
            GetComponent<EnemyMovement>().enabled = false;
        }

        distance = Vector2.Distance(Target.transform.position, transform.position);
        grubAnim.SetFloat("Proximity", distance);
    }
}
