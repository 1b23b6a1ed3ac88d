// Stand-in for the Unity engine's core (UnityEngine): objects and components, transforms, the
// MonoBehaviour messages and coroutines, time, input, settings and the small helpers the game
// calls. Nothing is rendered; PlayerLoop.cs runs the frames that Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string nameValue;
        internal bool destroyed;

        public virtual string name
        {
            get { return nameValue; }
            set { nameValue = value; }
        }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.destroyed;
            bool bIsNull = (object)b == null || b.destroyed;

            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object otherObject ? this == otherObject : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            PlayerLoop.Awaken(clone);
            return clone;
        }

        /// <summary>
        /// Destroy acts only on a GameObject, and at once; any other Object, such as a single
        /// component, is left as it is. Unity also removes a component given to Destroy, and it
        /// delays the destruction until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                PlayerLoop.DestroyObject(gameObject);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;

        public int layer;
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        /// <summary>
        /// A RectTransform among the types makes this a UI object, as in Unity.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            PlayerLoop.roots.Add(this);

            foreach (Type type in types.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            ActivityChanged(wasActive);
        }

        internal void ActivityChanged(bool wasActive)
        {
            if (wasActive && !activeInHierarchy)
            {
                PlayerLoop.Deactivate(this);
            }
            else if (!wasActive && activeInHierarchy)
            {
                PlayerLoop.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            PlayerLoop.Awaken(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return default(T);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);

            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.behaviours.Add(behaviour);
            }
        }

        /// <summary>
        /// Copies this object, its components and its children, keeping local poses and active
        /// states; the copies are not awake yet.
        /// </summary>
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.layer = layer;
            copy.tag = tag;
            copy.activeSelfValue = activeSelfValue;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.AttachTo(parent);

            foreach (Component component in components.Where(component => !(component is Transform)))
            {
                copy.Attach(component.Copy());
            }

            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub, enabled is a plain field, so changing it sends no OnEnable or OnDisable.
        /// Unity sends these messages when a script is enabled or disabled.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal bool IsLive
        {
            get { return !destroyed && awoken && enabled && gameObject.activeInHierarchy; }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        internal void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                StopCoroutine(coroutine);
            }
        }

        /// <summary>
        /// Calls the message method (Awake, Start, Update, ...) if this script declares one.
        /// </summary>
        internal void Send(string message)
        {
            (Type, string) key = (GetType(), message);

            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[key] = method;
            }

            if (method != null)
            {
                method.Invoke(this, null);
            }
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = false;
            copy.started = false;
            copy.coroutines = new List<Coroutine>();
            return copy;
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private int resumeFrame;
        private float resumeTime;
        private Coroutine waitingFor;
        private Coroutine waiter;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get
            {
                return !done && PlayerLoop.frameCount >= resumeFrame && Time.time >= resumeTime &&
                    (waitingFor == null || waitingFor.done);
            }
        }

        /// <summary>
        /// Runs the routine to its next yield: null waits a frame, WaitForSeconds scaled game time,
        /// a Coroutine until it ends, when this one goes on at once.
        /// </summary>
        internal void Step()
        {
            object current;

            do
            {
                if (!routine.MoveNext())
                {
                    owner.StopCoroutine(this);

                    if (waiter != null && waiter.Ready)
                    {
                        waiter.Step();
                    }

                    return;
                }

                current = routine.Current;
                waitingFor = current as Coroutine;
            }
            while (waitingFor != null && waitingFor.done);

            if (waitingFor != null)
            {
                waitingFor.waiter = this;
            }

            resumeFrame = PlayerLoop.frameCount + 1;
            resumeTime = current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get
            {
                return parentValue == null ? localPosition :
                    parentValue.position + parentValue.rotation * Vector3.Scale(parentValue.lossyScale, localPosition);
            }
            set
            {
                localPosition = parentValue == null ? value :
                    Vector3.Scale(Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position), Vector3.Inverse(parentValue.lossyScale));
            }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        /// <summary>
        /// Moves under the new parent, keeping the world pose.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;

            AttachTo(newParent);
            position = worldPosition;
            rotation = worldRotation;
            localScale = newParent == null ? worldScale : Vector3.Scale(worldScale, Vector3.Inverse(newParent.lossyScale));
            gameObject.ActivityChanged(wasActive);
        }

        internal void AttachTo(Transform newParent)
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            else
            {
                PlayerLoop.roots.Remove(gameObject);
            }

            parentValue = newParent;

            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                PlayerLoop.roots.Add(gameObject);
            }
        }

        /// <summary>
        /// Turns about an axis of the world; the game rotates in world space only.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }

    public enum Space
    {
        World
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

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        internal static Vector3 Inverse(Vector3 a)
        {
            return new Vector3(1f / a.x, 1f / a.y, 1f / a.z);
        }

        /// <summary>
        /// Prints at most two decimals and drops trailing zeros, so (1, 0.5, 0). Unity prints the
        /// same number of decimals for every component.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float length = MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            float half = angle * MathF.PI / 360f;
            float s = MathF.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }

        /// <summary>
        /// Rotates about z, then x, then y, as Unity's Euler angles do.
        /// </summary>
        public static Quaternion Euler(Vector3 euler)
        {
            return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, new Vector3(0f, 0f, 1f));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public Vector3 eulerAngles
        {
            get
            {
                float ex = MathF.Asin(Math.Clamp(-2f * (y * z - w * x), -1f, 1f));
                float ey = MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                float ez = MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        /// <summary>
        /// Each angle is rounded to three decimals here, which Unity does not do. A negative angle
        /// is brought into 0 to 360; for example, -90 becomes 270.
        /// </summary>
        private static float Degrees(float radians)
        {
            float degrees = MathF.Round(radians * 180f / MathF.PI, 3);
            return degrees < 0f ? degrees + 360f : degrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion result = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(result.x, result.y, result.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
        }
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only the left button (0) is ever reported; any other button index gives false. Unity
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && PlayerLoop.mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && PlayerLoop.mouseUp;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool isPlaying { get; set; } = true;

        public static void Quit()
        {
            PlayerLoop.quitRequested = true;
        }
    }

    /// <summary>
    /// Settings kept in a file beside the program, so a saved value survives a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only float values exist, kept as lines of key=value in a text file. A key that contains
        /// '=' would be split at its first '=' when the file is read back.
        /// </summary>
        private static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, float> values;

        private static Dictionary<string, float> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, float>();

                    foreach (string line in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
                    {
                        string[] parts = line.Split('=');
                        values[parts[0]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
                    }
                }

                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out float value) ? value : defaultValue;
        }

        /// <summary>
        /// The value stays in memory until Save writes the whole set to the file. Unity also writes
        /// its preferences to disk when the application quits, which this stub does not do.
        /// </summary>
        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value.ToString("R", CultureInfo.InvariantCulture)));
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// NextDouble gives a number from 0 up to but below 1, so the result can equal minInclusive
        /// but never maxInclusive. Unity's float Range can return either end.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }
}
