// Stand-in for the Unity engine's objects, components and transforms: not the engine, only what the
// scripts, the example and the tests call, each done in the plainest way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be passed here, because a component fails the cast. Unity instead
        /// copies the component's whole object and returns the matching component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy((GameObject)(Object)original, null, map);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        // References inside the copied object point into the copy.
                        if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                        else if (v is UnityEventBase e) f.SetValue(c, e.Copy());
                    }
            Engine.Awaken(copy);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = src.tag;
            go.activeSelf = src.activeSelf;
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition;
            t.localEulerAngles = s.localEulerAngles;
            t.localScale = s.localScale;
            if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)s).sizeDelta;
            t.SetParent(parent, false);
            map[src] = go;
            map[s] = t;
            foreach (Component c in src.components.Where(c => c != s))
            {
                var copy = (Component)c.MemberwiseCopy();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) mb.awake = mb.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children) Copy(child.gameObject, t, map);
            return go;
        }

        internal object MemberwiseCopy() => MemberwiseClone();

        /// <summary>
        /// This takes effect at once, where Unity waits until the current frame ends. OnDestroy is
        /// never called. A destroyed component stays in its object's list, so GetComponent still
        /// returns it, even though it compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
                go.transform.SetParent(null, false);
                foreach (Component c in go.components) c.destroyed = true;
                Engine.objects.Remove(go);
                Engine.invokes.RemoveAll(i => i.target.gameObject == go);
                Engine.routines.RemoveAll(r => r.owner.gameObject == go);
            }
            obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj) { Destroy(obj); }
        /// <summary>
        /// This does nothing, and Engine.UnloadScene destroys such objects too, whereas Unity keeps
        /// them alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Active objects only.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (Type t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable is called here; activation only runs Awake on
        /// components where it has not yet run.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Awaken(this);
            // Deactivation stops the coroutines of everything below it.
            else Engine.routines.RemoveAll(r => r.owner.transform.IsChildOf(transform));
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Awaken(this);
            return c;
        }

        /// <summary>Active objects only, by name.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localEuler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get => localEuler; set => localEuler = Normalize(value); }
        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name.</summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public bool IsChildOf(Transform t) => this == t || (!(parentTransform is null) && parentTransform.IsChildOf(t));

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            eulerAngles = euler;
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        /// <summary>Read back within 0 to 360; parents' angles add up, as they do for turns about one axis.</summary>
        public Vector3 eulerAngles
        {
            get => parentTransform is null ? localEuler : Normalize(localEuler + parentTransform.eulerAngles);
            set => localEuler = Normalize(parentTransform is null ? value : value - parentTransform.eulerAngles);
        }

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(localScale, parentTransform.lossyScale);

        public Matrix4x4 localToWorldMatrix =>
            (parentTransform is null ? Matrix4x4.identity : parentTransform.localToWorldMatrix) * Matrix4x4.TRS(localPosition, Quaternion.Euler(localEuler), localScale);

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = (parentTransform is null ? p : parentTransform.InverseTransformPoint(p)) - localPosition;
            local = Quaternion.Inverse(Quaternion.Euler(localEuler)) * local;
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        static Vector3 Normalize(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));

        static float Wrap(float a)
        {
            a %= 360;
            return a < 0 ? a + 360 : a;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>The local place in the parent, whose anchor is its own origin here.</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    /// <summary>
    /// This is only a marker: every yielded value, this one included, resumes in the next frame,
    /// whereas Unity resumes after a WaitForEndOfFrame at the end of the same frame.
    /// </summary>
    public class WaitForEndOfFrame { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        /// <summary>Runs at once up to its first yield; a yield resumes it in the next frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unlike Unity, what the routine yields is never read, so a yielded wait or nested
            // routine is not waited for, and the routine simply resumes in the next frame.
            var c = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext()) Engine.routines.Add(c);
            return c;
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine.time + time, rate = repeatRate });
        }

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }
}
