/*
 * A pooled UI outline that tracks a BallObject. Each UpdateTransform projects the ball's world
 * position through the scene camera into UI space, copies its x and y scale and keeps the
 * outline's own depth. OnLoad hides it and clears the bound state. The node becomes active on the
 * first UpdateTransform after Init binds a ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallOutline : PrefabNode
{
	protected bool isInited;
	
	[HideInInspector]
	public BallObject _ballObject;
    public Image image;
    
	public BallOutline ()
	{
	}
    
    public void UpdateTransform()
    {
        if (null != _ballObject)
        {
            Vector3 screenPos = GameRoomMgr.Instance.sceneCamera.WorldToScreenPoint(_ballObject.transform.position);
            Vector3 worldPos = UIRootMgr.ScreenToWorldPoint(screenPos);
            worldPos.z = transform.position.z;
            transform.position = worldPos;
            transform.localScale = new Vector3(_ballObject.transform.localScale.x, _ballObject.transform.localScale.y, transform.localScale.z);
            
            if (isInited && !objectNode.activeSelf)
            {
                objectNode.SetActive(true);
            }
        }
        else
        {
            // With no ball bound it only logs, and the outline stays where it was.
            Debug.LogError("BallOutline.Update: _ballObject is null!");
        }
    }
    
    public void Init(BallObject ballObject)
    {
        _ballObject = ballObject;
        isInited = true;
    }
    
    public override void OnLoad()
    {
        base.OnLoad();
        isInited = false;
        objectNode.SetActive(false);
    }
}
