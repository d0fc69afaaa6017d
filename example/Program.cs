// The example does the Unity player's part: Scenes builds in code the objects that the game's scene
// files would hold (art is a blank placeholder: clips by name, sprites with a size), and Main loads
// the first scene and runs frames through the game's flow.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene builders: each one creates a scene's objects with New and wires their public fields
/// directly. SceneManager.Advance runs a builder while Engine.building holds the scene's name, so
/// no Awake fires until the whole scene is wired, just as if the fields had come from a scene file.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Maps each scene name the game loads to its builder. The four-by-three loop adds twelve level
    /// scenes, lvl_1_1 through lvl_4_3, all sharing one builder. A level or section id outside 1..4
    /// or 1..3 has no scene, so SceneManager.LoadSceneAsync prints an error and returns null.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("splash", Splash);
        Engine.AddScene("menu", Menu);
        // Both loading scenes use the same builder, a SceneLoader with loadOnStart true. The
        // splash builds its own loader with false.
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
        // Adding a RectTransform replaces the object's plain Transform (GameObject.Add swaps it
        // in). That is what gives the logo the localScale shrunk here, and the new transform
        // starts at position zero.
        logo.AddComponent<RectTransform>().localScale = Vector3.one * 0.8f;
        splash.dallefenLogoImg = logo.AddComponent<Image>();
        // Alpha 0 makes the logo image start fully transparent.
        splash.dallefenLogoImg.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// The progress bar and fade overlay are images on their own objects, and the AudioListener
    /// goes on the loader's object. The loader is returned so Splash can hand it to SplashLoader.
    /// </summary>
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
        // The loop clip is set on musicSource itself. Fill below sets only the controller's own
        // AudioClip fields, so it leaves this clip alone.
        music.musicSource.clip = new AudioClip { name = "menuLoop" };
        music.soundSource = music.gameObject.AddComponent<AudioSource>();
        // Every public AudioClip field of MenuMusicController gets a blank clip named after the
        // field.
        Fill(music, name => new AudioClip { name = name });
    }

    public static void Level()
    {
        var level = New("LevelController").AddComponent<LevelController>();
        // Zombie.Start finds this controller by this tag through FindGameObjectWithTag.
        level.gameObject.tag = "LevelController";
        // The car goes on layer 8, the one layer Program.Drive masks out, so its overlap test
        // never returns the car itself.
        level.carController = New("Car", null, 8).AddComponent<CarController>();
        level.carController.gameObject.AddComponent<Rigidbody2D>();
        level.carController.gameObject.AddComponent<BoxCollider2D>();
        level.musicController = New("LevelMusic").AddComponent<LevelMusicController>();
        level.musicController.musicSource = level.musicController.gameObject.AddComponent<AudioSource>();
        level.musicController.soundSource = level.musicController.gameObject.AddComponent<AudioSource>();
        Fill(level.musicController, name => new AudioClip { name = name });
        level.cameraShake = New("CameraShake").AddComponent<CameraShake>();
        // As a child of the car, the camera follows it. New puts the camera at the car's origin,
        // and the next line pulls it back to local z = -10.
        level.cameraShake.mainCamera = New("Main Camera", level.carController.transform).AddComponent<Camera>();
        level.cameraShake.mainCamera.transform.localPosition = new Vector3(0, 0, -10);

        var pooler = New("LevelObjectPooler").AddComponent<LevelObjectPooler>();
        pooler.gameObject.tag = "LevelObjectPooler";
        // There is one crate prefab and one plank prefab, and three pools share each: crate pools
        // are built with canGrow false, plank pools with true.
        GameObject crate = Obstacle("crate"), plank = Obstacle("plank");
        pooler.crate1OP = Pool(crate, pooler, false);
        pooler.crate2OP = Pool(crate, pooler, false);
        pooler.crate3OP = Pool(crate, pooler, false);
        pooler.woodPlank1OP = Pool(plank, pooler, true);
        pooler.woodPlank2OP = Pool(plank, pooler, true);
        pooler.woodPlank3OP = Pool(plank, pooler, true);

        var spawner = New("ObstacleSpawner").AddComponent<ObstacleSpawner>();
        // The spawner stands at x = 15 with a trigger collider, so Drive sends it OnTriggerEnter2D
        // once the car is within one unit of it.
        spawner.transform.localPosition = new Vector3(15, 0, 0);
        spawner.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        spawner.obstacles = new[] { New("crateMarker", spawner.transform).transform, New("woodMarker", spawner.transform).transform };
        // Marker positions are local to the spawner; with the spawner at x = 15 they sit at world
        // x = 20 and 24.
        spawner.obstacles[0].localPosition = new Vector3(5, 0, 0);
        spawner.obstacles[1].localPosition = new Vector3(9, 0, 0);

        // The barrel at x = 40 has a non-trigger collider, so Drive hands it a Collision2D. Its
        // Rigidbody2D starts Dynamic and at rest.
        var barrel = New("Barrel").AddComponent<Explosion>();
        barrel.transform.localPosition = new Vector3(40, 0, 0);
        barrel.barrelsRenderer = barrel.gameObject.AddComponent<SpriteRenderer>();
        barrel.explosionParticles = barrel.gameObject.AddComponent<ParticleSystem>();
        barrel.collider = barrel.gameObject.AddComponent<BoxCollider2D>();
        barrel.rigidBody = barrel.gameObject.AddComponent<Rigidbody2D>();

        // The zombie sits on layer 17 with a collider but no Rigidbody2D. Its head child has a
        // body but no collider, so Drive's contact reaches only the Zombie object.
        var zombie = New("Zombie", null, 17).AddComponent<Zombie>();
        zombie.transform.localPosition = new Vector3(45, 0, 0);
        zombie.gameObject.AddComponent<BoxCollider2D>();
        zombie.bodyParts = new[] { New("ZombieHead", zombie.transform).AddComponent<Rigidbody2D>() };

        // The collector is placed at x = -20, behind the car's start at x = 0.
        New("ObjectCollector").AddComponent<ObjectCollector>().transform.localPosition = new Vector3(-20, 0, 0);

        var parallax = New("Parallax").AddComponent<Parallax>();
        parallax.cameraTransform = level.cameraShake.mainCamera.transform;
        parallax.parallaxSpeed = new Vector3(0.5f, 1, 1);
        parallax.parallaxCameraOffset = 5;
        parallax.layers = new Transform[3];
        // Three tiles, each 20 wide, at x = -20, 0 and 20, lie side by side across x = -30 to 30.
        for (int i = 0; i < 3; i++)
        {
            GameObject tile = New("Backdrop" + i, parallax.transform);
            tile.AddComponent<SpriteRenderer>().bounds = new Bounds { size = new Vector3(20, 10, 0) };
            tile.transform.localPosition = new Vector3(20 * i - 20, 0, 0);
            parallax.layers[i] = tile.transform;
        }

        var texts = New("LevelTexts").AddComponent<LevelTextController>();
        // Each public TextMeshProUGUI field gets a label on its own child object, named after the
        // field.
        Fill(texts, name => New(name, texts.transform).AddComponent<TextMeshProUGUI>());
    }

    /// <summary>A crate or plank prefab: inactive, on layer 11, with two loose parts.</summary>
    static GameObject Obstacle(string name)
    {
        // Obstacles sit on layer 11, apart from the car's layer 8. The prefab is deactivated at
        // the end, and while inactive it does not wake, and Find, FindGameObjectWithTag and
        // OverlapCircleAll all pass over it.
        GameObject prefab = New(name, null, 11);
        var obstacle = prefab.AddComponent<Obstacle>();
        obstacle.spriteRenderer = prefab.AddComponent<SpriteRenderer>();
        obstacle.rb2D = prefab.AddComponent<Rigidbody2D>();
        obstacle.boxColl2D = prefab.AddComponent<BoxCollider2D>();
        obstacle.obstacleParts = new ObstaclePart[2];
        for (int i = 0; i < 2; i++)
        {
            var part = New(name + "Part" + i, prefab.transform).AddComponent<ObstaclePart>();
            // The offset i - 0.5 puts the two parts at local x = -0.5 and 0.5.
            part.transform.localPosition = new Vector3(i - 0.5f, 0, 0);
            // Instantiate remaps this reference and the obstacleParts array, so the parts of each
            // copy point at that copy's Obstacle, not the prefab's.
            part.obstacle = obstacle;
            part.spriteRenderer = part.gameObject.AddComponent<SpriteRenderer>();
            part.rb2D = part.gameObject.AddComponent<Rigidbody2D>();
            // Each part is also deactivated on its own, so it stays hidden even after a pooled
            // copy of the prefab is activated.
            part.gameObject.SetActive(false);
            obstacle.obstacleParts[i] = part;
        }
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// Sets pooledAmount to 2 and canGrow as passed in. Pools are named after their prefab, so
    /// three pools share the name cratePool and three share plankPool.
    /// </summary>
    static ObjectPooler Pool(GameObject prefab, LevelObjectPooler pooler, bool canGrow)
    {
        var pool = New(prefab.name + "Pool", pooler.transform).AddComponent<ObjectPooler>();
        pool.pooledObject = prefab;
        pool.pooledAmount = 2;
        pool.canGrow = canGrow;
        return pool;
    }

    /// <summary>
    /// Creates the object in the scene being built, or else in the active scene, on the given
    /// layer. Setting parent keeps the world pose, so resetting localPosition afterwards is what
    /// places the child on its parent's origin. For example, a marker made under the spawner at x =
    /// 15 would otherwise get local x = -15.
    /// </summary>
    static GameObject New(string name, Transform parent = null, int layer = 0)
    {
        var o = new GameObject(name) { layer = layer };
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3();
        return o;
    }

    /// <summary>Each field of type T (clips, labels) gets a blank one named after the field.</summary>
    static void Fill<T>(MonoBehaviour owner, Func<string, T> make)
    {
        // GetFields gives the owner's public fields; only those whose type is exactly T are set,
        // each to make(field name).
        foreach (FieldInfo field in owner.GetType().GetFields())
            if (field.FieldType == typeof(T)) field.SetValue(owner, make(field.Name));
    }
}

