// Stands in for Unity's editor inspector: each serialized field of a script is drawn, as a printed
// line, through the property drawer registered for one of its attributes.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public static class GUI
    {
        public static bool enabled = true;
    }

    public struct Rect
    {
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }
}

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CustomPropertyDrawer : Attribute
    {
        internal readonly Type type;

        public CustomPropertyDrawer(Type type)
        {
            this.type = type;
        }
    }

    public abstract class PropertyDrawer
    {
        public abstract void OnGUI(Rect position, SerializedProperty property, GUIContent label);
    }

    public class SerializedProperty
    {
        internal object value;
    }

    public static class EditorGUI
    {
        /// <summary>
        /// Prints the label and the value, marked read-only while GUI.enabled is false.
        /// </summary>
        public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label)
        {
            Engine.Print($"field {label.text} = {Format(property.value)}{(GUI.enabled ? "" : " (read-only)")}");
            return false;
        }

        private static string Format(object value)
        {
            if (value is null || value is UnityEngine.Object o && o == null)
            {
                return "None";
            }
            if (value is UnityEngine.Object named)
            {
                return named.name;
            }
            if (value is IEnumerable list && !(value is string))
            {
                return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
            }
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Editor
    {
        private UnityEngine.Object target;

        public static Editor CreateEditor(UnityEngine.Object targetObject)
        {
            return new Editor { target = targetObject };
        }

        /// <summary>
        /// Draws each field that is public or [SerializeField] and not [HideInInspector], base
        /// class first.
        /// </summary>
        public virtual void OnInspectorGUI()
        {
            var drawers = Engine.Scripts().SelectMany(t => t.GetCustomAttributes<CustomPropertyDrawer>().Select(a => (a.type, drawer: t))).ToList();
            var types = new System.Collections.Generic.List<Type>();
            for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                types.Insert(0, type);
            }
            foreach (var field in types.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(HideInInspector)))
                {
                    continue;
                }
                var property = new SerializedProperty { value = field.GetValue(target) };
                var label = new GUIContent(field.Name);
                var drawer = drawers.FirstOrDefault(d => field.GetCustomAttributes().Any(a => a.GetType() == d.type)).drawer;
                if (drawer != null)
                {
                    ((PropertyDrawer)Activator.CreateInstance(drawer)).OnGUI(new Rect(), property, label);
                }
                else
                {
                    EditorGUI.PropertyField(new Rect(), property, label);
                }
            }
        }
    }
}
