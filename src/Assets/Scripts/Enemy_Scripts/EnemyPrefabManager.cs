using UnityEngine;
using System.Collections.Generic;

//stores an instance of all the enemies so managers can reach them
public class EnemyPrefabManager : MonoBehaviour
{
    //dictionary for finding game object prefabs by using the tag of ones enemy class
    public static Dictionary<string, GameObject> prefabs;

    //prefabs aren't static so assigned them here but retrieved otherwise in code
    public  GameObject grubPrefab;
    public  GameObject mothPrefab;
    public  GameObject batPrefab;
    public  GameObject mousePrefab;
    public  GameObject lizardPrefab;
    public  GameObject toadPrefab;
    public GameObject puffinPrefab;
    public GameObject otterPrefab;
    public GameObject walrusPrefab;
    public GameObject fireflyPrefab;
    public GameObject crowPrefab;
    public GameObject owlPrefab;

    void Awake()
    {
        //instanstating the dictionary and filling it with every prefab and its tag
        prefabs = new Dictionary<string, GameObject>();
        // Add throws on a duplicate key, so every tag must appear only once.
        prefabs.Add("Grub", grubPrefab);
        prefabs.Add("Moth", mothPrefab);
        prefabs.Add("Bat", batPrefab);
        prefabs.Add("Mouse", mousePrefab);
        prefabs.Add("Lizard", lizardPrefab);
        prefabs.Add("Toad", toadPrefab);
        prefabs.Add("Puffin", puffinPrefab);
        prefabs.Add("Otter", otterPrefab);
        prefabs.Add("Walrus", walrusPrefab);
        prefabs.Add("Firefly", fireflyPrefab);
        prefabs.Add("Crow", crowPrefab);
        prefabs.Add("Owl", owlPrefab);
    }

    void Update()
    {

    }

    //gets a game object from the dictionary
    public static GameObject getPrefab(string type)
    {
        // "New Otter" shares the Otter prefab.
        if (type == "New Otter")
        {
            type = "Otter";
        }

        GameObject prefab;
        // Unknown tags and unassigned prefab fields both come back as null here.
        prefabs.TryGetValue(type, out prefab);

        //if the prefab is null this is called to allow you to know which prefab is missing
        if (prefab == null)
        {
            Debug.Log("type wasn't found");
            return null;
        }

        //if the prefab wasn't null returns the prefab which will later be searched for sprites by using its tag as
        //a key
        return prefab;
    }

    //Used to find the correct sprite for spawning the enemies, distinctly from the bugs.
    //Simply takes the tag of an enemy as a string and then searches and returns the correct
    //sprite from the  enemy obj attached to the prefab of the enemy being searched for
    public static GameObject getSprite(string type)
    {
        GameObject thing = getPrefab(type);
        if (thing == null) return null;
        // The prefab, or one of its children, must carry an Enemy component.
        return thing.GetComponentInChildren<Enemy>().segmentSprite;
    }

    //gets the segment count of each enemy
    public static int getSegmentCount(string type)
    {
        GameObject thing = getPrefab(type);
        // Unknown types report zero segments rather than failing.
        if (thing == null) return 0;
        return thing.GetComponentInChildren<Enemy>().numSegments;
    }
}
