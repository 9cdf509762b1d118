using UnityEngine;

// A button whose sprite holds a horizontal content spacer (a label and/or a badge), centred on
// the button; it remembers how long it was held down.
public class NMButton : FButton
{
    private const float DefaultMargin = 10f;

    private NMLabel _label;
    private FSprite _badge;
    private float _minWidth;
    private bool _isHeld;
    private float _pressTime;
    private float _releaseTime;

    public NMButton(string elementName) : base(elementName)
    {
        _minWidth = sprite.width;
        // Subscribed first, so downTime is already up to date for every other release handler.
        SignalPress += HandlePressed;
        SignalRelease += HandleReleased;
        SignalReleaseOutside += HandleReleased;
    }

    public FSpacer content { get; set; }

    public NMLabel label
    {
        get { return _label; }
    }

    public FSprite badge
    {
        get { return _badge; }
    }

    public string labelStr
    {
        get { return _label != null ? _label.text : string.Empty; }
    }

    // Seconds the button has been held (while down) or was held (after the last release).
    public float downTime
    {
        get { return (_isHeld ? Time.realtimeSinceStartup : _releaseTime) - _pressTime; }
    }

    public static NMButton Create(string elementName)
    {
        NMButton button = new NMButton(elementName);
        button.EnsureContent();
        return button;
    }

    public static NMButton CreateWithLabel(string elementName, string fontName, int fontSize, Color textColor, string text, Vector2 textOffset, bool fitWidth, float margin = DefaultMargin)
    {
        NMButton button = Create(elementName);
        button.AddLabel(fontName, text, fontSize, textColor, textOffset);
        if (fitWidth)
        {
            button.FitWidth(margin);
        }
        return button;
    }

    public static NMButton CreateWithLabelAndBadge(string elementName, string fontName, int fontSize, Color textColor, string text, string badgeElementName, Vector2 textOffset, Vector2 badgeOffset, float spacing)
    {
        NMButton button = Create(elementName);
        button.content.spacing = spacing;
        button.AddBadge(badgeElementName);
        button.AddLabel(fontName, text, fontSize, textColor, textOffset);
        button._badge.x += badgeOffset.x;
        button._badge.y += badgeOffset.y;
        button.FitWidth(DefaultMargin);
        return button;
    }

    public FSprite AddBadge(string elementName)
    {
        EnsureContent();
        _badge = new FSprite(elementName);
        content.AddChild(_badge);
        content.UpdatePositions();
        return _badge;
    }

    public void SetTextColor(Color color)
    {
        if (_label != null)
        {
            _label.color = color;
        }
    }

    public void UpdateWidth(float width)
    {
        sprite.width = width;
    }

    private void AddLabel(string fontName, string text, int fontSize, Color textColor, Vector2 textOffset)
    {
        _label = new NMLabel(fontName, text, fontSize);
        _label.color = textColor;
        content.AddChild(_label);
        content.UpdatePositions();
        _label.x += textOffset.x;
        _label.y += textOffset.y;
    }

    // The sprite is widened to the content plus a margin on each side, never below its own width.
    private void FitWidth(float margin)
    {
        UpdateWidth(Mathf.Max(_minWidth, content.width + margin * 2f));
    }

    private void EnsureContent()
    {
        if (content == null)
        {
            content = new FSpacer(FSpacerType.Horizontal);
            AddChild(content);
        }
    }

    private void HandlePressed(FButton button)
    {
        _isHeld = true;
        _pressTime = Time.realtimeSinceStartup;
    }

    private void HandleReleased(FButton button)
    {
        _isHeld = false;
        _releaseTime = Time.realtimeSinceStartup;
    }
}
