/*
 * Spawns the configured enemies at start, tracks each living one under a unique generated name,
 * destroys them by name, and respawns enemies when removed snake segments match a prefab's segment
 * sprite. Start pairs enemyTypes[i] with howManyofeach[i] and sends each spawn through AddEnemy,
 * which names the object from a shared counter. RemoveEnemy and Update use the same static
 * dictionary, so noEnemiesLeft turns true once every tracked enemy has been removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach this manager before Start runs.
    /// </summary>
    public static EnemyManager instance;
    public string[] enemyTypes;
    public int[] howManyofeach;

    public bool noEnemiesLeft;

    /// <summary>
    /// Living enemies keyed by generated name. It is static so RemoveEnemy can be called without an
    /// instance, and Start recreates it empty.
    /// </summary>
    static Dictionary<string, GameObject> Enemies;

    /// <summary>
    /// Per prefab key, how many matching segments have been removed since that prefab last
    /// respawned.
    /// </summary>
    private Dictionary<string, int> totalSubSegmentsRemoved;

    private int enemyCounter;

    private void Awake()
    {
        instance = this;
        enemyCounter = 0;
    }

    void Start()
    {
        noEnemiesLeft = false;

        Enemies = new Dictionary<string, GameObject>();

        totalSubSegmentsRemoved = new Dictionary<string, int>();

        // Both arrays are indexed with i, so howManyofeach needs at least as many entries as
        // enemyTypes.
        for (int i = 0; i < enemyTypes.Length; i++)
        {
            for (int j = 0; j < howManyofeach[i]; j++)
            {
                AddEnemy(enemyTypes[i]);
            }
        }
    }

    void Update()
    {
        // Once set, the flag stays true even if RespawnEnemies adds enemies later, because only
        // Start sets it back to false.
        if(Enemies.Count == 0)
        {
            noEnemiesLeft = true;
        }
    }

    public void AddEnemy(string type)
    {
        GameObject NewEnemy = Instantiate(EnemyPrefabManager.getPrefab(type));

        // The Enemy component may sit on the prefab root or on a child. The name is read back from
        // whichever one was found, but the root object is what gets stored.
        if (NewEnemy.GetComponent<Enemy>() != null)
        {
            NewEnemy.GetComponent<Enemy>().setEnemyType(type);
            NewEnemy.GetComponent<Enemy>().setName(GenerateName(type));
            Enemies[NewEnemy.GetComponent<Enemy>().getName()] = NewEnemy;
        }

        else
        { 
            NewEnemy.GetComponentInChildren<Enemy>().setEnemyType(type);
            NewEnemy.GetComponentInChildren<Enemy>().setName(GenerateName(type));
            Enemies[NewEnemy.GetComponentInChildren<Enemy>().getName()] = NewEnemy;
        }

        if(type == "Puffin")
        {
            PuffinManager.instance.GetReference(NewEnemy.GetComponent<PuffinAnimation>());
        }
    }

    private string GenerateName(string type)
    {
        enemyCounter++;
        // The counter is shared by all types, so names stay unique. A Puffin spawned as the third
        // enemy overall is named "Puffin3".
        return type + enemyCounter.ToString();
    }

    public static void RemoveEnemy(string name)
    {
        GameObject Dead;

        Enemies.TryGetValue(name, out Dead);
        Enemies.Remove(name);
        Destroy(Dead);
        AnalyticsManager.instance.enemiesConsumed++;
    }

    //Check removed subsegments against prefabs to see if the enemies should respawn
    public void RespawnEnemies(List<GameObject> removedSegments)
    {

        string removedSegmentName;
        string prefabSegmentName;
        GameObject prefabSegment;
        int subSegments;

        foreach (GameObject segment in removedSegments)
        {
            // Only the first 20 characters are compared, so sprite names need at least that many
            // or Substring throws. Rabbit and wolf variants are folded into one 20-character name
            // so any of them matches the glow sprite.
            removedSegmentName = segment.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 20);

            if (removedSegmentName.Contains("body_rabbit"))
            {
                removedSegmentName = "body_rabbit_glow_spr";
            }
            else if (removedSegmentName.Contains("body_wolf"))
            {
                removedSegmentName = "body_wolf_glow_sprit";
            }


            foreach (KeyValuePair<string, GameObject> enemy in EnemyPrefabManager.prefabs)
            {

                // Mirrors the lookup in AddEnemy, but when the root has no Enemy only the first
                // child is checked.
                if (enemy.Value.GetComponent<Enemy>() != null)
                {
                    prefabSegment = enemy.Value.GetComponent<Enemy>().segmentSprite;
                    subSegments = enemy.Value.GetComponent<Enemy>().numSegments;
                }

                else 
                {
                    prefabSegment = enemy.Value.transform.GetChild(0).gameObject.GetComponent<Enemy>().segmentSprite;
                    subSegments = enemy.Value.transform.GetChild(0).gameObject.GetComponent<Enemy>().numSegments;
                }

                prefabSegmentName = prefabSegment.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 20);

                if (removedSegmentName.Equals(prefabSegmentName))
                {
                    // Multi-part enemies need numSegments matches before one respawns. With
                    // numSegments 3, the third matching segment calls AddEnemy and resets the
                    // count to 0. Single-segment enemies respawn on every match.
                    if (subSegments > 1)
                    {
                        int removed;
                        totalSubSegmentsRemoved.TryGetValue(enemy.Key, out removed);
                        totalSubSegmentsRemoved[enemy.Key] = ++removed;
                        if (removed == subSegments)
                        {
                            // The prefab object's name is passed as the type, which AddEnemy hands
                            // to EnemyPrefabManager.getPrefab.
                            AddEnemy(enemy.Value.name);
                            totalSubSegmentsRemoved[enemy.Key] = 0;
                        }
                    }

                    else
                    {
                        AddEnemy(enemy.Value.name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns how many enemies have been spawned in total, not how many are still alive.
    /// </summary>
    public int GetEnemyCount()
    {
        return enemyCounter;
    }
}
