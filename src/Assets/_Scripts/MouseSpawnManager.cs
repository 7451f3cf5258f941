using UnityEngine;
using System.Collections.Generic;

public class MouseSpawnManager : MonoBehaviour
{
    //instance of this script
    public static MouseSpawnManager instance;

    //list of spawnpoints for the game objects
    public List<GameObject> spawnPoints;

    //the game objects which will be intialized and placed into the scene
    public GameObject spawnIn1, spawnIn2, spawnIn3, spawnIn4, spawnIn5, spawnIn6, spawnIn7, spawnIn8, spawnIn9, spawnIn10;

    void Awake()
    {
        //set the instance to this class
        instance = this;

        //add the game objects to the list
        spawnPoints.Add(spawnIn1);
        spawnPoints.Add(spawnIn2);
        spawnPoints.Add(spawnIn3);
        spawnPoints.Add(spawnIn4);
        spawnPoints.Add(spawnIn5);
        spawnPoints.Add(spawnIn6);
        spawnPoints.Add(spawnIn7);
        spawnPoints.Add(spawnIn8);
        spawnPoints.Add(spawnIn9);
        spawnPoints.Add(spawnIn10);
    }

}
