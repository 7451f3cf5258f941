using UnityEngine;

public class Floor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        foreach (GameObject bodyPart in SnakeMovement.instance.GetSnake())
        {
            Destroy(bodyPart.GetComponent<Rigidbody2D>());
        }
    }
}
