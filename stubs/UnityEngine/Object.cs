// Stands in for Unity's UnityEngine.Object: names, Instantiate, Destroy, DontDestroyOnLoad and the
// overloaded == under which a destroyed object compares equal to null.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int count;
        internal readonly int id = ++count;
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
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
            return id;
        }

        /// <summary>
        /// Copies the object, its children and every field of their components; references into the
        /// original's hierarchy point at the copy's parts. The copy is active and awakes at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(original, copies);
            foreach (var pair in copies)
            {
                if (!(pair.Key is Component from) || from is Transform)
                {
                    continue;
                }
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(from);
                        field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out Object mapped) ? mapped : value);
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.activeSelf = true;
            copy.transform.parent = parent;
            copy.transform.position = position;
            Engine.Print($"spawn {copy.name} {(Vector2)position}");
            Engine.AwakeAll(copy);
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                {
                    copies[component] = copy.Attach(component.GetType());
                }
            }
            foreach (Transform child in original.transform)
            {
                CopyHierarchy(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// A GameObject stops with its children; a component is removed from its GameObject.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                Engine.Print("destroy " + gameObject.name);
                gameObject.Remove();
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        /// <summary>
        /// The root object is kept when a scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }
}
