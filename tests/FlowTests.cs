using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void SplashFadesTheLogoInAndOutThenOpensTheMenu()
    {
        Load("splash");
        var logo = Find<Image>("Logo");
        float brightest = 0;

        // The cap of 400 frames is about 13 seconds at the stub's 30 frames a second, well past
        // the 5.99 second mark the loop waits for.
        Engine.RunUntil(() =>
        {
            brightest = Math.Max(brightest, logo.color.a);
            // Using 5.99 rather than 6 leaves room for float rounding in Time.time.
            return Time.time >= 5.99f;
        }, 400);
        // Near the six second mark the splash must still be the active scene; the menu only comes
        // afterwards.
        Assert.Equal("splash", SceneManager.GetActiveScene().name);
        // An exact 1 means the fade has to reach full opacity at some frame, not just come close.
        Assert.Equal(1f, brightest);
        Assert.Equal(Vector3.one, logo.GetComponent<RectTransform>().localScale);

        Assert.True(RunUntilActive("menu", 30));
        Assert.Equal(0f, logo.color.a);
        Assert.Equal("Distance", TextManager.distanceText);
    }

    [Theory]
    [InlineData("lvl_1_1", SceneController.LoadingScene.MenuToGame, "menuToGameLoadingScene")]
    [InlineData("menu", SceneController.LoadingScene.GameToMenu, "gameToMenuLoadingScene")]
    public void LoadingSceneShowsProgressThenActivatesTheTarget(string target, SceneController.LoadingScene loadingScene, string loadingSceneName)
    {
        SceneController.LoadScene(target, loadingScene);
        // The loading scene needs two frames before it becomes the active scene.
        Engine.RunFrames(2);
        Assert.Equal(loadingSceneName, SceneManager.GetActiveScene().name);
        var bar = Find<Image>("ProgressBar");
        var shown = new List<float>();

        Assert.True(Engine.RunUntil(() =>
        {
            // Progress is sampled only while the loading scene is active, so the first sample is
            // the start value and the last is the final value before the switch.
            if (SceneManager.GetActiveScene().name == loadingSceneName) shown.Add(bar.fillAmount);
            return SceneManager.GetActiveScene().name == target;
        }, 100));
        Assert.Equal(0f, shown[0]);
        Assert.Equal(1f, shown[shown.Count - 1]);
    }

    [Fact]
    public void AdditiveLoaderAddsTheTargetAndUnloadsTheLoadingScene()
    {
        SceneController.LoadScene("menu", SceneController.LoadingScene.GameToMenu);
        Engine.RunFrame();
        var loader = Find<SceneLoader>("SceneLoader");
        // The mode is changed after one frame, before the loader starts loading the target.
        loader.loadSceneMode = LoadSceneMode.Additive;

        Assert.True(Engine.RunUntil(() => GameObject.Find("SceneLoader") == null, 100));
        Assert.NotNull(GameObject.Find("MenuMusic"));
        // After an additive load the loader's own listener must be off, with the menu's objects
        // present.
        Assert.False(loader.audioListener.enabled);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayOpensTheSavedLevelAndReturnsToTheMenu()
    {
        PlayerPrefs.SetInt("actualStageId", 2);
        PlayerPrefs.SetInt("actualSectionId", 3);
        Load("splash");
        Assert.True(RunUntilActive("menu", 300));

        GameController.PlayGame();
        // The saved stage 2 and section 3 make up the scene name "lvl_2_3".
        Assert.True(RunUntilActive("lvl_2_3", 100));

        SceneController.LoadScene("menu", SceneController.LoadingScene.GameToMenu);
        Assert.True(RunUntilActive("menu", 100));
    }

    [Fact]
    public void MusicAndSoundsSwitchedOffAreSavedAndHonoured()
    {
        GameData.EnableMusic(false);
        GameData.EnableSounds(false);
        // Switched-off flags are stored as the integer 0.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("isMusicEnabled"), PlayerPrefs.GetInt("isSoundsEnabled")));

        Load("menu");
        Assert.False(Find<MenuMusicController>("MenuMusic").musicSource.isPlaying);
        Load("lvl_1_1");
        var music = Find<LevelMusicController>("LevelMusic");
        music.PlayExplosionSound();
        music.PlayCoinSound();
        music.StopBackgroundMusic();
        Engine.RunFrames(30);

        Assert.False(music.musicSource.isPlaying);
        // The captured output must not mention any AudioSource call after the clips are requested
        // with sounds off.
        Assert.DoesNotContain("AudioSource.", output.ToString());
    }

    [Fact]
    public void EachLevelFadesInItsOwnLoopAndPlaysItsEffects()
    {
        GameData.EnableMusic(true);
        GameData.EnableSounds(true);
        LevelMusicController music = null;
        for (int level = 1; level <= 4; level++)
        {
            GameData.SetActualLevelId(level);
            Load("lvl_" + level + "_1");
            // Twenty frames are enough for the loop to fade up to its 0.7 volume.
            Engine.RunFrames(20);
            music = Find<LevelMusicController>("LevelMusic");
            // Each level has its own loop, gpLoop1 to gpLoop4.
            Assert.Equal("gpLoop" + level, music.musicSource.clip.name);
            Assert.True(music.musicSource.isPlaying);
            // The volume is compared to 3 decimal places because the fade approaches 0.7 in float
            // steps.
            Assert.Equal(0.7f, music.musicSource.volume, 3);
        }

        music.StopBackgroundMusic();
        Engine.RunFrames(20);
        Assert.False(music.musicSource.isPlaying);
        // After the fade-out the volume must be exactly 0 and the source stopped.
        Assert.Equal(0f, music.musicSource.volume);
        music.SetPitch(0.5f);
        // SetPitch changes the music source and the sound source alike.
        Assert.Equal((0.5f, 0.5f), (music.musicSource.pitch, music.soundSource.pitch));

        music.PlayClickSound();
        music.PlayShotSound();
        music.PlayZombieRoarSound();
        music.PlayZombieDeathSound();
        music.PlayZombieSplatSound();
        music.PlayExplosionSound();
        music.PlayCrateBreakSound();
        music.PlayCoinSound();
        string[] clips = { "buttonClick", "shot", "zombieRoar", "zombieDeath", "zombieSplat", "explosion", "crateBreak", "coin" };
        Assert.Equal(clips, OneShots());
    }

    [Fact]
    public void MenuMusicFadesInAndOutAndPlaysItsEffects()
    {
        GameData.EnableMusic(true);
        GameData.EnableSounds(true);
        Load("menu");
        var music = Find<MenuMusicController>("MenuMusic");
        // The music starts playing near silence and then fades in.
        Assert.True(music.musicSource.isPlaying && music.musicSource.volume < 0.1f);
        Engine.RunFrames(20);
        Assert.Equal(0.7f, music.musicSource.volume, 3);

        music.PlayClickSound();
        music.PlayDrillSound();
        music.PlayKatchingSound();
        music.PlayCoinSound();
        music.StopBackgroundMusic();
        Engine.RunFrames(20);

        Assert.Equal(new[] { "buttonClick", "drill", "katching", "coin" }, OneShots());
        Assert.False(music.musicSource.isPlaying);
    }
}
