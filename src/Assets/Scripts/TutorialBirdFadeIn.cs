/*
 * Hides a four-part bird, fades in the wings and then the body after a two-second delay, and
 * enables every part's Animator once the body is opaque.
 */
using UnityEngine;

public class TutorialBirdFadeIn : MonoBehaviour
{
    public GameObject birdHead;
    public GameObject birdBody;
    public GameObject birdWingR;
    public GameObject birdWingL;

    bool start = false;

    Color alphaWings, alphaBody;

    void Start()
    {
        // Only the alpha of these colours is stepped; the RGB values are copied to the renderers
        // as given.
        alphaWings = new Color(255f, 255f, 255f, 0f);
        alphaBody = new Color(255f, 255f, 255f, 0f);

        birdHead.GetComponent<SpriteRenderer>().color = new Color(0f, 0, 0, 0);
        birdBody.GetComponent<SpriteRenderer>().color = new Color(0f, 0, 0, 0);
        birdWingR.GetComponent<SpriteRenderer>().color = new Color(0f, 0, 0, 0);
        birdWingL.GetComponent<SpriteRenderer>().color = new Color(0f, 0, 0, 0);

        Invoke("StartFadeIn", 2f);
    }

    void Update()
    {
        // Wings gain 1 alpha per second, so they need about one second after StartFadeIn; the else
        // branch then fades the body at 2 per second, taking about half a second.
        if (birdWingL.GetComponent<SpriteRenderer>().color.a <= 1f && start == true)
        {
            alphaWings += new Color(0f, 0, 0, 1f * Time.deltaTime);
            birdWingR.GetComponent<SpriteRenderer>().color = alphaWings;
            birdWingL.GetComponent<SpriteRenderer>().color = alphaWings;
        }
        else if (birdWingL.GetComponent<SpriteRenderer>().color.a >= 1f)
        {
            alphaBody += new Color(0f, 0, 0, 2f * Time.deltaTime);
            birdBody.GetComponent<SpriteRenderer>().color = alphaBody;
        }

        // This is checked every frame once the body is opaque, so the Animators are re-enabled on
        // each frame after that.
        if (birdBody.GetComponent<SpriteRenderer>().color.a >= 1f)
        {
            birdHead.GetComponent<Animator>().enabled = true;
            birdBody.GetComponent<Animator>().enabled = true;
            birdWingR.GetComponent<Animator>().enabled = true;
            birdWingL.GetComponent<Animator>().enabled = true;
        }
    }

    void StartFadeIn()
    {
        start = true;
    }
}
