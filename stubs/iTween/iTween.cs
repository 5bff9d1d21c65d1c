// Stand-in for iTween: moves or scales an object over "time" seconds of game time, in a straight
// line ("position", "x", "y", "scale", "time"; other keys are ignored).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    bool scaling;
    Vector3 from, to;
    float duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 now = target.transform.position;
        Launch(target, args, false, now, Goal(now, args, "position"));
    }

    /// <summary>Starts from the given value and goes back to where the object is.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Vector3 now = target.transform.position;
        Vector3 start = Goal(now, args, "position");
        target.transform.position = start;
        Launch(target, args, false, start, now);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 now = target.transform.localScale;
        Launch(target, args, true, now, Goal(now, args, "scale"));
    }

    static Vector3 Goal(Vector3 now, Hashtable args, string key)
    {
        if (args.ContainsKey(key)) return (Vector3)args[key];
        if (args.ContainsKey("x")) now.x = System.Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) now.y = System.Convert.ToSingle(args["y"]);
        return now;
    }

    static void Launch(GameObject target, Hashtable args, bool scaling, Vector3 from, Vector3 to)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.scaling = scaling;
        tween.from = from;
        tween.to = to;
        // A "delay" key is ignored here, so the tween starts on the next frame; iTween itself
        // waits out that delay first.
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // The step is linear in this stub, whereas iTween itself follows an ease curve,
        // easeOutExpo by default, unless "easetype" says otherwise.
        Vector3 v = Vector3.Lerp(from, to, duration <= 0 ? 1 : elapsed / duration);
        if (scaling) transform.localScale = v;
        else transform.position = v;
        if (elapsed >= duration) Destroy(this);
    }
}
