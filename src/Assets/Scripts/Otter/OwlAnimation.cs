using UnityEngine;

public class OwlAnimation : MonoBehaviour {

    Animator owlAnim;
    private bool isRightOwl;
    // Use this for initialization
    void Start () {

        owlAnim = gameObject.GetComponent<Animator>();
        Vector3 tempSpawnPoint;
        OwlRespawnManager.instance.OwlSpawn(out isRightOwl, out tempSpawnPoint);
        transform.position = tempSpawnPoint;

        // Right Owls must facing RIGHT        
        if (isRightOwl)
        {
            Invoke("chargeAttack", 10);
            owlAnim.SetBool("LeftSide", false);
        }

        //Left Owls must be facing LEFT
        else if (!isRightOwl)
        {
            Invoke("chargeAttack", 5);
            owlAnim.SetBool("LeftSide", true);
        }
    }

    // Update is called once per frame
    void Update () {
       
    }

    void chargeAttack()
    {
        owlAnim.SetBool("isCharging", true);
        owlAnim.SetBool("isAttacking", true);
    }

    public void InvokeMe()
    {
        Invoke("chargeAttack", 10);
    }

}
