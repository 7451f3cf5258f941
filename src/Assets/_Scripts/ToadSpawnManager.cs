using UnityEngine;
using System.Collections.Generic;

public class ToadSpawnManager : MonoBehaviour
{
    //array of nodes that is initialized in the editor
    public GameObject[] Nodes;
    //list of open nodes (compared to all of the nodes)
    public List<GameObject> OpenNodes;
    //list of indices of open nodes
    public List<int> indexOfNodes;

    //instance of this class so that others may reference it
    public static ToadSpawnManager instance;
	
    void Awake()
    {
        OpenNodes = new List<GameObject>();
        indexOfNodes = new List<int>();
        instance = this;

        //temporary variable to hold the indead when intitalized
        int temp = 0;

        //loop through all of the nodes in the array
        foreach(GameObject x in Nodes)
        {
            //add the node to the open nodes
            OpenNodes.Add(x);
            //add the index to the list of indices
            indexOfNodes.Add(temp);
            //increment the temp variable
            temp++;
        }
    }
}
