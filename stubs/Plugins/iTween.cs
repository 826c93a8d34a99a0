/*
 * Stand-in for the iTween tweening library: ValueTo tweens "from" to "to" over "time" with the
 * ease, sending "onstart", "onupdate" and "oncomplete" by name to the target. int values stay int.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo,
        easeOutBack
    }

    private Hashtable m_Args;
    private float m_Elapsed;
    private float m_Time;
    private bool m_Started;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Args = args;
        tween.m_Time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
    }

    private void Update()
    {
        if (!m_Started)
        {
            m_Started = true;
            Send("onstart", null);
        }
        m_Elapsed += Time.deltaTime;
        float t = m_Time <= 0f ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
        // Only an EaseType value is read for "easetype", so a string ease, which iTween accepts,
        // throws here. Only the three listed eases exist. Keys such as "delay" and "looptype" are
        // ignored.
        Send("onupdate", Value(Ease(m_Args.ContainsKey("easetype") ? (EaseType)m_Args["easetype"] : EaseType.easeOutExpo, t)));
        if (t >= 1f)
        {
            Destroy(this);
            Send("oncomplete", null);
        }
    }

    private void Send(string key, object value)
    {
        if (m_Args.ContainsKey(key))
        {
            gameObject.SendMessage((string)m_Args[key], value);
        }
    }

    private object Value(float k)
    {
        object from = m_Args["from"], to = m_Args["to"];
        if (from is Vector3 v0 && to is Vector3 v1)
        {
            return Vector3.LerpUnclamped(v0, v1, k);
        }
        if (from is Vector2 w0 && to is Vector2 w1)
        {
            return (Vector2)Vector3.LerpUnclamped(w0, w1, k);
        }
        float value = Mathf.LerpUnclamped(Convert.ToSingle(from), Convert.ToSingle(to), k);
        return from is int && to is int ? (object)Mathf.RoundToInt(value) : value;
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                float u = t - 1f;
                return u * u * ((s + 1f) * u + s) + 1f;
        }
        return t;
    }
}
