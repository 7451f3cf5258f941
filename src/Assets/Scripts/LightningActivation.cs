/*
 * On entering the attached state, places the owl's Owl_Lightning_Left and Owl_Lightning_Right
 * children 1.25 units to either side and 0.25 above it. It then clears their isWaiting bools and
 * turns on their LightningAnimation components.
 */
using UnityEngine;

public class LightningActivation : StateMachineBehaviour 
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject owl = animator.gameObject;
        GameObject leftCell = owl.transform.FindChild("Owl_Lightning_Left").gameObject;
        GameObject rightCell = owl.transform.FindChild("Owl_Lightning_Right").gameObject;

        // These are world positions, and z is fixed at -0.1 instead of following the owl.
        leftCell.transform.position = new Vector3(owl.transform.position.x - 1.25f, owl.transform.position.y + 0.25f, -0.1f);
        rightCell.transform.position = new Vector3(owl.transform.position.x + 1.25f, owl.transform.position.y + 0.25f, -0.1f);

        leftCell.GetComponent<Animator>().SetBool("isWaiting", false);
        rightCell.GetComponent<Animator>().SetBool("isWaiting", false);

        leftCell.GetComponent<LightningAnimation>().enabled = true;
        rightCell.GetComponent<LightningAnimation>().enabled = true;
    }
}
