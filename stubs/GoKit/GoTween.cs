// Replacement for the GoKit tween library: the tween settings and a running tween that sets members by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tweens here run once, forward, and change only float members; the loops, pausing, reversing and
/// other property kinds that GoKit's TweenConfig and GoTween offer are absent.
/// </summary>
public class TweenConfig
{
    internal readonly List<TweenProperty> properties = new List<TweenProperty>();
    internal float delay;
    internal EaseType easeType = EaseType.Linear;
    internal Action<GoTween> onCompleteHandler;

    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(new TweenProperty(propertyName, endValue, isRelative));
        return this;
    }

    public TweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public TweenConfig setEaseType(EaseType type)
    {
        easeType = type;
        return this;
    }

    public TweenConfig onComplete(Action<GoTween> handler)
    {
        onCompleteHandler += handler;
        return this;
    }

    // Takes the target node off its container once the tween has ended.
    public TweenConfig removeWhenComplete()
    {
        return onComplete(tween =>
        {
            FNode node = tween.target as FNode;
            if (node != null)
            {
                node.RemoveFromContainer();
            }
        });
    }
}

public class GoTween
{
    public readonly object target;
    public readonly float duration;
    private readonly TweenConfig _config;
    private readonly List<TweenProperty> _properties;
    private float _elapsed;
    private bool _started;
    internal bool isDone;

    internal GoTween(object target, float duration, TweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        _config = config;
        _properties = config.properties.ConvertAll(p => p.Clone());
    }

    internal void Tick(float deltaTime)
    {
        _elapsed += deltaTime;
        if (_elapsed < _config.delay)
        {
            return;
        }
        if (!_started)
        {
            _started = true;
            foreach (TweenProperty property in _properties)
            {
                property.Begin(target);
            }
        }
        // Summed frame times fall a hair short of the duration: within 1e-4 s counts as the end.
        float time = _elapsed - _config.delay;
        float t = time >= duration - 1e-4f ? 1f : time / duration;
        float eased = t < 1f ? Go.Ease(_config.easeType, t) : 1f;
        foreach (TweenProperty property in _properties)
        {
            property.Apply(target, eased);
        }
        if (t >= 1f)
        {
            isDone = true;
            if (_config.onCompleteHandler != null)
            {
                _config.onCompleteHandler(this);
            }
        }
    }
}

internal class TweenProperty
{
    private readonly string _name;
    private readonly bool _isRelative;
    private readonly float _value;
    private PropertyInfo _property;
    private FieldInfo _field;
    private float _start, _end;

    internal TweenProperty(string name, float value, bool isRelative)
    {
        _name = name;
        _value = value;
        _isRelative = isRelative;
    }

    internal TweenProperty Clone()
    {
        return (TweenProperty)MemberwiseClone();
    }

    internal void Begin(object target)
    {
        // The most derived declaration wins, so members hidden with `new` are found too.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = target.GetType(); type != null && _property == null && _field == null; type = type.BaseType)
        {
            _property = type.GetProperty(_name, flags);
            if (_property == null || !_property.CanRead || !_property.CanWrite)
            {
                _property = null;
                _field = type.GetField(_name, flags);
            }
        }
        if (_property == null && _field == null)
        {
            Debug.LogError("GoKit: " + target.GetType().Name + " has no member " + _name);
            return;
        }
        object current = _property != null ? _property.GetValue(target, null) : _field.GetValue(target);
        _start = Convert.ToSingle(current);
        _end = _isRelative ? _start + _value : _value;
    }

    internal void Apply(object target, float eased)
    {
        if (_property == null && _field == null)
        {
            return;
        }
        object value = _start + (_end - _start) * eased;
        if (_property != null)
        {
            _property.SetValue(target, value, null);
        }
        else
        {
            _field.SetValue(target, value);
        }
    }
}
