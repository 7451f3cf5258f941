using UnityEngine;

public class Enemy : MonoBehaviour
{
    string Name;
    string EnemyType;
    public int numSegments;
    public GameObject segmentSprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setName(string _name) { Name = _name; }
    public string getName() { return Name; }
    public void setEnemyType(string type) { EnemyType = type; }
    public string getEnemyType() { return EnemyType; }

}
