// Stand-in for the Futile 2D framework: atlases, elements and fonts; no art is loaded.
using System.Collections.Generic;
using UnityEngine;

public class FAtlas
{
    public Vector2 textureSize;

    public FAtlas(string name, Vector2 textureSize)
    {
        this.textureSize = textureSize;
    }
}

public class FAtlasElement
{
    public FAtlas atlas;
    public Rect sourceRect;
    public Vector2 sourceSize;
    public Vector2 sourcePixelSize;
    public Rect uvRect;
    public Vector2 uvTopLeft;
    public Vector2 uvTopRight;
    public Vector2 uvBottomRight;
    public Vector2 uvBottomLeft;

    public FAtlasElement Clone()
    {
        return (FAtlasElement)MemberwiseClone();
    }
}

// Every element name gives a blank placeholder element of ElementSize x ElementSize points, all in
// one placeholder atlas; loading an atlas or a font loads nothing.
public class FAtlasManager
{
    public const float ElementSize = 64f;

    private readonly FAtlas _atlas = new FAtlas("Placeholder", new Vector2(2048f, 2048f));
    private readonly Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();

    public void LoadAtlas(string atlasPath)
    {
    }

    public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
    {
    }

    public bool DoesContainElementWithName(string elementName)
    {
        return true;
    }

    // The same name gives the same element object.
    public FAtlasElement GetElementWithName(string elementName)
    {
        FAtlasElement element;
        if (_elements.TryGetValue(elementName, out element)) return element;
        element = new FAtlasElement();
        element.atlas = _atlas;
        element.sourceRect = new Rect(0f, 0f, ElementSize, ElementSize);
        element.sourceSize = new Vector2(ElementSize, ElementSize);
        element.sourcePixelSize = element.sourceSize * Futile.resourceScale;
        element.uvRect = new Rect(0f, 0f, element.sourcePixelSize.x / _atlas.textureSize.x, element.sourcePixelSize.y / _atlas.textureSize.y);
        element.uvTopLeft.Set(element.uvRect.xMin, element.uvRect.yMax);
        element.uvTopRight.Set(element.uvRect.xMax, element.uvRect.yMax);
        element.uvBottomRight.Set(element.uvRect.xMax, element.uvRect.yMin);
        element.uvBottomLeft.Set(element.uvRect.xMin, element.uvRect.yMin);
        _elements[elementName] = element;
        return element;
    }
}
