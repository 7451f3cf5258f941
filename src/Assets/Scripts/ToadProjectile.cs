/*
 * Moves a projectile along its local up axis until one of three things happens: it expires after
 * Lifetime seconds, it touches an Ignore-tagged collider, or it hits a snake part.
 */
using UnityEngine;
using System.Collections;

public class ToadProjectile : MonoBehaviour {

    public float Lifetime;
    public float Speed;
    SpriteRenderer sr;
    CircleCollider2D cc;
    /// <summary>
    /// Set on a snake hit. It stops movement and makes the lifetime timer skip its Destroy, leaving
    /// the coroutine to destroy the object.
    /// </summary>
    bool hitSnake = false;

	// Use this for initialization
	void Start () 
    {
        sr = GetComponent<SpriteRenderer>();
        cc = GetComponent<CircleCollider2D>();
        Invoke("DestroyLifetime", Lifetime);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!hitSnake)
        {
            transform.position += transform.up * Speed * Time.deltaTime;
        }
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Segment" || collider.gameObject.tag == "Head" || collider.gameObject.tag == "Tail")
        {
            StartCoroutine(DestroySnakeCollision());
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ignore")
        {
            Destroy(gameObject);
        }
    }

    void DestroyLifetime()
    {
        if (!hitSnake)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator DestroySnakeCollision()
    {
        hitSnake = true;
        sr.enabled = false;
        // Disabling the collider keeps the hit from triggering again during the three-second wait
        // before destruction.
        cc.enabled = false;
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
