using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    public FlowTests() { Scenes.Reset(); }

    [Theory]
    [InlineData("", "Tutorial", "")]
    [InlineData("FirstUnlock", "StartMenu", "Complete")]
    public void SplashTapLoadsTheNextSceneAndTheLoadingTextureIsDrawnWhileLoading(string underworld, string next, string tutorial)
    {
        PlayerPrefs.SetString("Underworld", underworld);
        AudioManager audio = null; Text tap = null; Image black = null;
        Host.Load("Splash", () =>
        {
            audio = Scenes.Audio();
            Scenes.Make("Loading").With<LoadingScreen>(l => l.loadingScreen = new Texture());
            Scenes.Make("Splash").With<SplashScreenManager>(s =>
            {
                s.splashScreenDelay = 1;
                s.tapText = tap = Scenes.Make("Tap").With<Text>();
                s.blackScreen = black = Scenes.Make("Black").With<Image>();
            });
        });
        Host.Pointer(Vector3.zero, true);
        Host.Seconds(2f);
        Assert.Null(audio.sfxSource.clip); // a tap before the splash is done does nothing
        Host.Pointer(Vector3.zero, false);
        Host.Seconds(1.5f);
        Assert.Equal(0, black.alpha);
        Assert.InRange(tap.color.a, 0.1f, 0.9f); // the tap text fades in
        Assert.Equal(tutorial, PlayerPrefs.GetString("Tutorial"));
        Assert.Equal(0, Host.Drawn);
        Host.Pointer(Vector3.zero, true);
        Host.Frame();
        Assert.Same(audio.mySfxClips[1], audio.sfxSource.clip);
        Assert.Equal(1, Host.Drawn); // the splash's own texture; no level loads yet
        for (int i = 0; i < 20 && Application.loadedLevelName == "Splash"; i++) Host.Frame();
        Assert.Equal(next, Application.loadedLevelName);
        Assert.Equal(2, Host.Drawn); // LoadingScreen draws in the frame the level loads
        Host.Frame();
        Assert.Equal(0, Host.Drawn);
    }

    [Fact]
    public void IntroDestroyMeOneUnlocksUnderworldAndRemovesTheSequence()
    {
        GameObject sequence = null; StartMenu_SnakeSequence s = null;
        Host.Load("StartMenu", () =>
        {
            sequence = Scenes.Make("Sequence");
            s = Scenes.Make("Snake", parent: sequence).With<StartMenu_SnakeSequence>(x => x.snakeAnimationSequence = sequence);
            s.gameObject.With<Animator>();
        });
        Host.Frame();
        s.DestroyMe(0);
        Host.Frame();
        Assert.True(sequence != null);
        Assert.False(PlayerPrefs.HasKey("Tutorial") || PlayerPrefs.HasKey("Underworld"));
        s.DestroyMe(1);
        Assert.Equal("Complete", PlayerPrefs.GetString("Tutorial"));
        Assert.Equal("FirstUnlock", PlayerPrefs.GetString("Underworld"));
        Host.Frame();
        Assert.True(sequence == null);
    }

    [Fact]
    public void MusicPlaysEachScenesClipFadesInIsQuietWhilePausedAndEnds()
    {
        AudioManager a = null;
        Host.Build(() => a = Scenes.Audio());
        AudioSource music = a.musicSource;
        Host.Load("StartMenu");
        Host.Frame();
        Assert.Same(a.myMusicClips[0], music.clip);
        Assert.True(music.isPlaying);
        Host.Load("Underworld", () => Scenes.Make("MainUI").With<MainUI>());
        Host.Frame();
        Assert.Same(a.myMusicClips[1], music.clip);
        Host.Seconds(1);
        Assert.Equal(0.2f, music.volume, 3);
        MainUI.instance.PauseGameButton();
        Host.Seconds(1);
        Assert.Equal(0.25f, music.volume);
        MainUI.instance.PauseGameButton();
        Host.Seconds(1);
        Assert.Equal(0.45f, music.volume, 3);
        Host.Seconds(5);
        Assert.Equal(1f, music.volume);
        foreach (var (level, clip, wait) in new[] { ("Ice", 2, 1.5f), ("Fire", 4, 1.5f), ("Heaven", 3, 1f), ("Tutorial", 3, 1f) })
        {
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
        a.inEndingScene = true; // EndingManager.Start
        Host.Seconds(1);
        Assert.Equal(0.6f, music.volume, 3);
        Host.Seconds(2);
        Assert.False(music.isPlaying);
        a.StartEndingMusic(); // EndingManager.StartZoomOut
        Host.Seconds(1);
        Assert.Same(a.myMusicClips[0], music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(0.2f, music.volume, 3);
    }
    static List<Mixpanel.Call> Sent(string name) { return Mixpanel.Sent.Where(c => c.name == name).ToList(); }

    [Fact]
    public void AnalyticsReportsOpeningLevelsQuitsRestartsResultsClosingAndTutorialProgress()
    {
        AnalyticsManager a = null;
        Host.Load("StartMenu", () => { Scenes.Audio(); a = Scenes.Analytics(); });
        Host.Frame();
        Assert.Equal(new[] { "people.set", "gameOpened" }, Mixpanel.Sent.Select(c => c.name));
        Assert.Equal("None", Mixpanel.Sent[0].properties["highestLevelPlayed"]);
        Assert.Equal(1, Mixpanel.Sent[1].properties["timesPlayed"]);
        a.timesCollided = 4;
        Host.Load("Tutorial", () => Scenes.Make("Reset").With<ResetAnalyticsVars>());
        Host.Frame();
        Assert.Equal(0, a.timesCollided);
        Assert.Equal(4, Sent("people.set")[1].properties["timesBounced"]);
        Assert.Equal(1, Sent("levelStarted")[0].properties["timesPlayed"]);
        a.UpdateTutorialProgress(3);
        a.UpdateTutorialProgress(2);
        Assert.Equal(new object[] { "10%", "50%" }, Sent("people.set").Where(c => c.properties.ContainsKey("tutorialProgress")).Skip(1).Select(c => c.properties["tutorialProgress"]));

        Host.Load("Underworld", () =>
        {
            Scenes.Camera();
            Scenes.Make("Reset").With<ResetAnalyticsVars>();
            Scenes.Make("MainUI").With<MainUI>();
            Scenes.Make("LevelManager").With<LevelManager>();
            Scenes.Make("Prefabs").With<EnemyPrefabManager>(p => p.grubPrefab = Host.Prefab("Grub", g => g.With<Enemy>()));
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
        a.LevelRestartedEvent();
        Assert.Equal(true, Sent("levelRestart")[0].properties["bossActivated"]);
        Assert.Equal(0, a.enemiesConsumed);
        Host.Frame();
        Assert.Equal(2, Sent("levelStarted").Last().properties["timesPlayed"]);
        a.damageReceived = 2;
        MainUI.instance.PauseGameButton();
        Host.Frame();
        Thread.Sleep(400);
        Host.Frame();
        MainUI.instance.PauseGameButton();
        LevelManager.instance.levelComplete = true;
        Host.Frames(3);
        Dictionary<string, object> results = Assert.Single(Sent("levelResults")).properties;
        Assert.Equal(9, results["totalSegments"]);
        Assert.Equal(2, results["damageReceived"]);
        Assert.InRange(TimeSpan.Parse((string)results["levelTime"]).TotalMilliseconds, 0, 200);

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
}
