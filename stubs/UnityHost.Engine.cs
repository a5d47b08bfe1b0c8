// Stand-in for the Unity engine's host side (the player loop, scene loading, input and device
// settings): what Unity itself does around the game's scripts, for a host program (example/) to
// drive. Plain: one scene at a time, built by code the host registers; frames in fixed steps of
// 1/60 s so that runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace UnityHost
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static bool loading;
        static float fixedTime;

        internal class PendingInvoke { public MonoBehaviour target; public string method; public float at; }

        /// <summary>Errors the scripts raised (exceptions, messages with no receiver), in order.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Where the phone's own output goes: opened addresses, the share sheet, logs.</summary>
        public static Action<string> Print = Console.WriteLine;
        public static Action<string> PrintLog = Console.Error.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        // ---- scenes ----

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && !go.transform.Root().gameObject.dontDestroy) DestroyNow(go);
            Sweep();
            ActiveScene = name;
            int first = objects.Count;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Wake(b);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Destroys everything, the objects kept across loads too, and resets time, input and the device.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            Sweep();
            destroys.Clear(); invokes.Clear(); coroutines.Clear(); Errors.Clear();
            pendingScene = null; fixedTime = 0; QuitRequested = false; ActiveScene = "";
            Time.Reset();
            Input.Reset();
            Device.Reset();
            PlayerPrefs.Open(null);
            UnityEngine.Random.InitState(0);
            Debug.logger.logEnabled = true;
        }

        // ---- the frame ----

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour b in behaviours.ToArray()) Started(b);
            fixedTime += Time.deltaTime;
            // FixedUpdate runs once for each 1/60 s frame here, while Unity's default fixed
            // timestep is 0.02 s, so its number of fixed steps per frame varies.
            while (fixedTime >= FrameTime - 1e-6f)
            {
                fixedTime -= FrameTime;
                Pass("FixedUpdate");
                Physics.TriggerPass();
            }
            Pass("Update");
            foreach (PendingInvoke inv in invokes.Where(i => Time.time >= i.at - 1e-5f).ToList())
            {
                invokes.Remove(inv);
                MethodInfo m = inv.target.destroyed ? null : Messages.Find(inv.target.GetType(), inv.method);
                if (m != null) Call(inv.target, m, null);
            }
            foreach (Coroutine c in coroutines.ToArray()) Step(c);
            coroutines.RemoveAll(c => c.done);
            Pass("LateUpdate");
            Input.EndFrame();
            foreach (var d in destroys.Where(d => Time.time >= d.at - 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Sweep();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void Pass(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.Running) continue;
                Started(b);
                MethodInfo m = Messages.Find(b.GetType(), message);
                if (m != null && b.Running) Call(b, m, null);
            }
        }

        static void Started(MonoBehaviour b)
        {
            if (b.started || !b.awoken || !b.Running) return;
            b.started = true;
            // Start is called like any other message, so a Start that returns IEnumerator is only
            // called and its iterator dropped, and its body never runs, whereas Unity runs such a
            // Start as a coroutine.
            Message(b, "Start");
        }

        /// <summary>Sends a message such as OnApplicationPause to every running behaviour.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MethodInfo m = b.Running ? Messages.Find(b.GetType(), message) : null;
                if (m != null) Call(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        // ---- messages and errors ----

        internal static void Message(Behaviour b, string name)
        {
            MethodInfo m = b is MonoBehaviour ? Messages.Find(b.GetType(), name) : null;
            if (m != null && m.GetParameters().Length == 0) Call(b, m, null);
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { ReportError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        }

        internal static void ReportError(string text)
        {
            Errors.Add(text);
            PrintLog("error: " + text);
        }

        // ---- objects ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Camera cam) cameras.Add(cam);
        }

        internal static void Wake(Behaviour b)
        {
            if (loading || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Message(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (nowActive) Wake(b);
                else if (b.awoken)
                {
                    if (b.enabled) Message(b, "OnDisable");
                    foreach (Coroutine c in coroutines) if (c.owner == b) c.done = true;
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.selfActive) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the destroyed components, here or on scene loads,
        /// unlike Unity, which calls both.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Sweep()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(o => o.destroyed);
            foreach (Coroutine c in coroutines) if (c.owner.destroyed) c.done = true;
            invokes.RemoveAll(i => i.target.destroyed);
        }

        // Instantiate: copies the hierarchy with its components; fields that point into the copied
        // hierarchy point into the copy, the others stay.
        internal static Object Clone(Object original)
        {
            // Only game objects can be copied here, while Unity's Instantiate also takes a
            // component, copying its game object and returning the copied component.
            if (!(original is GameObject source)) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<object, object>();
            int first = objects.Count;
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (GameObject go in objects.Skip(first).ToList())
                foreach (Component c in go.components)
                    if (!(c is Transform)) Remap(c, map);
            if (copy.activeInHierarchy)
                foreach (GameObject go in objects.Skip(first).ToList())
                    if (go.activeInHierarchy)
                        foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Wake(b);
            return copy;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                layer = source.layer, tag = source.tag, selfActive = source.selfActive
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (source.transform is RectTransform srt && copy.transform is RectTransform crt)
            {
                crt.anchorMin = srt.anchorMin; crt.anchorMax = srt.anchorMax;
            }
            if (parent != null) { copy.transform.parentT = parent; parent.children.Add(copy.transform); }
            copy.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
            copy.transform.localRotation = parent == null ? source.transform.rotation : source.transform.localRotation;
            copy.transform.localScale = parent == null ? source.transform.lossyScale : source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                // A shallow copy of every field: a List or other reference that is neither an
                // Object nor an array stays shared with the original, and non-serialized fields
                // keep their values, while Unity copies serialized fields through serialization
                // and leaves the others at their defaults.
                var clone = (Component)memberwiseClone.Invoke(c, null);
                if (clone is Behaviour b) { b.awoken = false; b.started = false; }
                clone.Cloned();
                map[c] = clone;
                copy.Attach(clone);
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out object to)) f.SetValue(c, to);
                    else if (v is Array a && f.FieldType.IsArray)
                    {
                        var arr = (Array)a.Clone();
                        for (int i = 0; i < arr.Length; i++)
                            if (arr.GetValue(i) is Object e && map.TryGetValue(e, out object te)) arr.SetValue(te, i);
                        f.SetValue(c, arr);
                    }
                }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity logs this and returns null, while this stub returns a coroutine already
                // marked done.
                ReportError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            // as in Unity, a coroutine goes on once a frame: one started in this frame goes on in the next
            if (c.done || c.lastFrame == Time.frameCount) return;
            switch (c.waiting)
            {
                case WaitForSeconds _ when Time.time < c.waitUntil - 1e-5f: return;
                case CustomYieldInstruction y when y.keepWaiting: return;
                case Coroutine inner when !inner.done: return;
            }
            c.waiting = null;
            c.lastFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    ReportError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                // Every other yielded value, null among them, resumes on the next frame; Unity
                // resumes a WaitForEndOfFrame at the end of the same frame.
                c.waiting = y;
                return;
            }
            c.done = true;
        }

        // ---- the pointer (presses and drags on UI objects) ----

        static PointerEventData Pointer(Vector2 position) => new PointerEventData(EventSystem.current) { position = position };

        static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parentT)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => (h as Behaviour)?.Running ?? true).ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h, data); }
                    catch (Exception e) { ReportError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
                }
                return;
            }
        }

        static Vector2 Centre(GameObject target)
        {
            if (!(target.transform is RectTransform rt)) return target.transform.position;
            var (min, max) = rt.ScreenRect();
            return (min + max) / 2f;
        }

        /// <summary>A tap on a UI object: pointer down, up and click, then one frame.</summary>
        public static void Press(GameObject target)
        {
            PointerEventData data = Pointer(Centre(target));
            Send<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Send<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            Send<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
            Frame();
        }

        /// <summary>A drag on a UI object by (dx, dy) pixels over a few frames, as a finger does.</summary>
        public static void Drag(GameObject target, Vector2 delta)
        {
            Vector2 start = Centre(target);
            PointerEventData data = Pointer(start);
            Send<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Frame();
            bool dragging = delta.magnitude >= EventSystem.pixelDragThreshold;
            if (dragging) Send<IBeginDragHandler>(target, data, (h, d) => h.OnBeginDrag(d));
            const int steps = 6;
            for (int i = 1; i <= steps && dragging; i++)
            {
                data.position = start + delta * ((float)i / steps);
                Send<IDragHandler>(target, data, (h, d) => h.OnDrag(d));
                Frame();
            }
            data.position = start + delta;
            Send<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            Send<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
            if (dragging) Send<IEndDragHandler>(target, data, (h, d) => h.OnEndDrag(d));
            Frame();
        }

        /// <summary>The first active object of that name, UI or not.</summary>
        public static GameObject Find(string name) => GameObject.Find(name);
    }

    /// <summary>The phone the game runs on, as the host sets it up.</summary>
    public static class Device
    {
        public static SystemLanguage Language = SystemLanguage.English;
        public static int GraphicsMemorySize = 1024;
        public static bool SupportsImageEffects = true;
        public static NetworkReachability Network = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;

        internal static void Reset()
        {
            Language = SystemLanguage.English;
            GraphicsMemorySize = 1024;
            SupportsImageEffects = true;
            Network = NetworkReachability.ReachableViaLocalAreaNetwork;
            ScreenWidth = 1080; ScreenHeight = 1920;
            Screen.orientation = ScreenOrientation.Portrait;
            Application.targetFrameRate = -1;
        }
    }
}
