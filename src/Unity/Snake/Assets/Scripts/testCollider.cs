/*
 * Eases this object toward the target's position as captured at Start, covering Time.deltaTime *
 * 0.5 of the remaining distance each frame. Its first 2D collision logs both positions and sets
 * the speed to zero.
 */
using UnityEngine;

public class testCollider : MonoBehaviour {
	public GameObject target;
	float movementSpeed = 0.5f;
	private Vector3 startingPos;
	private Vector3 targetPos;
	float previousZRotation;
	// Use this for initialization
	void Start () {
		targetPos = target.transform.position;

	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp (transform.position, targetPos, Time.deltaTime * movementSpeed);

	}
	void OnCollisionEnter2D(Collision2D coll){
		Debug.Log ("Bat Pos " + transform.position.ToString ());
		Debug.Log ("Beetles Pos" + coll.transform.position.ToString ());
		movementSpeed = 0.0f;
	}
}
