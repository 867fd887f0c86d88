// Stand-in for the iTween tweening library: a small replacement written from this game's calls. Each call
// tweens one object, linearly, over scaled time, as a component that the frame loop updates; a new tween
// replaces a running one of the same kind (move, rotate or scale) on that object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutSine }

    string kind;
    float duration, elapsed;
    Func<float, Vector3> at;
    Action<Vector3> apply;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Vector3 from = target.transform.position;
        Tween(target, "move", time, t => Vector3.Lerp(from, position, t));
    }

    public static void MoveFrom(GameObject target, Vector3 position, float time)
    {
        Vector3 to = target.transform.position;
        target.transform.position = position;
        Tween(target, "move", time, t => Vector3.Lerp(position, to, t));
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.position;
        Tween(target, "move", Seconds(args), t => Vector3.Lerp(from, from + Axes(args, Vector3.zero), t));
    }

    /// <summary>Random offsets up to the amounts given, on top of any other move; back where it was at the end.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Vector3 amount = Axes(args, Vector3.zero), offset = Vector3.zero;
        Tween(target, "move", Seconds(args), t =>
        {
            Vector3 rest = target.transform.position - offset;
            offset = t < 1 ? new Vector3(Shake(amount.x), Shake(amount.y), Shake(amount.z)) : Vector3.zero;
            return rest + offset;
        });
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Vector3 from = target.transform.eulerAngles;
        Vector3 to = from + new Vector3(Mathf.DeltaAngle(from.x, rotation.x), Mathf.DeltaAngle(from.y, rotation.y), Mathf.DeltaAngle(from.z, rotation.z));
        Tween(target, "rotate", time, t => Vector3.Lerp(from, to, t));
    }

    /// <summary>Only the axes given turn.</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        RotateTo(target, Axes(args, target.transform.eulerAngles), Seconds(args));
    }

    /// <summary>Turns by the given number of whole turns on each axis.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.eulerAngles;
        Tween(target, "rotate", Seconds(args), t => Vector3.Lerp(from, from + Axes(args, Vector3.zero) * 360, t));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Vector3 from = target.transform.localScale;
        Tween(target, "scale", time, t => Vector3.Lerp(from, scale, t));
    }

    /// <summary>Swells by the amount, then settles back.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Vector3 from = target.transform.localScale;
        Tween(target, "scale", time, t => from + amount * (float)Math.Sin(Math.PI * t));
    }

    /// <summary>Ends the object's tweens where they are.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            Destroy(tween);
    }

    static void Tween(GameObject target, string kind, float time, Func<float, Vector3> at)
    {
        Transform transform = target.transform;
        Action<Vector3> apply = kind == "move" ? v => transform.position = v : kind == "rotate" ? v => transform.eulerAngles = v : v => transform.localScale = v;
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.kind == kind)
                Destroy(running);
        if (time <= 0)
        {
            apply(at(1));
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.duration = time;
        tween.at = at;
        tween.apply = apply;
    }

    static float Seconds(Hashtable args) => Convert.ToSingle(args["time"]);

    static Vector3 Axes(Hashtable args, Vector3 unset)
    {
        float axis(string name, float value) => args.ContainsKey(name) ? Convert.ToSingle(args[name]) : value;
        return new Vector3(axis("x", unset.x), axis("y", unset.y), axis("z", unset.z));
    }

    static float Shake(float amount) => UnityEngine.Random.Range(-amount, amount);

    void Update()
    {
        elapsed += Time.deltaTime;
        apply(at(Math.Min(1, elapsed / duration)));
        if (elapsed >= duration)
            Destroy(this);
    }
}
