// Stand-in for the UnbiasedTime plug-in: the device clock, no cheat-proof time source.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    private static UnbiasedTime _instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("UnbiasedTime");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<UnbiasedTime>();
            }
            return _instance;
        }
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }

    // The plug-in syncs its native clock at session start and end; the device clock needs nothing.
    public void SessionStart()
    {
    }

    public void SessionEnd()
    {
    }
}
