/*
 * Moves the wolf to the position and side given by WolfRespawnManager, then schedules
 * chargeAttack, which sets the Animator's isCharging and isAttacking bools: after 5 s for the left
 * wolf, 10 s for the right.
 */
using UnityEngine;

public class WolfAnimation : MonoBehaviour
{

    private Animator wolfAnim;
    private bool isRightWolf;

    // Use this for initialization
    void Start()
    {
        wolfAnim = GetComponent<Animator>();
        Vector3 wolfPosition;
        WolfRespawnManager.instance.WolfSpawn(out isRightWolf, out wolfPosition);
        transform.position = wolfPosition;

        if (isRightWolf)
        {
            Invoke("chargeAttack", 10f); // charge shortly after the left wolf
        }
        else if (!isRightWolf)
        {
            Invoke("chargeAttack", 5f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void chargeAttack()
    {
        wolfAnim.SetBool("isCharging", true);
        wolfAnim.SetBool("isAttacking", true);
    }

    /// <summary>
    /// Schedules another charge 10 s ahead; Invoke finds the method by its string name, so renaming
    /// chargeAttack means changing the strings too.
    /// </summary>
    public void InvokeMe()
    {
        Invoke("chargeAttack", 10f);
    }

}
