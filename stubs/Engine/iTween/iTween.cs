// Stand-in for the iTween plug-in: moves, scales, rotates and ValueTos over the given time in frames, with the easing
// curves, delay and loop type, and calls onupdate and oncomplete by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// There are fewer curves than in iTween: spring, punch, and the in-out forms of cubic, quart,
    /// quint, expo, circ, bounce, back and elastic are not defined.
    /// </summary>
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeOutQuart,
        easeInQuint, easeOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInCirc, easeOutCirc, linear, easeInBounce, easeOutBounce,
        easeInBack, easeOutBack, easeInElastic, easeOutElastic
    }

    /// <summary>
    /// The loop value that iTween also has is not defined here, so only none and pingPong can be
    /// chosen.
    /// </summary>
    public enum LoopType { none, pingPong }

    enum Kind { Move, Scale, Rotate, Value }

    Kind _kind;
    Hashtable _args;
    Vector3 _from, _to;
    bool _world;
    float _time, _delay, _elapsed;
    EaseType _ease;
    LoopType _loop;
    bool _forward = true;
    bool _relative, _begun;

    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    static Hashtable Clean(Hashtable args)
    {
        var clean = new Hashtable();
        foreach (DictionaryEntry entry in args) clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        return clean;
    }

    static float Float(object value) { return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); }

    static void Launch(GameObject target, Hashtable rawArgs, Kind kind, bool relative)
    {
        var args = Clean(rawArgs);
        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = args;
        tween._time = args.ContainsKey("time") ? Float(args["time"]) : 1f;
        tween._delay = args.ContainsKey("delay") ? Float(args["delay"]) : 0f;
        tween._ease = args.ContainsKey("easetype") ? (args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true)) : EaseType.easeOutExpo;
        tween._loop = args.ContainsKey("looptype") ? (args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true)) : LoopType.none;
        tween._world = kind == Kind.Move && !relative && !(args.ContainsKey("islocal") && (bool)args["islocal"]);
        tween._relative = relative;
    }

    /// <summary>Like iTween, the start and end values are taken when the delay is over.</summary>
    void Begin()
    {
        // Unlike iTween, no onstart message is sent when the tween begins.
        _begun = true;
        var kind = _kind;
        var args = _args;
        var relative = _relative;
        var tween = this;
        var t = transform;
        if (kind == Kind.Value)
        {
            // from and to are read only as single numbers, while iTween's ValueTo also tweens
            // Vector2, Vector3, Color and Rect values.
            tween._from = new Vector3(Float(args["from"]), 0f, 0f);
            tween._to = new Vector3(Float(args["to"]), 0f, 0f);
            return;
        }
        Vector3 current = kind == Kind.Move ? (tween._world ? t.position : t.localPosition) : kind == Kind.Scale ? t.localScale : t.localEulerAngles;
        tween._from = current;
        Vector3 to = relative ? (kind == Kind.Scale ? current : current) : current;
        string[] axes = { "x", "y", "z" };
        var key = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation";
        if (!relative && args[key] is Vector3 v) to = v;
        for (int i = 0; i < 3; i++)
        {
            if (!args.ContainsKey(axes[i])) continue;
            float value = Float(args[axes[i]]);
            if (!relative) to[i] = value;
            else if (kind == Kind.Scale) to[i] = current[i] * value;
            else if (kind == Kind.Rotate) to[i] = current[i] + value * 360f;
            else to[i] = current[i] + value;
        }
        tween._to = to;
    }

    void Update()
    {
        if (_delay > 0f) { _delay -= Time.deltaTime; return; }
        if (!_begun) Begin();
        _elapsed += Time.deltaTime;
        float p = _time <= 0f ? 1f : Mathf.Clamp01(_elapsed / _time);
        float eased = Ease(_ease, _forward ? p : 1f - p);
        Apply(Vector3.LerpUnclamped(_from, _to, eased));
        if (p < 1f) return;
        if (_loop == LoopType.none)
        {
            Destroy(this);
            Complete();
            return;
        }
        _elapsed = 0f;
        if (_loop == LoopType.pingPong) _forward = !_forward;
    }

    void Apply(Vector3 value)
    {
        var t = transform;
        switch (_kind)
        {
            case Kind.Move: if (_world) t.position = value; else t.localPosition = value; break;
            case Kind.Scale: t.localScale = value; break;
            case Kind.Rotate: t.localEulerAngles = value; break;
            // Only ValueTo sends onupdate here; iTween sends it on every frame of moves, scales
            // and rotations as well.
            case Kind.Value: Callback("onupdate", value.x); break;
        }
    }

    void Complete() { Callback("oncomplete", _args["oncompleteparams"]); }

    void Callback(string name, object value)
    {
        if (!_args.ContainsKey(name)) return;
        var targetKey = name + "target";
        var target = _args[targetKey] as GameObject ?? gameObject;
        var method = _args[name] as string;
        if (method != null && target != null) target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f + Mathf.Pow(t - 1f, 3f);
            case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint: return 1f + Mathf.Pow(t - 1f, 5f);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case EaseType.easeInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeInBounce: return 1f - Bounce(1f - t);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeOutElastic:
                return t == 0f || t == 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case EaseType.easeInElastic:
                return t == 0f || t == 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * (2f * Mathf.PI / 3f));
            default: return t < 0.5f ? Ease(EaseType.easeInQuad, t * 2f) / 2f : 0.5f + Ease(EaseType.easeOutQuad, t * 2f - 1f) / 2f;
        }
    }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
