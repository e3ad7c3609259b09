// Stand-in for the iTween plug-in: each tween is a component on its target that moves, scales or turns it
// over frames, and a new tween of the same kind on that target replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string kind;
    float duration, elapsed;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    // Puts the target at the given coordinates, then brings it back to where it stood.
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Vector3 end = target.transform.position, start = end;
        if (args.Contains("x")) start.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) start.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) start.z = Convert.ToSingle(args["z"]);
        target.transform.position = start;
        string ease = args["easeType"] as string;
        Launch(target, "move", Convert.ToSingle(args["time"] ?? 1f), t => target.transform.position = Vector3.Lerp(start, end, Ease(ease, t)));
    }

    public static void ScaleFrom(GameObject target, Vector3 amount, float time)
    {
        Vector3 end = target.transform.localScale;
        target.transform.localScale = amount;
        Launch(target, "scale", time, t => target.transform.localScale = Vector3.Lerp(amount, end, Ease(null, t)));
    }

    // Turns the Euler angles to the given ones, so 735 on z makes two turns and 15 degrees.
    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Vector3 start = target.transform.eulerAngles;
        Launch(target, "rotate", time, t => target.transform.eulerAngles = Vector3.Lerp(start, rotation, Ease(null, t)));
    }

    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        Vector3 start = target.transform.eulerAngles;
        Launch(target, "rotate", time, t => target.transform.eulerAngles = start +
            Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - t));
    }

    public static void PunchRotation(GameObject target, Vector3 amount, float time)
    {
        Vector3 start = target.transform.eulerAngles;
        Launch(target, "rotate", time, t => target.transform.eulerAngles = start + amount * (Mathf.Sin(t * 6 * Mathf.PI) * (1 - t)));
    }

    static void Launch(GameObject target, string kind, float time, Action<float> apply)
    {
        foreach (var running in target.GetComponents<iTween>())
            if (running.kind == kind) running.Stop();
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.duration = time;
        tween.apply = apply;
    }

    void Stop()
    {
        apply = null;
        Destroy(this);
    }

    void Update()
    {
        if (apply == null) return;
        elapsed += Time.deltaTime;
        float t = Mathf.Min(elapsed / duration, 1);
        apply(t);
        if (t >= 1) Stop();
    }

    // iTween's default ease is easeOutExpo.
    static float Ease(string type, float t)
    {
        if (type != "easeOutBounce") return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
        const float k = 7.5625f;
        if (t < 1 / 2.75f) return k * t * t;
        if (t < 2 / 2.75f) return k * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5 / 2.75f) return k * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return k * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }
}
