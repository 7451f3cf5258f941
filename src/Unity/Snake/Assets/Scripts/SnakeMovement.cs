/*
 * Moves a snake whose head and body parts each follow the heading the leader object had a fixed
 * number of physics steps earlier, and grows, cuts and regrows that body. Each FixedUpdate puts
 * the leader on the head, pushes the leader's angle onto a heading history and lets MoveBody step
 * every part along its delayed heading. RemoveSegments cuts the body on a hit and hands lost added
 * segments to EnemyManager. If original segments were lost, it schedules Regenerate, which adds a
 * new tail and queues segments that MoveBody spawns one per SEGMENT_OFFSET steps. Invulnerability
 * covers the cut and the regrowth and is lifted by a delayed Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnakeMovement : MonoBehaviour {

	//Movement variables
	private const float SPEED = 5.9f;
	/// <summary>
	/// Physics steps of heading history between neighbouring parts: part i uses the heading from 11
	/// × i steps back, and the tail waits this many steps before each new segment appears.
	/// </summary>
	private const int SEGMENT_OFFSET = 11;
	/// <summary>
	/// Sizes the heading history to 32 × 11 = 352 entries, so history reads stay in range only
	/// while the snake list holds at most 32 parts.
	/// </summary>
	private const int MAX_SEGMENTS = 32;
    private const float TURN_SPEED = 5.6f;

    /// <summary>
    /// Static reference set in Awake for other scripts; it holds whichever SnakeMovement woke last.
    /// </summary>
    public static SnakeMovement instance;
    /// <summary>
    /// True from AddTail until the queued regrowth finishes in MoveBody.
    /// </summary>
    public bool healing;

	public GameObject leader;
	public GameObject head;
    public GameObject segment1;
    public GameObject segment2;
    public GameObject segment3;
    public GameObject segment4;
    public GameObject segment5;
    public GameObject segment6;
    public GameObject segment7;
	public GameObject tail;
    public GameObject[] tutorialSegments;
    public GameObject underworldSegment;
    public GameObject underworldTail;
    public GameObject iceSegment;
    public GameObject iceTail;
    public GameObject heavenSegment;
    public GameObject heavenTail;
    public GameObject fireSegment;
    public GameObject fireTail;
    public GameObject testSegment;

	/// <summary>
	/// Ordered from the head at index 0 to the tail at the last index; AddSegment inserts new parts
	/// just before the tail.
	/// </summary>
	private List<GameObject> snake;
	public int initialSnakeSize;
	//For segment movement
	private List<float> pathRotations;

	//For adding new segments
	public List<int> segmentSetsToBeAdded;
	/// <summary>
	/// Parallel queue to segmentSetsToBeAdded: entry 0 there counts the segments still to add from
	/// the prefab at entry 0 here, and both entries are removed together when that count reaches
	/// zero.
	/// </summary>
	public List<GameObject> newSegments;
	public bool addingSegment = false;
	/// <summary>
	/// Physics steps the tail has held still since the last segment or tail was added.
	/// </summary>
	private int addingSegmentCounter = 0;
    private bool firstTap = false;
    private GameObject currentSegment;

	
	//Member vars
	private float leaderDirection;
	private float segmentRotation;
	private float moveX;
	private float moveY;

	public List<GameObject> removedSegments;
    public List<GameObject> removedOriginalSegments;
    private GameObject segmentToBeAdded;

    public bool invulnerable = false;
    
    public bool frozen = false;

    //Glow Segments
    private int glowSegmentNum;

	void Awake() {
        instance = this;

		leader.GetComponent<FingerFollow>().enabled = true;

        snake = new List<GameObject>();
		snake.Add(head);
        snake.Add(segment1);
        snake.Add(segment2);
        snake.Add(segment3);
        snake.Add(segment4);
        snake.Add(segment5);
        snake.Add(segment6);
        snake.Add(segment7);

        if (Application.loadedLevelName.Equals("Tutorial"))
        {
            for (int i = 0; i < tutorialSegments.Length; i++)
            {
                snake.Add(tutorialSegments[i]);
            }
        }

        snake.Add(tail);

        healing = false;

		initialSnakeSize = snake.Count;

		segmentSetsToBeAdded = new List<int>(5);
		newSegments = new List<GameObject>(5);

		// Filling with zeros makes every index up to 351 readable from the first step, so all
		// parts start out heading at angle 0.
		pathRotations = new List<float>(MAX_SEGMENTS * SEGMENT_OFFSET);
		for(int i = 0; i < pathRotations.Capacity; i++) {
			pathRotations.Add(0.0f);
		}

        addingSegment = false;
        addingSegmentCounter = 0;

        removedSegments = new List<GameObject>();
        removedOriginalSegments = new List<GameObject>();

        invulnerable = false;
        frozen = false;

        glowSegmentNum = 1;
	}

    void FixedUpdate()
    {
		// With the leader sitting on the head, only its rotation acts as steering input.
		leader.transform.position = head.transform.position;
		
		leaderDirection = leader.transform.eulerAngles.z;

		// The Insert here and the RemoveAt at the end of MoveBody keep the history at a constant
		// length, so each stored heading moves one index further back per step.
		if(FingerFollow.canMove || (FingerFollow.reversingDirection && !frozen)) {
			pathRotations.Insert(0, leaderDirection);
			MoveBody();
		}

        CheckInput();
    }

    void MoveHead() {
        // Turns the heading in degrees into a step of SPEED × deltaTime along it; for example, 90°
        // gives a step straight up the y axis.
        float radian = leaderDirection * Mathf.Deg2Rad;

        moveX = SPEED * Time.deltaTime * Mathf.Cos(radian);
        moveY = SPEED * Time.deltaTime * Mathf.Sin(radian);

		head.transform.position += new Vector3(moveX, moveY, 0);
    }

    void MoveBody() {
		for (int i = 0; i < snake.Count; i++) {
			// While segments are being added the tail skips movement, so a gap opens behind the
			// part ahead of it. After 11 steps a new segment is spawned on the tail's spot.
			if(snake[i].Equals(tail) && addingSegment) {
				
				addingSegmentCounter++;

                if (addingSegmentCounter == SEGMENT_OFFSET)
                {
					// A zero count means the set at the front of the queue is finished. The next
					// set then starts at once, or, when none remain, regrowth ends: the tail's
					// collider comes back on, the body glows and invulnerability is lifted after 3
					// seconds.
					if(segmentSetsToBeAdded[0] == 0) { //Done adding new segments from this powerup

						segmentSetsToBeAdded.RemoveAt(0);
						newSegments.RemoveAt(0);
						if(segmentSetsToBeAdded.Count == 0) {
							addingSegment = false;

                            invulnerable = true;
                            tail.GetComponent<PolygonCollider2D>().enabled = true;

                            healing = false;

                            AddGlow();
                            this.Invoke("RemoveInvulnerability", 3);
						} else {
                            AddSegment(newSegments[0]);
                        }

					} else {
						AddSegment();
					}
				}

			} else {
                currentSegment = snake[i];
				// Index 0 (the head) reads the heading just inserted; part i reads the heading
				// from 11 × i steps ago, so the third segment uses index 33.
				segmentRotation = pathRotations[SEGMENT_OFFSET * i];

                currentSegment.transform.eulerAngles = new Vector3(0, 0, segmentRotation);

				segmentRotation = segmentRotation * Mathf.Deg2Rad;

				moveX = SPEED * Time.deltaTime * Mathf.Cos(segmentRotation);
				moveY = SPEED * Time.deltaTime * Mathf.Sin(segmentRotation);

                currentSegment.transform.position += new Vector3(moveX, moveY, 0);
			}

		}

		// Drops the oldest heading to balance the Insert in FixedUpdate.
		pathRotations.RemoveAt(pathRotations.Count - 1);
    }

    /// <summary>
    /// Public entry for growth; the private overload needs segmentSetsToBeAdded to be non-empty
    /// because it decrements the first count.
    /// </summary>
    public void AddSegment(GameObject segmentPrefab) {
        segmentToBeAdded = segmentPrefab;
        AddSegment();
    }

	private void AddSegment() {

        GameObject segment = (GameObject)Instantiate(segmentToBeAdded);
        segment.name = "Segment " + (snake.Count - 1);

        segment.transform.position = snake[snake.Count - 1].transform.position;
        segment.transform.eulerAngles = snake[snake.Count - 1].transform.eulerAngles;

        // The new segment takes the tail's sorting order and the tail drops by one, so later parts
        // draw beneath earlier ones and the tail stays lowest.
        segment.GetComponent<SpriteRenderer>().sortingOrder = tail.GetComponent<Renderer>().sortingOrder;
        tail.GetComponent<Renderer>().sortingOrder--;
        // set parent 
        segment.transform.parent = head.transform.parent;

		snake.Insert(snake.Count - 1, segment);

		addingSegmentCounter = 0;
		addingSegment = true;

		segmentSetsToBeAdded[0]--;

	}

    /// <summary>
    /// Spawns a tail for the current level at the last part's position with its collider off and
    /// marks healing. It then starts the add cycle, so MoveBody counts steps from this tail.
    /// </summary>
    private void AddTail() {

        GameObject segment = null;

        if (Application.loadedLevelName.Equals("Underworld")) {
            segment = (GameObject)Instantiate(underworldTail);
        } else if (Application.loadedLevelName.Equals("Fire")){
			segment = (GameObject)Instantiate(fireTail);
        } else if (Application.loadedLevelName.Equals("Ice")){
			segment = (GameObject)Instantiate(iceTail);
        } else if (Application.loadedLevelName.Equals("Heaven") || Application.loadedLevelName.Equals("Tutorial"))
        {
            segment = (GameObject)Instantiate(heavenTail);
        }

        segment.GetComponent<PolygonCollider2D>().enabled = false;
        healing = true;

        // name, pos, rot, sort order
        segment.name = "Tail";
        segment.transform.position = snake[snake.Count - 1].transform.position;
        segment.transform.eulerAngles = snake[snake.Count - 1].transform.eulerAngles;
        segment.GetComponent<SpriteRenderer>().sortingOrder = snake[snake.Count - 1].GetComponent<Renderer>().sortingOrder - 1;

        // add in segment add values
		snake.Add(segment);

		addingSegmentCounter = 0;
		addingSegment = true;
        tail = segment;
        // set parent 
        tail.transform.parent = head.transform.parent;
        // Points the new tail's ProximityChecker at the head.
        tail.GetComponentInChildren<ProximityChecker>().SetTarget(head);

    }

	public void RemoveSegments(int startingPoint) {

		// The count before any removal fixes how many times the loop below runs.
		int tempCount = snake.Count;
		if (Application.loadedLevelName.Equals("Tutorial"))
		{
			if(startingPoint < snake.Count - 2
			   && snake.Count >= initialSnakeSize + 1) {
				startingPoint = snake.Count - 2;
			}
		}
		else
		{
			// Once the snake has at least 3 parts beyond its starting size, a hit at an earlier
			// index moves to Count − 4, so only the three segments ahead of the tail are cut. For
			// example, with initial size 9 and 14 parts, a hit at index 3 becomes 10 and removes
			// indices 10 to 12.
			if(startingPoint < snake.Count - 4
			   && snake.Count >= initialSnakeSize + 3) {
				startingPoint = snake.Count - 4;
			}
		}
		
		// The tail stays attached only when the cut falls past the original body: it moves to the
		// cut point and slides down to index startingPoint as the parts ahead of it are removed.
		// Otherwise it is taken out first, so the loop below removes everything from startingPoint
		// to the end.
		if(startingPoint > (initialSnakeSize - 2)) {
			tail.transform.position = snake[startingPoint].transform.position;
		} else {
			snake.Remove(tail);
			tail.GetComponent<Animator>().SetBool("detached", true);
		}

		for(int i = startingPoint; i < tempCount - 1; i++) {

            // Always reads index startingPoint, because each removal shifts the next part into it.
            currentSegment = snake[startingPoint];

            snake.Remove(currentSegment);
            removedSegments.Add(currentSegment);
            
            currentSegment.GetComponent<Animator>().SetBool("detached", true);
            currentSegment.GetComponent<Collider2D>().enabled = false;
		}

        // Splits the cut into original body segments, which trigger regrowth, and added segments,
        // which go back to EnemyManager outside the tutorial.
        foreach (GameObject go in removedSegments) {
            if (go.GetComponent<OriginalSegmentTransitions>() != null) {
                removedOriginalSegments.Add(go);
            }
        }

        foreach (GameObject go in removedOriginalSegments) {
            removedSegments.Remove(go);
        }

        if (removedSegments.Count > 0 && !Application.loadedLevelName.Equals("Tutorial"))
        {
            EnemyManager.instance.RespawnEnemies(removedSegments);
        }

        invulnerable = true;
        if (removedOriginalSegments.Count > 0)
        {
            this.Invoke("Regenerate", 2);
        }
        else
        {
            this.Invoke("RemoveInvulnerability", 3);
        }

        // Both lists are scratch for a single call and are cleared so the next hit starts empty.
        removedSegments.Clear();
        removedOriginalSegments.Clear();
	}

    private void Regenerate() {
        AddTail();

        // Counts the segments still missing once the new tail is in; for example, initial size 9
        // and 4 parts left gives 5 segments to queue.
        int setSize = this.initialSnakeSize - snake.Count;

        segmentSetsToBeAdded.Add(setSize);

        if (Application.loadedLevelName.Equals("Underworld")) {
            newSegments.Add(underworldSegment);
            segmentToBeAdded = underworldSegment;
        } else if(Application.loadedLevelName.Equals("Fire")) {
            newSegments.Add(fireSegment);
            segmentToBeAdded = fireSegment;
        } else if (Application.loadedLevelName.Equals("Ice")){
            newSegments.Add(iceSegment);
            segmentToBeAdded = iceSegment;
        } else if (Application.loadedLevelName.Equals("Heaven") || Application.loadedLevelName.Equals("Tutorial")) {
            newSegments.Add(heavenSegment);
            segmentToBeAdded = heavenSegment;
        }
    }

    private void RemoveInvulnerability() {
        invulnerable = false;
    }

    public void AddGlow() {
        glowSegmentNum = 1;
        // Runs Count − 2 times starting at index 1, so every part except the head and the tail
        // glows.
        for (int i = 0; i < snake.Count - 2; i++) {
            snake[glowSegmentNum].GetComponent<Animator>().SetBool("Glowing", true);
            ++glowSegmentNum;
        }
    }


	//getter for MoveFollow script
	public List<GameObject> GetSnake() {
		return this.snake;
	}

    //watch for mobile input
    void CheckInput() {
        // added for Mobile back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape also serves as the mobile back button.
            MainUI.instance.PauseGameButton();
        }
    }

    public void CheckInputRight() {
        // Turns relative to the heading read in the last FixedUpdate, not the leader's current
        // angle, so several calls within one physics step turn by only 5.6° once.
        leader.transform.eulerAngles = new Vector3(0, 0, leaderDirection - TURN_SPEED);
    }

    public void CheckInputLeft() {
        leader.transform.eulerAngles = new Vector3(0, 0, leaderDirection + TURN_SPEED);
    }

}
