// Stand-in for the iTween tweening plug-in: MoveTo moves an object to a position over frames, StopByName
// stops the tweens of a name, Hash builds the argument table. Motion is linear (an "easetype" is accepted
// and ignored).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private static readonly List<iTween> _running = new List<iTween>();

    private string _name;
    private bool _isLocal;
    private Vector3 _from;
    private Vector3 _to;
    private float _duration;
    private float _delay;
    private float _elapsed;
    private bool _stopped;

    /// <summary>
    /// Builds a table from name/value pairs: Hash("name", "a", "speed", 2f).
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Moves target to args["position"] (a Vector3, Vector2 or Transform) in args["time"] seconds or at
    /// args["speed"] units per second; "islocal" moves the local position; "delay" waits first; "name"
    /// names the tween for StopByName.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null || !args.ContainsKey("position"))
        {
            return;
        }

        bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 from = isLocal ? target.transform.localPosition : target.transform.position;
        Vector3 to = ToVector3(args["position"], isLocal);
        float duration = 1f;
        if (args.ContainsKey("speed"))
        {
            float speed = ToFloat(args["speed"]);
            duration = speed > 0f ? Vector3.Distance(from, to) / speed : 0f;
        }
        else if (args.ContainsKey("time"))
        {
            duration = ToFloat(args["time"]);
        }

        iTween tween = target.AddComponent<iTween>();
        tween._name = args.ContainsKey("name") ? args["name"] as string : null;
        tween._isLocal = isLocal;
        tween._from = from;
        tween._to = to;
        tween._duration = duration;
        tween._delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
        _running.Add(tween);
    }

    /// <summary>
    /// Stops every running tween with this name where it is; the objects stay where they got to.
    /// </summary>
    public static void StopByName(string name)
    {
        foreach (iTween tween in _running.ToArray())
        {
            if (tween._name == name)
            {
                tween.Finish();
            }
        }
    }

    void Update()
    {
        if (_stopped)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        if (_elapsed < _delay)
        {
            return;
        }

        float fraction = _duration > 0f ? Mathf.Clamp01((_elapsed - _delay) / _duration) : 1f;
        Vector3 position = Vector3.Lerp(_from, _to, fraction);
        if (_isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }

        if (fraction >= 1f)
        {
            Finish();
        }
    }

    void OnDestroy()
    {
        _stopped = true;
        _running.Remove(this);
    }

    private void Finish()
    {
        _stopped = true;
        _running.Remove(this);
        Destroy(this);
    }

    private static Vector3 ToVector3(object value, bool isLocal)
    {
        if (value is Transform transform)
        {
            return isLocal ? transform.localPosition : transform.position;
        }
        if (value is Vector2 vector2)
        {
            return new Vector3(vector2.x, vector2.y, 0f);
        }
        return (Vector3)value;
    }

    private static float ToFloat(object value)
    {
        return System.Convert.ToSingle(value);
    }
}
