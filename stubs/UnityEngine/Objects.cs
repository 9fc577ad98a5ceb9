// A plain stand-in for the Unity engine: objects, components and their lifecycle messages, as far as
// the tab system, its example and its tests call them. Nothing parents objects here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                behaviour.Added();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Looks on this object only, unlike Unity, whose GetComponentInChildren also searches
        /// child objects.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponent<T>();

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            // Deactivating here leaves coroutines running, unlike Unity, which stops a
            // MonoBehaviour's coroutines when its GameObject is deactivated.
            activeSelf = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (value)
                    behaviour.Activated();
                else if (behaviour.enabled)
                    behaviour.Send("OnDisable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component { }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here sends no message, unlike Unity, which calls OnEnable or OnDisable
        /// when a behaviour on an active object is enabled or disabled.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken, started;

        // What adding a component in the editor and then playing does.
        internal void Added()
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(SerializeField)) && field.FieldType.IsGenericType
                        && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(this) == null)
                        field.SetValue(this, Activator.CreateInstance(field.FieldType));
            Send("Reset");
            EngineLoop.behaviours.Add(this);
            if (gameObject.activeSelf)
                Activated();
        }

        internal void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled)
                Send("OnEnable");
        }

        internal void StartIfNot()
        {
            if (!started && awoken && enabled && gameObject.activeSelf)
            {
                started = true;
                Send("Start");
            }
        }

        // Calls the message's method, private or not, declared by the most derived class that has one.
        internal void Send(string message)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    ((Action)Delegate.CreateDelegate(typeof(Action), this, method))();
                    return;
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (routine.MoveNext())
                EngineLoop.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.coroutines.Remove(routine);
        }
    }
}
