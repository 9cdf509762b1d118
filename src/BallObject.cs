/*
 * Binds a 3D ball model to a Ball node and keeps a pooled screen-space label and outline following
 * it. Init records the node through BindFNode and picks random spin rates. Each Update syncs the
 * ball's transform, then positions the label and outline. Label text and color are cached here, so
 * a value set before the label arrives is pushed into it when the ballLabel setter runs. OnRemove
 * hands the label and outline back to UIRootMgr.
 */
using UnityEngine;
using JalneRen;
using Zensano;
using System;

public class BallObject : BindFNode 
{
	protected Ball _ball;
	protected BallLabel _ballLabel;
	protected BallOutline _ballOutline;
    
    /// <summary>
    /// Last label value. The ballLabel setter replays it, so it carries over to a label that
    /// arrives late or is swapped.
    /// </summary>
    [HideInInspector]
    public string labelText = string.Empty;
    [HideInInspector]
    public Color labelColor = Color.white;
    
    public BallLabel ballLabel
    {
        get
        {
            return _ballLabel;
        }
        set
        {
            // Assigning a label pushes the cached text into it at once. Assigning null only stores
            // the null.
            _ballLabel = value;
            UpdateLabel(labelText, labelColor);
        }
    }
    
    public BallOutline ballOutline
    {
        get
        {
            return _ballOutline;
        }
        set
        {
            _ballOutline = value;
        }
    }
    
    public Ball ball
    {
        get
        {
            return _ball;
        }
        set
        {
            _ball = value;
        }
    }
	
    public ParticleManager particleManager;
    
    protected float _rotationSpeedX = 0;
    protected float _rotationSpeedY = 0;
    protected float _rotationSpeedZ = 0;
    
	public BallObject ()
	{
	}
	
	void Update () 
	{
        UpdateTransform();
        // Label and outline are placed after the ball's own transform, so they project this
        // frame's position.
        if (null != ballLabel)
        {
            ballLabel.UpdateTransform();
        }
        if (null != ballOutline)
        {
            ballOutline.UpdateTransform();
        }
	}
    
    public void Init(Ball node, string path)
    {
        base.Init(node, path);
        this.ball = node;
        // Each axis gets 20 to 40 degrees per second with a random sign. The int overload
        // Random.Range(0, 2) returns 0 or 1 because its upper bound is exclusive.
        _rotationSpeedX = UnityEngine.Random.Range(20f, 40f) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
        _rotationSpeedY = UnityEngine.Random.Range(20f, 40f) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
        _rotationSpeedZ = UnityEngine.Random.Range(20f, 40f) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
        isInited = true;
    }
    
    public virtual void UpdateLabel(string text, Color color)
    {
        labelText = text;
        labelColor = color;
        if (null != ballLabel)
        {
            ballLabel.UpdateLabel(labelText, labelColor);
        }
    }
	
    protected override void UpdateScale(bool x, bool y)
    {
        // Applies uniform scale from ball.ball.scaleX on all three axes, whatever the x and y
        // flags say.
        transform.localScale = new Vector3(ball.ball.scaleX, ball.ball.scaleX, ball.ball.scaleX);
    }
    
    /// <summary>
    /// Replaces the node-driven rotation with a free spin. For example, 30 degrees per second at 60
    /// fps adds 0.5 degrees per frame on that axis.
    /// </summary>
    protected override void UpdateRotation()
    {
        Vector3 newrot = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
        newrot.x += Time.deltaTime * _rotationSpeedX;
        newrot.y += Time.deltaTime * _rotationSpeedY;
        newrot.z += Time.deltaTime * _rotationSpeedZ;
        transform.localEulerAngles = newrot;
    }
    
    public Color GetColor()
    {
        // Looks the color up by the prefab path given to Init. Paths not in GameConst.ballColors
        // fall back to white.
        if (GameConst.ballColors.ContainsKey(prefabPath))
        {
            return GameConst.ballColors[prefabPath];
        }
        return Color.white;
    }
    
    public override void OnLoad()
    {
        base.OnLoad();
        // The label arrives through a callback. If this ball went back to the pool in the
        // meantime, the label is returned instead of bound. It is bound before it is set, so the
        // cached text goes to the pair that Init shows.
        UIRootMgr.AddBallLabel(delegate (BallLabel label) {
            if (this.inPool)
            {
                UIRootMgr.RemoveBallLabel(label.gameObject);
            }
            else
            {
                label.Init(this);
                this.ballLabel = label;
            }
        });
    }
    
    public override void OnRemove()
    {
        base.OnRemove();
        // Only the label and outline actually attached are handed back to UIRootMgr.
        if (null != ballLabel)
        {
            UIRootMgr.RemoveBallLabel(ballLabel.gameObject);
        }
        if (null != ballOutline)
        {
            UIRootMgr.RemoveBallOutline(ballOutline.gameObject);
        }
    }
}
