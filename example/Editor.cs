using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the Unity editor does when a scene or prefab is laid out: objects, components, serialized
    /// fields, animation clips and button wiring.
    /// </summary>
    public static class Editor
    {
        public static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>Sets serialized fields (or properties) by name: Set(target, "Name", value, ...).</summary>
        public static T Set<T>(T target, params object[] nameValues)
        {
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                string name = (string)nameValues[i];
                for (var type = target.GetType(); type != null; type = type.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    var field = type.GetField(name, flags);
                    var property = type.GetProperty(name, flags);
                    if (field != null) { field.SetValue(target, nameValues[i + 1]); break; }
                    if (property != null) { property.SetValue(target, nameValues[i + 1]); break; }
                }
            }
            return target;
        }

        /// <summary>A trigger collider of the given size.</summary>
        public static BoxCollider2D Trigger(GameObject go, float width, float height)
        {
            var collider = go.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            collider.size = new Vector2(width, height);
            return collider;
        }

        /// <summary>Adds clips: "name length [method=time ...]".</summary>
        public static Animation Clips(GameObject go, params string[] specs)
        {
            foreach (var spec in specs) Clip(go, spec);
            return go.GetComponent<Animation>();
        }

        public static AnimationClip Clip(GameObject go, string spec)
        {
            var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
            var parts = spec.Split(' ');
            var clip = new AnimationClip { name = parts[0], length = Number(parts[1]) };
            foreach (var evt in parts.Skip(2).Select(p => p.Split('=')))
            {
                clip.AddEvent(new AnimationEvent { functionName = evt[0], time = Number(evt[1]) });
            }
            anim.AddClip(clip, clip.name);
            return clip;
        }

        /// <summary>
        /// A button with a "BtnClick" clip and a label as its first child; on click it calls the
        /// method on the target, with the button's Animation when passAnim is set.
        /// </summary>
        public static Button Button(GameObject parent, string name, UnityEngine.Object target, string method, bool passAnim = false)
        {
            var go = Go(name, parent);
            var button = go.AddComponent<Button>();
            var anim = Clips(go, "BtnClick 0.2");
            Go("Label", go).AddComponent<Text>().text = name.Replace("Button", string.Empty);
            if (target != null) button.onClick.AddPersistentListener(target, method, passAnim ? anim : null);
            return button;
        }

        public static Text Label(GameObject parent, string name, string text)
        {
            var label = Go(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
    }
}
