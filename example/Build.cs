// Helpers for the scene and prefab builders: objects with their components and serialized fields set.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;
using UnityEngine.Events;

namespace Example
{
    public static class Build
    {
        public static GameObject Object(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // SetParent with worldPositionStays false keeps the new object's default local
            // position, rotation and scale under the parent instead of preserving its world
            // placement.
            if (parent != null) go.transform.SetParent(parent, false);
            // With active false the object is built switched off, and Host.Find and Host.Screen
            // pass over it until something activates it.
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Object(name, parent, active).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, string sprite = null)
        {
            var image = Add<Image>(name, parent);
            if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
            return image;
        }

        /// <summary>A button with a label, wired as the inspector would wire it.</summary>
        public static Button Button(string name, Transform parent, string label = null, UnityAction onClick = null)
        {
            // The Image is added before the Button so the button's own Image can be its target
            // graphic; a label goes on a child named Text, so Host.Find reaches it as "Name/Text".
            var button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
            button.targetGraphic = button.GetComponent<Image>();
            if (label != null) Text("Text", button.transform, label);
            // The click handler is stored as a persistent listener, the kind the inspector saves,
            // not one added at run time with AddListener.
            if (onClick != null) UnityEventTools.AddPersistentListener(button.onClick, onClick);
            return button;
        }

        /// <summary>Fills the component's unset serialized references with new child objects of their declared types.</summary>
        public static T Fill<T>(T component) where T : Component
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Only fields Unity serializes are filled: public ones, or non-public ones marked
                // SerializeField.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                // Unity's overloaded != treats a destroyed object as null, so such a field counts
                // as unset and gets a new child; a field holding a live object is left as it is.
                if (field.IsDefined(typeof(NonSerializedAttribute)) || field.GetValue(component) is UnityEngine.Object o && o != null) continue;
                var type = field.FieldType;
                // Each filled reference becomes a child of the component named after the field,
                // e.g. a field Panel gives a child object Panel.
                if (type == typeof(GameObject)) field.SetValue(component, Object(field.Name, component.transform));
                else if (type == typeof(Transform) || type == typeof(RectTransform)) field.SetValue(component, Object(field.Name, component.transform).transform);
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(MonoBehaviour).IsAssignableFrom(type) || IsUi(type))
                {
                    var child = Object(field.Name, component.transform);
                    var c = child.AddComponent(type);
                    // A new Selectable needs a graphic to tint: an existing Graphic on the child
                    // is reused, otherwise an Image is added.
                    if (c is Selectable s) s.targetGraphic = child.GetComponent<Graphic>() ?? child.AddComponent<Image>();
                    field.SetValue(component, c);
                }
            }
            return component;
        }

        /// <summary>
        /// UI components are recognised by sharing an assembly with Text, which lets concrete UI
        /// MonoBehaviours such as Button through the filter that otherwise skips MonoBehaviours.
        /// </summary>
        static bool IsUi(Type type) { return type.Assembly == typeof(Text).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract; }
    }
}
