/*
 * Animates a snake segment. It grows by one unit on spawn and eases back to its original scale,
 * copies the head hit flag into Hit, ends Glowing after 3 seconds, and plays Segment_Damaged while
 * it is part of the snake and hit.
 */
using UnityEngine;

public class Tier3SegmentAnimation : MonoBehaviour {

	private Animator tier3Anim;

	public float Timer;

	public bool isGlowing;

	private Vector3 targetScale;
	// Use this for initialization
	void Start () {
		tier3Anim = GetComponent<Animator>();
		Timer = 3;
		tier3Anim.SetBool("Hit", HeadColliderScript.isHit);

		targetScale = transform.localScale;
		transform.localScale += new Vector3(1,1,1);

	}
	
	// Update is called once per frame
	void Update () {

		if(transform.localScale.x > targetScale.x){
			// Each frame removes about 2*deltaTime of the remaining scale gap. The shrinking stops
			// when x is no longer larger than the target.
			transform.localScale = Vector3.Lerp(transform.localScale, targetScale, 2*Time.deltaTime);
		}

		tier3Anim.SetBool("Hit", HeadColliderScript.isHit);
		
		if(tier3Anim.GetBool("Glowing")){
			Timer -= 1 * Time.deltaTime;
			if(Timer <= 0){
				Timer = 0;
			}
			if(Timer == 0){
				isGlowing = false;
				tier3Anim.SetBool("Glowing", isGlowing);
				Timer = 3;
			}
		}

		if(SnakeMovement.instance.GetSnake().Contains(gameObject) && HeadColliderScript.isHit)
		{	
			tier3Anim.Play("Segment_Damaged");
		}
	}
}
