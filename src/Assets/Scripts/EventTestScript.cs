using UnityEngine;

public class EventTestScript : MonoBehaviour {

    int test;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

	}
}
