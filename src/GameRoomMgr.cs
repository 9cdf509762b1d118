/*
 * Loads the 3D backdrop scene for the active theme behind the game, applies that theme's camera,
 * fog, skybox and ambient light, and keeps the scene anchored to the game's bottom line. A theme
 * switch calls UpdateScene, which loads the prefab through ChangeGameScene and, in its callback,
 * sets up camera and rendering before InitScene records the depth of the scene's "Z" child. Update
 * then uses that depth whenever the game's y changes, moving the whole scene so "Z" sits where the
 * game's base line projects. It also preloads every cannon prefab once game init finishes and
 * places particle effects at screen positions.
 */
using UnityEngine;
using System.Collections.Generic;
using Zensano;
using JalneRen;

public class GameRoomMgr : MonoBehaviour
{
    public static GameRoomMgr Instance = null;

    [HideInInspector]
    public bool showOldObject;
    public Camera sceneCamera;
    public Transform sceneParent;
    public Transform cannonParent;
    public Transform bulletParent;
    public Transform ballParent;
    public Transform powerUpParent;
    public Transform lightParent;
    public Transform particleParent;

    protected string scenePrefabPath;
    protected GameObject sceneObject;
    protected Transform objectZ;
    private float _sceneObjectZ;

    private List<FNode> fNodeList = new List<FNode>();
    /// <summary>
    /// Starts at infinity so the first Update after a scene is set always repositions it;
    /// UpdateScene resets it for the same reason.
    /// </summary>
    private float oldBallBlastGameY = float.PositiveInfinity;

    public float sceneObjectZ
    {
        get
        {
            return _sceneObjectZ;
        }
    }

    public void Awake()
    {
        // AddParticle and other callers reach this component only through Instance, so they depend
        // on Awake having run first.
        Instance = this;

        ThemeManager.instance.ThemeSwitched += UpdateScene;

        UserEventManager.RegisterEvent("Init_Game_Finish", Init);
    }

    private void Update()
    {
        if (null != sceneObject)
        {
            // Re-anchors only when the game's y has changed since the last reposition, not every
            // frame.
            if (oldBallBlastGameY != BallBlastGame.instance.y)
            {
                oldBallBlastGameY = BallBlastGame.instance.y;

                Vector2 bottomVec2 = BallBlastGame.instance.LocalToScreen(new Vector2(0, Core.baseY));
                Vector3 showPos3 = ScreenToWorldPoint(bottomVec2);

                // Moves the whole scene by the gap between the target point and "Z", so "Z" lands
                // on it; e.g. "Z" at (0,1,5) and target (0,-2,5) shift the scene by (0,-3,0).
                sceneObject.transform.position += showPos3 - objectZ.position;
            }
        }
    }

    protected void Init(object param)
    {
        // Runs on the "Init_Game_Finish" event and puts every cannon prefab into the permanent
        // pool.
        List<CannonInfo> cannonInfos = CannonData.instance.GetAllCannon();
        for (int i = 0; i < cannonInfos.Count; i++)
        {
            ResourceManager.LoadPermanentPoolResource<GameObject>(cannonInfos[i].prefabPath, false);
        }
    }

