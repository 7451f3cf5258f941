/*
 * Raises OnBossActivation every frame while the level manager reports the boss activated.
 */
using UnityEngine;

public class EventManager : MonoBehaviour 
{

	public delegate void BossActivation();
	public static event BossActivation OnBossActivation;

	void Update()
	{
		if ((LevelManager.instance.bossActivated) && (OnBossActivation != null))
		{
			OnBossActivation();
		}
	}
}
