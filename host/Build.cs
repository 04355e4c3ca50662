// Compact helpers the scene builders use to make objects, components, UI and placeholders.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static class Build
    {
        /// <summary>
        /// Creates a named object with the given tag and layer. With a parent, SetParent keeps
        /// local space, because worldPositionStays is false. So x, y and z are always a local
        /// position, and they equal the world position only for a root object. Deactivation is the
        /// last step, after parenting and positioning.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = "Untagged", int layer = 0)
        {
            var go = new GameObject(name) { tag = tag, layer = layer };
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, z);
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Adds the component and runs the optional init on it before returning it, so builders can
        /// set fields inline and still keep a reference. With no init, the component is returned
        /// just as it was added.
        /// </summary>
        public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component, new()
        {
            var c = go.AddComponent<T>();
            init?.Invoke(c);
            return c;
        }

        /// <summary>A UI panel toggled by EasyTween; open panels start active.</summary>
        public static GameObject Panel(string name, GameObject parent, bool open = false, float duration = 1f)
        {
            // The panel's active state follows open, and the tween's isOpen gets the same value. A
            // closed panel therefore starts both hidden and marked closed.
            var go = Obj(name, parent, active: open);
            go.Add<Image>();
            go.Add<EasyTween>(t => { t.duration = duration; t.isOpen = open; });
            return go;
        }

        /// <summary>
        /// The Image goes on the same object before the Button, so the button has its own graphic.
        /// interactable and active are independent: a button can be shown but greyed out, or hidden
        /// but usable.
        /// </summary>
        public static Button Btn(string name, GameObject parent, bool interactable = true, bool active = true)
        {
            var go = Obj(name, parent, active: active);
            go.Add<Image>();
            return go.Add<Button>(b => b.interactable = interactable);
        }

        public static Text Txt(string name, GameObject parent, string text = "", bool active = true)
        {
            var go = Obj(name, parent, active: active);
            return go.Add<Text>(t => t.text = text);
        }

        public static BoxCollider Box(this GameObject go, float size, bool trigger)
        {
            // size is the edge of a cube centred on the object: size 2 gives a 2 by 2 by 2 box.
            return go.Add<BoxCollider>(b => { b.size = Vector3.one * size; b.isTrigger = trigger; });
        }

        /// <summary>Sets a private [SerializeField], as the scene file holds it.</summary>
        public static void Serialize(this Component c, string field, object value) =>
            c.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, value);

        /// <summary>Missing art: blank placeholders.</summary>
        public static AudioClip Clip(string name, float length = 0.5f) => AudioClip.Create(name, length);
        /// <summary>
        /// UnityEngine.Sprite is written in full because this method is itself named Sprite and
        /// would hide the type inside the class.
        /// </summary>
        public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(name);
    }
}
