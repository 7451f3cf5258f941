/*
 * Moves a snake along a looping chain of waypoints, fades it in, and cuts and regrows its body.
 * Each physics step the leader turns toward the current waypoint and its heading is pushed onto a
 * rotation history. Every part then replays the heading recorded SEGMENT_OFFSET steps per index
 * earlier, so the body trails the head along the same track. RemoveSegments cuts the body at an
 * index and sends detached ordinary segments to EnemyManager. If segments carrying
 * OriginalSegmentTransitions were lost, Regenerate later adds a new tail and queues parts that
 * MoveBody grows one at a time behind it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutomatedSnakeMovement : MonoBehaviour {
	private const float SPEED = 5.9f;
	/// <summary>
	/// Number of recorded steps between neighbouring parts: part i reads history entry
	/// SEGMENT_OFFSET * i.
	/// </summary>
	private const int SEGMENT_OFFSET = 11;
	private const int MAX_SEGMENTS = 30;
	private const float TURN_SPEED = 5.6f;
	public GameObject leader;
	public GameObject head;
	public GameObject tail;
	public GameObject[] segment;
	public GameObject underworldSegment;
	public GameObject underworldTail;
	public GameObject iceSegment;
	public GameObject iceTail;
	public GameObject heavenSegment;
	public GameObject heavenTail;
	public GameObject testSegment;
	/// <summary>
	/// Ordered head first and tail last; MoveBody and AddSegment rely on the tail being the final
	/// entry.
	/// </summary>
	private List<GameObject> snake;
	public int initialSnakeSize;
	private List<float> pathRotations;
	/// <summary>
	/// Each entry counts the segments still to grow for one queued set, paired by position with the
	/// prefab at the same index in newSegments; an entry of 0 marks a finished set.
	/// </summary>
	public List<int> segmentSetsToBeAdded;
	public List<GameObject> newSegments;
	public bool addingSegment;
	private int addingSegmentCounter = 0;
	private bool firstTap;
	private GameObject currentSegment;
	private float leaderDirection;
	private float segmentRotation;
	private float moveX;
	private float moveY;
	public List<GameObject> removedSegments;
	public List<GameObject> removedOriginalSegments;
	private GameObject segmentToBeAdded;
	public bool invulnerable = false;
	public bool frozen = false;
	private int glowSegmentNum = 1;

	public Transform[] path;
	public float delay;
	private Vector3 nextPoint;
	private Vector3 movementDirection;
	private float angle;
	private int pointCounter = 0;
	private bool canMove = false;
	private bool snakeAppearing = false;
	private Color segmentColor;

	void Awake() {
		snake = new List<GameObject>();
		snake.Add(head);
		for (int i = 0; i < segment.Length; i++) {
			snake.Add(segment[i]);
		}
		snake.Add(tail);

		// Counts the head and tail too, so five body segments give 7.
		initialSnakeSize = snake.Count;
		segmentSetsToBeAdded = new List<int>(5);
		newSegments = new List<GameObject>(5);
		// The history holds 30 * 11 = 330 entries, enough for parts up to index 29, whose reading
		// is at 319. It is filled with zeros so early reads are valid, and every part faces angle
		// 0 until real headings reach it.
		pathRotations = new List<float>(MAX_SEGMENTS * SEGMENT_OFFSET);
		for(int i = 0; i < pathRotations.Capacity; i++) {
			pathRotations.Add(0);
		}
		addingSegment = false;
		addingSegmentCounter = 0;
		removedSegments = new List<GameObject>();
		removedOriginalSegments = new List<GameObject>();
		invulnerable = false;
		frozen = false;
		glowSegmentNum = 1;

		pointCounter = 0;
		nextPoint = path[pointCounter].position;

		segmentColor = head.GetComponent<SpriteRenderer>().color;
		foreach(GameObject segment in snake) {
			segment.GetComponent<SpriteRenderer>().color = new Color(segmentColor.r, segmentColor.g, segmentColor.b, 0);
		}
		// Re-reading after the loop picks up alpha 0, since the head is in the list, which starts
		// the fade check in FixedUpdate from zero.
		segmentColor = head.GetComponent<SpriteRenderer>().color;

		Invoke("SummonSnake", delay);
	}

	void FixedUpdate () {
		// This check runs even before movement starts. Passing the last waypoint wraps back to the
		// first, so the path loops.
		if(Vector2.Distance(leader.transform.position, nextPoint) < 0.1f) {
			pointCounter++;
			if(pointCounter == path.Length) {
				pointCounter = 0;
			}
			nextPoint = path[pointCounter].position;
		}

		if(canMove) {
			movementDirection = nextPoint - leader.transform.position;
			// Atan2 gives the heading in degrees, for example a direction of (0, 1) gives 90.
			angle = Mathf.Atan2(movementDirection.y, movementDirection.x) * Mathf.Rad2Deg;
			leader.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
			// The leader is snapped onto the head so the next aim is taken from the head's actual
			// position.
			leader.transform.position = head.transform.position;
			leaderDirection = leader.transform.eulerAngles.z;
			// The newest heading goes to the front; MoveBody drops the last entry, so the history
			// length stays constant.
			pathRotations.Insert(0, leaderDirection);
			MoveBody();
		}

		if(snakeAppearing) {
			// Alpha grows by 0.01 per step from the head's current value and stops just past 0.5,
			// after about 51 steps.
			if(segmentColor.a <= 0.5f) {
				segmentColor = head.GetComponent<SpriteRenderer>().color;
				foreach(GameObject segment in snake) {
					segment.GetComponent<SpriteRenderer>().color = new Color(segmentColor.r, segmentColor.g, segmentColor.b, segmentColor.a + 0.01f);
				}
			} else {
				snakeAppearing = false;
			}
		}

	}
	
	private void MoveHead() {
		float headRotation = leaderDirection * Mathf.Deg2Rad;
		moveX = SPEED * Time.deltaTime * Mathf.Cos(headRotation);
		moveY = SPEED * Time.deltaTime * Mathf.Sin(headRotation);
		head.transform.position += new Vector3 (moveX, moveY, 0.0f);
	}
	
	private void MoveBody() {
		for (int i = 0; i < snake.Count; i++) {
			// While growing, the tail stays still and only counts steps, so a new segment is
			// spawned at its spot every SEGMENT_OFFSET steps.
			if(snake[i].Equals(tail) && addingSegment) {
				addingSegmentCounter++;
				if(addingSegmentCounter == SEGMENT_OFFSET) {
					if(segmentSetsToBeAdded[0] == 0) { //If the element in the list is 0, then that means that a subset of the original snake is being added
						segmentSetsToBeAdded.RemoveAt(0); //Remove the 0 from the list
						newSegments.RemoveAt(0); //Remove the object from the newSegments list
						if(segmentSetsToBeAdded.Count == 0) { //Transitiony segments were being added last so don't add the base segment
							addingSegment = false;
							invulnerable = true;
							tail.GetComponent<PolygonCollider2D>().enabled = true; //Re-enable tail's collider once the tail has been collapsed
							AddGlow();
							Invoke("RemoveInvulnerability", 3f);
						} else {
							//Only adds the original, level specific segment
							AddSegment(newSegments[0]); 
						}
					} else {
						// Spawns another copy of segmentToBeAdded for the current set, which
						// AddSegment counts down.
						AddSegment(); //Adds the base segment
					}
				}
			} else {
				currentSegment = snake[i];
				// For example, part 2 reads pathRotations[22], the leader's heading 22 steps ago.
				// With equal speed, each part retraces the head's route.
				segmentRotation = pathRotations[SEGMENT_OFFSET * i];
				currentSegment.transform.eulerAngles = new Vector3(0, 0, segmentRotation);
				segmentRotation *= Mathf.Deg2Rad;
				moveX = SPEED * Time.deltaTime * Mathf.Cos(segmentRotation);
				moveY = SPEED * Time.deltaTime * Mathf.Sin(segmentRotation);
				currentSegment.transform.position += new Vector3 (moveX, moveY, 0.0f);
			}
		}
		// Discards the oldest heading to match the insert made in FixedUpdate.
		pathRotations.RemoveAt(pathRotations.Count - 1);
	}

	public void AddSegment(GameObject segmentPrefab) {
		segmentToBeAdded = segmentPrefab;
		AddSegment();
	}

	/// <summary>
	/// The new piece takes the tail's sorting order and the tail moves one lower, so the piece
	/// draws above it. Resetting the counter spaces the next spawn SEGMENT_OFFSET steps later. A
	/// set must be queued, since its count is decremented here.
	/// </summary>
	private void AddSegment() {
		GameObject newSegment = (GameObject) Instantiate(segmentToBeAdded);
		// Count - 1 is the tail's index, which is the slot the new segment takes.
		newSegment.name = "Segment " + (snake.Count - 1);
		newSegment.transform.position = snake[snake.Count - 1].transform.position; //Spawn the segment in the same place as the tail
		newSegment.transform.eulerAngles = snake[snake.Count - 1].transform.eulerAngles; //Set the rotation equal to that of the tail
		newSegment.GetComponent<SpriteRenderer>().sortingOrder = tail.GetComponent<Renderer>().sortingOrder;
		tail.GetComponent<Renderer>().sortingOrder--;
		snake.Insert(snake.Count - 1, newSegment);

		addingSegmentCounter = 0;
		addingSegment = true;
		segmentSetsToBeAdded[0]--;
	}

	private void AddTail() {
		GameObject newTail = null;
		if(Application.loadedLevelName.Equals("Underworld")) {
			newTail = (GameObject) Instantiate(underworldTail);
		} else if(Application.loadedLevelName.Equals("Ice")) {
			newTail = (GameObject) Instantiate(iceTail);
		} else if(Application.loadedLevelName.Equals("Heaven")) {
			newTail = (GameObject) Instantiate(heavenTail);
		}
		// The collider stays off until growth ends, when MoveBody re-enables it.
		newTail.GetComponent<PolygonCollider2D>().enabled = false;
		newTail.name = "Tail";
		newTail.transform.position = snake[snake.Count - 1].transform.position; //Spawn the segment in the same place as the tail
		newTail.transform.eulerAngles = snake[snake.Count - 1].transform.eulerAngles; //Set the rotation equal to that of the tail
		newTail.GetComponent<SpriteRenderer>().sortingOrder = snake[snake.Count - 1].GetComponent<Renderer>().sortingOrder - 1;
		snake.Add(newTail);

		addingSegmentCounter = 0;
		addingSegment = true;
		tail = newTail;
		tail.GetComponentInChildren<ProximityChecker>().SetTarget(head);
	}

	public void RemoveSegments(int startingPoint) {
		int snakeCount = snake.Count;
		// With 7 initial parts, a cut at index 6 or later keeps the tail and moves it to the cut.
		// Otherwise the tail leaves the list first. In both cases the loop removes snakeCount - 1
		// - startingPoint parts, always at startingPoint, which closes the body up to the tail or
		// clears it to the end.
		if(startingPoint > initialSnakeSize - 2) {
			tail.transform.position = snake[startingPoint].transform.position;
		} else {
			snake.Remove(tail);
			tail.GetComponent<Animator>().SetBool("detached", true);
		}

		for (int i = startingPoint; i < snakeCount - 1; i++) {
			currentSegment = snake[startingPoint];
			snake.Remove(currentSegment);
			removedSegments.Add(currentSegment);
			currentSegment.GetComponent<Animator>().SetBool("detached", true);
			currentSegment.GetComponent<Collider2D>().enabled = false; //No longer collidable, so the snake doesn't die for collecting its own tail

		}
		removedOriginalSegments.Clear();

		//Remove all non-original (from the beginning of the game) segments from the removedSegments list AND add them to removedOriginalSegments list
		//removedOriginalSegments - the segments which are specific and unique to this level
		//removedSegments - the segments which should be treated as the base segment
		foreach(GameObject segment in removedSegments) {
			// Segments with this component are level-specific; they are taken out of
			// removedSegments in a second loop because a list cannot change while foreach walks
			// it.
			if(segment.GetComponent<OriginalSegmentTransitions>() != null) {
				removedOriginalSegments.Add(segment);
			}
		}

		foreach(GameObject removedOriginalSegment in removedOriginalSegments) {
			removedSegments.Remove(removedOriginalSegment);
		}

		if(removedSegments.Count > 0) {
			EnemyManager.instance.RespawnEnemies(removedSegments);
		}

		// Invulnerability stays on only while a regrow is pending. When growth finishes, MoveBody
		// grants another 3 seconds.
		invulnerable = true;
		if(removedOriginalSegments.Count > 0) {
			Invoke("Regenerate", 2f);
		}
		if(removedOriginalSegments.Count == 0) {
			invulnerable = false;
		}


	}

	private void Regenerate() {
		AddTail();
		// Measured after the new tail is added, so the queued count restores the initial size. For
		// example, 7 initial parts cut at 3 leave 3, the tail makes 4, and 3 segments are queued.
		int setSize = (initialSnakeSize - snake.Count);
		segmentSetsToBeAdded.Add(setSize);
		if(Application.loadedLevelName.Equals("Underworld")) {
			newSegments.Add(underworldSegment);
			segmentToBeAdded = underworldSegment;
		} else if(Application.loadedLevelName.Equals("Ice")) {
			newSegments.Add(iceSegment);
			segmentToBeAdded = iceSegment;
		} else if(Application.loadedLevelName.Equals("Heaven")) {
			newSegments.Add(heavenSegment);
			segmentToBeAdded = heavenSegment;
		}
	}

	private void RemoveInvulnerability() {
		invulnerable = false;
	}

	private void AllowMovement() {
		canMove = true;
	}

	/// <summary>
	/// Starts the fade, then lets the snake move one second later.
	/// </summary>
	private void SummonSnake() {
		snakeAppearing = true;
		Invoke("AllowMovement", 1f);
	}

	public void AddGlow() {
		glowSegmentNum = 1;
		// Runs Count - 2 times from index 1, so every part between the head and the tail glows.
		for(int i = 0; i < snake.Count - 2; i++) {
			snake[glowSegmentNum].GetComponent<Animator>().SetBool("Glowing", true);
			glowSegmentNum++;
		}
	}

	//Getters/Setters
	public List<GameObject> GetSnake() {
		// Returns the live list itself, so changes made by callers alter the snake.
		return snake;
	}
}
