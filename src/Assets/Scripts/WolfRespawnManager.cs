using UnityEngine;
using System.Collections.Generic;

public class WolfRespawnManager : MonoBehaviour {

	public List<Vector3> positions;
	public static WolfRespawnManager instance;

	// Use this for initialization
	void Awake () {
		if(instance == null) {
			//If there is no instance already, store this as the instance
			instance = this;
		} else if(instance != null){ //Ensure that there can only be one instance in the scene at any given time
			Destroy(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void WolfSpawn(out bool isRight, out Vector3 pos) {
		isRight = false;
		pos = Vector3.zero;
		if (positions.Count > 0) {
			pos = positions[0];
			if(pos.x<0){
				isRight=false;

			}else{
				isRight=true;
			}
			positions.RemoveAt(0);
		}
	}
	public void WolfDeath(Vector3 openPosition) {
		positions.Add(openPosition);
	}
}
