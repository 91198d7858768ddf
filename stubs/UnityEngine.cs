// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), written
// for this project from what the Game scene's scripts call: objects, components, 2D math, input,
// time and saved ints. No renderer; Engine.cs runs the frames, coroutines and the plain physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Components are copied field by field. A script's reference to another object inside the
        /// prefab therefore still points at the prefab's object, whereas Unity redirects such
        /// references to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Takes effect at the end of the frame, or t seconds later.
        public static void Destroy(GameObject obj, float t = 0)
        {
            // Only whole GameObjects can be destroyed here; Unity's Destroy takes any Object,
            // components included.
            Engine.destroys.Add((obj, Engine.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, as Unity would send.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// The Transform is not in the component list, so GetComponent&lt;Transform&gt;() gives
        /// null here, whereas Unity returns the transform.
        /// </summary>
        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components)
            {
                Component clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Positions and rotations are world values made from the parent's; rotation is about z only.
    public class Transform : Component
    {
        public Vector3 localPosition;
        float localAngle;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        float angle
        {
            get { return localAngle + (parent == null ? 0 : parent.angle); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Turn(localPosition, parent.angle); }
            set { localPosition = parent == null ? value : Turn(value - parent.position, -parent.angle); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, angle); }
            set { localAngle = value.angle - (parent == null ? 0 : parent.angle); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(0, 0, localAngle); }
            set { localAngle = value.angle; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, (angle % 360 + 360) % 360); }
        }

        public Vector3 up
        {
            get { return Turn(new Vector3(0, 1), angle); }
        }

        public void Rotate(float x, float y, float z)
        {
            // x and y are ignored here, whereas Unity also turns about those axes.
            localAngle += z;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float rad = degrees * Mathf.Deg2Rad;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public void Normalize()
        {
            float length = (float)Math.Sqrt(x * x + y * y + z * z);
            if (length > 0)
            {
                this = this * (1 / length);
            }
        }
    }

    // Rotations about z only: z and w are the quaternion's own components.
    public struct Quaternion
    {
        public float z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

        internal float angle { get { return 2 * Mathf.Atan2(z, w) * Mathf.Rad2Deg; } }

        public static Quaternion Euler(float x, float y, float z)
        {
            double half = z * Mathf.Deg2Rad / 2;
            return new Quaternion { z = (float)Math.Sin(half), w = (float)Math.Cos(half) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public const float Deg2Rad = 0.01745329f;

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // The upper bound is left out.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        // The upper bound is in.
        public static float Range(float min, float max)
        {
            return min + (max - min) * generator.Next(0x1000001) / 0x1000000;
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum KeyCode { F }

    // The host sets the touch (the mouse) and the keys pressed for the next frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static bool mouseUp;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// The button number is ignored, so every button reads as the one touch.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    // Kept for the run only; the host reads Saved.
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, int> Saved = new SortedDictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            // Values live only in this dictionary for the run, whereas Unity's PlayerPrefs keep
            // them between runs.
            Saved[key] = value;
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    // A blank placeholder of 1 x 1 unit.
    public class Sprite : Object
    {
        public Bounds bounds { get { return new Bounds { size = new Vector3(1, 1) }; } }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        public Color color;
        public int sortingOrder;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 center = transform.position;
            // The camera's rotation is ignored and orthographic projection is assumed, whereas
            // Unity also handles rotated and perspective cameras.
            return new Vector3(center.x + (point.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height,
                center.y + (point.y / Screen.height * 2 - 1) * orthographicSize, point.z);
        }
    }

    public class Animator : Component
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
            Engine.Log("anim " + gameObject.name + " " + stateName);
        }
    }

    public class AudioSource : Component
    {
        public int plays;

        public void Play()
        {
            plays++;
            Engine.Log("sound " + gameObject.name);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        // A force over one 0.02 s physics step, on a mass of 1.
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
        }
    }

    // An axis-aligned box around its object's position.
    public class Collider2D : Component
    {
        /// <summary>
        /// Unity's Collider2D is abstract and has no size. This one acts as a box that ignores
        /// rotation and scale.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The scene ends at the end of the frame; Engine builds the new one.
        public static void LoadScene(string name)
        {
            Engine.pendingScene = name;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
