/*
 * Fades this sprite in after Delay seconds or once tutorial panel 2 is hidden, then destroys it
 * when FingerFollow.canMove turns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerFadeIn : MonoBehaviour
{
    public float Delay;
    public float Alpha;
    bool start = false;
    void Start()
    {
        if (Delay != 0)Invoke("Go", Delay);
    }
    public void Go()
    {
        start = true;
    }
    void Update()
    {
        if (!TutorialUI.instance.displayPanel && TutorialUI.instance.panelCounter == 2)
        {
            start = true;
        }
        if (gameObject.GetComponent<SpriteRenderer>().color.a <= Alpha && start == true)
        {
            // Adds Alpha per second, so reaching Alpha takes about one second, and the last frame
            // can overshoot it slightly.
            gameObject.GetComponent<SpriteRenderer>().color += new Color(0f, 0, 0, Alpha * Time.deltaTime);
        }
        if (FingerFollow.canMove)
        {
            Destroy(gameObject);
        }
    }
}
