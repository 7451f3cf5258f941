/*
 * Stores itself in the static instance and, in Awake, appends the six spawn-point fields to
 * spawnPoints in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtterSpawnManager : MonoBehaviour 
{
    public static OtterSpawnManager instance;
    public List<GameObject> spawnPoints;
    public GameObject spawnPoint1;
    public GameObject spawnPoint2;
    public GameObject spawnPoint3;
    public GameObject spawnPoint4;
    public GameObject spawnPoint5;
    public GameObject spawnPoint6;

	void Awake () 
    {
        instance = this;
        // Add appends, so any entries already in the list stay ahead of these six.
        spawnPoints.Add(spawnPoint1);
        spawnPoints.Add(spawnPoint2);
        spawnPoints.Add(spawnPoint3);
        spawnPoints.Add(spawnPoint4);
        spawnPoints.Add(spawnPoint5);
        spawnPoints.Add(spawnPoint6);
	}
}
