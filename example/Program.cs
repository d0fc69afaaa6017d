// The example does the Unity player's part: Scenes builds in code the objects that the game's scene
// files would hold (art is a blank placeholder: clips by name, sprites with a size), and Main loads
// the first scene and runs frames through the game's flow.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("splash", Splash);
        Engine.AddScene("menu", Menu);
        Engine.AddScene("menuToGameLoadingScene", () => Loader(true));
        Engine.AddScene("gameToMenuLoadingScene", () => Loader(true));
        for (int level = 1; level <= 4; level++)
            for (int section = 1; section <= 3; section++)
                Engine.AddScene("lvl_" + level + "_" + section, Level);
    }

    public static void Splash()
    {
        New("GameController").AddComponent<GameController>();
        var splash = New("SplashLoader").AddComponent<SplashLoader>();
        splash.sceneLoader = Loader(false);
        GameObject logo = New("Logo");
        logo.AddComponent<RectTransform>().localScale = Vector3.one * 0.8f;
        splash.dallefenLogoImg = logo.AddComponent<Image>();
        splash.dallefenLogoImg.color = new Color(1, 1, 1, 0);
    }

    public static SceneLoader Loader(bool loadOnStart)
    {
        var loader = New("SceneLoader").AddComponent<SceneLoader>();
        loader.loadOnStart = loadOnStart;
        loader.progressBar = New("ProgressBar").AddComponent<Image>();
        loader.fadeOverlay = New("FadeOverlay").AddComponent<Image>();
        loader.audioListener = loader.gameObject.AddComponent<AudioListener>();
        return loader;
    }

    public static void Menu()
    {
        var music = New("MenuMusic").AddComponent<MenuMusicController>();
        music.musicSource = music.gameObject.AddComponent<AudioSource>();
        music.musicSource.clip = new AudioClip { name = "menuLoop" };
        music.soundSource = music.gameObject.AddComponent<AudioSource>();
        Clips(music);
    }

    public static void Level()
    {
        var level = New("LevelController").AddComponent<LevelController>();
        level.gameObject.tag = "LevelController";
        level.carController = New("Car", null, 8).AddComponent<CarController>();
        level.carController.gameObject.AddComponent<Rigidbody2D>();
        level.carController.gameObject.AddComponent<BoxCollider2D>();
        level.musicController = New("LevelMusic").AddComponent<LevelMusicController>();
        level.musicController.musicSource = level.musicController.gameObject.AddComponent<AudioSource>();
        level.musicController.soundSource = level.musicController.gameObject.AddComponent<AudioSource>();
        Clips(level.musicController);
        level.cameraShake = New("CameraShake").AddComponent<CameraShake>();
        level.cameraShake.mainCamera = New("Main Camera", level.carController.transform).AddComponent<Camera>();
        level.cameraShake.mainCamera.transform.localPosition = new Vector3(0, 0, -10);
    }

    static GameObject New(string name, Transform parent = null, int layer = 0)
    {
        var o = new GameObject(name) { layer = layer };
        o.transform.parent = parent;
        return o;
    }

    /// <summary>Each clip field gets a blank clip named after it.</summary>
    static void Clips(MonoBehaviour controller)
    {
        foreach (FieldInfo field in controller.GetType().GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(controller, new AudioClip { name = field.Name });
    }
}

public static class Program
{
    static string shown = "";

    public static int Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("splash");
        if (!RunUntil("menu")) return 1;
        GameController.PlayGame();
        if (!RunUntil("lvl_" + GameData.GetActualLevelId() + "_" + GameData.GetActualSectionId())) return 1;
        Transform car = GameObject.Find("Car").transform;
        car.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
        Engine.RunFrames(90);
        Console.WriteLine("The car drove to x = " + car.position.x);
        SceneController.LoadScene("menu", SceneController.LoadingScene.GameToMenu);
        return RunUntil("menu") ? 0 : 1;
    }

    /// <summary>Runs frames until the scene is active, printing each scene as it becomes active.</summary>
    static bool RunUntil(string scene) => Engine.RunUntil(() =>
    {
        string active = SceneManager.GetActiveScene().name;
        if (active != shown) Console.WriteLine("Scene: " + (shown = active));
        return active == scene;
    }, 1000);
}
