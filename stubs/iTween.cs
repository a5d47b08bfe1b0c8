// Replacement for iTween, iTweenUnscale and iTweenExtention (third-party tween helpers that can't be
// had): a small working version written from the game's calls. A tween is a component on the object
// it moves; it runs over time (scaled, or unscaled for iTweenUnscale), eases, loops, and calls its
// oncomplete / onupdate methods through SendMessage. Keys are case-insensitive and numbers may be
// of any type; easeType and loopType may be the enum or its name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void iTweenAction(GameObject target, Hashtable args);

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutBack }
    public enum LoopType { none, loop, pingPong }

    internal string type;
    internal bool finished;
    string method;
    Hashtable args;
    bool unscaled, local, forward = true, begun;
    float time, delay, elapsed;
    EaseType ease;
    LoopType loop;
    Vector3 from, to, moved;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd count leaves the last argument out, while iTween's Hash logs an error and returns
        // null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move", "to", false);
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "move", "by", false);
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, "move", "from", false);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", "to", false);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate", "to", false);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value", "to", false);

    public static void Stop(GameObject target) => Stop(target, null);

    public static void Stop(GameObject target, string type)
    {
        foreach (iTween t in target.GetComponents<iTween>())
            if (type == null || t.type == type) { t.enabled = false; Destroy(t); }
    }

    internal static iTween Launch(GameObject target, Hashtable args, string type, string method, bool unscaled)
    {
        Stop(target, type);
        var t = target.AddComponent<iTween>();
        t.type = type;
        t.args = args;
        t.method = method;
        t.unscaled = unscaled;
        t.local = Bool(args, "islocal");
        t.time = Number(args, "time", 1f);
        t.delay = Number(args, "delay", 0f);
        // Linear when unset, where iTween defaults to easeOutExpo; an ease name outside these five
        // makes Enum.Parse throw.
        t.ease = Enum<EaseType>(args, "easetype", EaseType.linear);
        t.loop = Enum<LoopType>(args, "looptype", LoopType.none);
        if (method == "from")
        {
            t.to = t.Current();
            t.from = t.Target(t.to);
            t.Apply(t.from);
            t.begun = true;
        }
        return t;
    }

    static bool Bool(Hashtable a, string key) => a[key] is bool b && b;
    static float Number(Hashtable a, string key, float fallback) => a[key] == null ? fallback : Convert.ToSingle(a[key]);
    static T Enum<T>(Hashtable a, string key, T fallback) where T : struct =>
        a[key] is T v ? v : a[key] is string s ? (T)System.Enum.Parse(typeof(T), s) : fallback;

    Vector3 Current()
    {
        switch (type)
        {
            case "move": return local ? transform.localPosition : transform.position;
            case "scale": return transform.localScale;
            case "rotate": return local ? transform.localEulerAngles : transform.eulerAngles;
            default: return new Vector3(Number(args, "from", 0f), 0, 0);
        }
    }

    // Where the tween ends, from where it starts: a whole vector ("position", "scale") or single axes.
    Vector3 Target(Vector3 start)
    {
        if (type == "value") return new Vector3(Number(args, "to", 1f), 0, 0);
        if (args["position"] is Vector3 p && type == "move") return p;
        if (args["scale"] is Vector3 s && type == "scale") return s;
        bool by = method == "by";
        float Axis(string key, float v) => args[key] == null ? v : (by ? v : 0) + Number(args, key, 0);
        return new Vector3(Axis("x", start.x), Axis("y", start.y), Axis("z", start.z));
    }

    void Apply(Vector3 v)
    {
        switch (type)
        {
            case "move": if (local) transform.localPosition = v; else transform.position = v; break;
            case "scale": transform.localScale = v; break;
            case "rotate": if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
            default:
                // Only value tweens call onupdate here, while iTween calls it for every tween
                // type.
                if (args["onupdate"] is string m) ((GameObject)args["onupdatetarget"] ?? gameObject).SendMessage(m, v.x);
                break;
        }
    }

    static float Ease(EaseType e, float t)
    {
        switch (e)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
            default: return t;
        }
    }

    void Update()
    {
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0) { delay -= dt; return; }
        if (!begun)
        {
            from = Current();
            to = Target(from);
            begun = true;
        }
        elapsed += dt;
        float k = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        float e = Ease(ease, forward ? k : 1 - k);
        if (method == "by")
        {
            // moves by the change since the last frame, so a position set meanwhile stays
            Vector3 offset = (to - from) * e;
            Apply(Current() + offset - moved);
            moved = offset;
        }
        else if (type == "rotate")
            Apply(new Vector3(Mathf.LerpAngle(from.x, to.x, e), Mathf.LerpAngle(from.y, to.y, e), Mathf.LerpAngle(from.z, to.z, e)));
        else
            Apply(from + (to - from) * e);
        if (k < 1) return;
        switch (loop)
        {
            case LoopType.loop: elapsed = 0; break;
            case LoopType.pingPong: elapsed = 0; forward = !forward; break;
            default:
                finished = true;
                enabled = false;
                Destroy(this);
                // No argument is passed, since this stub reads no oncompleteparams, which iTween
                // hands to the oncomplete method.
                if (args["oncomplete"] is string m) ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage(m);
                break;
        }
    }
}

public static class iTweenUnscale
{
    public static void MoveTo(GameObject target, Hashtable args) => iTween.Launch(target, args, "move", "to", true);
}

/// <summary>Plays tweens on one object one after another: SerialPlay(target, action, args, action, args, ...).</summary>
public class iTweenExtention : MonoBehaviour
{
    readonly Queue<(iTweenAction action, Hashtable args)> queue = new Queue<(iTweenAction, Hashtable)>();
    iTween current;

    public static void SerialPlay(GameObject target, params object[] actionsAndArgs)
    {
        var serial = target.AddComponent<iTweenExtention>();
        for (int i = 0; i + 1 < actionsAndArgs.Length; i += 2)
            serial.queue.Enqueue(((iTweenAction)actionsAndArgs[i], (Hashtable)actionsAndArgs[i + 1]));
        serial.Next();
    }

    void Next()
    {
        if (queue.Count == 0) { Destroy(this); return; }
        var (action, args) = queue.Dequeue();
        action(gameObject, args);
        current = GetComponents<iTween>().LastOrDefault();
    }

    // a finished tween leads to the next; a stopped one ends the chain
    void Update()
    {
        if (current.finished) Next();
        else if (current == null) Destroy(this);
    }
}
