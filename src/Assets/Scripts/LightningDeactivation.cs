/*
 * When the left lightning cell's animation state ends, this returns the parent owl to a decharge
 * animation, clears its charge and attack flags and calls OwlAnimation.InvokeMe. It then puts both
 * lightning cells into their waiting state and disables their LightningAnimation scripts. The
 * right cell's exit does nothing here.
 */
using UnityEngine;

public class LightningDeactivation : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.gameObject.name == "Owl_Lightning_Left")
        {
            GameObject rightCell = animator.transform.parent.FindChild("Owl_Lightning_Right").gameObject;
            Animator owlAnim = animator.transform.parent.GetComponent<Animator>();

            if (owlAnim.GetBool("LeftSide"))
            {
                owlAnim.Play("Owl_Decharge");
            }

            else
            {
                owlAnim.Play("Owl_Decharge_Left");
            }

            owlAnim.SetBool("isCharging", false);
            owlAnim.SetBool("isAttacking", false);
            owlAnim.gameObject.GetComponent<OwlAnimation>().InvokeMe();
            animator.SetBool("isWaiting", true);
            rightCell.GetComponent<Animator>().SetBool("isWaiting", true);

            animator.gameObject.GetComponent<LightningAnimation>().enabled = false;
            rightCell.GetComponent<LightningAnimation>().enabled = false;
        }
    }

}
