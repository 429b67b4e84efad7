// A plain stand-in for the Unity engine, which is the host and is not rebuilt: only the members
// that src/ calls and the few that example/ needs to do the editor's part, written from those
// callers. No physics, drawing or audio decoding.
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Clones the original's whole GameObject, each component with its field values, into the
        /// scene at position, and returns the clone's component that matches original.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = (original as Component).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            clone.transform.position = position;
            foreach (Component component in source.components)
            {
                Component copy = (Component) component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            return (T) (Object) clone.components[source.components.IndexOf(original as Component)];
        }

        public static void Destroy(Object obj)
        {
            GameObject.scene.Remove(obj as GameObject);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        /// <summary>The active scene's objects, in the order that they are run.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.activeSelf && o.name == name);

        /// <summary>Calls methodName, private or not, on each behaviour that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AssetBundle : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound " + clip.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public static Vector2 zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Time
    {
        /// <summary>Seconds since the start; the example advances it by 1/60 a frame.</summary>
        public static float time;
    }

    /// <summary>The example sets the cursor, this frame's mouse move and the release.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseMove;
        public static bool mouseUp;

        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseMove.x : mouseMove.y;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    public class Camera
    {
        public static readonly Camera main = new Camera();

        /// <summary>Screen units are world units here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static float value => (float) random.NextDouble();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        public static void InitState(int seed) => random = new System.Random(seed);
    }
}

namespace UnityEngine.UI
{
    public class Slider
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static Scene active;

        /// <summary>Ends the current scene (its objects get no more frames) and records the new one.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Console.WriteLine("Loading scene " + sceneBuildIndex);
            GameObject.scene.Clear();
            active.buildIndex = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => active;
    }
}
