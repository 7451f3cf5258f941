/*
 * Freezes or stuns the snake while it is inside a hazard trigger. Either case clears
 * FingerFollow.canMove, sets SnakeMovement's frozen and an Animator flag on the body segments, and
 * stores the matching undo method with a countdown. Update runs that method once when the timer
 * expires. The stun also calls the crows to attack and later disengage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FreezeSnake : MonoBehaviour 
{
	private delegate void FuncPointer();
	
	/// <summary>
	/// -1 means no countdown is active.
	/// </summary>
	private float timer = -1;
	const float WALRUS_TIMER = 3;
	const float WOLF_TIMER = 3.5f;
	private List<GameObject> snake;
	FuncPointer funcPointer;
	
	void Update () 
	{
		if(timer > 0) 
		{
			timer -= Time.deltaTime;
			if(timer <= 0) 
			{
				Debug.Log("Time is up");
				if(funcPointer != null) {
					funcPointer();
					funcPointer = null;
					timer = -1;
				} else {
					Debug.LogError("funcPointer not set");
				}
			}
		}
	}
	
	void OnTriggerStay2D (Collider2D coll)
	{
		// Checking canMove stops the frost branch from restarting the timer on every stay frame
		// while already frozen.
		if(coll.name.Contains("Frost Breath") && FingerFollow.canMove)
		{
			funcPointer = UnfreezeSnake;
			FingerFollow.canMove = false;
			SnakeMovement.instance.frozen = true;
			timer = WALRUS_TIMER;	
			
			snake = SnakeMovement.instance.GetSnake();
			// Skips the first and last entries. With 5 parts, indices 1 to 3 are set.
			for(int i = 1; i < snake.Count - 1; i++)
				snake[i].GetComponent<Animator>().SetBool("Frozen", true);
		}
		else if(coll.gameObject.GetComponent<LightningAnimation>() != null && !SnakeMovement.instance.frozen) 
		{
			funcPointer = UnstunSnake;
			FingerFollow.canMove = false;
			SnakeMovement.instance.frozen = true;
			timer = WOLF_TIMER;
			
			snake = SnakeMovement.instance.GetSnake();
			for(int i = 1; i < snake.Count - 1; i++)
				snake[i].GetComponent<Animator>().SetBool("Stunned", true);
			
			CrowManager.instance.CallAttack();
		}
	}
	
	void UnfreezeSnake() 
	{
		SnakeMovement.instance.frozen = false;
		for(int i = 1; i < snake.Count - 1; i++)
			snake[i].GetComponent<Animator>().SetBool("Frozen", false);
	}
	
	void UnstunSnake() 
	{
		SnakeMovement.instance.frozen = false;
		for(int i = 1; i < snake.Count - 1; i++)
			snake[i].GetComponent<Animator>().SetBool("Stunned", false);
		
		CrowManager.instance.CallDisengage();
	}
}
