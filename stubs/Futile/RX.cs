// Stand-in for Futile's RX utilities: colours, maths, angles, a drag scroller and list and colour extensions.
using System.Collections.Generic;
using UnityEngine;

public class RXColorHSL
{
    public float h;
    public float s;
    public float l;
}

// Hues, saturations and lightnesses go from 0 to 1.
public static class RXColor
{
    public static Color GetColorFromHex(uint hex)
    {
        return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1f);
    }

    public static Color ColorFromHSL(RXColorHSL hsl)
    {
        return ColorFromHSL(hsl.h, hsl.s, hsl.l);
    }

    public static Color ColorFromHSL(float hue, float saturation, float lightness)
    {
        if (saturation == 0f) return new Color(lightness, lightness, lightness, 1f);
        float q = lightness < 0.5f ? lightness * (1f + saturation) : lightness + saturation - lightness * saturation;
        float p = 2f * lightness - q;
        return new Color(HueToChannel(p, q, hue + 1f / 3f), HueToChannel(p, q, hue), HueToChannel(p, q, hue - 1f / 3f), 1f);
    }

    private static float HueToChannel(float p, float q, float t)
    {
        t = RXMath.Mod(t, 1f);
        if (t < 1f / 6f) return p + (q - p) * 6f * t;
        if (t < 0.5f) return q;
        if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
        return p;
    }

    public static RXColorHSL HSLFromColor(Color color)
    {
        RXColorHSL hsl = new RXColorHSL();
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        hsl.l = (max + min) * 0.5f;
        if (max == min) return hsl;
        float d = max - min;
        hsl.s = hsl.l > 0.5f ? d / (2f - max - min) : d / (max + min);
        if (max == color.r) hsl.h = (color.g - color.b) / d + (color.g < color.b ? 6f : 0f);
        else if (max == color.g) hsl.h = (color.b - color.r) / d + 2f;
        else hsl.h = (color.r - color.g) / d + 4f;
        hsl.h /= 6f;
        return hsl;
    }
}

public static class RXMath
{
    // Always from 0 up to (not including) length, also for negative values.
    public static float Mod(float value, float length)
    {
        float result = value % length;
        return result < 0f ? result + length : result;
    }

    // Goes from 0 up to length and back down over each 2 * length.
    public static float PingPong(float value, float length)
    {
        float t = Mod(value, length * 2f);
        return t > length ? length * 2f - t : t;
    }
}

// Angles in Futile's sense: clockwise from the x axis (as node rotation), so (0, 1) is -90.
public static class RXUtils
{
    public static float GetRadians(Vector2 vector)
    {
        return -Mathf.Atan2(vector.y, vector.x);
    }

    public static float GetAngle(Vector2 vector)
    {
        return GetRadians(vector) * Mathf.Rad2Deg;
    }
}

// One-axis scrolling by drag: the position moves against the finger (so content placed at
// -position follows it), keeps the last drag speed when let go and slows down, and springs back
// inside the bounds; while dragging beyond a bound only half the overshoot is followed. Speeds
// are per Update (one per frame).
public class RXScroller
{
    private const float Friction = 0.9f;
    private const float Spring = 0.2f;

    private float _pos;
    private float _speed;
    private float _boundsMin;
    private float _boundsMax;
    private bool _isDragging;
    private float _dragStartTouch;
    private float _dragStartPos;

    public RXScroller(float pos, float boundsMin, float boundsMax)
    {
        _pos = pos;
        _boundsMin = boundsMin;
        _boundsMax = boundsMax;
    }

    public float boundsMin { get { return _boundsMin; } }
    public float boundsMax { get { return _boundsMax; } }
    public bool isDragging { get { return _isDragging; } }

    public void BeginDrag(float touchPos)
    {
        _isDragging = true;
        _dragStartTouch = touchPos;
        _dragStartPos = _pos;
        _speed = 0f;
    }

    public void UpdateDrag(float touchPos)
    {
        float target = _dragStartPos - (touchPos - _dragStartTouch);
        if (target < _boundsMin) target = _boundsMin - (_boundsMin - target) * 0.5f;
        else if (target > _boundsMax) target = _boundsMax + (target - _boundsMax) * 0.5f;
        _speed = target - _pos;
        _pos = target;
    }

    public void EndDrag(float touchPos)
    {
        UpdateDrag(touchPos);
        _isDragging = false;
    }

    public void Update()
    {
        if (_isDragging) return;
        _pos += _speed;
        _speed *= Friction;
        if (Mathf.Abs(_speed) < 0.01f) _speed = 0f;
        if (_pos < _boundsMin || _pos > _boundsMax)
        {
            float bound = _pos < _boundsMin ? _boundsMin : _boundsMax;
            _speed *= 0.5f;
            _pos += (bound - _pos) * Spring;
            if (Mathf.Abs(bound - _pos) < 0.01f) _pos = bound;
        }
    }

    public float GetPos()
    {
        return _pos;
    }

    public void SetPos(float pos, float speed = 0f)
    {
        _pos = pos;
        _speed = speed;
    }
}

public static class RXExtensions
{
    // The last item, left in the list (default when the list is empty).
    public static T GetLastItem<T>(this List<T> list)
    {
        return list.Count == 0 ? default(T) : list[list.Count - 1];
    }

    // target = this colour with its alpha multiplied by alpha.
    public static void ApplyMultipliedAlpha(this Color color, ref Color target, float alpha)
    {
        target.r = color.r;
        target.g = color.g;
        target.b = color.b;
        target.a = color.a * alpha;
    }
}
