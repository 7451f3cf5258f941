/*
 * Moves a puffin enemy between free wandering and a ring formation around a waypoint, in response
 * to gather, disperse and recalculate events raised by PuffinManager. Start subscribes the
 * handlers and places the puffin at its home waypoint. GatherFunc and DisperseFunc each set a
 * target and a heading, and Update then runs the matching per-state method, which moves toward
 * that target while slerping the rotation over a 1.25 second timer. When the straight path crosses
 * the knot collider, CheckKnotCollision records a stopping point, and RotateAroundBoss circles the
 * knot from there until the puffin faces its target again.
 */
using UnityEngine;
using System.Collections;

public class PuffinAnimation : MonoBehaviour {

	/// <summary>
	/// In Random the wandering is left to EnemyMovement, and Update's switch does nothing. Move has
	/// the same value as Random, so a comparison against either name matches the same state.
	/// </summary>
	public enum State2{
		Random,
		Gathering,
		Gathered,
		Dispersing,
		Move = Random, //arrived home after dispersing
	}
	public State2 myState;
	private Animator puffinAnim;
	private GameObject currentWaypoint;
	private GameObject homeWayPoint;
	public float movementSpeed;
	/// <summary>
	/// Holds the inspector speed, copied in Start. It is restored by DisperseFunc and
	/// recalculateFunc, because arriving at a gathering point sets movementSpeed to zero.
	/// </summary>
	private float originalMovementSpeed;
	public float rotationSpeed;
	/// <summary>
	/// The target heading in degrees from the world +x axis. The puffin's local right axis counts
	/// as its facing.
	/// </summary>
	private float angleOfRotation;
	private Vector3 dir;
	public float radiusOfWaypoint;
	private Vector3 gatheringPoint;
	private EnemyMovement myRandMove;

	/// <summary>
	/// Used in two ways: it multiplies the travel speed, and it also scales the knot radius to give
	/// the circling distance used by RotateWhichWay and CheckKnotCollision.
	/// </summary>
	private const float speedUpValue = 1.5f;
	private float timePassed;
	private const float lerpTime = 1.25f;
	/// <summary>
	/// Runs from 0 to 1 as timePassed climbs to lerpTime, and drives every rotation slerp.
	/// </summary>
	private float percent;

	private Quaternion originalRotation;

	// Rotation Stuff
	const int PLAYER_LAYER_INDEX = 11;
	const int SEGEMENT_LAYER_INDEX = 10;
	const int BOSS_LAYER_INDEX = 12;
	/// <summary>
	/// The spot on the straight path where the puffin leaves the line and starts circling the knot.
	/// </summary>
	private Vector3 pointWhichRotates;
	private RaycastHit2D knot;
	private CircleCollider2D knotCollider;
	private bool willCollide;
	private bool isRotating;
	/// <summary>
	/// Cleared while a player or segment is directly ahead, which pauses the circling loop in
	/// RotateAroundBoss without ending it.
	/// </summary>
	private bool doRotationMovement = true;
	private Coroutine rotationCoroutine;
	private enum AngleChange {Add, Subtract, None}
	private AngleChange angleChange;
	/// <summary>
	/// Sets the circling speed in degrees per second. The same amount per frame is the facing
	/// tolerance in SeeTarget.
	/// </summary>
	public float angleDiffPerSec;

	// Use this for initialization
	void Start () {
		puffinAnim = GetComponent<Animator>();
		myRandMove = GetComponent<EnemyMovement>();
		puffinAnim.SetBool("Gathered", false);
		Vector3 pos;
		// The manager hands back the home waypoint and, through pos, the spawn position.
		homeWayPoint = PuffinManager.instance.GetHomeWayPoint(out pos);
		transform.position = pos;
		myState = State2.Random;
		// These subscriptions are removed in OnDestroy, so the manager does not keep calling a
		// destroyed puffin.
		PuffinManager.instance.gather += GatherFunc;
		PuffinManager.instance.disperse += DisperseFunc;
		PuffinManager.instance.recalculate += recalculateFunc;
		originalMovementSpeed = movementSpeed;
		timePassed = 0;
		pointWhichRotates = Vector3.zero;
		angleChange = AngleChange.None;
		willCollide = false;
		// Needs an object named exactly "Knot Collider" with a CircleCollider2D in the scene.
		knotCollider = GameObject.Find("Knot Collider").GetComponent<CircleCollider2D>();
	}
	
