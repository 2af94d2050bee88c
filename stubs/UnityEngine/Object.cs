// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, MonoBehaviour).
// Unity is not rebuilt here: this keeps the state the game's scripts read and write, and the host
// drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !(bool)a, bNull = !(bool)b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.angle = source.transform.worldAngle;
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    {
                        // Every instance field that each behaviour class declares, public or
                        // private, is copied here, while Unity copies only serialized fields into
                        // a clone.
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            foreach (Object o in new List<Object>(map.Values))
            {
                if (o is MonoBehaviour behaviour) Engine.Call(behaviour, "Awake");
            }
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.angle = source.transform.angle;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.Attach(go.transform);
            }
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (!(value is Array array)) return value;
            var copy = (Array)array.Clone();
            if (array.Rank == 1)
            {
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            }
            return copy;
        }

        /// <summary>
        /// A GameObject is destroyed at once here, with OnDestroy called during this call, while
        /// Unity waits until the end of the frame; a component is only marked, unlike Unity, which
        /// also removes it and calls its OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj) obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool dontDestroy;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes, unlike Unity, which also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            // Only Awake runs at once here, while Unity also calls OnEnable.
            if (c is MonoBehaviour behaviour) Engine.Call(behaviour, "Awake");
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && c) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>() { return components.FindAll(c => c is T && c).ConvertAll(c => (T)(object)c).ToArray(); }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            destroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            transform.Attach(null);
            Engine.objects.Remove(this);
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour behaviour) Engine.Call(behaviour, "OnDestroy");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public void SendMessage(string methodName)
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                if (c is MonoBehaviour behaviour && behaviour) Engine.Call(behaviour, methodName);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, time, -1)); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal float angle;
        internal Vector3 scale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        internal float worldAngle { get { return angle + (parentTransform == null ? 0 : parentTransform.worldAngle); } }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(worldAngle); }
            set { angle = value.z - (parentTransform == null ? 0 : parentTransform.worldAngle); }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            float worldRotation = worldAngle;
            Attach(newParent);
            position = worldPosition;
            angle = worldRotation - (newParent == null ? 0 : newParent.worldAngle);
            scale = newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        /// <summary>
        /// Only a direct child with that exact name matches, unlike Unity, whose Find also accepts
        /// a path such as a/b.
        /// </summary>
        public Transform Find(string childName) { return children.Find(c => c.name == childName); }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only the z angle turns and the x and y arguments are ignored, unlike Unity, which
        /// rotates about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { angle += zAngle; }
        public void Rotate(Vector3 axis, float rotateAngle) { angle += axis.z * rotateAngle; }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = Vector3.RotateZ(Vector3.Scale(scale, p), angle) + localPos;
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Vector3.Divide(Vector3.RotateZ(v - localPos, -angle), scale);
        }
    }
}
