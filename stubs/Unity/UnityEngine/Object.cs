// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): the part of the host that keeps the scene's objects and runs the
// scripts on them. Written from what the game's scripts call; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj)
        {
            if (obj != null) Host.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.sceneOfRoot = Host.dontDestroyOnLoad;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Copy(source, parent);
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }

        static GameObject Copy(GameObject source, Transform parent)
        {
            // Unity names the copy after the original with (Clone) added; here it keeps the
            // original's name.
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.active = source.active;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                // Unity copies serialized fields and points references within the copied hierarchy
                // at the copies; MemberwiseClone copies every field as it stands.
                Component clone = (Component)c.MemberwiseClone();
                if (clone is MonoBehaviour mb) mb.awoken = mb.started = false;
                copy.Attach(clone);
            }
            for (int i = 0; i < source.transform.childCount; i++)
                Copy(source.transform.GetChild(i).gameObject, copy.transform);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal Scene sceneOfRoot;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            sceneOfRoot = Host.sceneForNewObjects;
            Host.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        internal Scene scene { get { return transform.root.gameObject.sceneOfRoot; } }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            // Unity also calls OnEnable on activation and OnDisable on deactivation; this stub
            // calls only Awake.
            if (activeInHierarchy)
                foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) mb.Awake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Awake();
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive) where T : Component
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Collect(found, includeInactive);
        }

        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find also takes a path with slashes; this one compares the whole
            // name.
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            // Unity calls OnDestroy on the object's scripts; here they are only marked destroyed.
            foreach (Component c in components) c.destroyed = true;
            transform.parent?.children.Remove(transform);
            Host.objects.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal override void DestroyNow()
        {
            // Unity refuses to destroy a Transform and logs an error; here the whole object is
            // destroyed.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In Unity enabled is a property whose change calls OnEnable or OnDisable; this field
        /// calls nothing.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Awake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { info?.Invoke(this, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.Routine r = new Host.Routine { owner = this, body = routine };
            Host.routines.Add(r);
            r.Step();
            return new Coroutine();
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.time + time });
        }
    }
}
