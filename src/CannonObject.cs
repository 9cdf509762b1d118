/*
 * Binds a cannon model to a Cannon node. Awake finds the animation helper, the BulletOut muzzle
 * and the collision points. Each Update syncs the transform, sets the run animation speed from how
 * far x moved, and recomputes the muzzle's screen position when it has moved. Init stores the
 * node's cannon info and copies its prefab path.
 */
using UnityEngine;
using System.Collections.Generic;
using JalneRen;
using Zensano;

public class CannonObject : BindFNode 
{
	protected Cannon _cannon;
	protected CannonInfo _cannonInfo;
    
    /// <summary>
    /// Has the same name as BindFNode's prefabPath property, so code typed as CannonObject reads
    /// this field, filled from the cannon info, while code typed as BindFNode reads the path passed
    /// to Init.
    /// </summary>
    [HideInInspector]
    public string prefabPath;
    [HideInInspector]
    public AnimManager animManager;
    public Transform bulletOut;
    [HideInInspector]
    public Vector3 bulletOutPos = Vector3.positiveInfinity;
    private Vector3 oldBulletOutPos = Vector3.positiveInfinity;
    public GameObject shieldObject;
    public GameObject laserObject;
    public List<Transform> collisionPoints = new List<Transform>();
    
    public Cannon cannon
    {
        get
        {
            return _cannon;
        }
        set
        {
            _cannon = value;
        }
    }
    
    void Awake()
    {
        animManager = GetComponent<AnimManager>();
        if (null == bulletOut)
        {
            bulletOut = transform.Find("BulletOut");
        }
        if (null == bulletOut)
        {
            Debug.LogError("CannonObject.Awake: Missing BulletOut!");
        }
        
        // Collision points set in the Inspector take precedence. Otherwise the children of a
        // CollisionPoints child are used in child order.
        if (collisionPoints.Count == 0)
        {
            Transform collisionParent = transform.Find("CollisionPoints");
            for(int i = 0; i < collisionParent.childCount; i++)
            {
                collisionPoints.Add(collisionParent.GetChild(i));
            }
        }
        if (collisionPoints.Count == 0)
        {
            Debug.LogError("CannonObject.Awake: Missing collision point!");
        }
    }
	
	void Update () 
	{
        float oldX = transform.position.x;
        UpdateTransform(); 
        if (null != animManager && null != _cannonInfo)
        {
            // The x movement over the frame is divided by Core.time. For example, 0.2 units with
            // Core.time 0.02 gives 10, which is passed to AnimManager with the wheel length.
            float distance = transform.position.x - oldX;
            animManager.SetSpeedByDistance(distance / Core.time, _cannonInfo.wheelLenght);
        }
        if (null != bulletOut && oldBulletOutPos != bulletOut.position)
        {
            oldBulletOutPos = bulletOut.position;
            bulletOutPos = GameRoomMgr.Instance.WorldToScreenPoint(bulletOut.position);
        }
	}
    
    public void Init(Cannon node, string path)
    {
        base.Init(node, path);
        this.cannon = node;
        _cannonInfo = cannon.cannonInfo;
        this.prefabPath = _cannonInfo.prefabPath;
    }
    
    protected override void UpdatePosition(bool x, bool y, bool z)
    {
        // Ignores the flags and always syncs all three axes.
        base.UpdatePosition(true, true, true);
    }
}
