using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zensano
{
    // Named timers ticked by the engine loop on a DontDestroyOnLoad object made on first use.
    // A timer fires first after delay seconds, then every interval seconds (at most once a
    // frame), repeat times in all; repeat 0 fires until Stop. Creating a timer under a name
    // that is running replaces it.
    public class Scheduler : MonoBehaviour
    {
        private class Timer
        {
            public string name;
            public float wait;
            public int left;
            public float interval;
            public Action<object> callback;
        }

        private static Scheduler instance;
        private readonly Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

        public static Scheduler Instance
        {
            get { return instance; }
        }

        public static void CreateScheduler(string name, float delay, int repeat, float interval, Action<object> callback)
        {
            if (null == instance)
            {
                GameObject go = new GameObject("Scheduler");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Scheduler>();
            }
            instance.timers[name] = new Timer { name = name, wait = delay, left = repeat, interval = interval, callback = callback };
        }

        public static void Stop(string name)
        {
            if (null != instance)
            {
                instance.timers.Remove(name);
            }
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Timer timer in new List<Timer>(timers.Values))
            {
                // Skips timers that an earlier callback of this frame stopped or replaced.
                Timer current;
                if (!timers.TryGetValue(timer.name, out current) || current != timer)
                {
                    continue;
                }
                timer.wait -= deltaTime;
                if (timer.wait > 0f)
                {
                    continue;
                }
                if (timer.left > 0 && --timer.left == 0)
                {
                    timers.Remove(timer.name);
                }
                else
                {
                    timer.wait = Mathf.Max(0f, timer.wait + timer.interval);
                }
                if (null != timer.callback)
                {
                    timer.callback(timer.name);
                }
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
