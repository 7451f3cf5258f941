/*
 * Hands out waypoints from a shared pool one at a time and raises attack and disengage events to
 * subscribers; damage removes snake segments and is counted in AnalyticsManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrowManager : MonoBehaviour 
{

	public static CrowManager instance;

	public List<GameObject> waypoints;
	
	/// <summary>
	/// A second copy removes only its component, not its GameObject.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != null)
		{
			Destroy(this);
		}
	}
	void Update()
	{
	}

	public void CallAttack()
	{
		List<GameObject> snake = SnakeMovement.instance.GetSnake();
		
		// Targets the middle segment: 7 segments give index 3, and 6 give index 2.
		int startSegment = (snake.Count - 1) / 2;

		attack(snake[startSegment]);
	}
	public void CallDisengage()
	{
		disengage();
	}

	public GameObject GetHomeWayPoint()
	{
		// Taking the waypoint out of the pool stops it from being handed out twice until
		// OpenWaypoint returns it.
		int waypoint = Random.Range(0, waypoints.Count);

		GameObject returnWayPoint = waypoints[waypoint];
		waypoints.RemoveAt(waypoint);

		return returnWayPoint;
	}
	public void OpenWaypoint(GameObject openWay)
	{
		waypoints.Add(openWay);
	}

	public void TryDealDamage()
	{
		List<GameObject> snake = SnakeMovement.instance.GetSnake();

		// No damage is dealt at or below the starting length.
		if (snake.Count <= SnakeMovement.instance.initialSnakeSize)
		{
			return;
		}

		SnakeMovement.instance.RemoveSegments(SnakeMovement.instance.GetSnake().Count - 2);
		AnalyticsManager.instance.damageReceived++;
	}

	public delegate void AttackDel(GameObject seg);
	public event AttackDel attack;

	public delegate void DisengageDel();
	public event DisengageDel disengage;
}
