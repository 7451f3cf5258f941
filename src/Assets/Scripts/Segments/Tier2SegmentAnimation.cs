/*
 * Animates a snake segment. It starts one unit oversized and eases back, copies
 * HeadColliderScript.isHit into Hit, clears Glowing after a 3 second countdown, and plays
 * Segment_Damaged while it belongs to the snake during a head hit.
 */
using UnityEngine;

public class Tier2SegmentAnimation : MonoBehaviour {
	
	public float Timer;

	public bool isGlowing;

	private Animator tier2Anim;
	
	private Vector3 targetScale;

	// Use this for initialization
	void Start () {
		tier2Anim = GetComponent<Animator>();
		Timer = 3;
		tier2Anim.SetBool("Hit", HeadColliderScript.isHit);

		targetScale = transform.localScale;
		transform.localScale += new Vector3(1,1,1);
	}
	
	// Update is called once per frame
	void Update () {

		if(transform.localScale.x > targetScale.x){
			// Lerping by 2*deltaTime closes a fraction of the remaining gap each frame. The x test
			// ends the shrinking once x is no longer above the target.
			transform.localScale = Vector3.Lerp(transform.localScale, targetScale, 2*Time.deltaTime);
		}
		tier2Anim.SetBool("Hit", HeadColliderScript.isHit);
		
		if(tier2Anim.GetBool("Glowing")){
			Timer -= 1 * Time.deltaTime;
			if(Timer <= 0){
				Timer = 0;
			}
			if(Timer == 0){
				isGlowing = false;
				tier2Anim.SetBool("Glowing", isGlowing);
				Timer = 3;
			}
		}

		if(SnakeMovement.instance.GetSnake().Contains(gameObject) && HeadColliderScript.isHit)
		{	
			tier2Anim.Play("Segment_Damaged");
		}
	}
}
