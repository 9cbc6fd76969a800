// Stand-in for the engine's object model (UnityEngine): objects, components, behaviours and
// transforms. Values are held; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed;

        public virtual string name { get => m_name; set => m_name = value; }

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>An object tests false once destroyed.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static Object Instantiate(Object original)
        {
            Transform t = original is GameObject g ? g.transform : ((Component)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        /// <summary>
        /// Copies the object with its children and components into the scene as "name(Clone)";
        /// a field that points into the original points into the copy. Awake runs on the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.created.Add(copy);
            foreach (var made in map.Values)
                if (made is MonoBehaviour behaviour)
                    Engine.Call(behaviour, "Awake");
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParentLocal(parent);
            foreach (var component in source.components)
                if (!(component is Transform))
                    map[component] = copy.AddComponent(component.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                if (type != typeof(MonoBehaviour))
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(to, Remap(field.GetValue(from), map));
            to.OnCloned();
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var inCopy) ? inCopy : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        /// <summary>Destroys an object with its children, or one component.</summary>
        public static void Destroy(Object obj)
        {
            // Unity defers Destroy to the end of the current frame, but this stub marks the object
            // and its components destroyed at once, so they test false and drop out of lookups
            // right away.
            if (!obj)
                return;
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParentLocal(null);
                DestroyTree(gameObject);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyTree(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (var component in gameObject.components)
                component.destroyed = true;
            foreach (var child in gameObject.transform.children.ToArray())
                DestroyTree(child.gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;

        public Transform transform { get; }
        public string tag = "Untagged";
        /// <summary>The object's own flag: its children keep theirs.</summary>
        public bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
        public ParticleEmitter particleEmitter => (ParticleEmitter)GetComponent(typeof(ParticleEmitter));

        public Component AddComponent(Type type)
        {
            // Unity runs Awake on a MonoBehaviour as soon as AddComponent adds it to an active
            // object, but this stub calls nothing here.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.Find(c => !c.destroyed && type.IsInstanceOfType(c));

        public Component GetComponent(string type) => components.Find(c => !c.destroyed && c.GetType().Name == type);

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (var child in transform.children)
                child.gameObject.SetActiveRecursively(state);
        }

        /// <summary>Calls the named method on every component that has it; an IEnumerator result runs as a coroutine.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no component has is skipped in silence, while Unity by default logs an
            // error when a message finds no receiver.
            foreach (var component in components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    Engine.Call(behaviour, methodName, value);
        }

        /// <summary>The active scene object of that name (prefabs are skipped).</summary>
        public static GameObject Find(string name) =>
            Engine.objects.Find(o => !o.destroyed && !o.prefab && o.active && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public Renderer renderer => gameObject.renderer;
        public Rigidbody rigidbody => gameObject.rigidbody;

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>World position = parent's position + local position; no rotation or scale is inherited.</summary>
    public class Transform : Component
    {
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => m_parent != null ? m_parent.position + localPosition : localPosition;
            set => localPosition = m_parent != null ? value - m_parent.position : value;
        }

        /// <summary>
        /// These are always the local angles here, with a parent or without one, while in Unity
        /// eulerAngles is the world rotation.
        /// </summary>
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = eulerAngles };
            set => eulerAngles = value.eulerAngles;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 world = position;
                SetParentLocal(value);
                position = world;
            }
        }

        internal void SetParentLocal(Transform value)
        {
            m_parent?.children.Remove(this);
            m_parent = value;
            m_parent?.children.Add(this);
        }

        /// <summary>
        /// The angles are simply added, while Unity's Rotate turns the object about its own axes,
        /// which matches a plain sum only in simple cases.
        /// </summary>
        public void Rotate(float x, float y, float z) => localEulerAngles = localEulerAngles + new Vector3(x, y, z);

        /// <summary>
        /// Only a direct child with that exact name matches, while Unity also follows a path such
        /// as "a/b" down the hierarchy.
        /// </summary>
        public Transform Find(string name) => children.Find(c => !c.destroyed && c.gameObject.name == name);
    }
}
