// What the scene editor does by hand: objects, components, wired fields and bound buttons.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>
        /// Creates a plain object under parent, or at the scene root when parent is null, and
        /// places it at the given local position. SetParent with false keeps the local values
        /// rather than the world position.
        /// </summary>
        public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

        /// <summary>
        /// Creates a UI object whose transform is a RectTransform from the start. With active false
        /// it is switched off only after parenting, so components added to it later do not wake
        /// until it is shown.
        /// </summary>
        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Ui(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Picture(string name, Transform parent) { return Ui(name, parent).AddComponent<Image>(); }

        /// <summary>
        /// Each action becomes its own listener, run in the given order, so one click can do
        /// several steps, such as hiding one panel and then showing another.
        /// </summary>
        public static Button Btn(string name, Transform parent, params Action[] onClick)
        {
            Button b = Ui(name, parent).AddComponent<Button>();
            foreach (Action a in onClick) b.onClick.AddListener(() => a());
            return b;
        }

        /// <summary>
        /// The listener ignores the new value and hands the slider itself to onChange, which reads
        /// what it needs from it.
        /// </summary>
        public static Slider Lever(string name, Transform parent, Action<Slider> onChange)
        {
            Slider s = Ui(name, parent).AddComponent<Slider>();
            s.onValueChanged.AddListener(v => onChange(s));
            return s;
        }

        /// <summary>
        /// Returns an action that sets the object's active state when run, for use as a button
        /// listener.
        /// </summary>
        public static Action Show(GameObject go, bool active) { return () => go.SetActive(active); }

        /// <summary>Sets a serialized field that is private, as the inspector can.</summary>
        public static void Set(object target, string field, object value)
        {
            // Reflection finds public or private instance fields declared on the target's own
            // runtime type. Private fields of a base class are not found. A misspelt name makes
            // GetField return null, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// A null tag leaves the object's tag as it is, and trigger defaults to false, so the box
        /// is solid unless asked otherwise.
        /// </summary>
        public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, string tag = null, bool trigger = false)
        {
            BoxCollider c = go.AddComponent<BoxCollider>();
            c.center = center;
            c.size = size;
            c.isTrigger = trigger;
            if (tag != null) go.tag = tag;
            return c;
        }

        public static AudioSource Sound(string name, Transform parent) { return Obj(name, parent).AddComponent<AudioSource>(); }

        /// <summary>
        /// An 8 by 8 sprite that covers the whole new texture, with its pivot at the bottom-left
        /// corner.
        /// </summary>
        public static Sprite Blank() { return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero); }

        /// <summary>
        /// Reads the numbers as time and value pairs: Curve(0, 0.5f, 1, 0.1f) makes keys (0, 0.5)
        /// and (1, 0.1). With an odd count, the integer division drops the last number.
        /// </summary>
        public static AnimationCurve Curve(params float[] timeValue)
        {
            Keyframe[] keys = new Keyframe[timeValue.Length / 2];
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
            return new AnimationCurve(keys);
        }
    }
}