/// <summary>
/// Runs the game's flow in order: splash to menu, menu to the chosen level section, a drive, then
/// back to the menu. Main returns 0 only if every step reaches its scene within its frame limit;
/// otherwise it returns 1.
/// </summary>
public static class Program
{
    /// <summary>
    /// Holds the last scene name printed, so each change of active scene is printed once.
    /// </summary>
    static string shown = "";

    public static int Main()
    {
        Scenes.Register();
        // LoadScene queues the splash with its progress already at 0.9, so the splash is built at
        // the end of the first frame.
        SceneManager.LoadScene("splash");
        if (!RunUntil("menu")) return 1;
        GameController.PlayGame();
        // The scene name comes from the level and section ids GameData holds after PlayGame, so it
        // must be one of the names Register added.
        if (!RunUntil("lvl_" + GameData.GetActualLevelId() + "_" + GameData.GetActualSectionId())) return 1;
        Drive(GameObject.Find("Car"));

        SceneController.LoadScene("menu", SceneController.LoadingScene.GameToMenu);
        return RunUntil("menu") ? 0 : 1;
    }

    /// <summary>The car drives right for five seconds; whatever comes within a unit of it is touched
    /// once, as the physics would report it: a trigger gets the car's collider, others a collision.</summary>
    static void Drive(GameObject car)
    {
        var body = car.GetComponent<Rigidbody2D>();
        // The car moves 12 units per second to the right; each frame the engine moves it by its
        // velocity times deltaTime.
        body.velocity = new Vector2(12, 0);
        var touched = new HashSet<GameObject>();
        // Runs 150 frames. Each frame runs the whole engine loop first, then tests the car's new
        // position.
        for (int frame = 0; frame < 150; frame++)
        {
            Engine.RunFrame();
            // The mask ~(1 << 8) selects every layer except the car's layer 8. Only object
            // positions within 1 unit of the car count.
            foreach (Collider2D other in Physics2D.OverlapCircleAll(car.transform.position, 1, ~(1 << 8)))
            {
                // HashSet.Add returns false for an object already touched, so each object gets one
                // enter message even if it stays in range for several frames.
                if (!touched.Add(other.gameObject)) continue;
                // A trigger receives the car's collider. Anything else receives a Collision2D
                // carrying the car's current velocity, with the car as the other object.
                object contact = other.isTrigger ? car.GetComponent<Collider2D>() : new Collision2D { relativeVelocity = body.velocity, gameObject = car };
                other.gameObject.SendMessage(other.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", contact);
            }
        }
        Console.WriteLine("The car drove to x = " + car.transform.position.x);
    }

    /// <summary>Runs frames until the scene is active, printing each scene as it becomes active.</summary>
    static bool RunUntil(string scene) => Engine.RunUntil(() =>
    {
        // Engine.RunUntil calls this before each frame and once more at the end, so a scene
        // reached on the very last allowed frame still counts.
        string active = SceneManager.GetActiveScene().name;
        if (active != shown) Console.WriteLine("Scene: " + (shown = active));
        return active == scene;
    }, 1000);
}
