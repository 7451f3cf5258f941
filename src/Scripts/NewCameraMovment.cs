using UnityEngine;

public class NewCameraMovment : MonoBehaviour {
    private float maxXClamp = 36.3f; /// 1.8 aspect ratio
    private float minXClamp;
    private float maxYClamp = 39.7f;
    private float minYClamp = -39.7f;

    public Transform Parent;

    public float constantWidth = 1f;
    private float maxSpeed = 10f;
    private float halfHeight;

    private Vector3 Velocity;
    public float aspectRatio;

	// Use this for initialization
	void Start () {
        aspectRatio = (float)Screen.width / Screen.height;
        halfHeight = (maxYClamp - minYClamp) / 2;

        maxXClamp *= aspectRatio; //Screen.width / Screen.height = aspect ratio
        minXClamp = -maxXClamp;

        Debug.Log("Max X " + maxXClamp);        // These arent used anywhere but show how we can work out
        Debug.Log("Min X " + minXClamp);        // The size of the camera

        Camera.main.orthographicSize = 10  / Camera.main.aspect * 2f;
    }

    void FixedUpdate() {
        transform.position = Vector3.SmoothDamp(
            transform.position,                                                                 // Current position
            new Vector3(Mathf.Clamp(Parent.position.x, minXClamp, maxXClamp),                   // New position
                        Mathf.Clamp(Parent.position.y, minYClamp, maxYClamp),                   // New position
                        transform.position.z),                                                  // Current position
            ref Velocity,                                                                       // Velocity
            .5f,                                                                                // Smooth time Seconds to get to new position
            maxSpeed                                                                            // max speed
            );
    }
}
