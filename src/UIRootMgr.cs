/*
 * A scene-wide singleton that holds the UI camera and the parent transforms for each kind of UI
 * object. Its static helpers load a prefab through ResourceManager, attach it under the matching
 * parent, look up the expected component and pass it to an optional callback. Frame animations are
 * also positioned from a screen point and handed back to ResourceManager when they finish playing.
 * The camera's orthographic size is set once the "Init_Game_Finish" event fires.
 */
using UnityEngine;
using Zensano;

public class UIRootMgr : MonoBehaviour {

    /// <summary>
    /// Set in Awake; every static helper dereferences it, so calling them before this object wakes
    /// throws.
    /// </summary>
    public static UIRootMgr Instance = null;

    public Camera uiCamera;
    public Transform labelParent;
    public Transform outlineParent;
    public Transform uiParent;
    public Transform animParent;
    public Transform coin2DParent;

    void Awake ()
    {
        Instance = this;
        UserEventManager.RegisterEvent("Init_Game_Finish", Init);
    }

    void Init (object param)
    {
        // Half the screen height scaled into world units, e.g. pixelHeight 1080 with
        // displayScaleInverse 0.5 gives 270.
        uiCamera.orthographicSize = Futile.screen.pixelHeight / 2f * Futile.displayScaleInverse;
    }

	public static void AddBallLabel(System.Action<BallLabel> callback = null)
	{
		ResourceManager.LoadResource<GameObject> ("Prefabs/UI/BallLabel", false, (obj) => {
			obj.transform.SetParent(Instance.labelParent, false);

			BallLabel script = obj.GetComponent<BallLabel>();
			// On a missing component the error is logged and the callback is skipped, but the
			// object stays loaded under labelParent.
			if (null == script)
			{
				Debug.LogError("UIRootMgr.AddBallLabel: not found BallLabel Script!");
				return;
			}

			if (null != callback)
			{
				callback(script);
			}
		});
	}

	public static void AddBallOutline(System.Action<BallOutline> callback = null)
	{
		ResourceManager.LoadResource<GameObject> ("Prefabs/UI/BallOutline", false, (obj) => {
			obj.transform.SetParent(Instance.outlineParent, false);
			
			BallOutline script = obj.GetComponent<BallOutline>();
			if (null == script)
			{
				Debug.LogError("UIRootMgr.AddBallOutline: not found BallLabel Script!");
				return;
			}
			
			if (null != callback)
			{
				callback(script);
			}
		});
	}

    public static void RemoveBallLabel(GameObject labelObj)
    {
        // Removal passes the same path and flag as AddBallLabel's load, so the object goes back to
        // the resource it came from.
        ResourceManager.RemoveResource("Prefabs/UI/BallLabel", false, labelObj);
    }

    public static void RemoveBallOutline(GameObject outlineObj)
    {
        ResourceManager.RemoveResource("Prefabs/UI/BallOutline", false, outlineObj);
    }

    public static void AddFrameAnim(string prefabPath, Vector3 screenPos, System.Action<FrameAnimation> startCallback = null, System.Action endCallback = null)
    {
        ResourceManager.LoadResource<GameObject>(prefabPath, false, (obj) => {
            obj.transform.SetParent(Instance.animParent, false);

            Vector3 worldPos = ScreenToWorldPoint(screenPos);
            // Only x and y follow the screen point; the prefab's own z is kept so its depth is
            // unchanged.
            worldPos.z = obj.transform.position.z;
            obj.transform.position = worldPos;

            FrameAnimation script = obj.GetComponent<FrameAnimation>();
            if (null == script)
            {
                Debug.LogError("UIRootMgr.AddFrameAnim: not found FrameAnimation Script!");
                return;
            }

            if (null != startCallback)
            {
                startCallback(script);
            }

            // Hooked only when the component exists; on finish the object is removed first, then
            // endCallback runs.
            script.onPlayFinish += () => {
                ResourceManager.RemoveResource(prefabPath, false, obj);

                if (null != endCallback)
                {
                    endCallback();
                }
            };
        });
    }

	public static void AddCoin2DObject(string prefabPath, System.Action<Coin2DObject> callback = null)
	{
		ResourceManager.LoadResource<GameObject> (prefabPath, false, (obj) => {
			obj.transform.SetParent(Instance.coin2DParent, false);
			
			Coin2DObject script = obj.GetComponent<Coin2DObject>();
			if (null == script)
			{
				Debug.LogError("UIRootMgr.AddCoin2DObject: not found Coin2DObject Script!");
				return;
			}
			
			if (null != callback)
			{
				callback(script);
			}
		});
	}

    public static Vector3 ScreenToWorldPoint(Vector3 screenPos)
    {
        Vector3 worldPos = Instance.uiCamera.ScreenToWorldPoint(screenPos);
        // The camera result's z is replaced by the input z, so the caller's depth passes through
        // unchanged.
        worldPos.z = screenPos.z;

        return worldPos;
    }

    public static Vector3 WorldToScreenPoint(Vector3 worldPos)
    {
        return Instance.uiCamera.WorldToScreenPoint(worldPos);
    }
}
