using UnityEngine;

public class WhaleAnimation : MonoBehaviour
{
    private Animator whaleAnimator;

    //To determine what action should be taken
    public bool activationAnimationPlayed;
    public bool actionInProgress;

    //The distance from this whale to the snake's head
    private float distanceToSnake;
    // Use this for initialization
    void Start()
    {
        whaleAnimator = GetComponent<Animator>();

        activationAnimationPlayed = false;
        actionInProgress = false;

        transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 360));

        Invoke("SetMoveBool", 3f);
    }

    // Update is called once per frame
    void Update()
    {

        //Get the distance from this whale to the snake's head, and send the value to the animator
        distanceToSnake = Vector2.Distance(this.transform.position, SnakeMovement.instance.head.transform.position);
        whaleAnimator.SetFloat("DistanceToSnake", distanceToSnake); 

        //Send the Level Complete boolean value to the animator
        whaleAnimator.SetBool("LevelComplete", LevelManager.instance.levelComplete);

        //Take an action if no action is chosen, or if the boss is already activated
        if (!actionInProgress || LevelManager.instance.bossActivated)
        {
            TakeAction();
        }

        //Return to the idle state if boss is ever deactivated
        if (!LevelManager.instance.bossActivated && whaleAnimator.GetBool("Attacking"))
        {
            activationAnimationPlayed = false;
            whaleAnimator.SetBool("Attacking", false);
        }


    }

    /*This method chooses which action to take.*/
    private void TakeAction()
    {
        if (!LevelManager.instance.bossActivated)
        {
            Invoke("SetMoveBool", 3f);
        }
        else if (!activationAnimationPlayed) // if we haven't played the activation animation yet
        {
            whaleAnimator.SetBool("Activate", true);
        }
        else // if we have already played the activation animation, attack
        {
            Invoke("SetAttackBool", 3f);
        }
        actionInProgress = true;
    }

    public void BeginLunge()
    {
        Invoke("SetLungeBool", 3f);
    }

    private void SetMoveBool()
    {
        whaleAnimator.SetBool("Moving", true);
    }

    private void SetAttackBool()
    {
        whaleAnimator.SetBool("Attacking", true);
    }

    private void SetLungeBool()
    {
        whaleAnimator.SetBool("Lunge", true);
    }

}
