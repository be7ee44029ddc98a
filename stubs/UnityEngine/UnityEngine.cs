// A plain stand-in for the few Unity engine members that the game's scripts call, with the frame
// loop that plays the engine's part. It is not the engine: it renders nothing and prints the GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;

        // As in the engine, an object counts as true while it exists and is not destroyed.
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.scene.SelectMany(g => g.components).OfType<T>().ToArray();

        // The scripts destroy only GameObjects; its components and children go with it.
        public static void Destroy(Object o)
        {
            GameObject gameObject = (GameObject)o;
            gameObject.destroyed = true;
            Engine.scene.Remove(gameObject);
            gameObject.components.ForEach(c => c.destroyed = true);
            gameObject.transform.children.ForEach(c => Destroy(c.gameObject));
        }
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles;
        internal List<Transform> children = new List<Transform>();
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public Vector2 position, size;
        public Rect(Vector2 position, Vector2 size) { this.position = position; this.size = size; }
    }

    // The camera looks along z, so a ray is its starting point.
    public struct Ray { public Vector3 origin; }

    public struct RaycastHit { public Transform transform; }

    // Covers the square of side 2 * extents around its object's x, y.
    public class Collider : Component { public float extents = 20; }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            Collider collider = Object.FindObjectsOfType<Collider>().FirstOrDefault(c =>
                Math.Abs(c.transform.position.x - ray.origin.x) <= c.extents && Math.Abs(c.transform.position.y - ray.origin.y) <= c.extents);
            hit = new RaycastHit { transform = collider?.transform };
            return collider != null;
        }
    }

    // Maps screen x, y straight to world x, y and back.
    public class Camera : Component
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position };
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count) { }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool leftButtonDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonDown;
    }

    public static class Time { public static float deltaTime; }

    public static class Screen { public static int height = 600; }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) => Console.WriteLine($"box at ({position.position.x}, {position.position.y}): {text}");
    }

    // Kept as key=value lines in a file, so they last from one run to the next.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // The engine's loop: Awake and Start once to each new MonoBehaviour, then Update and OnGUI.
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (string message in new[] { "Update", "OnGUI" })
                foreach (MonoBehaviour b in behaviours) Send(b, message);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) Send(b, "OnApplicationQuit");
        }

        static void Send(MonoBehaviour b, string message)
        {
            if (b) b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }
    }
}
