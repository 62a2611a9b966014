// Stand-in for the iTween tweening library (outside code that no registry serves): ScaleTo and
// ScaleFrom tween the target's localScale over the time, then SendMessage the oncomplete method
// to its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutElastic,
    }

    Vector3 from;
    Vector3 to;
    float time;
    float elapsed;
    bool ignoreTimeScale;
    string onComplete;
    GameObject onCompleteTarget;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Hashtable args = new Hashtable();
        args.Add("scale", scale);
        args.Add("time", time);
        ScaleTo(target, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 current = target.transform.localScale;
        Launch(target, args, current, Scale(args, current));
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 current = target.transform.localScale;
        Vector3 start = Scale(args, current);
        target.transform.localScale = start;
        Launch(target, args, start, current);
    }

    static Vector3 Scale(Hashtable args, Vector3 current)
    {
        if (args.Contains("scale"))
        {
            return (Vector3)args["scale"];
        }
        return new Vector3(Axis(args, "x", current.x), Axis(args, "y", current.y), Axis(args, "z", current.z));
    }

    static float Axis(Hashtable args, string key, float current)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : current;
    }

    static void Launch(GameObject target, Hashtable args, Vector3 start, Vector3 end)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = start;
        tween.to = end;
        tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
        // Always a linear blend: the easetype and delay arguments are ignored here, while iTween
        // honours both and eases by easeOutExpo by default.
        transform.localScale = Vector3.Lerp(from, to, t);
        if (t >= 1f)
        {
            Destroy(this);
            if (onComplete != null && onCompleteTarget != null)
            {
                onCompleteTarget.SendMessage(onComplete);
            }
        }
    }
}
