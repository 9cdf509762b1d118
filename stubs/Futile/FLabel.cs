// Stand-in for the Futile 2D framework: text labels; nothing is drawn.
using UnityEngine;

public class FTextParams
{
    public float kerningOffset;
}

// Every font is a placeholder whose glyphs are all GlyphWidth x LineHeight points.
public class FLabel : FFacetNode
{
    internal const float GlyphWidth = 20f;
    internal const float LineHeight = 40f;

    protected string _text;
    protected FTextParams _textParams;
    protected Color _color = Futile.white;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;

    public FLabel(string fontName, string text) : this(fontName, text, new FTextParams())
    {
    }

    public FLabel(string fontName, string text, FTextParams textParams)
    {
        _text = text ?? string.Empty;
        _textParams = textParams;
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(fontName).atlas, 0);
    }

    virtual public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; _isAlphaDirty = true; }
    }

    public float anchorX { get { return _anchorX; } set { _anchorX = value; } }
    public float anchorY { get { return _anchorY; } set { _anchorY = value; } }

    // The text's size in the label's own (unscaled) space, placed around the anchor: the longest
    // line's glyphs (kerningOffset added to each) by the number of lines.
    public Rect textRect
    {
        get
        {
            string[] lines = _text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                if (line.Length > longest) longest = line.Length;
            }
            float width = Mathf.Max(0f, longest * (GlyphWidth + _textParams.kerningOffset));
            float height = lines.Length * LineHeight;
            return new Rect(-_anchorX * width, -_anchorY * height, width, height);
        }
    }
}
