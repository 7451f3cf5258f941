/*
 * Drives one wing's Animator through a string-keyed state machine advanced each frame in Update:
 * Stationary, Idle, Activating, Activated, Attacking, Retracting and Deactivating. Most states
 * raise a private flag, copy it into the Animator bool of the same name, and move on once the
 * Animator reports that state or an outside flag changes. In the Tutorial level activation is read
 * from RabbitManager, and in other levels from LevelManager. The leftGo and rightGo fields decide
 * which wing attacks when attackTimer runs out. Deactivation waits until the leftWing and
 * rightWing objects have both posted their deactivate flags.
 */
using UnityEngine;

public class WingAnimation : MonoBehaviour
{

	Animator wingAnim;
	/// <summary>
	/// Outside Tutorial this picks the sprite sortingOrder every frame: true gives 1, false gives
	/// 3; ChangeLayer sets it.
	/// </summary>
	public bool swapLayer;
	/// <summary>
	/// leftGo and rightGo hold whose turn it is, kept separately in each instance; when attackTimer
	/// expires in Activated, a wing whose tag matches the turn attacks, and the turn flips either
	/// way.
	/// </summary>
	public bool leftGo = true;
	public bool rightGo;

	private bool Idle;
	private bool Activating;
	private bool Activated;
	private bool Attacking;
	/// <summary>
	/// Attacking moves on to Retracting once this turns true, and Retracting returns to Activated
	/// once it turns false; IAmRetracting sets it.
	/// </summary>
	public bool Retracting;
	private bool Deactivating;

	/// <summary>
	/// Compared as literal strings in Update's switch, so a value matching no case stops the wing
	/// advancing.
	/// </summary>
	public string wingState = "";
	/// <summary>
	/// Seconds left in Stationary before Idle plays; set back to 10 on every return to Stationary.
	/// </summary>
	private float idleTimer = 10;
	/// <summary>
	/// Seconds left in Activated before the turn check, also copied to the Animator float Timer;
	/// reset to 9 after each turn, or 1.5 on Tutorial activation.
	/// </summary>
	public float attackTimer = 9;

	/// <summary>
	/// Set in Deactivating according to the tag and cleared in Stationary; Deactivating reads them
	/// through leftWing and rightWing so the two wings wait for each other.
	/// </summary>
	public bool leftDeactivate;
	public bool rightDeactivate;

	GameObject Target;

	public GameObject leftWing;
	public GameObject rightWing;

	void Start()
	{

		Target = GameObject.Find ("Head");
		wingAnim = GetComponent<Animator>();
		wingState = "Stationary";
		// Starts the Animator parameters out matching the private flags, which are all false here.
		wingAnim.SetFloat ("Timer", attackTimer);
		wingAnim.SetBool ("Idle", Idle);
		wingAnim.SetBool ("Activating",Activating);
		wingAnim.SetBool ("Activated", Activated);
		wingAnim.SetBool ("Attacking", Attacking);
		wingAnim.SetBool ("Retracting", Retracting);
		wingAnim.SetBool ("Deactivating", Deactivating);
        wingAnim.SetBool("LevelComplete", false);
	}