	// Update is called once per frame
	void Update () {
		// Once the Death animation plays, wandering and circling both stop and the state machine
		// is skipped.
		if(puffinAnim.GetCurrentAnimatorStateInfo(0).IsName("Death")
		   == true){
			myRandMove.enabled = false;
			doRotationMovement = false;
		}
		else {

			switch(myState){

				case State2.Gathering:
					GatheringUpdate();
					break;
				
				case State2.Dispersing:
					DispersingUpdate();
					break;
				
				case State2.Gathered:
					GatheredUpdate();
					break;

				default:
					break;
			}
		}
	}
	
	private void GatheringUpdate(){

		// A player or segment within 2 units ahead holds the puffin still this frame. If it is
		// circling, the coroutine pauses as well.
		if(CheckRaycastHit()){
			if(isRotating) {
				doRotationMovement = false;
			}
			return;
		}
		else if(isRotating) {
			doRotationMovement = true;
			return;
		}
		else if(willCollide && !isRotating){
			doRotationMovement = true;
			if(TimeToRotate()){
				// The circling direction is chosen only once per obstacle. ResetBossCollisionVars
				// sets it back to None.
				if(angleChange == AngleChange.None)
					RotateWhichWay(gatheringPoint);
				isRotating = true;
				rotationCoroutine = StartCoroutine(RotateAroundBoss(gatheringPoint));
				return;
			}
		}
		doRotationMovement = true;
		incrementTimer();
		// Exact equality works because MoveTowards lands exactly on the target once it is within
		// one step.
		if(transform.position != gatheringPoint){
				
			transform.position = Vector3.MoveTowards(transform.position,
			                                         gatheringPoint,
			                                         Time.deltaTime * (movementSpeed * speedUpValue));

			// Blends from the rotation captured when this leg began. With rotationSpeed 2, the
			// turn completes at percent 0.5, about 0.625 s in, because Slerp clamps t to 1.
			transform.rotation = Quaternion.Slerp(originalRotation,
			                                      Quaternion.AngleAxis(angleOfRotation, Vector3.forward),
			                                      percent * rotationSpeed);
		}
		else{
			// Reports arrival to the manager, then turns toward the waypoint centre.
			// GatheredUpdate carries out that turn.
			PuffinManager.instance.IncreaseStateCounter();
			myState = State2.Gathered;
			timePassed = 0;
			movementSpeed = 0;
			dir = currentWaypoint.transform.position - transform.position;
			angleOfRotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			originalRotation = transform.rotation;
		}
	}
	private void DispersingUpdate(){

		if(CheckRaycastHit()){
			if(isRotating) {
				doRotationMovement = false;
			}
			return;
		}
		else if(isRotating) {
			doRotationMovement = true;
			return;
		}
		else if(willCollide && !isRotating){
			doRotationMovement = true;
			if(TimeToRotate()){
				if(angleChange == AngleChange.None)
					RotateWhichWay(currentWaypoint.transform.position);
				isRotating = true;
				rotationCoroutine = StartCoroutine(RotateAroundBoss(currentWaypoint.transform.position));
			}
		}

		doRotationMovement = true;
		incrementTimer();
		// Same movement as gathering, but aimed at the home waypoint.
		if(transform.position != currentWaypoint.transform.position){
			
			transform.position = Vector3.MoveTowards(transform.position,
			                                         currentWaypoint.transform.position,
			                                         Time.deltaTime * (movementSpeed * speedUpValue));

			transform.rotation = Quaternion.Slerp(originalRotation,
			                                      Quaternion.AngleAxis(angleOfRotation, Vector3.forward),
			                                      percent * rotationSpeed);
		}
		else{
			PuffinManager.instance.IncreaseStateCounter();
			myState = State2.Random;
			timePassed = 0;
			// Hands control back to EnemyMovement once the puffin is home.
			myRandMove.enabled = true;
			originalRotation = transform.rotation;
		}
	}
	private void GatheredUpdate(){
		incrementTimer();

		transform.rotation = Quaternion.Slerp(originalRotation,
		                                      Quaternion.AngleAxis(angleOfRotation, Vector3.forward),
		                                      percent * rotationSpeed);
		// The Gathered animation starts only after the turn to the centre finishes, 1.25 s after
		// arrival.
		if(percent >= 1){
			puffinAnim.SetBool("Gathered", true);
		}
	}
	
