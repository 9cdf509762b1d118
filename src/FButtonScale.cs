using UnityEngine;

// A button that shrinks to 90% while it is held down and grows back when let go. Its sprite is
// as wide as its content plus the padding on each side. HandleUpdateScale, called each frame by
// the owner, adds a soft pulse on top for that frame.
public class FButtonScale : FButton
{
    private const float PressedScale = 0.9f;
    private const float PressSpeed = 2f;

    private float _padding;
    private float _pressScale = 1f;
    private float _pulse = 1f;
    private float _pulseProgress;
    private float _appliedScale = 1f;
    private NMLabel _label;

    public FButtonScale(string elementName, float padding) : base(elementName)
    {
        _padding = padding;
    }

    public FSpacer content { get; set; }

    public NMLabel label
    {
        get { return _label; }
    }

    public FButtonScale AddLabel(string fontName, string text, Color color)
    {
        return AddLabelAndBadge(fontName, text, null, color);
    }

    public FButtonScale AddLabelAndBadge(string fontName, string text, string badgeElementName, Color color)
    {
        if (content == null)
        {
            content = new FSpacer(FSpacerType.Horizontal);
            content.spacing = Defines.GUI_SPACING;
            AddChild(content);
        }
        if (badgeElementName != null)
        {
            FSprite badge = new FSprite(badgeElementName);
            badge.color = color;
            content.AddChild(badge);
        }
        _label = new NMLabel(fontName, text, Defines.buttonFontSize);
        _label.color = color;
        content.AddChild(_label);
        content.UpdatePositions();
        UpdateWidth(content.width);
        return this;
    }

    protected void UpdateWidth(float contentWidth)
    {
        sprite.width = contentWidth + _padding * 2f;
    }

    override public void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        ListenForUpdate(HandlePressUpdate);
    }

    override public void HandleRemovedFromStage()
    {
        RemoveListenForUpdate();
        base.HandleRemovedFromStage();
    }

    protected void HandleUpdateScale()
    {
        _pulseProgress += Time.deltaTime;
        _pulse = 1f + Mathf.Abs(Mathf.Sin(_pulseProgress * Mathf.PI)) * 0.05f;
        ApplyScale();
    }

    // The pulse lasts one frame, so it fades out as soon as the owner stops calling for it. The
    // scale is written only when this button's own value changes.
    private void HandlePressUpdate()
    {
        _pressScale = Mathf.MoveTowards(_pressScale, _isTouchDown ? PressedScale : 1f, Time.deltaTime * PressSpeed);
        ApplyScale();
        _pulse = 1f;
    }

    private void ApplyScale()
    {
        float wanted = _pressScale * _pulse;
        if (wanted != _appliedScale)
        {
            scale = wanted;
            _appliedScale = wanted;
        }
    }
}
