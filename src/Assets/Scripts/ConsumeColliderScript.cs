using UnityEngine;

public class ConsumeColliderScript : MonoBehaviour
{
    bool gainedSoundPlayed;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /* called upon collision; kills the touched enemy and adds its segments to the snake */
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {
            /* turns off all of the collider components; gets rid of weird collisions */
            if (collision.gameObject.GetComponent<LizardAnimation>() != null)
            {
                Collider2D[] colliders = collision.gameObject.GetComponents<Collider2D>();

                foreach (Collider2D c in colliders)
                {
                    c.enabled = false;
                }

                collision.gameObject.GetComponent<LizardAnimation>().alive = false;
            }
            else
            {
                Collider2D[] colliders = collision.gameObject.GetComponents<Collider2D>();

                foreach (Collider2D c in colliders)
                {
                    Destroy(c);
                }
            }

            /* Checks to see if the bat state is set to idle */
            if (collision.gameObject.GetComponent<BatAnimation>() != null)
            {
                if (collision.gameObject.GetComponent<BatAnimation>().GetState().Equals(BatAnimation.BatState.idle))
                {

                    collision.gameObject.GetComponent<Animator>().Play("Bat_Death_Idle");
                }
                else
                {
                    collision.gameObject.GetComponent<Animator>().Play("Death");
                }

            }
            else
            {
                collision.gameObject.GetComponent<Animator>().Play("Death");
            }


            if (!gainedSoundPlayed)
            {
                AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[6]);
                gainedSoundPlayed = true;
            }

            /* adds the segment(s) (The snake "eats" the enemy) */
            if (!collision.name.Contains("Ghost"))
            {
                SnakeMovement.instance.newSegments.Add(collision.GetComponent<Enemy>().segmentSprite);
                SnakeMovement.instance.segmentSetsToBeAdded.Add(collision.GetComponent<Enemy>().numSegments);
                if (!SnakeMovement.instance.addingSegment)
                {
                    SnakeMovement.instance.AddSegment(SnakeMovement.instance.newSegments[0]);
                }

            }

            /* If the object is a puffin, remove it from the PuffinManager */
            if (collision.gameObject.GetComponent<PuffinAnimation>() != null)
            {
                PuffinManager.instance.RemovePuffin(collision.gameObject.GetComponent<Enemy>().getName());
            }
            else if (collision.gameObject.GetComponent<OwlAnimation>() != null)
            {
                OwlRespawnManager.instance.OwlDeath(collision.transform.position);
            }
        }
        else if (collision.tag == "Middle")
        {
            if (LevelManager.instance.bossActivated)
            {
                LevelManager.instance.levelComplete = true; //When middle gets touched level is complete.
            }
        } 
    } //end OnTriggerEnter2D
    void OnTriggerExit2D()
    {
        gainedSoundPlayed = false;
    }
} //end ConsumeColliderScript
