using UnityEngine;

public class Snake_Rekker : MonoBehaviour
{
    Animator rekkerAnim;

    // Use this for initialization
    void Start()
    {
        //find animator component....
        rekkerAnim = GetComponent<Animator>();

        //sets attack bool to be a static value from another script
        rekkerAnim.SetBool("Attacking", BeetleAnimation.Attacking);
        //sets fully activated bool to be a static value from another script
        rekkerAnim.SetBool("Fully Activated", BeetleAnimation.fullyActivated);
    }

    // Update is called once per frame
    void Update()
    {
        //checks if this value has been changed since its creation andd resets it
        rekkerAnim.SetBool("Fully Activated", BeetleAnimation.fullyActivated);
        //checks if this value has been changed since its creation andd resets it
        rekkerAnim.SetBool("Attacking", BeetleAnimation.Attacking);
    }
}
