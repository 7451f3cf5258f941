using UnityEngine;

public class ID : MonoBehaviour {

	public int IDnumber; 

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}

}
