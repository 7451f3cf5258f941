/*
 * Holds whether a waypoint is occupied; it starts unoccupied at Awake.
 */
using UnityEngine;

public class WaypointStatus : MonoBehaviour {

	public bool isOccupied;

    void Awake()
    {
        isOccupied = false;
    }

    public void SetIsOccupied(bool isOccupied) {
		this.isOccupied = isOccupied;
	}

}
