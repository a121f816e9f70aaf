// Stand-in for the Unity engine: the scene's object registry, message dispatch, Instantiate/Destroy, coroutines and 2D triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static List<BoxCollider2D[]> _touching = new List<BoxCollider2D[]>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static void Clear()
        {
            foreach (GameObject g in Objects.ToArray())
            {
                g._destroyed = true;
                foreach (Component c in g._components) c._destroyed = true;
            }
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            _touching.Clear();
        }

        // ---- messages ----

        // The most derived declaration of a method with that name, whatever its access.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!_methods.TryGetValue(type, out byName)) _methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n <= 1 && (found == null || n == 0)) found = m;
                }
            }
            byName[name] = found;
            return found;
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                IEnumerator routine = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Console.Out.WriteLine("[Error] " + e);
        }

        internal static void SendToObject(GameObject g, string name, object arg)
        {
            foreach (Component c in g._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._enabled && !mb._destroyed) Send(mb, name, arg);
            }
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            return Live<MonoBehaviour>(delegate(MonoBehaviour mb) { return mb._awoken; });
        }

        // The enabled components of type T on live objects that pass the filter.
        private static List<T> Live<T>(Predicate<T> filter) where T : Behaviour
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Objects)
            {
                if (!g.IsLive) continue;
                foreach (Component c in g._components)
                {
                    T b = c as T;
                    if (b != null && b._enabled && filter(b)) list.Add(b);
                }
            }
            return list;
        }

        // Sends a per-frame message to behaviours that are still live and already started.
        internal static void SendAll(List<MonoBehaviour> list, string name)
        {
            foreach (MonoBehaviour mb in list)
            {
                if (mb._started && mb._enabled && !mb._destroyed && mb._gameObject.IsLive) Send(mb, name, null);
            }
        }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(g._transform is RectTransform)) UseRectTransform(g);
                return g._transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (required != null && g.GetComponent(required) == null)
                    {
                        AddComponent(g, required == typeof(Collider2D) ? typeof(BoxCollider2D) : required);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = g;
            Serializer.ApplyDefaults(c, 0);
            g._components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && g.IsLive) Awaken(mb);
            return c;
        }

        internal static void UseRectTransform(GameObject g)
        {
            Transform old = g._transform;
            RectTransform rt = new RectTransform();
            rt._gameObject = g;
            rt.CopyLayout(old);
            rt._parent = old._parent;
            if ((object)old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            rt._children = old._children;
            foreach (Transform child in rt._children) child._parent = rt;
            g._transform = rt;
            g._components[0] = rt;
            old._destroyed = true;
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (mb._awoken) return;
            mb._awoken = true;
            // Only Awake is sent here; Unity follows Awake with OnEnable for enabled behaviours on
            // an active object.
            Send(mb, "Awake", null);
        }

        // Awake for every behaviour of a now-live subtree that has not had it yet (parents first).
        internal static void Activate(GameObject root)
        {
            if (!root.IsLive) return;
            foreach (GameObject g in Subtree(root))
            {
                if (!g.IsLive) continue;
                foreach (Component c in g._components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb._destroyed) Awaken(mb);
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            list.Add(root);
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i]._transform._children) list.Add(child._gameObject);
            }
            return list;
        }

        // ---- Instantiate / Destroy ----

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component) source = ((Component)original)._gameObject;
            if ((object)source == null)
            {
                Object copy = original.CloneShallow();
                copy._name = original._name + "(Clone)";
                copy._destroyed = false;
                Serializer.CopyFields(original, copy, new Dictionary<object, object>(), 0);
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            GameObject clone = CloneTree(source, null, map, pairs);
            clone._name = source._name + "(Clone)";
            clone._transform._localPosition = placed ? position : source._transform.position;
            // Unlike Unity, which keeps the original's world rotation, the clone takes the
            // source's local rotation, which differs when the source has a rotated parent.
            clone._transform._localRotation = placed ? rotation : source._transform._localRotation;
            clone._transform._localScale = source._transform._localScale;
            foreach (Component[] pair in pairs) Serializer.CopyFields(pair[0], pair[1], map, 0);
            Activate(clone);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject g = new GameObject(source._name);
            g._activeSelf = source._activeSelf;
            g.tag = source.tag;
            if (source._transform is RectTransform) UseRectTransform(g);
            g._transform.CopyLayout(source._transform);
            map[source] = g;
            map[source._transform] = g._transform;
            if ((object)parent != null)
            {
                g._transform._parent = parent;
                parent._children.Add(g._transform);
            }
            foreach (Component c in source._components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = g;
                g._components.Add(copy);
                map[c] = copy;
                pairs.Add(new Component[] { c, copy });
            }
            foreach (Transform child in source._transform._children.ToArray())
            {
                CloneTree(child._gameObject, g._transform, map, pairs);
            }
            return g;
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj) || PendingDestroy.Contains(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            PendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            GameObject g = o as GameObject;
            Component comp = o as Component;
            if ((object)g != null)
            {
                List<GameObject> all = Subtree(g);
                foreach (GameObject x in all)
                {
                    // Only OnDestroy is sent here; Unity sends OnDisable to enabled behaviours
                    // before OnDestroy.
                    foreach (Component c in x._components.ToArray()) SendOnDestroy(c);
                }
                foreach (GameObject x in all)
                {
                    x._destroyed = true;
                    foreach (Component c in x._components) c._destroyed = true;
                    Objects.Remove(x);
                }
                if ((object)g._transform._parent != null) g._transform._parent._children.Remove(g._transform);
            }
            else if ((object)comp != null)
            {
                SendOnDestroy(comp);
                comp._destroyed = true;
                comp._gameObject._components.Remove(comp);
            }
            else
            {
                o._destroyed = true;
            }
        }

        private static void SendOnDestroy(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb._destroyed) return;
            StopCoroutines(mb);
            if (mb._awoken) Send(mb, "OnDestroy", null);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner._gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co._owner = owner;
            co._routine = routine;
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return StartCoroutine(owner, (IEnumerator)m.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, args, null));
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in Coroutines)
            {
                if (co._owner == (object)owner) co._done = true;
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            try
            {
                if (!co._routine.MoveNext())
                {
                    co._done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co._done = true;
                LogException(e);
                return;
            }
            object y = co._routine.Current;
            co._wait = y;
            co._resumeFrame = Time.frameCount + 1;
            WaitForSeconds seconds = y as WaitForSeconds;
            if (seconds != null) co._resumeTime = Time._timeD + seconds._seconds;
            IEnumerator nested = y as IEnumerator;
            if (nested != null) co._wait = StartCoroutine(co._owner, nested);
        }

        private static bool Ready(Coroutine co)
        {
            object w = co._wait;
            if (w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds) return Time._timeD + 1e-6 >= co._resumeTime;
            if (w is Coroutine) return ((Coroutine)w)._done;
            if (w is WWW) return ((WWW)w).isDone;
            return Time.frameCount >= co._resumeFrame;
        }

        internal static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner._gameObject.IsLive)
                {
                    co._done = true;
                    continue;
                }
                if (endOfFrame ? co._wait is WaitForEndOfFrame : Ready(co)) Advance(co);
            }
            Coroutines.RemoveAll(c => c._done);
        }

        // ---- 2D triggers and mouse picking ----

        private static List<BoxCollider2D> LiveBoxes()
        {
            return Live<BoxCollider2D>(delegate(BoxCollider2D box) { return !box._destroyed; });
        }

        private static bool Touching(List<BoxCollider2D[]> pairs, BoxCollider2D a, BoxCollider2D b)
        {
            foreach (BoxCollider2D[] p in pairs)
            {
                if ((p[0] == (object)a && p[1] == (object)b) || (p[0] == (object)b && p[1] == (object)a)) return true;
            }
            return false;
        }

        internal static void TriggerPass()
        {
            List<BoxCollider2D> boxes = LiveBoxes();
            List<BoxCollider2D[]> now = new List<BoxCollider2D[]>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i];
                    BoxCollider2D b = boxes[j];
                    // A pair counts whenever one box is a trigger; unlike Unity, no Rigidbody2D is
                    // needed, layers are not checked, and this pass sends no OnTriggerStay2D.
                    if ((a.isTrigger || b.isTrigger) && a._gameObject != (object)b._gameObject && a.WorldRect().Overlaps(b.WorldRect()))
                    {
                        now.Add(new BoxCollider2D[] { a, b });
                    }
                }
            }
            List<BoxCollider2D[]> before = _touching;
            _touching = now;
            foreach (BoxCollider2D[] p in before)
            {
                if (Touching(now, p[0], p[1])) continue;
                if (p[0]._gameObject.IsLive) SendToObject(p[0]._gameObject, "OnTriggerExit2D", p[1]);
                if (p[1]._gameObject.IsLive) SendToObject(p[1]._gameObject, "OnTriggerExit2D", p[0]);
            }
            foreach (BoxCollider2D[] p in now)
            {
                if (Touching(before, p[0], p[1])) continue;
                SendToObject(p[0]._gameObject, "OnTriggerEnter2D", p[1]);
                SendToObject(p[1]._gameObject, "OnTriggerEnter2D", p[0]);
            }
        }

        // The live box under a screen point (nearest the camera, i.e. smallest z), or null.
        internal static GameObject Pick(Vector3 screenPosition)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 p = cam.ScreenToWorldPoint(screenPosition);
            BoxCollider2D best = null;
            foreach (BoxCollider2D box in LiveBoxes())
            {
                if (!box.WorldRect().Contains(new Vector2(p.x, p.y))) continue;
                if (best == null || box.transform.position.z < best.transform.position.z) best = box;
            }
            return best == null ? null : best._gameObject;
        }
    }
}