	private void GatherFunc(GameObject Waypoint){
		timePassed = 0;
		originalRotation = transform.rotation;
		currentWaypoint = Waypoint;
		myState = State2.Gathering;
		myRandMove.enabled = false;
		// The slot lies on a circle of radiusOfWaypoint around the waypoint. For example, an angle
		// of 90, a radius of 2 and a waypoint at (5,3) give (5,5).
		float currAngle = PuffinManager.instance.GetAngle() * Mathf.Deg2Rad;

		float x = Mathf.Cos(currAngle);
		float y = Mathf.Sin(currAngle);
		x *= radiusOfWaypoint;
		y *= radiusOfWaypoint;

		x += currentWaypoint.transform.position.x;
		y += currentWaypoint.transform.position.y;

		// Keeping the puffin's own z lets the exact position comparison in GatheringUpdate
		// succeed.
		gatheringPoint = new Vector3(x, y, transform.position.z);

		dir = (gatheringPoint - transform.position).normalized;
		angleOfRotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

		CheckKnotCollision(gatheringPoint);

	}

	private void DisperseFunc(){
		// A puffin that is already wandering ignores disperse.
		if(myState.Equals(State2.Random)){
			return;
		}
		puffinAnim.SetBool("Gathered", false);
		timePassed = 0;
		originalRotation = transform.rotation;
		currentWaypoint = homeWayPoint;
		myState = State2.Dispersing;
		movementSpeed = originalMovementSpeed;
		dir = (currentWaypoint.transform.position - transform.position).normalized;
		angleOfRotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

		CheckKnotCollision(currentWaypoint.transform.position);

	}

	void OnDestroy(){
		PuffinManager.instance.gather -= GatherFunc;
		PuffinManager.instance.disperse -= DisperseFunc;
		PuffinManager.instance.recalculate -= recalculateFunc;
		// Releases the home waypoint back to the manager.
		PuffinManager.instance.OpenWaypoint(homeWayPoint);
	}

	void incrementTimer(){
		timePassed += Time.deltaTime;
		// Clamping keeps percent at most 1. For example, after 0.5 s percent is 0.4, and from 1.25
		// s on it stays at 1.
		if(timePassed > lerpTime){
			timePassed = lerpTime;
		}
		percent = timePassed / lerpTime;
	}

	/// <summary>
	/// Other puffins that are gathering or gathered take a fresh slot angle around the same
	/// waypoint and restart their gathering leg. The puffin whose name matches the event is left
	/// alone.
	/// </summary>
	void recalculateFunc(string name){
		if(name == gameObject.GetComponent<Enemy>().getName()){
			return;
		}
		if(myState == State2.Random){
			return;
		}

		movementSpeed = originalMovementSpeed;
		timePassed = 0;
		originalRotation = transform.rotation;
		myState = State2.Gathering;
		float currAngle = PuffinManager.instance.GetAngle() * Mathf.Deg2Rad;
		
		float x = Mathf.Cos(currAngle);
		float y = Mathf.Sin(currAngle);
		x *= radiusOfWaypoint;
		y *= radiusOfWaypoint;
		
		x += currentWaypoint.transform.position.x;
		y += currentWaypoint.transform.position.y;
		
		gatheringPoint = new Vector3(x, y, transform.position.z);
		
		dir = (gatheringPoint - transform.position).normalized;
		angleOfRotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		puffinAnim.SetBool("Gathered", false);
	}

