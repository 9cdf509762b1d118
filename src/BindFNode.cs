/*
 * Base for pooled prefab objects that mirror an FNode scene node. Init moves the node
 * subscriptions to the new node and records the prefab path. Subclasses call UpdateTransform from
 * their Update; it syncs visibility, rotation, scale and position from the node in that order,
 * then shows the object once it is inited. OnLoad hides the object and clears the inited flag
 * until Init runs again. OnDestroy unsubscribes from the node's parent events.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class BindFNode : PrefabNode 
{
	protected string _prefabPath;
	protected FNode _fNode;
	protected bool isInited;
	
	public BindFNode ()
	{
	}
    
    public string prefabPath
    {
        get
        {
            return _prefabPath;
        }
    }
    
    public FNode fNode
    {
        get
        {
            return _fNode;
        }
        set
        {
            _fNode = value;
            // This setter is what keeps hasFNode in step with the node; writing the public field
            // directly does not.
            hasFNode = (null == _fNode) ? false : true;
        }
    }
    
    public bool hasFNode = false;
    
    void OnDestroy()
    {
        if (fNode != null)
        {
            fNode.onAddToParent -= OnAddToParent;
            fNode.onRemoveFromParent -= OnRemoveFromParent;
        }
    }
    
	public override void OnLoad()
    {
        base.OnLoad();
        // Reset so that an object taken from the pool stays hidden until Init binds it again.
        isInited = false;
        objectNode.SetActive(false);
    }
    
    public virtual void Init(FNode node, string path)
    {
        // A pooled object comes back bound to its previous node, whose handlers go first.
        if (fNode != null)
        {
            fNode.onAddToParent -= OnAddToParent;
            fNode.onRemoveFromParent -= OnRemoveFromParent;
        }
        fNode = node;
        _prefabPath = path;
        // A null node is accepted. The object is still marked inited, and UpdateTransform will
        // show it with no node to follow.
        if (fNode != null)
        {
            fNode.onAddToParent += OnAddToParent;
            fNode.onRemoveFromParent += OnRemoveFromParent;
        }
        isInited = true;
    }
    
    protected virtual void OnAddToParent()
    {
        
    }
    
    protected virtual void OnRemoveFromParent()
    {
        
    }
    
    protected virtual void UpdateVisable()
    {
        // SetActive is called only when the state actually differs.
        if(null != fNode && fNode.isVisible != objectNode.activeSelf)
        {
            objectNode.SetActive(fNode.isVisible);
        }
    }
    
    protected virtual void UpdatePosition(bool x, bool y, bool z)
    {
        if (null != fNode)
        {
            // The node's local origin is converted to screen coordinates and then into the game
            // room's world space.
            Vector2 screenPos = fNode.LocalToScreen(Vector2.zero);
            Vector3 worldPos = GameRoomMgr.Instance.ScreenToWorldPoint(screenPos);
            // An axis whose flag is false keeps its current coordinate. For example, with z false,
            // (1,2,5) mapped to (3,4,0) becomes (3,4,5).
            if (!x) 
            {
                worldPos.x = transform.position.x;
            }
            if (!y) 
            {
                worldPos.y = transform.position.y;
            }
            if (!z)
            {
                worldPos.z = transform.position.z;
            }
            transform.position = worldPos;
        }
    }
    
    protected virtual void UpdateScale(bool x, bool y)
    {
        if (null != fNode)
        {
            Vector3 newScale = new Vector3(fNode.scaleX, fNode.scaleY, transform.localScale.z);
            if (!x)
            {
                newScale.x = transform.localScale.x;
            }
            if (!y)
            {
                newScale.y = transform.localScale.y;
            }
            transform.localScale = newScale;
        }
    }
    
    protected virtual void UpdateRotation()
    {
        if (null != fNode)
        {
            // Keeps x and y and puts the node's rotation on z with its sign flipped.
            Vector3 newRotation = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -fNode.rotation);
            transform.localEulerAngles = newRotation;
        }
    }
    
    protected virtual void UpdateTransform()
    {
        UpdateVisable();
        UpdateRotation();
        UpdateScale(true, true);
        UpdatePosition(true, true, true);
        // With a node bound, UpdateVisable has already matched the node's visibility, so this
        // mainly shows inited objects that have no node.
        if (isInited && !objectNode.activeSelf && (null == fNode || fNode.isVisible))
        {
            objectNode.SetActive(true);
        }
    }
}
