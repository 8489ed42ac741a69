// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events), the host, which
// does not run here: only the members that src/ calls, and the host's loop, driven by hand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // A destroyed object, or a component of one, compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        private static bool Gone(Object o) => o is null || o.destroyed || o is Component c && c.gameObject.destroyed;

        public static void Destroy(Object obj)
        {
            // Here destruction and OnDestroy happen at once, whereas Unity delays them until after
            // the current Update loop.
            obj.destroyed = true;
            (obj as GameObject)?.transform.SetParent(null);
            (obj as GameObject)?.components.OfType<MonoBehaviour>().ToList().ForEach(b => PlayerLoop.Call(b, "OnDestroy"));
        }
        // Resources.Load builds a fresh copy, so instantiating only places it.
        public static GameObject Instantiate(GameObject original) => original;
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            original.transform.SetParent(parent);
            return original;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && this != null && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; in Unity a new GameObject has a plain
            // Transform.
            transform = AddComponent<RectTransform>();
        }
        /// <summary>
        /// This only sets the flag: no OnEnable or OnDisable runs and the object's coroutines keep
        /// going, whereas Unity stops them on deactivation.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                PlayerLoop.Add(behaviour);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// This also searches inactive children, whereas Unity's default skips components on
        /// inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                found = found?.children.Find(c => c.name == part);
            return found;
        }
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, anchoredPosition, sizeDelta;
        /// <summary>
        /// This is a separate field here; in Unity it shares its x and y with anchoredPosition.
        /// </summary>
        public Vector3 anchoredPosition3D;
    }

    public class MonoBehaviour : Component
    {
        // As in the engine, a destroyed behaviour can start no coroutine.
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Start(this == null ? throw new NullReferenceException() : this, routine);
        public void StopCoroutine(IEnumerator routine) => PlayerLoop.coroutines.RemoveAll(c => c.stack.Contains(routine));
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z);

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        // Filled by the scene's stand-in: each load builds a fresh copy of the prefab.
        public static readonly Dictionary<string, Func<Object>> Prefabs = new();
        /// <summary>
        /// A missing path throws KeyNotFoundException here, where Unity returns null, and each load
        /// here builds a new object.
        /// </summary>
        public static T Load<T>(string path) where T : Object => (T)Prefabs[path]();
    }

    // The host's loop: AddComponent calls Awake; a Frame calls Update, then advances the coroutines.
    public static class PlayerLoop
    {
        private static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<(MonoBehaviour owner, Stack<IEnumerator> stack)> coroutines = new();

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }
        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            Stack<IEnumerator> stack = new(new[] { routine });
            if (Step(stack))
                coroutines.Add((owner, stack));
        }
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            foreach (var coroutine in coroutines.ToArray())
                if (coroutine.owner == null || !Step(coroutine.stack))
                    coroutines.Remove(coroutine);
        }
        // As loading a new scene does.
        public static void Clear()
        {
            behaviours.Clear();
            coroutines.Clear();
        }

        internal static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

        // Runs to the next plain yield, a yielded IEnumerator nested; false once the coroutine ends.
        private static bool Step(Stack<IEnumerator> stack)
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                    stack.Pop();
                else if (top.Current is IEnumerator nested)
                    stack.Push(nested);
                else
                    return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
