// Stand-in for the Unity engine (namespace UnityEngine), not the engine's code: objects,
// components and the few engine services that the project calls. It runs no frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// A destroyed GameObject sends OnDestroy to each of its components that woke.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.SendToAwake("OnDestroy");
            }
        }

        /// <summary>
        /// False for null and for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class BoxCollider : Behaviour
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private readonly List<Component> asleep = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// On an active object the component wakes at once: Awake, then Start.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            asleep.Add(component);
            SetActive(activeSelf);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            return null;
        }

        /// <summary>
        /// Components added while the object was inactive wake when it turns active, all Awake
        /// before any Start, as the engine sends those messages.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                return;
            }
            Component[] waking = asleep.ToArray();
            asleep.Clear();
            foreach (Component component in waking)
            {
                Send(component, "Awake");
            }
            foreach (Component component in waking)
            {
                Send(component, "Start");
            }
        }

        internal void SendToAwake(string message)
        {
            foreach (Component component in components)
            {
                if (!asleep.Contains(component))
                {
                    Send(component, message);
                }
            }
        }

        private static void Send(Component component, string message)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(component, null);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Setting parent keeps the local values.
    /// </summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? inParent : parent.TransformPoint(inParent);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parent == null ? point : parent.InverseTransformPoint(point);
            Vector3 scaled = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(scaled.x / localScale.x, scaled.y / localScale.y, scaled.z / localScale.z);
        }
    }

    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61,
    }

    public static class Time
    {
        public static int frameCount { get { return 0; } }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
    }

    /// <summary>
    /// Named by a using alias only; the project calls none of its members.
    /// </summary>
    public static class Debug
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
