/*
 * Scene-level tests that build small scenes through Host and Scenes, drive them frame by frame or
 * by simulated seconds, and check splash, intro, music, analytics, loading screen, credits,
 * resolution, touch, boss-event and ending behaviour. Each test builds its objects inside the
 * Host.Load or Host.Build callback, and then feeds pointer input, pause and quit signals, or
 * direct field writes. Afterwards it checks component state, PlayerPrefs, the Mixpanel.Sent call
 * log, Host.Drawn, Host.Logs and the loaded level name. PlayerPrefs, static instances and static
 * events are shared across scenes within a test, so later loads see earlier writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test relies on SceneTest supplying the Host, Scenes and recorded Mixpanel state;
/// assertions use the Host.FrameTime step so expected positions scale with it.
/// </summary>
public class FlowTests : SceneTest
{
    /// <summary>
    /// Runs twice: with an empty Underworld pref the tap leads to Tutorial and Tutorial stays
    /// empty, while "FirstUnlock" leads to StartMenu and sets Tutorial to "Complete" before any
    /// tap.
    /// </summary>
    [Theory]
    [InlineData("", "Tutorial", "")]
    [InlineData("FirstUnlock", "StartMenu", "Complete")]
    public void SplashTapLoadsTheNextSceneAndTheLoadingTextureIsDrawnWhileLoading(string underworld, string next, string tutorial)
    {
        // Set before the load so the splash logic reads it when the scene starts.
        PlayerPrefs.SetString("Underworld", underworld);
        AudioManager audio = null; Text tap = null; Image black = null;
        Host.Load("Splash", () =>
        {
            audio = Scenes.Audio();
            Scenes.Make("Loading").With<LoadingScreen>(l => l.loadingScreen = new Texture());
            Scenes.Make("Splash").With<SplashScreenManager>(s =>
            {
                // A one-second delay, so by the 2-second check the pointer has been held down
                // across the whole delay.
                s.splashScreenDelay = 1;
                s.tapText = tap = Scenes.Make("Tap").With<Text>();
                s.blackScreen = black = Scenes.Make("Black").With<Image>();
            });
        });
        // The pointer stays pressed for two seconds; the assertion then shows a press that began
        // during the delay does not count as a tap.
        Host.Pointer(Vector3.zero, true);
        Host.Seconds(2f);
        Assert.Null(audio.sfxSource.clip); // a tap before the splash is done does nothing
        Host.Pointer(Vector3.zero, false);
        // After the release, 1.5 more seconds have the black overlay fully gone and the tap text
        // partway through its fade, so its alpha falls strictly between 0 and 1.
        Host.Seconds(1.5f);
        Assert.Equal(0, black.alpha);
        Assert.InRange(tap.color.a, 0.1f, 0.9f); // the tap text fades in
        Assert.Equal(tutorial, PlayerPrefs.GetString("Tutorial"));
        // Drawn counts draw calls in the last frame; nothing draws until the real tap.
        Assert.Equal(0, Host.Drawn);
        Host.Pointer(Vector3.zero, true);
        Host.Frame();
        // The accepted tap plays the second sfx clip in the same frame.
        Assert.Same(audio.mySfxClips[1], audio.sfxSource.clip);
        Assert.Equal(1, Host.Drawn); // the splash's own texture; no level loads yet
        // Loading is asynchronous, so the loop steps up to 20 frames until the level name changes,
        // keeping the test bounded if it never does.
        for (int i = 0; i < 20 && Application.loadedLevelName == "Splash"; i++) Host.Frame();
        Assert.Equal(next, Application.loadedLevelName);
        Assert.Equal(2, Host.Drawn); // LoadingScreen draws in the frame the level loads
        // One frame after the load nothing draws, so both textures are drawn only for the frames
        // shown above.
        Host.Frame();
        Assert.Equal(0, Host.Drawn);
    }

    [Fact]
    public void IntroDestroyMeOneUnlocksUnderworldAndRemovesTheSequence()
    {
        // The snake component sits on a child of the sequence object and is given that parent as
        // the object to remove.
        GameObject sequence = null; StartMenu_SnakeSequence s = null;
        Host.Load("StartMenu", () =>
        {
            sequence = Scenes.Make("Sequence");
            s = Scenes.Make("Snake", parent: sequence).With<StartMenu_SnakeSequence>(x => x.snakeAnimationSequence = sequence);
            s.gameObject.With<Animator>();
        });
        Host.Frame();
        // Index 0 changes neither pref and leaves the sequence alive after a frame.
        s.DestroyMe(0);
        Host.Frame();
        Assert.True(sequence != null);
        Assert.False(PlayerPrefs.HasKey("Tutorial") || PlayerPrefs.HasKey("Underworld"));
        // Index 1 writes both prefs immediately, before any frame runs, while the sequence object
        // is gone only after the next frame.
        s.DestroyMe(1);
        Assert.Equal("Complete", PlayerPrefs.GetString("Tutorial"));
        Assert.Equal("FirstUnlock", PlayerPrefs.GetString("Underworld"));
        Host.Frame();
        Assert.True(sequence == null);
    }

    [Fact]
    public void MusicPlaysEachScenesClipFadesInAndEnds()
    {
        AudioManager a = null;
        // The audio manager is built once and survives the following Host.Load calls, so the same
        // musicSource is checked in every scene.
        Host.Build(() => a = Scenes.Audio());
        AudioSource music = a.musicSource;
        Host.Load("StartMenu");
        Host.Frame();
        Assert.Same(a.myMusicClips[0], music.clip);
        Assert.True(music.isPlaying);
        Host.Load("Underworld");
        Host.Frame();
        Assert.Same(a.myMusicClips[1], music.clip);
        // The Underworld clip fades in linearly: 0.2 after one second and full volume at five,
        // which is 0.2 per second.
        Host.Seconds(1);
        Assert.Equal(0.2f, music.volume, 3);
        Host.Seconds(4);
        Assert.Equal(1f, music.volume);
        // Each tuple is level, index into myMusicClips, and start delay; the music must still be
        // silent 0.1 s before the delay and playing the given clip 0.1 s after it, e.g. Ice is
        // silent at 1.4 s and playing clip 2 at 1.6 s.
        foreach (var (level, clip, wait) in new[] { ("Ice", 2, 1.5f), ("Fire", 4, 1.5f), ("Heaven", 3, 1f), ("Tutorial", 3, 1f) })
        {
            // Returning to StartMenu first gives each level a fresh scene change from the menu.
            Host.Load("StartMenu");
            Host.Frame();
            Host.Load(level);
            Host.Seconds(wait - 0.1f);
            Assert.False(music.isPlaying);
            Host.Seconds(0.2f);
            Assert.Same(a.myMusicClips[clip], music.clip);
            Assert.True(music.isPlaying);
        }
        Host.Load("StartMenu");
        Host.Frame();
        Host.Load("Ending");
        // Set by hand because no EndingManager exists in this scene; the flag alone starts the
        // fade-out, reaching 0.6 after one second and stopping within three.
        a.inEndingScene = true; // EndingManager.Start
        Host.Seconds(1);
        Assert.Equal(0.6f, music.volume, 3);
        Host.Seconds(2);
        Assert.False(music.isPlaying);
        // Restarts clip 0 from silence with the same 0.2-per-second fade-in seen for Underworld.
        a.StartEndingMusic(); // EndingManager.StartZoomOut
        Host.Seconds(1);
        Assert.Same(a.myMusicClips[0], music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(0.2f, music.volume, 3);
    }
    /// <summary>
    /// Filters the recorded Mixpanel calls to one event name, keeping send order, so index 0 is the
    /// earliest such call.
    /// </summary>
    static List<Mixpanel.Call> Sent(string name) { return Mixpanel.Sent.Where(c => c.name == name).ToList(); }

    [Fact]
    public void AnalyticsReportsOpeningLevelsQuitsRestartsResultsClosingAndTutorialProgress()
    {
        AnalyticsManager a = null;
        // The first StartMenu run sends a profile update with "None" as the highest level and a
        // gameOpened event counting one play.
        Host.Load("StartMenu", () => { Scenes.Audio(); a = Scenes.Analytics(); });
        Host.Frame();
        Assert.Equal(new[] { "people.set", "gameOpened" }, Mixpanel.Sent.Select(c => c.name));
        Assert.Equal("None", Mixpanel.Sent[0].properties["highestLevelPlayed"]);
        Assert.Equal(1, Mixpanel.Sent[1].properties["timesPlayed"]);
        a.timesCollided = 4;
        // ResetAnalyticsVars in the new scene sends the collected bounce count in a people.set
        // before zeroing it, so 4 shows up in the second people.set.
        Host.Load("Tutorial", () => Scenes.Make("Reset").With<ResetAnalyticsVars>());
        Host.Frame();
        Assert.Equal(0, a.timesCollided);
        Assert.Equal(4, Sent("people.set")[1].properties["timesBounced"]);
        Assert.Equal(1, Sent("levelStarted")[0].properties["timesPlayed"]);
        a.UpdateTutorialProgress(3);
        a.UpdateTutorialProgress(2);
        // Skip(1) drops the first tutorialProgress update and leaves the two from the calls above,
        // in call order.
        Assert.Equal(new object[] { "10%", "50%" }, Sent("people.set").Where(c => c.properties.ContainsKey("tutorialProgress")).Skip(1).Select(c => c.properties["tutorialProgress"]));

        Host.Load("Underworld", () =>
        {
            Scenes.Camera();
            Scenes.Make("Reset").With<ResetAnalyticsVars>();
            Scenes.Make("MainUI").With<MainUI>();
            Scenes.Make("LevelManager").With<LevelManager>();
            Scenes.Make("Prefabs").With<EnemyPrefabManager>(p => p.grubPrefab = Host.Prefab("Grub", g => g.With<Enemy>()));
            // Three grubs are spawned; removing "Grub2" leaves 2, which levelQuit reports as
            // enemiesLeft.
            Scenes.Make("Enemies").With<EnemyManager>(e => { e.enemyTypes = new[] { "Grub" }; e.howManyofeach = new[] { 3 }; });
            Scenes.Snake();
        });
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("timesPlayedUnderworld"));
        EnemyManager.RemoveEnemy("Grub2");
        a.LevelQuit();
        Assert.Equal(2, Sent("levelQuit")[0].properties["enemiesLeft"]);
        Assert.Equal(false, Sent("levelQuit")[0].properties["bossActivated"]);
        LevelManager.instance.bossActivated = true;
        // The restart event reads bossActivated at call time and clears enemiesConsumed; the next
        // frame sends levelStarted with timesPlayed 2.
        a.LevelRestartedEvent();
        Assert.Equal(true, Sent("levelRestart")[0].properties["bossActivated"]);
        Assert.Equal(0, a.enemiesConsumed);
        Host.Frame();
        Assert.Equal(2, Sent("levelStarted").Last().properties["timesPlayed"]);
        a.damageReceived = 2;
        // Pause, a 400 ms real-time sleep, then unpause; levelTime stays under 200 ms, so paused
        // real time is left out of it.
        MainUI.instance.PauseGameButton();
        Host.Frame();
        Thread.Sleep(400);
        Host.Frame();
        MainUI.instance.PauseGameButton();
        // Finishing the level sends exactly one levelResults within three frames; totalSegments 9
        // comes from the snake Scenes.Snake builds.
        LevelManager.instance.levelComplete = true;
        Host.Frames(3);
        Dictionary<string, object> results = Assert.Single(Sent("levelResults")).properties;
        Assert.Equal(9, results["totalSegments"]);
        Assert.Equal(2, results["damageReceived"]);
        Assert.InRange(TimeSpan.Parse((string)results["levelTime"]).TotalMilliseconds, 0, 200);

        // The pause and the quit each send an AppClosed, with levelsPlayed 3 and then 1.
        Host.ApplicationPause(true);
        Host.ApplicationPause(false);
        Host.ApplicationQuit();
        Assert.Equal(new object[] { 3, 1 }, Sent("AppClosed").Select(c => c.properties["levelsPlayed"]));
        Assert.Equal(1, Sent("AppClosed")[0].properties["levelsCompleted"]);
        // the next run of the app sends no first-run profile
        UnityEngine.Object.Destroy(a.gameObject);
        AnalyticsManager.instance = null;
        Mixpanel.SuperProperties.Clear();
        Mixpanel.Sent.Clear();
        Host.Load("StartMenu");
        Host.Frame();
        Assert.Equal(2, Assert.Single(Mixpanel.Sent).properties["timesPlayed"]);
    }
    [Fact]
    public void LoadingScreenSitsOnTheCameraWhileALevelLoadsAndOffScreenOtherwise()
    {
        LoadingScreenManager m = null;
        Host.Load("StartMenu", () =>
        {
            Scenes.Camera().transform.position = new Vector3(3, 4, -10);
            m = Scenes.Make("Loading").With<LoadingScreenManager>();
            m.gameObject.With<Animator>();
        });
        Host.Frame();
        // When idle the manager sits at x 500, away from the camera at (3, 4).
        Assert.Equal(new Vector3(500, 0, 0), m.transform.position);
        Assert.False(m.isLoading);
        Animator anim = m.GetComponent<Animator>();
        Assert.False(anim.GetBool("Loading"));
        // A direct LoadLevel call is enough; within a frame the manager moves to the camera's x
        // and y at z 0 and sets the Loading animator bool.
        Application.LoadLevel("Underworld"); // a menu button
        Host.Frame();
        Assert.Equal(new Vector3(3, 4, 0), m.transform.position);
        Assert.True(m.isLoading && anim.GetBool("Loading")); // its loading animation plays
    }

    /// <summary>
    /// Loads the Credits scene with text, scroll rect and a background placed at the given height,
    /// and returns the Credits component for the caller to drive.
    /// </summary>
    static Credits OpenCredits(float backgroundY)
    {
        Credits credits = null;
        Host.Load("Credits", () =>
        {
            Scenes.Camera();
            credits = Scenes.Make("Credits").With<Credits>(c =>
            {
                c.creditText = Scenes.Make("Text").With<Text>();
                c.creditRect = Scenes.Make("Rect").With<ScrollRect>();
                c.Background = Scenes.Make("Background").At(0, backgroundY);
            });
        });
        return credits;
    }

    [Fact]
    public void CreditsScrollByThemselvesAndByDragThenReturnToStartMenu()
    {
        Credits c = OpenCredits(0);
        Transform text = c.creditRect.transform, back = c.Background.transform;
        Host.Frames(10);
        // Auto-scroll moves the text 3.85 and the background 0.39 units per second of frame time,
        // e.g. ten frames give 38.5 × FrameTime for the text.
        Assert.Equal(10 * 3.85f * Host.FrameTime, text.position.y, 4);
        Assert.Equal(10 * 0.39f * Host.FrameTime, back.position.y, 4);
        float t = text.position.y, b = back.position.y;
        Host.PointerAt(Vector3.zero, true);
        Host.Frame();
        // A one-unit upward drag over one frame adds 30 times the per-frame scroll step on top of
        // the earlier positions, for both text and background.
        Host.PointerAt(Vector3.up, true); // a drag of one unit up
        Host.Frame();
        Assert.Equal(t + 30 * Host.FrameTime * 3.85f, text.position.y, 3);
        Assert.Equal(b + 30 * Host.FrameTime * 0.39f, back.position.y, 3);
        c.MenuButtonPressed();
        Host.Frame();
        Assert.Equal("StartMenu", Application.loadedLevelName);
        // Releases the pointer so the press does not carry into the second credits scene.
        Host.Pointer(Vector3.zero, false);
        // With the background placed at this height, the scene lasts two frames and switches to
        // StartMenu within two more, without any button press.
        OpenCredits(1124.99f);
        Host.Frames(2);
        Assert.Equal("Credits", Application.loadedLevelName);
        Host.Frames(2);
        Assert.Equal("StartMenu", Application.loadedLevelName);
    }

    [Fact]
    public void ResolutionsAreGroupedByRatioAndAButtonSetsOne()
    {
        // The order given here is unsorted; Host.Logs shows the component groups them by ratio and
        // lists the larger resolution first within a group, e.g. 1920x1080 before 1280x720 under
        // 16:9.
        Host.SetResolutions(new Resolution(1024, 768), new Resolution(1280, 800), new Resolution(1920, 1080), new Resolution(1440, 960), new Resolution(1280, 720));
        AspectRatioButtons buttons = null;
        Host.Build(() => buttons = Scenes.Make("Buttons").With<AspectRatioButtons>());
        Assert.Equal(new[] { "16:9 1920x1080", "16:9 1280x720", "16:10 1280x800", "3:2 1440x960", "4:3 1024x768" }, Host.Logs);
        // A button call applies the size and always forces full screen.
        buttons.ButtonClicked(1440, 960);
        Assert.Equal(1440, Screen.width);
        Assert.Equal(960, Screen.height);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void TouchIndicatorFollowsThePointerWithTrailAndParticlesWhileSteering()
    {
        TouchIndicationManager touch = null;
        Host.Load("Underworld", () =>
        {
            Scenes.Camera();
            Scenes.Make("LevelManager").With<LevelManager>();
            Scenes.Snake();
            touch = Scenes.Make("Touch").With<TouchIndicationManager>();
            touch.gameObject.With<ParticleSystem>();
            touch.gameObject.With<TrailRenderer>();
        });
        ParticleSystem particles = touch.GetComponent<ParticleSystem>();
        TrailRenderer trail = touch.GetComponent<TrailRenderer>();
        // Pointer moves without a press still move the indicator, placed at z -5 in front of the
        // scene.
        Host.PointerAt(new Vector3(5, 3, 0), false);
        Host.Frames(2);
        Assert.Equal(5f, touch.transform.position.x, 3);
        Assert.Equal(3f, touch.transform.position.y, 3);
        Assert.Equal(-5f, touch.transform.position.z);
        Assert.False(particles.enableEmission); // before the first tap
        // A trail time of -1 is the off state and 0.25 the on state; both follow the press, as the
        // particle emission does.
        Assert.Equal(-1f, trail.time);
        Host.PointerAt(new Vector3(5, 3, 0), true);
        Host.Frame();
        Assert.True(particles.enableEmission);
        Assert.Equal(0.25f, trail.time);
        Host.PointerAt(new Vector3(5, 3, 0), false);
        Host.Frame();
        Assert.False(particles.enableEmission);
        Assert.Equal(-1f, trail.time);
    }

    [Fact]
    public void BossEventIsRaisedWhileTheBossIsActive()
    {
        int calls = 0;
        // The handler is added before the scene exists, and the static event keeps it for the
        // whole test.
        EventManager.OnBossActivation += () => calls++;
        Host.Build(() =>
        {
            Scenes.Make("LevelManager").With<LevelManager>();
            Scenes.Make("Events").With<EventManager>();
        });
        Host.Frames(3);
        Assert.Equal(0, calls);
        LevelManager.instance.bossActivated = true; // as the camera does on reaching the boss
        Host.Frames(3);
        // The event fires once per frame while bossActivated is true, so three frames give three
        // calls.
        Assert.Equal(3, calls);
    }
    [Fact]
    public void EndingWhitesOutShowsTheOuroborosZoomsOutWhenItEatsItselfAndLoadsCredits()
    {
        AudioManager audio = null; Camera cam = null; SnakeMovement snake = null;
        GameObject white = null, ouroboros = null, particles = null, gradient = null;
        Host.Load("Ending", () =>
        {
            audio = Scenes.Audio();
            cam = Scenes.Camera();
            white = Scenes.Make("White");
            white.With<Image>();
            ouroboros = Scenes.Make("Ouroboros").At(4, 6);
            ouroboros.With<Animator>();
            ouroboros.With<OuroborosAnimation>();
            ouroboros.SetActive(false);
            particles = Scenes.Make("Particles");
            particles.SetActive(false);
            gradient = Scenes.Make("Gradient");
            gradient.With<Animator>().enabled = false;
            gradient.With<EndingGradientAnimation>();
            Scenes.Make("EndingManager").With<EndingManager>(e =>
            {
                e.whiteScreen = white; e.ouroboros = ouroboros; e.particles = particles; e.gradient = gradient;
            });
            snake = Scenes.Snake();
            snake.gameObject.With<GravitySetter>(g => g.snake = snake.gameObject);
            snake.tail.With<TailAnimation>();
            // A wide trigger floor at y -24 with the Floor component is what the falling snake
            // lands on.
            Scenes.Make("Floor", "Ignore").At(0, -24).With<BoxCollider2D>(b => { b.transform.localScale = new Vector3(100, 2, 1); b.isTrigger = true; }).gameObject.With<Floor>();
            cam.gameObject.With<CameraMovement>(c => { c.Parent = snake.head.transform; c.Boss = ouroboros.transform; });
        });
        // Rigidbodies are added to every snake part after the load; the test later expects them
        // removed once the snake has landed.
        foreach (GameObject part in snake.GetSnake()) part.With<Rigidbody2D>();
        Animator tail = snake.tail.GetComponent<Animator>();
        // After 1.4 s the white screen is fully opaque but nothing moves until falling is set.
        Host.Seconds(1.4f);
        Assert.Equal(1f, white.GetComponent<Image>().color.a);
        Assert.False(ouroboros.activeInHierarchy);
        Assert.Equal(0f, snake.transform.position.y);
        Assert.False(tail.GetBool("glow"));
        Assert.Equal(0f, tail.GetFloat("Proximity")); // the ending's tail reads no proximity
        // Setting the static falling flag starts the sequence: within 0.2 s the ouroboros is shown
        // and the camera centres on its (4, 6) position.
        GravitySetter.falling = true;
        Host.Seconds(0.2f);
        Assert.True(ouroboros.activeInHierarchy);
        Assert.Equal(new Vector2(4, 6), (Vector2)cam.transform.position); // the camera is on the boss
        Host.Seconds(3);
        Assert.False(audio.musicSource.isPlaying); // the music faded out
        Assert.True(ouroboros.GetComponent<Animator>().enabled);
        // Playing the death state directly triggers the particles, sfx clip 6, the switch back to
        // music clip 0 and the gradient animator in one frame.
        ouroboros.GetComponent<Animator>().Play("SelfConsume_Death");
        Host.Frame();
        Assert.True(particles.activeInHierarchy);
        Assert.Same(audio.mySfxClips[6], audio.sfxSource.clip);
        Assert.Same(audio.myMusicClips[0], audio.musicSource.clip);
        Assert.True(gradient.GetComponent<Animator>().enabled);
        Host.Frames(2);
        // zoomOut is cleared two frames later, which shows the camera consumed the request.
        Assert.False(EndingManager.instance.zoomOut); // the camera took it, and it started once
        Host.Seconds(2);
        // The gradient grows 0.58 × FrameTime per frame; 103 frames have passed since the zoom
        // began, giving 1 + 0.58 × 103 × FrameTime.
        Assert.Equal(1 + 0.58f * 103 * Host.FrameTime, gradient.transform.localScale.x, 3); // it grew since the zoom frame
        Assert.Equal(0.4f, audio.musicSource.volume, 1);
        // Moving the boss shows the camera keeps tracking it during the zoom-out.
        ouroboros.transform.position = new Vector3(-3, 2, 0);
        Host.Seconds(2);
        Assert.True(gradient == null);
        Assert.Equal(new Vector2(-3, 2), (Vector2)cam.transform.position);
        Assert.Equal(-23f, snake.transform.position.y, 4); // it fell onto the floor
        Assert.All(snake.GetSnake(), part => Assert.Null(part.GetComponent<Rigidbody2D>()));
        // After a further 19 s the camera has reached orthographic size 27.4 and the scene is
        // still Ending; credits load within the next 0.4 s.
        Host.Seconds(19);
        Assert.Equal("Ending", Application.loadedLevelName);
        Assert.Equal(27.4f, cam.orthographicSize);
        Host.Seconds(0.4f);
        Assert.Equal("Credits", Application.loadedLevelName);
    }
}
