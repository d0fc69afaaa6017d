// Stand-in for the Unity engine (UnityEngine): camera, renderer, 2D physics and audio components.
// Devices are not rebuilt: audio and particles only print what they would play, and physics moves
// bodies by their velocity but detects no contacts (the example and the tests deliver those).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public Matrix4x4 projectionMatrix;
        /// <summary>
        /// In this stub the projection becomes a default Matrix4x4, whereas Unity rebuilds it from
        /// the camera's field of view, aspect and clip planes.
        /// </summary>
        public void ResetProjectionMatrix() { projectionMatrix = new Matrix4x4(); }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Bounds bounds;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// This stub's Play only prints the object's name and emits no particles, unlike Unity.
        /// </summary>
        public void Play() { Console.WriteLine("ParticleSystem.Play " + gameObject.name); }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyType2D bodyType;
        public float mass = 1f;

        /// <summary>A force acts for one physics step of 0.02 s; a static body ignores it.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force / mass * 0.02f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public Vector2 relativeVelocity;
        public GameObject gameObject;
    }

    /// <summary>
    /// OverlapCircleAll here tests only each object's position against the radius, while Unity
    /// tests the colliders' shapes, so a wide collider whose centre lies outside the circle is
    /// missed in this stub.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>Enabled colliders of active objects on the mask's layers whose position lies within the radius.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) => Engine.objects
            .Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0 && ((Vector2)(o.transform.position - (Vector3)point)).magnitude <= radius)
            .SelectMany(o => o.components.OfType<Collider2D>().Where(c => c.enabled)).ToArray();
    }

    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;

        /// <summary>
        /// Here isPlaying stays true until Stop is called; Unity clears it when the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("AudioSource.Play " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("AudioSource.Stop " + clip?.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Console.WriteLine("AudioSource.PlayOneShot " + clip?.name + " " + volumeScale.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
        internal string sceneName;
        internal SceneManagement.LoadSceneMode mode;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are built by the builders registered with Engine.AddScene, as the build settings list them.</summary>
    public static class SceneManager
    {
        static System.Collections.Generic.List<string> loaded = new System.Collections.Generic.List<string>();
        static System.Collections.Generic.List<AsyncOperation> pending = new System.Collections.Generic.List<AsyncOperation>();
        static string active = "";

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Loads in Single mode at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            AsyncOperation operation = LoadSceneAsync(sceneName, LoadSceneMode.Single);
            if (operation != null) operation.progress = 0.9f;
        }

        /// <summary>Progress rises over three frames to 0.9; the scene switches once activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.builders.ContainsKey(sceneName))
            {
                Console.Error.WriteLine("Scene '" + sceneName + "' is not in the build settings; nothing loaded.");
                return null;
            }
            var operation = new AsyncOperation { sceneName = sceneName, mode = mode };
            pending.Add(operation);
            return operation;
        }

        /// <summary>
        /// This stub unloads at once and returns a finished operation, whereas Unity unloads over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Unload(sceneName);
            if (active == sceneName) active = loaded.FirstOrDefault() ?? "";
            return new AsyncOperation { progress = 1f, isDone = true };
        }

        static void Unload(string sceneName)
        {
            loaded.Remove(sceneName);
            foreach (GameObject o in Engine.objects.Where(o => o.scene == sceneName).ToList()) o.Remove();
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = "";
        }

        internal static void Advance()
        {
            foreach (AsyncOperation operation in pending.ToList())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                    continue;
                }
                if (!operation.allowSceneActivation) continue;
                pending.Remove(operation);
                if (operation.mode == LoadSceneMode.Single)
                {
                    foreach (string scene in loaded.ToList()) Unload(scene);
                    active = operation.sceneName;
                }
                loaded.Add(operation.sceneName);
                Engine.building = operation.sceneName;
                Engine.builders[operation.sceneName]();
                Engine.building = null;
                operation.progress = 1f;
                operation.isDone = true;
                Engine.WakeAll();
            }
        }
    }
}
