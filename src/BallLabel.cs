/*
 * A pooled UI label that follows a BallObject on screen. The ball's Update calls UpdateTransform,
 * which projects the ball through the scene camera into UI space and copies its x and y scale.
 * OnLoad hides the label and clears its text. Init binds a ball and shows the value pair for its
 * type, and the next UpdateTransform then activates the node.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallLabel : PrefabNode 
{
	protected bool isInited;
	
	[HideInInspector]
	public BallObject _ballObject;
    public GameObject valueObject_01;
    public Text valueText_01;
    public GameObject valueObject_02;
    public Text valueText_02;
    public Text valueText
    {
        get 
        {
            // Decided by the bound ball's type on each access. With no ball bound, the first pair
            // is returned.
            if (_ballObject is BallPowerUp)
            {
                return valueText_02;
            }
            return valueText_01;
        }
    }
    public GameObject valueObject
    {
        get 
        {
            if (_ballObject is BallPowerUp)
            {
                return valueObject_02;
            }
            return valueObject_01;
        }
    }
    
	public BallLabel ()
	{
	}
    
    public void UpdateTransform()
    {
        if (null != _ballObject)
        {
            Vector3 screenPos = GameRoomMgr.Instance.sceneCamera.WorldToScreenPoint(_ballObject.transform.position);
            Vector3 worldPos = UIRootMgr.ScreenToWorldPoint(screenPos);
            // Keeps the label's own depth in UI space, so only x and y follow the ball.
            worldPos.z = transform.position.z;
            transform.position = worldPos;
            transform.localScale = new Vector3(_ballObject.transform.localScale.x, _ballObject.transform.localScale.y, transform.localScale.z);
            
            // Activation waits for Init and comes after the position is set, so the first visible
            // frame is already placed at the ball.
            if (isInited && !objectNode.activeSelf)
            {
                objectNode.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("BallLabel.Update: _ballObject is null!");
        }
    }
    
    public void Init(BallObject ballObject)
    {
        _ballObject = ballObject;
        // Both pairs are hidden first, so only the pair chosen for the newly bound ball is shown.
        valueObject_01.SetActive(false);
        valueObject_02.SetActive(false);
        valueObject.gameObject.SetActive(true);
        isInited = true;
    }
	
	public void UpdateLabel(string text, Color color)
    {
        valueText.text = text;
    }
    
    public override void OnLoad()
    {
        base.OnLoad();
        isInited = false;
        // No ball is bound at this point, so this clears the first pair's text.
        valueText.text = string.Empty;
        objectNode.SetActive(false);
    }
}
