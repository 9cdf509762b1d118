/*
 * Builds a sprite that shows only a fractional sub-rectangle of a named atlas element. subRec is
 * in fractions of the element's untrimmed source size, so (0.5, 0, 0.5, 1) selects the right half.
 * The constructor edits the result of Clone() in texture pixels, clips the trimmed image to the
 * requested area, writes back new trim, UV and size data, then initializes as a quad.
 */
using UnityEngine;

public class FSubSprite : FSprite
{
    public FSubSprite(string elementName, Rect subRec)
    {
        FAtlasElement element = Futile.atlasManager.GetElementWithName(elementName).Clone();
        
        //calculate subElement info
        Vector2 subSourceSize = new Vector2(element.sourceSize.x * subRec.width, element.sourceSize.y * subRec.height);
        
        Vector2 oldTextureSize = element.atlas.textureSize;
        
        Rect originalUvRect = new Rect(
            element.uvRect.x * oldTextureSize.x,
            element.uvRect.y * oldTextureSize.y,
            element.uvRect.width * oldTextureSize.x,
            element.uvRect.height * oldTextureSize.y
        );
        
        // Untrimmed area in texture pixels: the trim offset is backed out, scaled by
        // resourceScale.
        Rect origSrcRect = new Rect(
            (originalUvRect.x - element.sourceRect.x*Futile.resourceScale),
            (originalUvRect.y - element.sourceRect.y*Futile.resourceScale),
            element.sourceSize.x*Futile.resourceScale,
            element.sourceSize.y*Futile.resourceScale
        );
        
        // With scale 1, origSrcRect (0, 20, 100, 100) and subRec (0.5, 0, 0.5, 1) give (50, 20,
        // 50, 100).
        Rect subSrcRect = new Rect(
            (origSrcRect.x + origSrcRect.width*subRec.x),
            (origSrcRect.y + origSrcRect.height*subRec.y),
            (origSrcRect.width*subRec.width),
            (origSrcRect.height*subRec.height)
        );
        
        Rect subTrimRect = new Rect(
            (origSrcRect.x + (element.sourceRect.x*Futile.resourceScale)),
            (origSrcRect.y + (element.sourceRect.y*Futile.resourceScale)),
            (element.sourceRect.width*Futile.resourceScale),
            (element.sourceRect.height*Futile.resourceScale)
        );
        
        Rect newTrimRect = subTrimRect;
        
        //CODE TO INTERSECT
        if (newTrimRect.xMin < subSrcRect.xMin)
        {
            newTrimRect.xMin = subSrcRect.xMin;
        }
        
        if (newTrimRect.yMin < subSrcRect.yMin)
        {
            newTrimRect.yMin = subSrcRect.yMin;
        }
        
        if (newTrimRect.xMax > subSrcRect.xMax)
        {
            newTrimRect.xMax = subSrcRect.xMax;
        }
        
        if (newTrimRect.yMax > subSrcRect.yMax)
        {
            newTrimRect.yMax = subSrcRect.yMax;
        }
        

        // The trim offset becomes relative to the sub area in unscaled units. In the example it is
        // (0, 0, 40, 100).
        element.sourceRect = new Rect((newTrimRect.x - subSrcRect.x) * Futile.resourceScaleInverse, (newTrimRect.y - subSrcRect.y) * Futile.resourceScaleInverse, newTrimRect.width * Futile.resourceScaleInverse, newTrimRect.height * Futile.resourceScaleInverse);
        // UVs come from the clamped pixel rectangle divided by the texture size.
        element.uvRect = new Rect(newTrimRect.x / oldTextureSize.x,
                                              newTrimRect.y / oldTextureSize.y,
                                              newTrimRect.width / oldTextureSize.x,
                                              newTrimRect.height / oldTextureSize.y);

        element.uvTopLeft.Set(element.uvRect.xMin, element.uvRect.yMax);
        element.uvTopRight.Set(element.uvRect.xMax, element.uvRect.yMax);
        element.uvBottomRight.Set(element.uvRect.xMax, element.uvRect.yMin);
        element.uvBottomLeft.Set(element.uvRect.xMin, element.uvRect.yMin);
        
        element.sourceSize = subSourceSize;
        element.sourcePixelSize.Set(element.sourcePixelSize.x * subRec.width, element.sourcePixelSize.y * subRec.height);
        
        
        //what follows is nearly copied from the InitWithElement function
        
        _localVertices = new Vector2[4];
        
        
        
        // Runs on the edited element after a four-entry vertex array is allocated. Alpha is then
        // flagged dirty and the local vertices are rebuilt.
        Init(FFacetType.Quad, element, 1);
        
        _isAlphaDirty = true;

        UpdateLocalVertices();
    }
}
