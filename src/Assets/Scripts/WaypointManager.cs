/*
 * Registers eight waypoints, each with a matching angle in degrees, so other scripts can use them
 * through the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointManager : MonoBehaviour {
	public static WaypointManager instance;
	public GameObject waypoint1;
	public GameObject waypoint2;
	public GameObject waypoint3;
	public GameObject waypoint4;
	public GameObject waypoint5;
	public GameObject waypoint6;
	public GameObject waypoint7;
	public GameObject waypoint8;
	public List<GameObject> openWaypoints;
	public List<float> waypointAngles;

	void Awake() {
		instance = this;
		// Both lists are appended in step, so index i of openWaypoints pairs with index i of
		// waypointAngles. The angles fall by 45 degrees per waypoint and wrap from 0 to 315.
		openWaypoints.Add(waypoint1);
		waypointAngles.Add(270);
		openWaypoints.Add(waypoint2);
		waypointAngles.Add(225);
		openWaypoints.Add(waypoint3);
		waypointAngles.Add(180);
		openWaypoints.Add(waypoint4);
		waypointAngles.Add(135);
		openWaypoints.Add(waypoint5);
		waypointAngles.Add(90);
		openWaypoints.Add(waypoint6);
		waypointAngles.Add(45);
		openWaypoints.Add(waypoint7);
		waypointAngles.Add(0);
		openWaypoints.Add(waypoint8);
		waypointAngles.Add(315);
	}
}
