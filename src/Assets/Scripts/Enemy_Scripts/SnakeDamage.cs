using System.Collections.Generic;
using UnityEngine;

//constantly attached to snake when instantiated, from begining of game till the death of player
public class SnakeDamage : MonoBehaviour
{
    const string UNDERWORLD_LEVEL_NAME = "Underworld";
    const string FIRE_LEVEL_NAME = "Fire";
    const string ICE_LEVEL_NAME = "Ice";
    const string HEAVEN_LEVEL_NAME = "Heaven";

    bool hitting;
    int segmentsToRemove;
    
    void Start()
    {
        if (Application.loadedLevelName == UNDERWORLD_LEVEL_NAME || Application.loadedLevelName == FIRE_LEVEL_NAME)
        {
            segmentsToRemove = 1;
        }
        else if (Application.loadedLevelName == ICE_LEVEL_NAME || Application.loadedLevelName == HEAVEN_LEVEL_NAME)
        {
            segmentsToRemove = 2;
        }
    }

    //either damages an enemy (salamander) or takes away segments on the player. . ooOOOoo>.<
    void OnTriggerEnter2D(Collider2D collision)
    {
        //Works for head only!
        if((collision.transform.parent == null || collision.transform.parent.name != "Snake"))
        {
            return;
        }
        // if hit by a salamander, reduce segments times healt. when player hits salamander reduce health depending on dmg type
        if (collision.transform.parent.name == "Snake" && !hitting && GetComponent<CrowAnimation>() == null)
        {
            AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[5]);
            List<GameObject> tempSnake = SnakeMovement.instance.GetSnake();
            if(tempSnake.Count <= SnakeMovement.instance.initialSnakeSize)
            {
                Debug.Log("Snake Too Small To Damage");
            }
            else
            {
                SnakeMovement.instance.RemoveSegments(SnakeMovement.instance.GetSnake().Count - segmentsToRemove - 1);
                AnalyticsManager.instance.damageReceived += segmentsToRemove;
            }

            HeadColliderScript.isHit = true;
            hitting = true;
        }
        else if (collision.transform.parent.name == "Snake" && !hitting && GetComponent<CrowAnimation>() != null)
        {
            Debug.Log("CollisionDetected");
            if (!GetComponent<EnemyMovement>().enabled)
            {
                AudioManager.instance.PlaySingle(AudioManager.instance.mySfxClips[5]);
                HeadColliderScript.isHit = true;
                hitting = true;
                CrowManager.instance.TryDealDamage();
            }
        }

        Invoke("ResetHit", 0.1f);
    }

    //used to stop being hit
    void ResetHit()
    {
        hitting = false; 
        HeadColliderScript.isHit = false;
    }
    
}
