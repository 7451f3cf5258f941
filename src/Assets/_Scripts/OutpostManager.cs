using UnityEngine;
using System.Collections.Generic;

public class OutpostManager : MonoBehaviour {
    //instance reference of this script
    public static OutpostManager instance;

    //always 8 out poses in each level
    public GameObject outpost1, outpost2, outpost3, outpost4, outpost5, outpost6, outpost7, outpost8;
    //list of open outposts
    public List<GameObject> openOutposts;

    void Awake()
    {
        //set this instancne to the outpost manager
        instance = this;
        //add all of the outposts to the list to start, this helps with initialization
        openOutposts.Add(outpost1);
        openOutposts.Add(outpost2);
        openOutposts.Add(outpost3);
        openOutposts.Add(outpost4);
        openOutposts.Add(outpost5);
        openOutposts.Add(outpost6);
        openOutposts.Add(outpost7);
        openOutposts.Add(outpost8);
    }
}
