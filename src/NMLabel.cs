using System.Collections.Generic;
using UnityEngine;

// A label sized by a font size: width and height are the font's text size scaled by
// fontSize / 400 (so 250 gives 0.625 of the font's own size), before the node's own scale.
public class NMLabel : FLabel
{
    private const float FontSizeUnit = 400f;

    private float _fontScale;
    private TextAlignment _textAlignment = TextAlignment.Center;

    // When true the label's mesh is let go once it leaves the stage; labels that are removed and
    // added again set it to false.
    public bool shouldDestroyOnRemoveFromStage = true;

    public NMLabel(string fontName, string text, int fontSize, int maxWidth = -1, int maxLines = -1) : base(fontName, text)
    {
        _fontScale = fontSize / FontSizeUnit;
        if (maxWidth > 0)
        {
            FitToWidth(maxWidth, maxLines);
        }
    }

    public TextAlignment textAlignment
    {
        get { return _textAlignment; }
        set { _textAlignment = value; }
    }

    public float width
    {
        get { return textRect.width * _fontScale; }
    }

    public float height
    {
        get { return textRect.height * _fontScale; }
    }

    // The centre of the text block in the parent's space, whatever the anchor.
    public float boundsX
    {
        get { return x + (0.5f - anchorX) * width * scaleX; }
    }

    public float boundsY
    {
        get { return y + (0.5f - anchorY) * height * scaleY; }
    }

    public void ScaleToFitWidth(float maxWidth)
    {
        scale = 1f;
        if (width > maxWidth)
        {
            scale = maxWidth / width;
        }
    }

    // Breaks the text at spaces so that no line is wider than maxWidth (at the current scale);
    // a word wider than that keeps its own line. With maxLines above 0, lines past the last are
    // joined onto it and the label is scaled down to fit.
    public void FitToWidth(float maxWidth, int maxLines = -1)
    {
        text = Wrap(maxWidth, maxLines, true);
        if (maxLines > 0 && width * scaleX > maxWidth)
        {
            ScaleToFitWidth(maxWidth);
        }
    }

    // Breaks the text between any two characters, for scripts written without spaces.
    public void Split(float maxWidth)
    {
        text = Wrap(maxWidth, -1, false);
    }

    private string Wrap(float maxWidth, int maxLines, bool atSpaces)
    {
        float limit = maxWidth / Mathf.Max(Mathf.Abs(scaleX), 0.0001f);
        string separator = atSpaces ? " " : string.Empty;
        List<string> lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            string line = string.Empty;
            foreach (string part in SplitParts(paragraph, atSpaces))
            {
                string candidate = line.Length == 0 ? part : line + separator + part;
                if (line.Length > 0 && MeasureWidth(candidate) > limit)
                {
                    lines.Add(line);
                    line = part;
                }
                else
                {
                    line = candidate;
                }
            }
            lines.Add(line);
        }
        if (maxLines > 0 && lines.Count > maxLines)
        {
            string last = string.Join(separator, lines.GetRange(maxLines - 1, lines.Count - maxLines + 1).ToArray());
            lines.RemoveRange(maxLines - 1, lines.Count - maxLines + 1);
            lines.Add(last);
        }
        return string.Join("\n", lines.ToArray());
    }

    private static string[] SplitParts(string paragraph, bool atSpaces)
    {
        if (atSpaces)
        {
            return paragraph.Split(' ');
        }
        string[] parts = new string[paragraph.Length];
        for (int i = 0; i < paragraph.Length; i++)
        {
            parts[i] = paragraph[i].ToString();
        }
        return parts;
    }

    private float MeasureWidth(string line)
    {
        string kept = _text;
        _text = line;
        float result = width;
        _text = kept;
        return result;
    }

    override public void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        if (shouldDestroyOnRemoveFromStage)
        {
            _renderLayer = null;
        }
    }
}
