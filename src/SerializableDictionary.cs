/*
 * A dictionary that Unity rebuilds from two serialized parallel lists of keys and values, clearing
 * itself and re-adding each pair after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> _keys;

    [SerializeField]
    private List<TValue> _values;

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        base.Clear();
        // Extra entries in the longer list are dropped, so 3 keys and 2 values give 2 entries.
        int count = Mathf.Min(_keys.Count, _values.Count);
        for (int i = 0; i < count; i++)
        {
            Add(_keys[i], _values[i]);
        }
    }
}
