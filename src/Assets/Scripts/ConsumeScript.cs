/*
 * Builds a short-lived polygon trigger over the area enclosed by the snake's segments each time
 * this object's trigger meets a "Tail" collider. Start takes the segment list from a SnakeMovement
 * or AutomatedSnakeMovement in a parent. OnTriggerEnter2D calls Consume, which spawns the prefab
 * and fills in the polygon, and Update destroys every spawned copy once timer seconds have passed.
 * canConsume allows one build per tail contact.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsumeScript : MonoBehaviour
{
    List<GameObject> Segments;
    public GameObject prefab; // acts as a blank slate for the consume area.
    bool canConsume;
    public List<GameObject> Checker;
    bool waitToDestroy;
    float currentTimer;
    float timer = 0.1f;
    // Use this for initialization
    void Start()
    {
        waitToDestroy = false;
        currentTimer = 0.0f;
        Segments = new List<GameObject>();
        Checker = new List<GameObject>();
        if (GetComponentInParent<SnakeMovement>() != null)
        {
            Segments = GetComponentInParent<SnakeMovement>().GetSnake();
        }
        else if (GetComponentInParent<AutomatedSnakeMovement>() != null)
        {
            Segments = GetComponentInParent<AutomatedSnakeMovement>().GetSnake();
        }
        canConsume = true;
        if (Segments == null)
        {
            Debug.LogError("Segements is Null");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (waitToDestroy)
        {
            currentTimer += Time.deltaTime;
            // waitToDestroy is only set by Consume after it adds to Checker, so Checker has at
            // least one entry here.
            if (currentTimer >= timer &&  Checker[Checker.Count - 1] != null)
            {
                waitToDestroy = false;
                currentTimer = 0.0f;
                for (int i = 0; i < Checker.Count; i++)
                {
                    Destroy(Checker[i]);
                    Checker[i] = null;
                }
                if (Checker.Count > 0)
                {
                    Checker.Clear();
                }
            }
        }
    }
    /* this function uses the positions of the tail segments to build a polygon trigger
	 * around the area enclosed by the snake */
    void Consume()
    {
        List<Vector2> points = new List<Vector2>();
        Vector3 avgTailPosition = new Vector3(0, 0, 0);

        foreach (GameObject segment in Segments) { 
            avgTailPosition += segment.transform.position;
        }
        // Assumes Segments is non-empty, since Segments[0] is read below.
        float avgTailX = avgTailPosition.x / Segments.Count;
        float avgTailY = avgTailPosition.y / Segments.Count;
        // Centroid example: segments at (0,0), (4,0) and (4,2) give (8/3, 2/3), with z taken from
        // the first segment.
        avgTailPosition = new Vector3(avgTailX, avgTailY, Segments[0].transform.position.z);
        Checker.Add((GameObject)Instantiate(prefab, avgTailPosition, Quaternion.identity));
        PolygonCollider2D poly = Checker[Checker.Count - 1].AddComponent<PolygonCollider2D>();
        poly.isTrigger = true;
        foreach (GameObject segment in Segments)
        {
            // SetPath expects points relative to the collider's object, so each segment is offset
            // from the new centre; (0,0) becomes (-8/3, -2/3).
            float x = segment.transform.position.x - Checker[Checker.Count - 1].transform.position.x; 
            float y = segment.transform.position.y - Checker[Checker.Count - 1].transform.position.y; 
            points.Add(new Vector2(x, y));
        }
        poly.SetPath(0, points.ToArray());
        waitToDestroy = true;
    }

    /* Upon collision with the snake's tail, builds the consume area once until the tail is left again */
    void OnTriggerEnter2D(Collider2D collision)
    {

        // No area is built while HeadColliderScript.isHit is set, and canConsume blocks repeat
        // builds until OnTriggerExit2D re-enables it.
        if (collision.tag == "Tail" && canConsume && !HeadColliderScript.isHit)
        {
            Consume();
            canConsume = false;
        }   
    }
   
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Tail" && !canConsume)
        {
            canConsume = true;
        }
    }

}
