/*
 * Cycles a background sprite through three star pieces, starting from a random one. A coroutine
 * loops forever: it waits 7 seconds while opaque, fades almost out, switches to the next piece
 * while transparent, and fades back in.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;



public class HeavenStarsAnimation : MonoBehaviour {

    public const float DEFAULT_FADE_IN_TIME = 10;
    public const float DEFAULT_FADE_OUT_TIME = 5;
    public const float STAR_SWAP_WAIT_TIME = 7;
    int currentIndex;
    bool isTransparent = false;


    public Sprite starPiece1;
    public Sprite starPiece2;
    public Sprite starPiece3;

    List<Sprite> starBGPieces = new List<Sprite>();

    // Use this for initialization
    void Start() {
        starBGPieces.Add(starPiece1);
        starBGPieces.Add(starPiece2);
        starBGPieces.Add(starPiece3);
        currentIndex = Random.Range(0, starBGPieces.Count);
        GetComponent<SpriteRenderer>().sprite = starBGPieces[currentIndex];

        StartCoroutine("FadeAndSwap");

    }


    IEnumerator FadeAndSwap() {
        while (true) {
            if (!isTransparent) {
                yield return new WaitForSeconds(STAR_SWAP_WAIT_TIME);
            }
            else {
                SwapSprite();
            }

            float fadeTime = (isTransparent) ? DEFAULT_FADE_IN_TIME : DEFAULT_FADE_OUT_TIME;
            Color newColor = GetComponent<SpriteRenderer>().color;
            float t = 0.0f;
            // t rises by deltaTime over the fade time and stops past 0.25, so a fade lasts about a
            // quarter of that time: roughly 1.25 s out and 2.5 s in. Each step lerps from the
            // current alpha, so the change compounds and eases toward the target, which is 0.01
            // rather than 0 when fading out.
            while (t <= 0.25) {
                float alphaMax = (isTransparent) ? 1f : 0.01f;
                newColor = new Color(1f, 1f, 1f, Mathf.Lerp(newColor.a, alphaMax, t));
                GetComponent<SpriteRenderer>().color = newColor;
                yield return null;
                t += Time.deltaTime / fadeTime;
            }
            isTransparent = !isTransparent;
            yield return null;
        }
    }


    void SwapSprite() {
        // Wraps after index 2 to match the three pieces added in Start, so 2 goes to 0.
        int nextindex = (currentIndex == 2) ? 0 : currentIndex + 1;

        GetComponent<SpriteRenderer>().sprite = starBGPieces[nextindex];
        currentIndex = nextindex;
    }
}
