// Stands in for Unity's engine core (UnityEngine): objects, components, transforms, resources and
// the small services that the game calls. Not Unity: only what the game and the player use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original) {
            GameObject copy = original.Copy();
            copy.GoLive();
            return copy;
        }

        public static void Destroy(GameObject obj) => obj.Kill();
        public static void DestroyImmediate(GameObject obj) => obj.Kill();
        // The player never unloads a scene: nothing to keep.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name) {
            this.name = name;
            AddComponent(typeof(RectTransform));
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        internal GameObject Copy() {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.components.Clear();
            copy.components.AddRange(components.Select(c => c.Copy(copy)));
            foreach (Transform child in transform.children) {
                child.gameObject.Copy().transform.SetParent(copy.transform);
            }
            return copy;
        }

        // Makes the hierarchy live; each component gets Awake, unless its object was destroyed meanwhile.
        internal void GoLive() {
            List<GameObject> tree = Tree().ToList();
            Live.AddRange(tree);
            foreach (Component component in tree.SelectMany(g => g.components).ToList()) {
                component.Send("Awake");
            }
        }

        internal void Kill() {
            transform.SetParent(null);
            foreach (GameObject g in Tree()) {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                Live.Remove(g);
            }
        }

        internal void SendAll(string message, object arg) {
            foreach (Component component in components.ToList()) {
                component.Send(message, arg);
            }
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy(GameObject to) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = to;
            copy.started = false;
            if (copy is Transform transform) {
                transform.parent = null;
                transform.children = new List<Transform>();
            }
            if (copy is UI.Button button) {
                button.onClick = new UI.Button.ButtonClickedEvent();
            }
            return copy;
        }

        // Calls a message by name, private too; what it throws is printed and the game goes on.
        internal void Send(string message, params object[] args) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || destroyed) {
                return;
            }
            try {
                method.Invoke(this, args);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Component { }

    // Every transform is a RectTransform; positions have no rotation.
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; internal set; }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 position => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);

        public void Translate(Vector3 translation) {
            Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
            localPosition += new Vector3(translation.x / scale.x, translation.y / scale.y, translation.z / scale.z);
        }

        // Keeps the local position and scale.
        public void SetParent(Transform newParent) {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 down => new Vector2(0, -1);
        public Vector2 normalized => x == 0 && y == 0 ? zero : this * (1 / MathF.Sqrt(x * x + y * y));
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();
        public static float value => (float)random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static void InitState(int seed) => random = new System.Random(seed);
    }

    public static class Time
    {
        // The player's fixed frame.
        public static float fixedDeltaTime => 0.02f;
        public static float smoothDeltaTime => fixedDeltaTime;
    }

    public static class Input
    {
        // Set by the player's `key` command.
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static float GetAxisRaw(string axisName) => Axes.GetValueOrDefault(axisName);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    // Kept in PlayerPrefs.txt in the working directory.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, int> Read() => File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value) {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FileName, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        // The prefabs, built and registered by the player.
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        // Anything but a prefab is read from the file at that path under Assets/Resources, any extension.
        public static T Load<T>(string path) where T : Object {
            if (typeof(T) == typeof(GameObject)) {
                return Prefabs.GetValueOrDefault(path) as T;
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Assets/Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) {
                return null;
            }
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(path);
            if (asset is TextAsset textAsset) {
                textAsset.text = File.ReadAllText(file);
            }
            return asset;
        }
    }

    public class HideInInspector : Attribute { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { public string text; }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    // The sound stand-in: prints the clip's name.
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("♪ " + clip.name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }
}
