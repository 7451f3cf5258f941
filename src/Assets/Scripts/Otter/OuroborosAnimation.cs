using UnityEngine;

/// <summary>
/// This is JUST for the ending cinematic.
/// Not a good way to fix this, therefore putting in a delay
/// before turning the animator on. Otherwise the snake gets
/// corrupted on the main menu.
/// </summary>

public class OuroborosAnimation : MonoBehaviour
{
    private Animator anim;
    private bool doOnce = true;

	void Start ()
    {
        anim = gameObject.GetComponent<Animator>();
        anim.enabled = false;
        Invoke("ActivateAnimator", 3.0f);
	}
	
	void Update ()
    {
        // Play the sword strike at the right time AND start the zoom out!
        if(anim.GetCurrentAnimatorStateInfo(0).IsName("SelfConsume_Death") && doOnce == true)
        {
            EndingManager.instance.StartZoomOut();
            AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[6]);
            doOnce = false;
        }
    }

    private void ActivateAnimator()
    {
        anim.enabled = true;
    }
}
