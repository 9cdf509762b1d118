// Replacement for the GoKit tween library: Go.to moves named float members of any object along an ease curve, ticked every frame.
using System.Collections.Generic;
using UnityEngine;

public enum EaseType
{
    Linear,
    SineOut,
    CubeOut,
    BackIn,
    BackOut,
    BackInOut
}

public static class Go
{
    private static readonly List<GoTween> _tweens = new List<GoTween>();
    private static GoKitTicker _ticker;

    public static GoTween to(object target, float duration, TweenConfig config)
    {
        return Add(new GoTween(target, duration, config));
    }

    private static GoTween Add(GoTween tween)
    {
        if (_ticker == null)
        {
            // None yet, or destroyed with the scene objects (EngineHost.Reset): old tweens go too.
            _tweens.Clear();
            GameObject go = new GameObject("GoKit");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _ticker = go.AddComponent<GoKitTicker>();
        }
        _tweens.Add(tween);
        return tween;
    }

    internal static void Tick(float deltaTime)
    {
        // A snapshot, since onComplete handlers may start or kill tweens.
        foreach (GoTween tween in _tweens.ToArray())
        {
            if (!tween.isDone)
            {
                tween.Tick(deltaTime);
            }
        }
        _tweens.RemoveAll(t => t.isDone);
    }

    internal static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        const float s2 = s * 1.525f;
        float u;
        switch (type)
        {
            case EaseType.SineOut:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.CubeOut:
                u = t - 1f;
                return u * u * u + 1f;
            case EaseType.BackIn:
                return t * t * ((s + 1f) * t - s);
            case EaseType.BackOut:
                u = t - 1f;
                return u * u * ((s + 1f) * u + s) + 1f;
            case EaseType.BackInOut:
                u = t * 2f;
                if (u < 1f)
                {
                    return 0.5f * u * u * ((s2 + 1f) * u - s2);
                }
                u -= 2f;
                return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
            default:
                return t;
        }
    }
}

public class GoKitTicker : MonoBehaviour
{
    private void Update()
    {
        Go.Tick(Time.deltaTime);
    }
}
