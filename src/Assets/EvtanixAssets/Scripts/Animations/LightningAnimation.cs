/*
 * Slides the object horizontally at 12 units per second, rightward when isRight is set and
 * leftward otherwise, with no stopping condition of its own.
 */
using UnityEngine;

public class LightningAnimation : MonoBehaviour
{
    public bool isRight;

    Animator lightAnim;

    float speed = 12f;



	void Start ()
    {
       
	}

    void Update()
    {
        if (isRight)
        {
            transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
        }

        else
        {
            transform.position -= new Vector3(speed * Time.deltaTime, 0, 0);
        }
    }
}
