/*
 * Base for prefab instances that ResourceManager-style pools load and remove. It caches the child
 * named "Object" as the node that UI classes show and hide. inPool goes false in OnLoad and back
 * to true in OnRemove.
 */
using UnityEngine;
using Zensano;

public class PrefabNode : MonoBehaviour
{
    protected GameObject _objectNode;
    [HideInInspector]
    public bool inPool = true;

    protected GameObject objectNode
    {
        get
        {
            if (null == _objectNode)
            {
                // Found once and cached. Without a child named "Object", accessing .gameObject on
                // the null result throws.
                _objectNode = transform.Find ("Object").gameObject;
            }

            return _objectNode;
        }
    }

    public virtual void OnLoad()
    {
        inPool = false;
    }

    public virtual void OnRemove()
    {
        inPool = true;
    }
}