	void Update()
	{
        if (Application.loadedLevelName != "Tutorial")
        {
            // LevelComplete follows LevelManager every frame, but only outside the Tutorial level.
            wingAnim.SetBool("LevelComplete", LevelManager.instance.levelComplete);
        }

        if (Application.loadedLevelName != "Tutorial")
        {
            if (swapLayer)
            {
                GetComponent<SpriteRenderer>().sortingOrder = 1;
            }

            else if (!swapLayer)
            {
                GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
        }

		switch(wingState)
		{
			case "Stationary":
                leftDeactivate = false;
                rightDeactivate = false;
				// Starting at 10 and losing deltaTime each frame, Idle is reached after about 10
				// seconds of Stationary.
				idleTimer -= 1 * Time.deltaTime;
				if(idleTimer <= .01f)
				{
					wingState = "Idle";
				}

                if (Application.loadedLevelName == "Tutorial")
                {
                    if(RabbitManager.instance.awakenThunderbird)
                    {
                        wingState = "Activating";
                    }

                }
                else
                {
                    if (LevelManager.instance.bossActivated)
                    {
                        wingState = "Activating";
                    }
                }
				break;

			case "Idle":
				Idle = true;
				wingAnim.SetBool ("Idle", Idle);
				// Once the Animator is in Idle the bool is cleared and the timer reset, so the
				// idle animation plays about once every 10 seconds.
				if(wingAnim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
				{
					idleTimer = 10;
					Idle = false;
				    wingAnim.SetBool("Idle", Idle);
					wingState = "Stationary";
					
				}

                if (Application.loadedLevelName == "Tutorial")
                {
                    if (RabbitManager.instance.awakenThunderbird)
                    {
                        Idle = false;
                        wingAnim.SetBool("Idle", Idle);
                        wingState = "Activating";
                    }

                }
                else
                {
                    if (LevelManager.instance.bossActivated)
                    {
                        Idle = false;
                        wingAnim.SetBool("Idle", Idle);
                        wingState = "Activating";
                    }
                }
				break;

			case "Activating":
				Activating = true;
				wingAnim.SetBool("Activating", Activating);
				// Clearing the bool as soon as the Animator enters Activating keeps the transition
				// from firing again.
				if(wingAnim.GetCurrentAnimatorStateInfo(0).IsName("Activating"))
				{
					Activating = false;
					wingAnim.SetBool("Activating", Activating);
					wingState = "Activated";
					// In the Tutorial level the first countdown is 1.5 s, and each wing gets the
					// turn for its own tag, so each wing attacks at that first expiry.
					if(Application.loadedLevelName.Equals("Tutorial"))
					{
						attackTimer = 1.5f;
						if(gameObject.tag == "Left Wing")
						{
							leftGo = true;
							rightGo = false;
						}

						else
						{
							leftGo = false;
							rightGo = true;
						}
					}
				}
				break;

			case "Activated":
				Activated = true;
				wingAnim.SetBool("Activated", Activated);
				attackTimer -= 1 * Time.deltaTime;
				wingAnim.SetFloat("Timer", attackTimer);
                // Resetting attackTimer to 9 here also stops the turn checks below from firing in
                // the same frame.
                if(!LevelManager.instance.bossActivated)
                {
                    Activated = false;
                    wingAnim.SetBool("Activated", Activated);
                    attackTimer = 9;
                    wingState = "Deactivating";

                }

				// Example: the Left Wing instance starts with leftGo true, so after 9 s it attacks
				// and passes the turn to the right.
				if(leftGo && gameObject.tag == "Left Wing" && attackTimer <= .1f)
                    {
                        leftGo = false;
					    rightGo = true;
					    attackTimer = 9;
					    wingState = "Attacking";
				    }

				else if(leftGo && gameObject.tag != "Left Wing" && attackTimer <= .1f)
				{
					// A wing without the turn still flips its copy and resets the timer, so both
					// instances stay on the same turn without talking to each other.
					leftGo = false;
					rightGo = true;
					attackTimer = 9;
				}

				if(rightGo && gameObject.tag == "Right Wing" && attackTimer <= .1f)
				    {
					    rightGo = false;
					    leftGo = true;
					    attackTimer = 9;
					    wingState = "Attacking";
				    }

				else if(rightGo && gameObject.tag != "Right Wing" && attackTimer <= .1f)
				{
					rightGo = false;
					leftGo = true;
					attackTimer = 9;
				}

				break;
			
			case "Attacking":
				Attacking = true;
				wingAnim.SetBool("Attacking", Attacking);
				// Waits here until IAmRetracting(1) sets Retracting.
				if(Retracting)
				{
					Attacking = false;
					wingAnim.SetBool("Attacking", Attacking);

					wingState = "Retracting";
				}
				break;

			case "Retracting":
				// Once IAmRetracting(0) clears Retracting, the bool is pushed again and the wing
				// resumes its countdown in Activated, with attackTimer already reset to 9.
				if(!Retracting)
				{
					wingAnim.SetBool("Retracting", Retracting);
					wingState = "Activated";
				}
				break;

			case "Deactivating":
				// Each wing posts its own flag first, then checks the flags on both wing
				// references.
				if(gameObject.tag == "Left Wing")
				{
					leftDeactivate = true;
				}

				else if(gameObject.tag == "Right Wing")
				{
					rightDeactivate = true;
				}

				if(rightWing.GetComponent<WingAnimation>().rightDeactivate && leftWing.GetComponent<WingAnimation>().leftDeactivate)
				{
					Deactivating = true;
				    wingAnim.SetBool("Deactivating", Deactivating);
				}

				else
				{
					// Leaves the switch at once; the flag stays set and the check runs again next
					// frame.
					break;
				}

				// After the Animator reaches Deactivating, the cycle starts over in Stationary
				// with a fresh 10 s idle timer.
				if(wingAnim.GetCurrentAnimatorStateInfo(0).IsName("Deactivating"))
				{
					Deactivating = false;
					wingAnim.SetBool("Deactivating", Deactivating);
					idleTimer = 10;
					wingState = "Stationary";
				}
			break;
		}
	}

	/// <summary>
	/// 1 sets swapLayer (sortingOrder 1 outside Tutorial); any other value clears it (order 3).
	/// </summary>
	public void ChangeLayer(int _animInt)
	{
		if(_animInt == 1)
		{
			swapLayer = true;
		}

		else
		{
			swapLayer = false;
		}
	}

	/// <summary>
	/// 1 sets Retracting and any other value clears it; the Animator bool is updated in the same
	/// call.
	/// </summary>
	public void IAmRetracting(int _retInt)
	{
		if(_retInt == 1)
		{
			Retracting = true;
			wingAnim.SetBool("Retracting", Retracting);
		}

		else
		{
			Retracting = false;
			wingAnim.SetBool("Retracting", Retracting);
		}
	}

	/// <summary>
	/// Only 1 has an effect, clearing Deactivating; other values are ignored.
	/// </summary>
	public void IAmStationary(int _statInt)
	{
		if(_statInt == 1)
		{
			Deactivating = false;
			wingAnim.SetBool ("Deactivating", Deactivating);
		}
	}
}
