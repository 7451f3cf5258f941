/*
 * Single persistent player for music and sound effects that chooses the music track by polling the
 * loaded level's name every frame. Per-area flags mark which track has been started, so each start
 * branch in Update runs once per area entry, and the fade-in block only raises volume once the
 * matching flag is set. Pausing ducks the music, and the ending-scene flags take over fading near
 * the end.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

	/// <summary>
	/// The first instance survives scene loads and any later copy destroys its own GameObject, so
	/// every caller shares this one.
	/// </summary>
	public static AudioManager instance = null;
	public AudioSource sfxSource;
	public AudioSource musicSource;
	public AudioClip[] mySfxClips;
	public AudioClip[] myMusicClips;

	public bool playingMenu = false;
	public bool playingUnderworld = false;
	public bool playingIce = false;
	public bool playingHeaven = false;
	public bool playingFire = false;

	public bool Paused = false;

	public bool inEndingScene = false;
	public bool playMusicEnding = false;

	/// <summary>
	/// Fade-in rate per second: starting from 0, a track reaches full volume after 5 seconds.
	/// </summary>
	float volumeIncrementer = 0.2f;
	float quarterVolume = 0.25f;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != null)
		{
			Destroy(gameObject);
		}
	}
	void Start()
	{
		musicSource.volume = 1;
	}
	void Update()
	{
		// This runs every frame while paused, holding the music at 0.25; after unpausing, the fade
		// below climbs back to 1 in about 3.75 seconds.
		if (Paused)
		{
			musicSource.volume = quarterVolume;
		}

		if ((musicSource.volume < 1) && (!Paused))
		{
			if ((Application.loadedLevelName == "Underworld") && (playingUnderworld))
			{
				musicSource.volume += volumeIncrementer * Time.deltaTime;
			}
			else if ((Application.loadedLevelName == "Ice") && (playingIce))
			{
				musicSource.volume += volumeIncrementer * Time.deltaTime;
			}
			else if ((Application.loadedLevelName == "Fire") && (playingFire))
			{
				musicSource.volume += volumeIncrementer * Time.deltaTime;
			}
			else if ((Application.loadedLevelName == "Heaven") || ((Application.loadedLevelName == "Tutorial") && (playingHeaven)))
			{
				musicSource.volume += volumeIncrementer * Time.deltaTime;
			}
		}

		if ((!playingMenu) && (Application.loadedLevelName == "StartMenu"))
		{
			musicSource.Stop();
			musicSource.volume = 1;
			playingUnderworld = false;
			playingFire = false;
			playingIce = false;
			playingHeaven = false;

			PlayMusic(myMusicClips[0]);
			playingMenu = true;
		}
		if ((!playingUnderworld) && (Application.loadedLevelName == "Underworld"))
		{
			playingMenu = false;
			musicSource.Stop();
			musicSource.volume = 0;
			PlayMusic(myMusicClips[1]);
			playingUnderworld = true;
		}
		if ((!playingIce) && (Application.loadedLevelName == "Ice"))
		{
			playingMenu = false;
			musicSource.Stop();

			// Stop is called every frame until 1.5 seconds after load, so the Ice track only
			// starts after that delay, silent, and then fades in.
			if ((!musicSource.isPlaying) && (Time.timeSinceLevelLoad >= 1.5f))
			{
				musicSource.volume = 0;
				PlayMusic(myMusicClips[2]);
				playingIce = true;
			}
		}
		if ((!playingFire) && (Application.loadedLevelName == "Fire"))
		{
			playingMenu = false;
			musicSource.Stop();
			
			if ((!musicSource.isPlaying) && (Time.timeSinceLevelLoad >= 1.5f))
			{
				musicSource.volume = 0;
				PlayMusic(myMusicClips[4]);
				playingFire = true;
			}
		}
		if ((!playingHeaven) && ((Application.loadedLevelName == "Heaven") || (Application.loadedLevelName == "Tutorial")))
		{
			playingMenu = false;
			musicSource.Stop();
			musicSource.volume = 0;
			
			if ((!musicSource.isPlaying) && (Time.timeSinceLevelLoad >= 1.0f))
			{
				PlayMusic(myMusicClips[3]);
				playingHeaven = true;
			}
		}

		// The ending fade-out at 0.4 per second goes from full volume to silence in 2.5 seconds
		// and then stops; StartEndingMusic switches to the slower fade-in.
		if (inEndingScene)
		{
			if (playMusicEnding)
			{
				if (musicSource.volume < 1)
				{
					musicSource.volume += 0.2f * Time.deltaTime;
				}
			}
			else
			{
				if (musicSource.volume > 0)
				{
					musicSource.volume -= 0.4f * Time.deltaTime;
				}
				else
				{
					musicSource.Stop();
				}
			}
		}
	}
	public void PlaySingle(AudioClip clip)
	{
		sfxSource.clip = clip;
		sfxSource.Play();
	}
	public void PlayMusic(AudioClip clip)
	{
		musicSource.clip = clip;
		musicSource.Play();
	}
	public void StartEndingMusic()
	{
		playingUnderworld = false;
		playingFire = false;
		playingIce = false;
		playingHeaven = false;
		
		PlayMusic(myMusicClips[0]);
		// Marks the menu track as playing so that a later load of StartMenu does not restart it.
		playingMenu = true;

		playMusicEnding = true;
	}
}
