// Stand-in for the Unity engine: objects, components, a scene list and the few value types the
// plugin uses. No physics, rendering or player loop; the host example calls the lifecycle
// methods itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<GameObject> scene = new List<GameObject>();

        public string name { get; set; }

        /// <summary>
        /// Position and rotation are ignored here, while Unity places the copy there. This overload
        /// is also the only way an object gets into the scene list.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            scene.Add(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy();
            copy.transform.parent = parent;
            return copy;
        }

        /// <summary>
        /// The stand-in has a single scene that is never unloaded, so nothing is destroyed anyway.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Only copies made by the three-argument Instantiate are searched. Unity finds every
        /// loaded active object, including ones made with new GameObject.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return scene.SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();

        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; }

        private bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        /// <summary>
        /// Objects that are inactive, or sit under an inactive parent, are skipped unless
        /// includeInactive is set.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { active = active };
            foreach (Component component in components)
            {
                copy.components.Add(component.CopyOnto(copy));
            }
            foreach (GameObject child in children)
            {
                child.Copy().transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal Component CopyOnto(GameObject owner)
        {
            // The copy is shallow, so a field that refers to another object still points at the
            // original. Unity remaps such references inside the copied hierarchy.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public sealed class Transform : Component
    {
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform = value;
                value.gameObject.children.Add(gameObject);
            }
        }
    }

    public class MonoBehaviour : Component
    {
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
    }

    public struct Quaternion
    {
        /// <summary>
        /// All four parts are zero here, while Unity's identity has w set to 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }
    }

    public static class Input
    {
        /// <summary>
        /// The mouse button that went down this frame, or -1; the host sets it for one frame.
        /// </summary>
        public static int buttonDownThisFrame = -1;

        public static bool GetMouseButtonDown(int button)
        {
            return button == buttonDownThisFrame;
        }
    }
}
