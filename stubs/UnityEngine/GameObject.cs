// Stands in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, tags,
// activity, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Active when it and all of its parents are.
        /// </summary>
        internal bool active => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.active);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.AwakeAll(this);
        }

        /// <summary>
        /// Adds the types named by [RequireComponent] first; awakes at once on an active object
        /// outside a scene's build.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>())
            {
                if (GetComponent(required.type) is null)
                {
                    AddComponent(required.type);
                }
            }
            Component component = Attach(type);
            if (!Engine.building)
            {
                Engine.AwakeAll(this);
            }
            return component;
        }

        /// <summary>
        /// Creates the component without awaking it; a serialized List left null becomes empty, as
        /// Unity's serialiser makes it.
        /// </summary>
        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            for (; type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (serialized && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) is null)
                    {
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
            return component;
        }

        private Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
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
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            // Only an exact match on the whole name is found here, unlike Unity, which reads a
            // name containing a slash as a path down the hierarchy.
            return Engine.objects.Find(o => o.name == name && o.active);
        }

        /// <summary>
        /// Destroys it and its children without a trace on the output.
        /// </summary>
        internal void Remove()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.Remove();
            }
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            transform.parent = null;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so setting it never calls OnEnable or OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // No check of the object's activity is made here, unlike Unity, which will not start a
            // coroutine on an inactive object and logs an error.
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }
    }

    /// <summary>
    /// A running routine: it resumes after the frame it yielded in, once its wait has passed.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private int frame;
        private double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool ready => Engine.frame > frame && Time.time + 1e-5 >= until;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            frame = Engine.frame;
            until = routine.Current is WaitForSeconds wait ? Time.time + (double)wait.seconds : 0;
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
}
