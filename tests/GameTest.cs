using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine afresh, with the example's scenes, on a new empty save folder, and
/// reads what the stand-in printed (audio, particles) from output.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Engine.Reset();
        Scenes.Register();
        Console.SetOut(output);
    }

    /// <summary>Starts the game's boot as the splash scene does: GameController.Awake on an active object.</summary>
    protected static void Boot() => new GameObject("GameController").AddComponent<GameController>();

    /// <summary>Loads the scene and runs the frames that wake and start it.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.RunFrames(2);
    }

    protected static bool RunUntilActive(string scene, int maxFrames) => Engine.RunUntil(() => SceneManager.GetActiveScene().name == scene, maxFrames);

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>The clips played as one-shots so far, without their variant number (coin1 gives coin).</summary>
    protected string[] OneShots() => output.ToString().Split('\n').Where(l => l.StartsWith("AudioSource.PlayOneShot"))
        .Select(l => l.Split(' ')[1].TrimEnd('1', '2', '3')).ToArray();
}
