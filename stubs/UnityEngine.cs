// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, instantiation,
// destruction at the end of the frame, coroutines and the clock, with only the members that src/
// calls. It is not Unity; the frame loop is driven by the start in example/ through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its components and children; fields inside the copy that point
        /// at parts of the original point at the copy's own parts. The copy becomes the parent's
        /// last child.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = Copy(original, copies);
            foreach (object part in copies.Values)
            {
                if (part is not Component component || part is Transform) continue;
                for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value != null && copies.TryGetValue(value, out object counterpart))
                            field.SetValue(component, counterpart);
                    }
                }
            }
            copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Scene scene;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            scene = SceneManager.GetActiveScene();
            scene.objects.Add(this);
            transform = AddComponent<RectTransform>();
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Finds a component of the type, a type derived from it or one implementing it.</summary>
        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Searches the active objects of the scene being used.</summary>
        public static GameObject FindWithTag(string tag)
        {
            return SceneManager.GetActiveScene().objects.Find(o => o.tag == tag && o.activeSelf);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Step(SceneManager.GetActiveScene(), routine);
            return new Coroutine();
        }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The frame loop that Unity runs, for the start to drive: the clock, coroutines waiting on
    /// it, and what is destroyed at the end of the frame.
    /// </summary>
    public static class Engine
    {
        public static float time;
        internal static readonly List<Object> destroyed = new List<Object>();
        static readonly List<(Scene scene, IEnumerator routine, float at)> waiting = new List<(Scene, IEnumerator, float)>();

        /// <summary>Runs a coroutine to its next WaitForSeconds; anything else it yields goes on at once.</summary>
        internal static void Step(Scene scene, IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is WaitForSeconds wait)
                {
                    waiting.Add((scene, routine, time + wait.seconds));
                    return;
                }
            }
        }

        /// <summary>Lets the seconds pass, going on with each coroutine in its own scene when its time comes.</summary>
        public static void Wait(float seconds)
        {
            float end = time + seconds;
            Scene used = SceneManager.GetActiveScene();
            while (true)
            {
                int next = -1;
                for (int i = 0; i < waiting.Count; i++)
                {
                    if (waiting[i].at <= end && (next < 0 || waiting[i].at < waiting[next].at)) next = i;
                }
                if (next < 0) break;
                var (scene, routine, at) = waiting[next];
                waiting.RemoveAt(next);
                time = Math.Max(time, at);
                SceneManager.SetActiveScene(scene);
                Step(scene, routine);
            }
            time = end;
            SceneManager.SetActiveScene(used);
        }

        public static void EndFrame()
        {
            foreach (Object obj in destroyed)
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    gameObject.scene.objects.Remove(gameObject);
                }
            }
            destroyed.Clear();
        }

        /// <summary>Drops the scenes' waiting coroutines and pending destructions.</summary>
        public static void Reset()
        {
            waiting.Clear();
            destroyed.Clear();
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color red => new Color(1f, 0f, 0f);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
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

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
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
        /// <summary>A setting: the environment variable PERSISTENT_DATA_PATH, else a folder in the user's data.</summary>
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "quizgame");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners) call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>One participant's loaded scene: its objects, and the build index it was sent to.</summary>
    public class Scene
    {
        public int buildIndex = 1;
        internal readonly List<GameObject> objects = new List<GameObject>();
    }

    public static class SceneManager
    {
        static Scene active = new Scene { buildIndex = 0 };

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void SetActiveScene(Scene scene)
        {
            active = scene;
        }

        /// <summary>Sends the participant whose scene is being used to that scene; the start carries it out.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            active.buildIndex = sceneBuildIndex;
        }
    }
}