	private bool CheckRaycastHit(){	
		RaycastHit2D hit;
		
		// Bits 11 and 10 give a mask of 3072, so only those two layers are hit.
		int layerMask = 1 << PLAYER_LAYER_INDEX | 1 << SEGEMENT_LAYER_INDEX;
		
		// The ray points along the puffin's local right axis, which is its facing.
		Vector3 rayAngle = transform.TransformDirection(new Vector3(1,0,0));
		
		hit = Physics2D.Raycast(transform.position,
		                        rayAngle,
		                        2,
		                        layerMask);
		
		if(hit.collider == null){
			return false;
		} else {
			return true;
		}
	}
	
	private void CheckKnotCollision(Vector3 targetPosition){
		float distance = (targetPosition - transform.position).magnitude;

		// The ray is limited to the trip length and tests only the knot's layer.
		knot = Physics2D.Raycast(transform.position, 
		                         (targetPosition - transform.position).normalized, 
		                         distance, 
		                         1 << knotCollider.gameObject.layer);
		
		if(!knot.collider){
			willCollide = false;
			return;
		} 
		
		Vector3 vecFromPoint = (Vector3)knot.point - new Vector3(transform.position.x, transform.position.y, 0);
		
		float radius = knotCollider.radius * speedUpValue;
		
		float offset = knotCollider.radius;
		
		// Subtracts half the knot radius, 1.5r minus r. For example, with r = 2 and a hit 10 units
		// away, the puffin starts circling 9 units along the ray.
		float magnitudeOfHit = vecFromPoint.magnitude - (radius - offset);
		
		pointWhichRotates = vecFromPoint.normalized * magnitudeOfHit + transform.position;
		
		willCollide = true;
		
	}
	
	/** 
	 * This function checks to see if the puffin should rotate
	 */
	private bool TimeToRotate(){
		// Casting to int truncates toward zero, so this compares unit cells. Positions (0.9, 0.2)
		// and (0.1, 0.7) both map to (0,0) and count as a match.
		if((new Vector2((int)transform.position.x, (int)transform.position.y) ==
		    new Vector2((int)pointWhichRotates.x, (int)pointWhichRotates.y))){
			return true;
		}else {
			return false;
		}
	}
	
	/**
	 * This coroutine is called when the puffin should rotate around the knot collider.
	 * It keeps circling in the chosen direction until the puffin faces its target
	 */
	private IEnumerator RotateAroundBoss(Vector3 target){
		// First turns to face the tangent over 0.75 s, then orbits the knot.
		yield return StartCoroutine(RotateToFaceDirection());
		while(true){

			if(angleChange == AngleChange.Add && doRotationMovement){
				
				// Moves around the knot centre and keeps the current distance. With
				// angleDiffPerSec at 90 and a 0.02 s frame, each step is 1.8 degrees.
				Vector3 dir = transform.position - knotCollider.transform.position;
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				
				angle += angleDiffPerSec * Time.deltaTime;
				angle *= Mathf.Deg2Rad;
				transform.position = knotCollider.transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * dir.magnitude;
				angle *= Mathf.Rad2Deg;
				// Adding 90 degrees to the radial angle faces along the counterclockwise tangent.
				angle += 90;
				transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				
			}else if(angleChange == AngleChange.Subtract && doRotationMovement){
				
				Vector3 dir = transform.position - knotCollider.transform.position;
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				
				angle -= angleDiffPerSec * Time.deltaTime;
				angle *= Mathf.Deg2Rad;
				transform.position = knotCollider.transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * dir.magnitude;
				angle *= Mathf.Rad2Deg;
				// Subtracting 90 degrees faces along the clockwise tangent.
				angle -= 90;
				transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				
			}

			if(SeeTarget(target)){
				break;
			}					
			yield return null;

		}
		//Reset All Rotation Variables
		ResetBossCollisionVars();
		ResetMovementVariables(transform.rotation, target);
		yield break;
	}
	
		
	/** 
	 * This function checks to see if we are facing the target
	 */		
	private bool SeeTarget(Vector3 targetPos){

		Vector3 dirToTarget = (targetPos - transform.position).normalized;
		
		float targetAngle = Mathf.Atan2(dirToTarget.y, dirToTarget.x) * Mathf.Rad2Deg;
		float facingAngle = Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
		
		// Wraps the difference into the range 0 to 180. For example, a facing of 170 and a target
		// of -170 give 180 - |180 - 340| = 20.
		float angleDiff = Mathf.Floor(180 - Mathf.Abs(180 - Mathf.Abs(facingAngle - targetAngle)));
		
		// The tolerance is one frame's circling step, so the loop cannot step past the target
		// direction without noticing it.
		if(angleDiff <= angleDiffPerSec * Time.deltaTime){
			return true;
		}
		
		return false;
		
	}
	
