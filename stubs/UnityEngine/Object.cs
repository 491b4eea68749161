// A stand-in of the Unity engine: Object, GameObject, Component and Behaviour, with Unity's
// "a destroyed object equals null" kept, since the scripts rely on it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original) { return Objects.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Objects.Clone(original, parent); }
        public static void Destroy(Object obj) { Objects.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Objects.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Objects.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Objects.KeepOnLoad(target); }
        public static T FindObjectOfType<T>() where T : Object
        {
            return Objects.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault(c => ((Component)(Object)c).gameObject.activeInHierarchy);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool kept;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which logs an error for a tag that
        /// is not defined in its settings.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects made in code.
            components.Add(new RectTransform { gameObjectValue = this });
            Objects.Register(this);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            components.Add(new RectTransform { gameObjectValue = this });
            if (!asset) Objects.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !isAsset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) Lifecycle.ActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = Objects.NewComponent(type, this);
            if (activeInHierarchy) Lifecycle.Awaken(c);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            bool any = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) any |= Reflect.Call(c, methodName, value);
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Objects.Find(name); }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
        public new string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
        public override string ToString() { return (gameObjectValue != null ? gameObjectValue.name : "") + " (" + GetType().FullName + ")"; }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour mb) Lifecycle.EnableChanged(mb, value);
            }
        }
    }
}
