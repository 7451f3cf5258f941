using UnityEngine;

public class StationaryRabbitAnimation : MonoBehaviour
{
    private Animator rabbitAnim;

    // Use this for initialization
    void Start()
    {
        rabbitAnim = GetComponent<Animator>();
        rabbitAnim.SetBool("Idling", true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
