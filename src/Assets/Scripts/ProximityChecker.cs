using UnityEngine;

/// <summary>
/// Tracks squared XY distance to Target each frame. The value 100 stands for "not in reach".
/// </summary>
public class ProximityChecker : MonoBehaviour {

    public Vector3 Offset;
    public float sqrLength;
    public GameObject Target;


	// Use this for initialization
	void Start () {
        // Starts at the same 100 used while healing, so nothing matches before the first
        // measurement.
        sqrLength = 100f;
	}
	
	// Update is called once per frame
	void Update () {
        if(gameObject.GetComponentInParent<SnakeMovement>() != null)
        {
            if (!gameObject.GetComponentInParent<SnakeMovement>().healing) // Should only check if it hasnt reached its healing point
            {
                // Only x and y are compared, so z differences never count and Offset.z is always
                // 0.
                Offset = new Vector2(Target.transform.position.x, Target.transform.position.y) - new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
                sqrLength = Offset.sqrMagnitude;          // This saves cal
            }
            else
            {
                sqrLength = 100f; // Reset it whenever moving for index purpsoses, dont want it to try to match when its supposed to map up with the last instead of the real one in front
            }
        }
	}

    public void SetTarget(GameObject head)
    {
        Target = head;
    }
}
