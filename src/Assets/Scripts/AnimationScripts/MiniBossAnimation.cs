using UnityEngine;

/// <summary>
/// Class: Mini Boss Animation
/// 
/// Description: This is used to control the mini boss's animaions
/// </summary>
public class MiniBossAnimation : MonoBehaviour
{
    //Animator variable and a reference to the GameObject of the boss to spawn
    private Animator anim;
    bool active;
    public GameObject ghostSnake;

    #region start and update stuff
    // Use this for initialization
    void Start()
    {
        //getting a reference to animator component
        anim = GetComponent<Animator>();

        //setting all the bools to false
        anim.SetBool("Activating", false);
        anim.SetBool("Dead", false);
        anim.SetBool("LevelComplete", false);
    }

    // Update is called once per frame
    void Update()
    {
        //If the boss has been activated
        if (LevelManager.instance.bossActivated && !active)
        {
            //stating the boss is active and activate the booleans
            active = true;
            anim.SetBool("Activating", true);

            //activate the ghost snake
            ghostSnake.SetActive(true);

            //turn the snakeDead bool to false
            RabbitManager.instance.snakeDead = false;

            //update the teaching progress
            AnalyticsManager.instance.UpdateTutorialProgress(4);
        }

        //if the level state is complete
        if (LevelManager.instance.levelComplete)
        {
            //activate the bool in the animation
            anim.SetBool("LevelComplete", true);
        }

        //if the boss is dead
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("MiniBoss_Death"))
        {
            //set the dead bool to true
            anim.SetBool("Dead", true);
        }
        //else if it is the final animation of the boss 
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Extinct"))
        {
            //destroy the object
            Destroy(gameObject);
        }
    }
    #endregion
}
