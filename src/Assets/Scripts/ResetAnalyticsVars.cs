using UnityEngine;

public class ResetAnalyticsVars : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Clears the shared analytics variables once, when this object starts.
        AnalyticsManager.instance.ResetVariables();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
