/*
 * Keeps a bullet model in step with its Bullet node through BindFNode's per-frame transform sync.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class BulletObject : BindFNode
{
    protected Bullet _bullet;
    
    public Bullet bullet
    {
        get
        {
            return _bullet;
        }
        set
        {
            _bullet = value;
        }
    }
    
    void Update()
    {
        UpdateTransform(); 
    }
    
    protected override void UpdateRotation()
    {
        base.UpdateRotation();
        // After the node rotation is applied, the y angle is replaced by the scene camera's, so
        // the bullet turns with the camera about y.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, GameRoomMgr.Instance.sceneCamera.transform.localEulerAngles.y, transform.localEulerAngles.z);
    }
    
    public void Init(Bullet node, string path)
    {
        base.Init(node, path);
        this.bullet = node;
    }
}
