// Stand-in for the Unity engine: objects, components, transforms and the frame loop (no renderer, no device).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in the engine, an object dropped with its scene compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            // Two different destroyed objects compare equal here; Unity compares them by instance
            // ID and finds them unequal.
            return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Only prefabs can be instantiated here: their registered builder makes the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            // A component passed as original gives null from the cast and throws here; Unity
            // accepts a component by cloning its GameObject and returning the matching component
            // of the copy.
            GameObject made = (original as GameObject).builder();
            made.transform.SetParent(parent);
            return (T)(Object)made;
        }
    }
#pragma warning restore CS0660, CS0661

    public enum SendMessageOptions { DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly Func<GameObject> builder;
        internal readonly List<Component> components = new List<Component>();
        private bool _active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.objects.Add(this);
            // Every GameObject gets a RectTransform as its first component, where Unity gives a
            // plain Transform, so a cast of transform to RectTransform succeeds here on any
            // object.
            AddComponent<RectTransform>();
        }

        internal GameObject(string name, Func<GameObject> builder)
        {
            this.name = name;
            this.builder = builder;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            _active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type needed in require.types)
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);

            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour)
                behaviour.Refresh();
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component component in components.ToArray())
                Engine.Call(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        private bool awoken;
        private bool wasActive;
        internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; Refresh(); }
        }

        public bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject.activeInHierarchy; } }

        internal void Refresh()
        {
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            bool now = isActiveAndEnabled;
            if (now == wasActive)
                return;
            wasActive = now;
            if (!gameObject.activeInHierarchy)
                Engine.coroutines.RemoveAll(c => c.owner == this);
            Engine.Call(this, now ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub does not check activity: Unity refuses to start a coroutine on an inactive
            // object, but this one starts it and runs its first step at once.
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Repeating { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal bool endOfFrame;
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type, Type type2 = null, Type type3 = null) { types = new[] { type, type2, type3 }; }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return _parent; } }
        public virtual Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 position
        {
            // The position sums the local positions up the parent chain only; Unity also applies
            // each parent's rotation and scale.
            get { return (_parent == null ? Vector3.zero : _parent.position) + localPosition; }
            set { localPosition = value - (_parent == null ? Vector3.zero : _parent.position); }
        }

        public void SetParent(Transform parent)
        {
            if (_parent != null)
                _parent.children.Remove(this);
            // Unity's SetParent keeps the world position by default. This one keeps localPosition,
            // so the world position shifts by the difference between the old and new parent
            // positions.
            _parent = parent;
            if (parent != null)
                parent.children.Add(this);
            Engine.Refresh(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its order here, while Unity reorders roots within the scene.
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Min(index, _parent.children.Count), this);
        }
    }

    /// <summary>The rect follows the parent's rect, the anchors and sizeDelta; position is the pivot's.</summary>
    public sealed class RectTransform : Transform
    {
        private float z;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }

        private Vector2 AnchorOffset
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return p == null ? Vector2.zero : Vector2.Scale(p.rect.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot) - p.pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = (parent is RectTransform p ? Vector2.Scale(p.rect.size, anchorMax - anchorMin) : Vector2.zero) + sizeDelta;
                return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorOffset + anchoredPosition; return new Vector3(p.x, p.y, z); }
            set { anchoredPosition = (Vector2)value - AnchorOffset; z = value.z; }
        }
    }

    /// <summary>The frame loop that the engine would run; stand-in only.</summary>
    public static class Engine
    {
        internal sealed class Repeating
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float next;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Repeating> invokes = new List<Repeating>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static KeyCode? key;
        private static int keyFrame;

        public static bool HasQuit { get; internal set; }

        /// <summary>One frame: Start, Update, invokes, coroutines, then end-of-frame coroutines.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.isActiveAndEnabled)
                    Call(b, "Update");
            foreach (Repeating i in invokes.ToList())
            {
                // Calls are skipped while the owner is disabled; Unity keeps invoking the methods
                // of a disabled MonoBehaviour.
                if (Time.time >= i.next && i.owner.isActiveAndEnabled && invokes.Contains(i))
                {
                    i.next += i.rate;
                    Call(i.owner, i.method);
                }
            }
            foreach (bool endOfFrame in new[] { false, true })
                foreach (Coroutine c in coroutines.Where(c => c.endOfFrame == endOfFrame && c.frame <= Time.frameCount).ToList())
                    if (coroutines.Contains(c))
                        Resume(c);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !HasQuit; i++)
                Step();
        }

        /// <summary>A new scene: every object is dropped.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            HasQuit = false;
            key = null;
        }

        /// <summary>The key is released in the next frame.</summary>
        public static void PressKey(KeyCode code)
        {
            key = code;
            keyFrame = Time.frameCount + 1;
        }

        internal static bool IsKeyUp(KeyCode code) { return key == code && keyFrame == Time.frameCount; }

        internal static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            // Any yielded value other than WaitForEndOfFrame, a nested Coroutine included, resumes
            // on the next frame. Unity would wait for the nested coroutine to finish.
            c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
            c.frame = c.endOfFrame ? Time.frameCount : Time.frameCount + 1;
        }

        internal static void Refresh(GameObject o)
        {
            foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                b.Refresh();
            foreach (Transform child in o.transform.children.ToList())
                Refresh(child.gameObject);
        }

        /// <summary>Calls a method by name, private ones too, as the engine's messages do.</summary>
        internal static object Call(object target, string name, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name, args.Length), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[(type, name, args.Length)] = method;
            }
            return method == null ? null : Invoke(method, target, args);
        }

        private static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown from Update or another message and goes on with
                // the frame. Here the inner exception propagates out of Step with its stack trace.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A click: a public method, by name, on the components of the n-th active object of that name.</summary>
        public static string Click(string target, string methodName, string argument = null)
        {
            string[] parts = target.Split('#');
            GameObject o = Active().Select(a => a.o).Where(a => a.name == parts[0]).Skip(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0).FirstOrDefault();
            if (o == null)
                return "no active object " + target;
            for (Transform t = o.transform; t != null; t = t.parent)
                if (t.GetComponent<UI.CanvasGroup>() is UI.CanvasGroup g && !g.interactable)
                    return "refused: " + t.gameObject.name + " takes no input";
            int count = argument == null ? 0 : 1;
            foreach (Component c in o.components)
            {
                MethodInfo method = c.GetType().GetMethods().Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
                    .OrderBy(m => Math.Abs(m.GetParameters().Length - count)).FirstOrDefault();
                if (method == null)
                    continue;
                Type p = method.GetParameters().FirstOrDefault()?.ParameterType;
                object[] args = p == null ? new object[0] : new[] { argument == null ? null : p.IsEnum ? Enum.Parse(p, argument) : Convert.ChangeType(argument, p, System.Globalization.CultureInfo.InvariantCulture) };
                Invoke(method, c, args);
                return null;
            }
            return "no method " + methodName + " on " + target;
        }

        /// <summary>The screen as text: each active object with its position, text, sprite, toggle and interactable state.</summary>
        public static string Dump()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach ((GameObject o, int depth) in Active())
            {
                Vector3 p = o.transform.position;
                Rect r = ((RectTransform)o.transform).rect;
                sb.Append(new string(' ', depth * 2)).Append(o.name).Append($" ({p.x:0},{p.y:0})");
                if (r.width != 0f || r.height != 0f)
                    sb.Append($" {r.width:0}x{r.height:0}");
                foreach (Component c in o.components)
                {
                    if (c is UI.Text text) sb.Append($" \"{text.text}\"");
                    if (c is UI.Image image && image.sprite != null) sb.Append($" [{image.sprite.name}]");
                    if (c is UI.Toggle toggle) sb.Append(toggle.isOn ? " on" : " off");
                    if (c is UI.Selectable s && !s.interactable) sb.Append(" disabled");
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        private static IEnumerable<(GameObject o, int depth)> Active()
        {
            return objects.Where(o => o.transform.parent == null && !o.name.StartsWith("[")).ToList().SelectMany(o => Active(o, 0));
        }

        private static IEnumerable<(GameObject o, int depth)> Active(GameObject o, int depth)
        {
            if (!o.activeSelf)
                return Enumerable.Empty<(GameObject, int)>();
            return new[] { (o, depth) }.Concat(o.transform.children.ToList().SelectMany(c => Active(c.gameObject, depth + 1)));
        }
    }
}
