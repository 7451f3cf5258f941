/*
 * Spins this object about the world origin around the negative z axis each physics step, 20
 * degrees per second for Sun and 10 for Moon.
 */
using UnityEngine;

public class OrbitMovement : MonoBehaviour {
    float angle;
    // Use this for initialization
    void Start()
    {
        if (name.Equals("Sun"))
        {
            angle = 20f;
        }
        else if (name.Equals("Moon"))
        {
            angle = 10f;
        }
    }

    void FixedUpdate()
    {
        transform.RotateAround(Vector3.zero, Vector3.back, angle * Time.deltaTime);
    }
}
