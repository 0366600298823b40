// Stand-in for the Unity engine's player loop: object lifetimes, the lifecycle messages,
// coroutines, Instantiate's deep copy, serialized-field defaults, scenes and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (yieldFrame >= Time.frameCount) return false;
            if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
            if (waitFor is WWW www) return www.isDone;
            if (waitFor is Coroutine c) return c.done;
            return true;
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = top.Current;
                yieldFrame = Time.frameCount;
                if (waitFor is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }

    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static List<KeyValuePair<float, Object>> delayed = new List<KeyValuePair<float, Object>>();
        internal static List<Object> doomed = new List<Object>();
        internal static string pendingLevel;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToArray(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        // The components of that type on active objects.
        internal static T[] Active<T>()
        {
            return Live().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>().ToArray())
                .ToArray();
        }

        private static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            if (value is IConvertible && type.IsPrimitive) return System.Convert.ChangeType(value, type);
            return value;
        }

        internal static bool CallMethod(Component target, string name, object value, bool coroutine)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object result;
            try { result = m.Invoke(target, ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (coroutine && result is IEnumerator routine) StartCoroutine((MonoBehaviour)target, routine, null);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, root = routine, methodName = name };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void Added(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            Wake(c);
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) CallMethod(c, "Awake", null, false);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour) CallMethod(b, "OnEnable", null, false);
            if (b is Animator a) a.Rewind();
        }

        internal static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour) CallMethod(b, "OnDisable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            Visit(go.transform, now, true);
        }

        // The object switched itself is visited whatever its own flag; its inactive children are not.
        private static void Visit(Transform t, bool active, bool root = false)
        {
            GameObject go = t.gameObject;
            if (!go._activeSelf && !root) return;
            foreach (Component c in go.components.ToArray())
            {
                if (active) Wake(c);
                else if (c is Collider col) Physics.Forget(col);
                else if (c is Behaviour b)
                {
                    if (b.enabled && c.awoken) Disable(b);
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in t.children.ToArray()) Visit(child, active);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (t > 0f) delayed.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!doomed.Contains(obj)) doomed.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) Remove(c, active);
                if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Any component can go here, the Transform included, which then leaves the list
                // while its object lives on; Unity refuses to destroy a Transform and logs an
                // error.
                Remove(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Remove(Component c, bool active)
        {
            if (c is Behaviour b && active && b.enabled && c.awoken) Disable(b);
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (c.awoken) CallMethod(c, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }

        // Serialized fields: public or [SerializeField], not static, not [NonSerialized].
        private static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
                && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static void InitSerialized(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(o.GetType(), typeof(Object)))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v != null)
                {
                    if (IsSerializableClass(t)) InitSerialized(v, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    v = Activator.CreateInstance(t);
                    InitSerialized(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be copied: any other Object, a material for
            // one, fails this cast with InvalidCastException, while Unity clones it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source.transform, map).gameObject;
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform && from.GetType() == typeof(Transform)))
                    foreach (FieldInfo f in CopiedFields(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), map, 0));
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            Register(copy.transform);
            if (copy.activeInHierarchy) Visit(copy.transform, true);
            return (Object)map[original];
        }

        private static void Register(Transform t)
        {
            objects.Add(t.gameObject);
            foreach (Transform child in t.children) Register(child);
        }

        private static Transform CloneTree(Transform source, Dictionary<object, object> map)
        {
            GameObject from = source.gameObject;
            var to = new GameObject(from.name, true, from.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            to.tag = from.tag;
            to.layer = from.layer;
            to._activeSelf = from._activeSelf;
            map[from] = to;
            map[source] = to.transform;
            to.transform._localPosition = source._localPosition;
            to.transform._localRotation = source._localRotation;
            to.transform._localScale = source._localScale;
            foreach (Component c in from.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n._gameObject = to;
                to.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.children)
            {
                Transform copy = CloneTree(child, map);
                copy._parent = to.transform;
                to.transform.children.Add(copy);
            }
            return to.transform;
        }

        // Engine types copy all their state; game scripts copy their serialized fields.
        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (t.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 7) return v;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) n.Add(CopyValue(item, map, depth + 1));
                return n;
            }
            if (IsSerializableClass(t))
            {
                object n = Activator.CreateInstance(t);
                foreach (FieldInfo f in SerializedFields(t, null)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            // A field holding a class without [Serializable] is handed over as the same instance,
            // so original and clone share it; Unity does not serialize such a field, so its clone
            // keeps what its own initializer gives.
            return v;
        }

        private static void Call(string method)
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (Runs(b)) CallMethod(b, method, null, false);
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            Start();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Start();
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (Runs(b) && b.started) CallMethod(b, "Update", null, false);
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!c.done && c.Ready()) c.Advance();
            foreach (Animator a in Active<Animator>())
                if (a.enabled) a.Advance(Time.deltaTime);
            // OnAnimatorIK runs once a frame on every running script beside an Animator, whether
            // or not any layer has IK Pass on, and with no argument, so an int layerIndex
            // parameter gets 0 from Convert; Unity calls it once per layer that has IK Pass
            // enabled, with that layer's index.
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (Runs(b) && b.GetComponent<Animator>() != null) CallMethod(b, "OnAnimatorIK", null, false);
            Call("LateUpdate");
            // OnGUI gets a single call a frame, always with a Repaint event; Unity also calls it
            // for Layout and for each mouse or key event, so GUI code that waits for such an event
            // type never sees one here.
            Event.current = new Event { type = EventType.Repaint };
            Call("OnGUI");
            EndFrame();
        }

        // Scripts enabled since the last pass start before their first FixedUpdate, physics message
        // or Update, as in Unity.
        private static void Start()
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
            {
                if (!Runs(b) || b.started) continue;
                b.started = true;
                CallMethod(b, "Start", null, true);
            }
        }

        private static void EndFrame()
        {
            foreach (var due in delayed.Where(d => d.Key <= Time.time).ToArray())
            {
                delayed.Remove(due);
                doomed.Add(due.Value);
            }
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
            Time.frameCount++;
            if (pendingLevel != null) LoadLevel();
        }

        private static void LoadLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.isAsset)) DestroyNow(go);
            delayed.Clear();
            Application.loadedLevelName = name;
            // The level's objects are already gone when the name is looked up, so an unknown name
            // leaves an empty world and only a plain log line; Unity refuses to load a level
            // missing from the build settings, logs an error and keeps the current scene.
            if (scenes.TryGetValue(name, out Action build)) build();
            else Debug.Log("Level '" + name + "' is not built yet.");
        }

        internal static void RequestLevel(string name) { pendingLevel = name; }

        internal static void LoadNow(string name)
        {
            pendingLevel = name;
            LoadLevel();
        }
    }
}
