using UnityEngine;
using System.Collections.Generic;

public class LizardSpawnManager : MonoBehaviour {
    //instance of this script which can be referenced by others
    public static LizardSpawnManager instance;

    //list those spawnpoint game objects
    public List<GameObject> spawnPoints;
    //the game objects which will be initialized and placed into the scene
    public GameObject spawnIn1, spawnIn2, spawnIn3, spawnIn4, spawnIn5, spawnIn6;
    void Awake()
    {
        //definition
        instance = this;

        //add everything to the list
        spawnPoints.Add(spawnIn1);
        spawnPoints.Add(spawnIn2);
        spawnPoints.Add(spawnIn3);
        spawnPoints.Add(spawnIn4);
        spawnPoints.Add(spawnIn5);
        spawnPoints.Add(spawnIn6);
    }
}
