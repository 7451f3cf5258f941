using UnityEngine;

public class LetterTracer : MonoBehaviour {

    public Vector3 mouseCoords;
    GameObject[] letterPoints;
    Vector3[] Points;
    GameObject[] letterSegments;
    public bool mouseDown;
    bool[] segments;
    public float distance;
    public int lastPointTouched;

    public int numOfPoints = new int();                                  // Used to try and find number letters
    public int numOfSegments = new int();
    public int numOfFalseSegments = new int();

    Vector3[] trueSegments;                                                   // Stores which points are supposed to be connected
    Vector2[] falseSegments;                                                  // Stores which points are connected purposley to stop you drawing incorrectly

    bool ready; 
    bool set;

	// Use this for initialization
	void Start () {
	}

    public void SetVectors(int numPoints, int numSegments, int numFalseSegments, Vector3[] trueSegmentsarray, Vector2[] falseSegmentsarray) {      // Set up the array
        numOfPoints = numPoints;
        numOfSegments = numSegments;
        numOfFalseSegments = numFalseSegments;
        trueSegments = trueSegmentsarray;
        falseSegments = falseSegmentsarray;
        ready = true;
    }

    void ResetLines() {
        for(int i = 0; i< numOfSegments; i++) {
            if(letterSegments[i] != null) {
                letterSegments[i].GetComponent<SpriteRenderer>().enabled = false;
                segments[i] = false;
            }
        }
        lastPointTouched = -5;
    }

    void CheckVectors(int point1, int point2){
        for(int i = 0; i < numOfSegments; i++) {
            if(trueSegments[i].x == point1 && trueSegments[i].y == point2) {
                letterSegments[(int)trueSegments[i].z].GetComponent<SpriteRenderer>().enabled = true;
                segments[(int)trueSegments[i].z] = true;
            }
        }

        for(int i = 0; i < numOfFalseSegments; i++) {
            if(falseSegments[i].x == point1 && falseSegments[i].y == point2) {
                ResetLines();
                Debug.Log("Connected 2 wrong points");
            }
        }
    }

	// Update is called once per frame
	void Update () {

        if (!set) {
            if (ready) {
                letterPoints = new GameObject[numOfPoints];
                letterSegments = new GameObject[numOfSegments];
                Points = new Vector3[numOfPoints];
                segments = new bool[numOfSegments];

                mouseDown = false;
                ResetLines();
                lastPointTouched = -5;

                Input.multiTouchEnabled = false;        // Because there have to be individual points



                GameObject[] points = GameObject.FindGameObjectsWithTag("LetterPoint");
                foreach (GameObject point in points) {
                    if (point.GetComponent<ID>().IDnumber <= numOfPoints)
                        letterPoints[point.GetComponent<ID>().IDnumber - 1] = point;
                }

                points = GameObject.FindGameObjectsWithTag("LetterLine");
                foreach (GameObject point in points) {
                    if (point.GetComponent<ID>().IDnumber <= numOfSegments)
                        letterSegments[point.GetComponent<ID>().IDnumber - 1] = point;
                }

                for (int i = 0; i < numOfPoints; i++) {
                    Points[i] = letterPoints[i].transform.position;
                }

                set = true;     // To stop this Update from looping alot

                #region Line Renderer
                LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();        // Have to add a line renderer

                lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
                lineRenderer.SetColors(Color.black, Color.black);
                lineRenderer.SetWidth(0.1f, 0.1f);
                lineRenderer.SetVertexCount(2);
                #endregion
            }
        } 
        else 
        {
            if (Input.GetMouseButtonDown(0)) {                                // If mouse is press left click
                mouseDown = true;                                               // Just initializing it
            }
            if (Input.GetMouseButtonUp(0)) {                                  // If the left mouse is released
                mouseDown = false;
                ResetLines();
                Debug.Log("Released left click");
            }



            mouseCoords = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)); // Gets mouseposition on screen and converts it to world
            if (mouseDown) {                                                            // If left mouse button is held down 
                if (lastPointTouched >= 0) {                                            // Make the line follow the line     
                    LineRenderer tempRenderer = GetComponent<LineRenderer>();           // Gets the render
                    tempRenderer.enabled = true;
                    tempRenderer.SetPosition(0, letterPoints[lastPointTouched].transform.position);     // Draws the line
                    tempRenderer.SetPosition(1, mouseCoords);
                }

                for(int i = 0; i < numOfSegments; i++) {
                    if (segments[i] == false) {
                        break;
                    } else if (i == numOfSegments - 1) {
                        Debug.Log("Letter Drawn Successfully!");
                    }
                }



                for (int i = 0; i < numOfPoints; i++) {                   // For each point it checks the distance from the mouse point
                    if (Vector3.Distance(mouseCoords, letterPoints[i].transform.position) < distance) {               // The distance form the true point

                        if (i > lastPointTouched) {                 // Gets trues segments part 1 and 2
                            CheckVectors(lastPointTouched, i); 
                        } else if (i < lastPointTouched) {
                            CheckVectors(i, lastPointTouched);
                        }

                        lastPointTouched = i;
                    }
                }
            }

            if (!mouseDown) {                                       // Remove line whenever not using mouse
                LineRenderer tempRenderer = GetComponent<LineRenderer>();
                tempRenderer.enabled = false;
            }
        }
	}
}
