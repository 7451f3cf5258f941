using UnityEngine;
using System.Collections.Generic;

public class OwlRespawnManager : MonoBehaviour
{
    //list of vector3 positions so that the owls know where to respawn at
    public List<Vector3> positions;
    //instance of this script so that others may reference it
    public static OwlRespawnManager instance;

    void Awake()
    {
        //if there is no instance yet, make this the instance
        if (instance == null)
        {
            instance = this;
        }
        //else destroy this script since there is an existing one
        else if (instance != null)
        {
            Destroy(this);
        }
    }
    // Update is called once per frame
    void Update () {
        
	}

    //function to determine with a vector 3 and a bool forwhich side owl to spawn on
    public void OwlSpawn(out bool isRight, out Vector3 pos)
    {
        //assign values in order for bools and vectors to return correctly
        isRight = false;
        pos = Vector3.zero;

        //checks to see if the amount of entries in the list is greater than 0
        if (positions.Count > 0)
        {
            //if so then assign the position
            pos = positions[0];

            //if the x value is less than 0 then set it to spawn on the left side
            if (pos.x < 0)
            {
                isRight = false;
            }
            else
            {
                //otherwise have it spawn on the right side
                isRight = true;
            }

            //remove the position from the list of available options
            positions.RemoveAt(0);
        }
    }

    //function to put a freed position back into the list
    public void OwlDeath(Vector3 openPosition)
    { 
        positions.Add(openPosition);
    }
}
