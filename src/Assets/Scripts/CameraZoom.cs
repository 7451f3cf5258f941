using UnityEngine;

/*
This class eases the camera size towards the zoomed out size using Lerp
*/
public class CameraZoom : MonoBehaviour {

    const int ZOOM_OUT = 20;
    const int ZOOM_IN = 10;
    const int ZOOM_SPEED = 1;

    void Start()
    {

    }

    void Update()
    {
        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, ZOOM_OUT, ZOOM_SPEED*Time.deltaTime);
    }
}
