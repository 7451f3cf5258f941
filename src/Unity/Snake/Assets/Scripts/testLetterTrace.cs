using UnityEngine;

public class testLetterTrace : MonoBehaviour {
	GameObject[] letterPoints;
	Vector3[] Points;
	GameObject[] letterSegments;
	public bool mouseDown;
	bool[] segments;
	public float distance;
	public Vector3 mouseCoords;
	public int lastPointTouched;
	// Use this for initialization
	void Start () {
		letterPoints = new GameObject[5];
		letterSegments = new GameObject[5];
		Points = new Vector3[5];
		segments = new bool[5];
		mouseDown = false;
		ResetLines ();
		// No index is adjacent to -5, so the first touched point draws no line.
		lastPointTouched = -5;
		//This prevents two touches from causing weird movement
		Input.multiTouchEnabled =false;
		
		GameObject[] myArray = GameObject.FindGameObjectsWithTag ("LetterPoint");
		
		foreach (GameObject obj in myArray) {
			// IDnumber is 1-based and must be 1 to 5 and unique, or indexing fails or a slot stays
			// null.
			letterPoints[obj.GetComponent<ID>().IDnumber - 1] = obj;
			
		}
		
		myArray = GameObject.FindGameObjectsWithTag ("LetterLine");
		
		foreach (GameObject obj in myArray) {
			letterSegments[obj.GetComponent<ID>().IDnumber - 1] = obj;
			
		}
		
		for (int i= 0; i<5; i++) {
			Points[i]=letterPoints[i].transform.position;
		}
	}
	void ResetLines() {
		for (int i = 0; i<5; i++) {
			// Start calls this before the lines are looked up, so the null check is needed.
			if(letterSegments[i] != null ) {
				letterSegments[i].GetComponent<SpriteRenderer>().enabled = false;
				segments[i] = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetMouseButtonDown (0)) {
			
			mouseDown = true;
			
		}
		if (Input.GetMouseButtonUp (0)) {
			
			mouseDown = false;
			
			ResetLines();
			Debug.Log("Released left click");
			
		}
		mouseCoords = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f));
		if (mouseDown) {
			
			// Success is only logged when all five lines are set; it stops at the first unset one.
			for(int i = 0; i < 5; i++) {
				
				if(segments[i] == false) {
					break;
					
				} else {
					
					if(i == 4)
					{
						Debug.Log("Letter Drawn Successfully!");
						break;
					}
					
				}
				
			}
			
			for (int i =0; i<5; i++) {
				
				
				if(Vector3.Distance(mouseCoords,letterPoints[i].transform.position) < distance) {
					if(i == lastPointTouched+ 1)
					{
						//Case where we touch a new point that is next to the one we have already touched
						letterSegments[i-1].GetComponent<SpriteRenderer>().enabled = true;
						segments[i-1] = true;
						
					}
					else if(i == lastPointTouched - 1)
					{
						//Case where we touch a new point that is previous the one we have already touched
						
						letterSegments[i].GetComponent<SpriteRenderer>().enabled = true;
						segments[i] = true;
						
					}
					else if((i == 1 && lastPointTouched == 3) || (i==3 && lastPointTouched == 1))
					{
						//Case where we are on the 3rd letter and go backwards or forwards to the first point
						letterSegments[4].GetComponent<SpriteRenderer>().enabled = true;
						segments[4] = true;
					}
					// Any touched point becomes the reference, even a non-adjacent one. It is not
					// reset on release.
					lastPointTouched = i;
				}
				
			}
			
		}
	}
}