	/** 
	 * Determines which way we should rotate by using two possible target points
	 */
	private void RotateWhichWay(Vector3 targetPos){
		// Two candidate points sit 90 degrees to either side of the hit normal, on a circle of 1.5
		// times the knot radius. The puffin circles toward whichever point is closer to the
		// target, and Add means counterclockwise.
		Vector3 norm = (knot.point - (Vector2)knotCollider.transform.position).normalized;
		
		float normAngle = Mathf.Atan2(norm.y, norm.x) * Mathf.Rad2Deg;
		
		//x and y for first spot
		float rX = Mathf.Cos((normAngle + 90) * Mathf.Deg2Rad) * (knotCollider.radius * speedUpValue);
		float rY = Mathf.Sin((normAngle + 90) * Mathf.Deg2Rad) * (knotCollider.radius * speedUpValue);
		
		//x and y for second spot
		float rX2 = Mathf.Cos((normAngle - 90) * Mathf.Deg2Rad) * (knotCollider.radius * speedUpValue);
		float rY2 = Mathf.Sin((normAngle - 90) * Mathf.Deg2Rad) * (knotCollider.radius * speedUpValue);

		Vector3 firstSpot = knotCollider.transform.position + new Vector3(rX, rY, 0);
		
		Vector3 secondSpot = knotCollider.transform.position + new Vector3(rX2, rY2, 0);
		
		float distOne = Vector3.Distance(firstSpot, targetPos);
		float distTwo = Vector3.Distance(secondSpot, targetPos);
		
		if(distOne <= distTwo){
			angleChange = AngleChange.Add;
		}else {
			angleChange = AngleChange.Subtract;
		}
	}
	
	/**
	 * Reset all the variables we use to determine rotation
	 */
	private void ResetBossCollisionVars(){
		pointWhichRotates = Vector3.zero;
		isRotating = false;
		willCollide = false;
		rotationCoroutine = null;
		angleChange = AngleChange.None;
	}
	
	/** 
	 * Reset lerp timer, current rotation, and variables needed to lerp our rotation
	 */
	private void ResetMovementVariables(Quaternion orgRotation, Vector3 targetPos){
		originalRotation = orgRotation;
		timePassed = 0;
		percent = 0;
		dir = (targetPos - transform.position).normalized;
		angleOfRotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
	}
	
	/**
	 * Rotate to face the tangent of the collider based on which direction we decided to rotate
	 */
	private IEnumerator RotateToFaceDirection(){
		float time = 0.75f;
		float tempTimer = 0;
		
		Vector3 dir = transform.position - knotCollider.gameObject.transform.position;
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		
		if(angleChange == AngleChange.Add){
			angle += 90;
		}else if(angleChange == AngleChange.Subtract){
			angle -= 90;
		}
		
		Quaternion wantedRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		
		Quaternion orgRotation = transform.rotation;
		
		while(tempTimer < time){
			tempTimer += Time.deltaTime;
			// The clamp stops the final frame from overshooting past t = 1.
			transform.rotation = Quaternion.Lerp(orgRotation, wantedRotation, Mathf.Clamp(tempTimer/time,0,1));
			yield return null;
		}
		yield break;
	}
}
