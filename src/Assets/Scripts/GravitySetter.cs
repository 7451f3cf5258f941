/*
 * While the static falling flag is set, this object eases down to y = -23 during each physics
 * step, and the flag clears once it arrives.
 */
using UnityEngine;

public class GravitySetter : MonoBehaviour 
{
	public GameObject snake;
	public static bool falling;

	private float transitionDuration;
	private Vector3 target;
	private float t;
	private Vector3 startingPosition;
	private Vector3 velocity;

	void Awake()
	{
		startingPosition = transform.position;
		transitionDuration = 3f;
		target = new Vector3(transform.position.x, -23f, transform.position.z);
		velocity = Vector3.zero;
	}

	void FixedUpdate()
	{
		if(transform.position.y <= target.y)
		{
			falling = false;
		}

		if(falling)
		{
			// Velocity carries over between steps, with a smooth time of 0.4 s and a top speed of
			// 12 units per second.
			transform.position = Vector3.SmoothDamp(transform.position, target, ref velocity, 1.0f / 2.5f, 12f);
		}
	}
}