    public Vector3 ScreenToWorldPoint(Vector2 screenPos)
    {
        // The z is the camera distance recorded by InitScene, so results lie on the plane of the
        // "Z" child; before any scene it is 0.
        return sceneCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, sceneObjectZ));
    }
    public Vector3 WorldToScreenPoint(Vector3 worldPos)
    {
        return sceneCamera.WorldToScreenPoint(worldPos);
    }

    public void AddFNode(FNode fNode)
    {
        // New nodes stay hidden unless showOldObject is set.
        fNode.foreverHide = !this.showOldObject;
        fNodeList.Add(fNode);
    }

    public void SetFNodeActive(FNode fNode, bool isActive)
    {
        fNode.foreverHide = !isActive;
    }

    public void InitScene(GameObject sceneObj)
    {
        sceneObject = sceneObj;
        objectZ = sceneObject.transform.Find("Z");
        if (null != objectZ)
        {
            // The z from WorldToScreenPoint is distance from the camera in world units, which is
            // what ScreenToWorldPoint expects back.
            _sceneObjectZ = sceneCamera.WorldToScreenPoint(objectZ.position).z;
        }
        else
        {
            Debug.LogError("GameRoomMgr.ChangeGameScene: not found ObjectZ!");
        }
    }

    public void UpdateScene()
    {
        ThemeInfo themeInfo = ThemeData.instance.GetActiveThemeInfo();
        ChangeGameScene(themeInfo.scenePrefab, (GameObject sceneObj) =>
        {
            // 设置摄像机
            Vector3 pos = new Vector3(themeInfo.cameraTransform[0], themeInfo.cameraTransform[1], themeInfo.cameraTransform[2]);
            // cameraTransform is read as six numbers: 0–2 local position and 3–5 local Euler
            // angles.
            Vector3 rotation = new Vector3(themeInfo.cameraTransform[3], themeInfo.cameraTransform[4], themeInfo.cameraTransform[5]);
            sceneCamera.transform.localPosition = pos;
            sceneCamera.transform.localEulerAngles = rotation;
            sceneCamera.fieldOfView = themeInfo.cameraFieldOfView;
            // Forces the next Update to re-anchor the scene for the new camera.
            oldBallBlastGameY = float.PositiveInfinity;
            // Lights take the camera's rotation.
            lightParent.localEulerAngles = sceneCamera.transform.localEulerAngles;

            // 雾参数
            if (themeInfo.fogOpen)
            {
                RenderSettings.fogColor = Function.List2552Color(themeInfo.fogColor);
                RenderSettings.fogMode = (FogMode)themeInfo.fogMode;
                // Linear fog uses start and end distances; the exponential modes use density
                // instead.
                if (RenderSettings.fogMode == FogMode.Linear)
                {
                    RenderSettings.fogStartDistance = themeInfo.fogStart;
                    RenderSettings.fogEndDistance = themeInfo.fogEnd;
                }
                else
                {
                    RenderSettings.fogDensity = themeInfo.fogDensity;
                }
            }
            // When fog is off, the earlier fog parameters are left as they were but unused.
            RenderSettings.fog = themeInfo.fogOpen;

            // 天空
            ResourceManager.LoadResourceSingle<Material>(themeInfo.skybox, false, (Material mat) =>
            {
                // The skybox is set whenever the material arrives, which may be after InitScene
                // has run.
                RenderSettings.skybox = mat;
            });

            // 环境光照
            RenderSettings.ambientLight = new Color(themeInfo.ambientColor[0] / 255f, themeInfo.ambientColor[1] / 255f, themeInfo.ambientColor[2] / 255f);

            // InitScene comes last because the depth it records depends on the camera's new
            // transform.
            InitScene(sceneObj);
        });
    }

    // callback(GameObject)
    public void ChangeGameScene(string prefabPath, System.Action<GameObject> callback = null)
    {
        // Asking for the current path returns without calling the callback, so a theme switch with
        // the same scene prefab reapplies no camera or fog settings.
        if (this.scenePrefabPath == prefabPath)
        {
            Debug.LogWarning("GameRoomMgr.ChangeGameScene: The same path!");
            return;
        }

        if (null != this.sceneObject)
        {
            // Releases the current scene before loading the next.
            ResourceManager.RemoveResourceSingle(this.scenePrefabPath);
        }

        // Each call adds one to the loading count; the load callback removes it even when its
        // result is dropped.
        LoadingUI.Instance.AddLoad();

        // Recorded before loading so a later call can mark this load as outdated.
        this.scenePrefabPath = prefabPath;
        ResourceManager.LoadResourceSingle<GameObject>(prefabPath, false, (GameObject sceneObj) =>
        {
            LoadingUI.Instance.RemoveLoad();

            // 加载中，又换场景了，那就不管这个场景了
            if (prefabPath != this.scenePrefabPath)
            {
                ResourceManager.RemoveResourceSingle(prefabPath);
                return;
            }

            // Passing false keeps the prefab's local transform relative to sceneParent.
            sceneObj.transform.SetParent(this.sceneParent, false);

            if (null != callback)
            {
                callback(sceneObj);
            }
        });
    }

    // callback(ParticleManager)
    public static void AddParticle(string prefabPath, Vector3 screenPos, System.Action<ParticleManager> callback = null)
    {
        ResourceManager.LoadResource<GameObject>(prefabPath, false, (GameObject obj) =>
        {
            obj.transform.SetParent(Instance.particleParent, false);
            // Placed on the same depth plane as the scene's "Z" child.
            obj.transform.position = Instance.ScreenToWorldPoint(screenPos);
            ParticleManager particleMgr = obj.GetComponent<ParticleManager>();
            particleMgr.SetParticleActive(true);

            if (null != callback)
            {
                callback(particleMgr);
            }
        });
    }

    public Vector3 GetScenePosition()
    {
        if(null == sceneObject)
        {
            // Zero when no scene has been set.
            return Vector3.zero;
        }

        return sceneObject.transform.position;
    }
}
