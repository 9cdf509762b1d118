// Stand-in for the Futile 2D framework: the Futile behaviour, its parameters and the screen sizes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps Futile's scale factors, screen sizes, stages and per-frame listeners, touches and delayed
/// callbacks, and Init sets up only an orthographic camera sized to the screen in points. Each
/// resolution-pick enum here has a single value, where Futile offers several, and Init reads
/// neither pick field.
/// </summary>
public enum FResolutionLevelPickMode
{
    Closest
}

public enum FResolutionLevelPickDimension
{
    Shortest
}

public class FutileParams
{
    internal class ResolutionLevel
    {
        public float maxLength;
        public float displayScale;
        public float resourceScale;
    }

    internal readonly List<ResolutionLevel> resolutionLevels = new List<ResolutionLevel>();
    /// <summary>
    /// Init never applies targetFrameRate in this stub, unlike Futile, which passes it to Unity's
    /// Application.targetFrameRate.
    /// </summary>
    public int targetFrameRate = 60;
    public bool shouldLerpToNearestResolutionLevel;
    public FResolutionLevelPickMode resolutionLevelPickMode = FResolutionLevelPickMode.Closest;
    public FResolutionLevelPickDimension resolutionLevelPickDimension = FResolutionLevelPickDimension.Shortest;

    /// <summary>
    /// The four orientation flags are ignored in this stub, whereas Futile's FutileParams keeps
    /// them to decide which screen orientations are allowed.
    /// </summary>
    public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
    {
    }

    /// <summary>
    /// resourceSuffix is dropped in this stub; in Futile it is the suffix added to atlas and image
    /// file names loaded at this level.
    /// </summary>
    public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
    {
        ResolutionLevel level = new ResolutionLevel();
        level.maxLength = maxLength;
        level.displayScale = displayScale;
        level.resourceScale = resourceScale;
        resolutionLevels.Add(level);
    }
}

// Sizes of the screen in points and in pixels.
public class FScreen
{
    public float pixelHeight;
    public float width;
    public float height;
    public float halfWidth;
    public float halfHeight;

    public FScreen(float pixelWidth, float pixelHeight)
    {
        this.pixelHeight = pixelHeight;
        width = pixelWidth * Futile.displayScaleInverse;
        height = pixelHeight * Futile.displayScaleInverse;
        halfWidth = width * 0.5f;
        halfHeight = height * 0.5f;
    }
}

public class FutileException : Exception
{
    public FutileException(string message) : base(message)
    {
    }
}

public class Futile : MonoBehaviour
{
    public delegate void FutileUpdateDelegate();

    internal class Listener
    {
        public FNode node;
        public FutileUpdateDelegate handler;
        public bool removed;
    }

    private class DelayedCallback
    {
        public Action func;
        public float timeLeft;
    }

    public static Futile instance;
    public static FAtlasManager atlasManager = new FAtlasManager();
    public static FTouchManager touchManager = new FTouchManager();
    public static float displayScale = 1f;
    public static float displayScaleInverse = 1f;
    public static float resourceScale = 1f;
    public static float resourceScaleInverse = 1f;
    public static FScreen screen = new FScreen(Screen.width, Screen.height);
    public static Color white = Color.white;

    internal static List<FStage> stages = new List<FStage>();
    internal static List<Listener> preUpdateListeners = new List<Listener>();
    internal static List<Listener> updateListeners = new List<Listener>();

    public bool shouldTrackNodesInRXProfiler;
    private Camera _camera;
    private readonly List<DelayedCallback> _delayedCallbacks = new List<DelayedCallback>();

    public Camera camera { get { return _camera; } }

    // A new Futile starts from nothing: stages, listeners, touch targets and art of an earlier one
    // are dropped.
    private void Awake()
    {
        if (instance == this) return;
        instance = this;
        stages = new List<FStage>();
        preUpdateListeners = new List<Listener>();
        updateListeners = new List<Listener>();
        atlasManager = new FAtlasManager();
        touchManager = new FTouchManager();
    }

    // The resolution level is the one whose maxLength is closest to the screen's shortest side in
    // pixels (the first of equals). With shouldLerpToNearestResolutionLevel its displayScale is
    // scaled by shortest side / maxLength (e.g. 720 px on the 750 level gives 1.92).
    public void Init(FutileParams futileParams)
    {
        float length = Mathf.Min(Screen.width, Screen.height);
        FutileParams.ResolutionLevel level = null;
        foreach (FutileParams.ResolutionLevel candidate in futileParams.resolutionLevels)
        {
            if (level == null || Mathf.Abs(candidate.maxLength - length) < Mathf.Abs(level.maxLength - length)) level = candidate;
        }
        if (level == null)
        {
            level = new FutileParams.ResolutionLevel();
            level.maxLength = length;
            level.displayScale = 1f;
            level.resourceScale = 1f;
        }
        displayScale = level.displayScale;
        if (futileParams.shouldLerpToNearestResolutionLevel && length > 0f) displayScale *= length / level.maxLength;
        displayScaleInverse = 1f / displayScale;
        resourceScale = level.resourceScale;
        resourceScaleInverse = 1f / resourceScale;
        screen = new FScreen(Screen.width, Screen.height);

        if (_camera == null)
        {
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.SetParent(transform, false);
            cameraObject.transform.localPosition = new Vector3(0f, 0f, -10f);
            _camera = cameraObject.AddComponent<Camera>();
        }
        _camera.orthographic = true;
        _camera.orthographicSize = screen.halfHeight;
    }

    public static void AddStage(FStage stage)
    {
        if (stages.Contains(stage)) return;
        stages.Add(stage);
        stage.HandleAddedToFutile();
    }

    public void StartDelayedCallback(Action func, float delayTime)
    {
        DelayedCallback callback = new DelayedCallback();
        callback.func = func;
        callback.timeLeft = delayTime;
        _delayedCallbacks.Add(callback);
    }

    internal static void AddListener(List<Listener> listeners, FNode node, FutileUpdateDelegate handler)
    {
        foreach (Listener existing in listeners)
        {
            if (existing.node == node && existing.handler == handler) return;
        }
        Listener listener = new Listener();
        listener.node = node;
        listener.handler = handler;
        listeners.Add(listener);
    }

    internal static void RemoveListeners(List<Listener> listeners, FNode node)
    {
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            if (listeners[i].node != node) continue;
            listeners[i].removed = true;
            listeners.RemoveAt(i);
        }
    }

    internal static void UpdateTouchDepths()
    {
        int counter = 0;
        foreach (FStage stage in stages)
        {
            stage.AssignTouchDepths(ref counter, true);
        }
    }

    private static void CallListeners(List<Listener> listeners)
    {
        foreach (Listener listener in listeners.ToArray())
        {
            if (!listener.removed) listener.handler();
        }
    }

    // Pre-update listeners, then touches, then update listeners, then the delayed callbacks.
    private void Update()
    {
        CallListeners(preUpdateListeners);
        touchManager.Update();
        CallListeners(updateListeners);
        foreach (DelayedCallback callback in _delayedCallbacks.ToArray())
        {
            callback.timeLeft -= Time.deltaTime;
            if (callback.timeLeft > 0f) continue;
            _delayedCallbacks.Remove(callback);
            callback.func();
        }
    }

    // Nothing is drawn: each stage's tree is redrawn in full every frame, in the order the stages
    // were added.
    private void LateUpdate()
    {
        foreach (FStage stage in stages.ToArray())
        {
            stage.Redraw(false, true);
        }
    }
}
