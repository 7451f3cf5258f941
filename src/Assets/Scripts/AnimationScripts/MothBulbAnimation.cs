using UnityEngine;
using System.Collections;

/// <summary>
/// Class: Moth Bulb Animation
/// 
/// Description: This class is used contorl the animation fo the bulb on top of the moth enemy
/// </summary>
public class MothBulbAnimation : MonoBehaviour {

    //animator and the determinant to determine which part of the animation it needs to play
    private Animator bulbAnim;
    [Range(0, 28)]
    public int animationDeterminant;

	// Use this for initialization
	void Start () {
        //get the Animation component 
        bulbAnim = GetComponent<Animator>();

        //set the animation integer base on the number in the animationDeterminant
        bulbAnim.SetInteger("Animation", animationDeterminant);

        //begin the fucntion of waiting foran animation frame
        StartCoroutine("WaitForCertainFrame");
    }

    IEnumerator WaitForCertainFrame()
    {
        //while the animation determinant is greater than zero
        while (animationDeterminant != 0)
        {
            //decrease the animation determinat
            animationDeterminant--;

            //wait for fotal fixed update (waits in sync o the animator)
            yield return new WaitForFixedUpdate();
        }

        //when the animation determinant == zero, the wait is finished and the animation integer will set accordingly
        bulbAnim.SetInteger("Animation", animationDeterminant);
    }
    
    
}
