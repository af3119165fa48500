// Stand-in for the Unity engine: its static services and the components that only hold what the game sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
    }

    public static class Input
    {
        /// <summary>Set by the host: the finger is down at mousePosition.</summary>
        public static bool fingerDown;
        public static Vector3 mousePosition;

        /// <summary>
        /// Only button 0 can ever be down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && fingerDown;
    }

    /// <summary>A portrait phone.</summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, where Unity reports the device's real screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    /// <summary>
    /// Load finds any scene object by name; Unity loads an asset from a Resources folder instead.
    /// </summary>
    public static class Resources
    {
        /// <summary>The prefab of that name.</summary>
        public static Object Load(string path) => Engine.objects.Find(g => g.name == path);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory: loaded at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
        public static void DeleteAll() => Values.Clear();
    }

    public class Camera : Component
    {
        public Color backgroundColor;
        public float orthographicSize = 5;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);

        /// <summary>Orthographic: pixel (0, 0) is the bottom left of the view.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 at = transform.position;
            float half = orthographicSize;
            return new Vector3(at.x + (p.x * 2 / Screen.width - 1) * half * Screen.width / Screen.height,
                at.y + (p.y * 2 / Screen.height - 1) * half, at.z + p.z);
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component { }

    public class Material : Object
    {
        public int renderQueue;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public string sortingLayerName;
    }

    public class TrailRenderer : Renderer { }

    public class Projector : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        /// <summary>The last state played.</summary>
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public class CanvasGroup : Component
    {
        public bool interactable, blocksRaycasts;
    }

    public class RectTransform : Transform { }

    public class AudioSource : Component
    {
        public float volume = 1;
    }

    public class Sprite : Object { }

    public class Canvas : Component { }
}
