// Stands in for iTween (the tweening script: one call starts a tween described by a Hashtable
// of named arguments). Written from the game's calls: MoveTo, ScaleTo, RotateTo and ValueTo
// with time, delay, easetype, looptype, islocal, x/y/z, position/scale/rotation, from/to,
// name and the onstart/onupdate/oncomplete callbacks (with their target and params);
// Stop, StopByName and Count. A tween is a component added to its object: the player loop's
// Update moves its value, and the callbacks reach their target through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInCirc,
        easeOutCirc,
        linear,
        easeInBounce,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    private enum Kind
    {
        Move,
        Scale,
        Rotate,
        Value,
    }

    // Every running tween, for Stop, StopByName and Count.
    private static readonly List<iTween> s_tweens = new List<iTween>();

    private Kind m_kind;
    private Hashtable m_args;
    private string m_name;
    private float m_time = 1f;
    private float m_delay;
    private EaseType m_ease = EaseType.easeOutExpo;
    private LoopType m_loop = LoopType.none;
    private bool m_isLocal;

    private bool m_started;
    private bool m_stopped;
    private bool m_reverse;
    private float m_delayElapsed;
    private float m_elapsed;

    private Vector3 m_vFrom;
    private Vector3 m_vTo;
    private object m_valueFrom;
    private object m_valueTo;

    // Pairs of name and value: Hash("time", 0.5f, "easetype", EaseType.linear, ...).
    public static Hashtable Hash(params object[] args)
    {
        // An odd-length list silently drops its last name. iTween itself logs an error and returns
        // null for such a call.
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    // Runs a number, vector or colour from "from" to "to", handing each step to onupdate.
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    // Stops every tween on target; their oncomplete is not called.
    public static void Stop(GameObject target)
    {
        foreach (iTween t in s_tweens.ToArray())
        {
            if (t.gameObject == target)
                t.Dispose();
        }
    }

    public static void StopByName(string name)
    {
        foreach (iTween t in s_tweens.ToArray())
        {
            if (t.m_name == name)
                t.Dispose();
        }
    }

    // How many tweens target has running or waiting on their delay.
    public static int Count(GameObject target)
    {
        int count = 0;
        foreach (iTween t in s_tweens)
        {
            if (t.gameObject == target)
                count++;
        }
        return count;
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween t = target.AddComponent<iTween>();
        t.m_kind = kind;
        t.m_args = args;
        t.m_name = args["name"] as string;
        // Only time sets the duration. iTween's speed and ignoretimescale arguments are never
        // read, and the tween always advances by scaled Time.deltaTime.
        if (args.Contains("time"))
            t.m_time = Convert.ToSingle(args["time"]);
        if (args.Contains("delay"))
            t.m_delay = Convert.ToSingle(args["delay"]);
        // Only enum values are honoured for easetype and looptype. A string such as "linear",
        // which iTween also accepts, is ignored and the default kept.
        if (args["easetype"] is EaseType)
            t.m_ease = (EaseType)args["easetype"];
        if (args["looptype"] is LoopType)
            t.m_loop = (LoopType)args["looptype"];
        if (args["islocal"] is bool)
            t.m_isLocal = (bool)args["islocal"];
        s_tweens.Add(t);
    }

    private void Update()
    {
        if (m_stopped)
            return;
        if (!m_started)
        {
            m_delayElapsed += Time.deltaTime;
            if (m_delayElapsed < m_delay)
                return;
            Begin();
            if (m_stopped)
                return;
        }

        m_elapsed += Time.deltaTime;
        float percent = m_time <= 0f ? 1f : Math.Min(1f, m_elapsed / m_time);
        Apply(m_reverse ? 1f - percent : percent);
        if (m_stopped)
            return;
        if (percent >= 1f)
            Finish();
    }

    // Takes the start value where the object is now and works out the end value.
    private void Begin()
    {
        m_started = true;
        Transform tr = transform;
        switch (m_kind)
        {
            case Kind.Move:
                m_vFrom = m_isLocal ? tr.localPosition : tr.position;
                m_vTo = TargetVector("position", m_vFrom);
                break;
            case Kind.Scale:
                m_vFrom = tr.localScale;
                m_vTo = TargetVector("scale", m_vFrom);
                break;
            case Kind.Rotate:
                m_vFrom = m_isLocal ? tr.localEulerAngles : tr.eulerAngles;
                m_vTo = TargetVector("rotation", m_vFrom);
                // Each angle turns the short way round.
                m_vTo = new Vector3(m_vFrom.x + ShortAngle(m_vFrom.x, m_vTo.x),
                                    m_vFrom.y + ShortAngle(m_vFrom.y, m_vTo.y),
                                    m_vFrom.z + ShortAngle(m_vFrom.z, m_vTo.z));
                break;
            case Kind.Value:
                m_valueFrom = m_args["from"];
                m_valueTo = m_args["to"];
                break;
        }

        // A newer move, scale or rotation of the object takes over from an older one.
        if (m_kind != Kind.Value)
        {
            foreach (iTween t in s_tweens.ToArray())
            {
                if (t != this && t.m_started && t.m_kind == m_kind && t.gameObject == gameObject)
                    t.Dispose();
            }
        }

        Callback("onstart", m_args["onstartparams"]);
    }

    private Vector3 TargetVector(string key, Vector3 current)
    {
        // Only a Vector3 target is used. iTween also takes a Transform for position, scale or
        // rotation, and here that is ignored, so the current value is kept unless x, y or z are
        // given.
        Vector3 v = m_args[key] is Vector3 ? (Vector3)m_args[key] : current;
        float x = m_args.Contains("x") ? Convert.ToSingle(m_args["x"]) : v.x;
        float y = m_args.Contains("y") ? Convert.ToSingle(m_args["y"]) : v.y;
        float z = m_args.Contains("z") ? Convert.ToSingle(m_args["z"]) : v.z;
        return new Vector3(x, y, z);
    }

    private static float ShortAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f)
            d -= 360f;
        else if (d < -180f)
            d += 360f;
        return d;
    }

    private void Apply(float percent)
    {
        float e = Ease(m_ease, percent);
        Transform tr = transform;
        switch (m_kind)
        {
            case Kind.Move:
                if (m_isLocal)
                    tr.localPosition = Lerp(m_vFrom, m_vTo, e);
                else
                    tr.position = Lerp(m_vFrom, m_vTo, e);
                break;
            case Kind.Scale:
                tr.localScale = Lerp(m_vFrom, m_vTo, e);
                break;
            case Kind.Rotate:
                if (m_isLocal)
                    tr.localEulerAngles = Lerp(m_vFrom, m_vTo, e);
                else
                    tr.eulerAngles = Lerp(m_vFrom, m_vTo, e);
                break;
            case Kind.Value:
                Callback("onupdate", LerpValue(m_valueFrom, m_valueTo, e));
                return;
        }
        Callback("onupdate", m_args["onupdateparams"]);
    }

    private void Finish()
    {
        // A looping or ping-pong tween here never calls oncomplete, while iTween calls it at the
        // end of each cycle.
        if (m_loop == LoopType.loop)
        {
            m_elapsed = 0f;
            return;
        }
        if (m_loop == LoopType.pingPong)
        {
            m_elapsed = 0f;
            m_reverse = !m_reverse;
            return;
        }
        GameObject target = CallbackTarget("oncomplete");
        Dispose();
        Send(target, m_args["oncomplete"] as string, m_args["oncompleteparams"]);
    }

    private void Dispose()
    {
        m_stopped = true;
        s_tweens.Remove(this);
        enabled = false;
        Destroy(this);
    }

    private void OnDestroy()
    {
        s_tweens.Remove(this);
    }

    // Sends the method named under key (onstart, onupdate, oncomplete) to key + "target",
    // or to the tween's own object.
    private void Callback(string key, object param)
    {
        Send(CallbackTarget(key), m_args[key] as string, param);
    }

    private GameObject CallbackTarget(string key)
    {
        GameObject target = m_args[key + "target"] as GameObject;
        return target != null ? target : gameObject;
    }

    private static void Send(GameObject target, string method, object param)
    {
        if (string.IsNullOrEmpty(method) || target == null)
            return;
        target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    private static object LerpValue(object from, object to, float t)
    {
        if (from is Vector3)
            return Lerp((Vector3)from, (Vector3)to, t);
        if (from is Vector2)
        {
            Vector2 a = (Vector2)from;
            Vector2 b = (Vector2)to;
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
        if (from is Color)
        {
            Color a = (Color)from;
            Color b = (Color)to;
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        // Types other than Vector3, Vector2 and Color go through Convert.ToSingle, so a Rect,
        // which iTween's ValueTo supports, throws here.
        float f = Convert.ToSingle(from);
        return f + (Convert.ToSingle(to) - f) * t;
    }

    private static float Ease(EaseType ease, float t)
    {
        const float pi = (float)Math.PI;
        const float halfPi = pi * 0.5f;
        switch (ease)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - MathF.Pow(-2f * t + 2f, 2f) * 0.5f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - MathF.Pow(1f - t, 3f);
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 4f) * 0.5f;
            case EaseType.easeInQuint: return t * t * t * t * t;
            case EaseType.easeOutQuint: return 1f - MathF.Pow(1f - t, 5f);
            case EaseType.easeInSine: return 1f - MathF.Cos(t * halfPi);
            case EaseType.easeOutSine: return MathF.Sin(t * halfPi);
            case EaseType.easeInOutSine: return -(MathF.Cos(pi * t) - 1f) * 0.5f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeInCirc: return 1f - MathF.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
            default: return t;
        }
    }

    private static float BounceOut(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
            return n * t * t;
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
