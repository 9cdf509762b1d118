using System;
using System.Collections.Generic;

/// <summary>
/// Simple object pool
/// This version is deleting all alive objects when called Reset!
/// </summary>
public class ObjectPool<T>
{
    private Func<T> _objectGenerator;
    List<T> _objects = new List<T>();
    List<T> _objectPool = new List<T>();

    /// <summary>
    ///Age pool object.
    /// </summary>
    /// <param name='objectGenerator'>
    /// Object generator.
    /// </param>
    /// <exception cref='ArgumentNullException'>
    /// Is thrown when objectGenerator is null.
    /// </exception>
    public ObjectPool(Func<T> objectGenerator, int size = 0)
    {
        if (objectGenerator == null)
        {
            throw new ArgumentNullException("objectGenerator");
        }

        _objectGenerator = objectGenerator;

        for (int i = 0; i < size; i++)
        {
            T obj = _objectGenerator();
            _objectPool.Add(obj);
        }
    }

    public List<T> objects
    {
        get
        {
            return _objects;
        }
    }

    public List<T> objectPool
    {
        get
        {
            return _objectPool;
        }
    }

    /// <summary>
    /// Gets the object.
    /// </summary>
    /// <returns>
    /// The object.
    /// </returns>
    public virtual T GetObject()
    {
        if (_objectPool.Count > 0)
        {
            // Takes the last pooled item. Remove deletes the first equal element, which is a
            // different one if the same object was put back twice.
            T item = _objectPool.GetLastItem();
            _objectPool.Remove(item);
            _objects.Add(item);
            return item;
        }

        T newItem = _objectGenerator();
        _objects.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset()
    {
        // Returns every live object to the pool; it doesn't destroy them.
        while (_objects.Count > 0)
        {
            T item = _objects[0];
            _objectPool.Add(item);
            _objects.Remove(item);
        }
    }

    /// <summary>
    /// No check that the item came from this pool, so a repeated put adds it to the pool twice.
    /// </summary>
    public void PutObject(T item)
    {
        _objectPool.Add(item);
        _objects.Remove(item);
    }
}
