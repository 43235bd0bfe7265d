// Stands in for the iTween and iTweenPath assets (a third-party tweening library): MoveTo along a named path, looping.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }
    public enum LoopType { loop }

    Vector3[] path;
    float time, elapsed;
    bool orient;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        t.path = args["path"] as Vector3[];
        t.time = args["time"] == null ? 1f : Convert.ToSingle(args["time"]);
        t.orient = args["orienttopath"] is true;
    }

    void Update()
    {
        if (path == null || path.Length == 0 || time <= 0) return;
        elapsed = (elapsed + Time.deltaTime) % time;
        float total = 0;
        for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
        float d = total * elapsed / time;
        var p = path[path.Length - 1];
        for (int i = 1; i < path.Length; i++)
        {
            float seg = Vector3.Distance(path[i - 1], path[i]);
            if (d <= seg && seg > 0) { p = path[i - 1] + (path[i] - path[i - 1]) * (d / seg); break; }
            d -= seg;
        }
        if (orient) transform.LookAt(p);
        transform.position = p;
    }
}

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    public static Vector3[] GetPath(string requestedName)
    {
        foreach (var g in Engine.Objects)
            if (g.GetComponent<iTweenPath>() is iTweenPath p && string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
                return p.nodes.ToArray();
        return null;
    }
}
