/*
 * Flashes a sprite between two colors when an object tagged Head enters its trigger. After 1.5
 * seconds it calls TakeOff on the parent BatAnimation and winds the flash down. The trigger
 * handler, the coroutine and Update share the flash flags and the blend value t.
 */
using UnityEngine;
using System.Collections;

public class SnakeDetection : MonoBehaviour {
	private SpriteRenderer sr;
	private bool doColorFlash = false;
	private bool stopColorFlash = false;

	public Color defaultColor;
	public Color flashColor;
	private Color coneColor;
	private float t = 0f;
	private float flashSpeed = 4f;
	private bool toggle = false;

	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
		sr.color = defaultColor;
	}

	// Update is called once per frame
	void Update () {
		// Stopping waits until t has fallen to 0.1 or below, so the sprite snaps back to
		// defaultColor from a color already close to it.
		if(stopColorFlash && t <= 0.1f) {
			doColorFlash = false;
			stopColorFlash = false;
			sr.color = defaultColor;
			t = 0;
		}

		if(doColorFlash) {
			if(toggle) { //t going down
				if(t > 0f) {
					t -= flashSpeed * Time.deltaTime; 
				} else {
					toggle = false;
				}
			} else { //t going up
				if(t < 1f) {
					t += flashSpeed * Time.deltaTime;
				} else {
					toggle = true;
				}
			}

		coneColor = Color.Lerp(defaultColor, flashColor, t);
		sr.color = coneColor;
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.gameObject.tag.Equals("Head")) {
			StartCoroutine(BatTakeOff());
			doColorFlash = true;
		}
	}

	IEnumerator BatTakeOff() {
		yield return new WaitForSeconds(1.5f);
		GetComponentInParent<BatAnimation>().TakeOff();
		stopColorFlash = true;
	}


}
