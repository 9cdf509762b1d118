// Stand-in for the Futile 2D framework: facet nodes, render layers and shaders; nothing is drawn.
using System;
using UnityEngine;

public class FFacetType
{
    public static readonly FFacetType Quad = new FFacetType(4);
    public static readonly FFacetType Triangle = new FFacetType(3);

    public readonly int vertsPerFacet;

    private FFacetType(int vertsPerFacet)
    {
        this.vertsPerFacet = vertsPerFacet;
    }
}

public class FFacetRenderLayer
{
    public Vector3[] vertices = new Vector3[0];
    public Vector2[] uvs = new Vector2[0];
    public Color[] colors = new Color[0];

    internal void EnsureSize(int vertexCount)
    {
        if (vertices.Length >= vertexCount) return;
        Array.Resize(ref vertices, vertexCount);
        Array.Resize(ref uvs, vertexCount);
        Array.Resize(ref colors, vertexCount);
    }

    public void HandleVertsChange()
    {
    }
}

public class FShader
{
    public static readonly FShader Basic = new FShader("Basic", Shader.Find("Futile/Basic"));
    public static readonly FShader Additive = new FShader("Additive", Shader.Find("Futile/Additive"));
    public static readonly FShader SolidColored = new FShader("SolidColored", Shader.Find("Futile/SolidColored"));

    public Shader shader;

    public FShader(string name, Shader shader)
    {
        this.shader = shader;
    }
}

// Each facet node gets its own render layer whose arrays are sized on demand.
public class FFacetNode : FNode
{
    protected FAtlas _atlas;
    protected FFacetType _facetType;
    protected int _numberOfFacetsNeeded;
    protected int _firstFacetIndex = -1;
    protected FFacetRenderLayer _renderLayer;
    protected FShader _shader = FShader.Basic;
    protected float _meshZ;

    protected void Init(FFacetType facetType, FAtlas atlas, int numberOfFacetsNeeded)
    {
        _facetType = facetType;
        _atlas = atlas;
        _numberOfFacetsNeeded = numberOfFacetsNeeded;
    }

    public FShader shader
    {
        get { return _shader; }
        set { _shader = value; }
    }

    // The node's facets start at 0 in its own layer, which grows to hold them.
    protected void UpdateFacets()
    {
        if (!_isOnStage || _facetType == null || _numberOfFacetsNeeded <= 0)
        {
            _firstFacetIndex = -1;
            return;
        }
        if (_renderLayer == null) _renderLayer = new FFacetRenderLayer();
        _renderLayer.EnsureSize(_numberOfFacetsNeeded * _facetType.vertsPerFacet);
        _firstFacetIndex = 0;
    }

    // The matrix and alpha are brought up to date; facets are placed and filled again (into the
    // node's own layer) when anything changed.
    override public void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        bool wasDirty = _isMatrixDirty || _isAlphaDirty;
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
        if (shouldUpdateDepth) UpdateFacets();
        if (wasDirty || shouldForceDirty || shouldUpdateDepth) PopulateRenderLayer();
    }

    override public void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        _firstFacetIndex = -1;
    }

    virtual public void PopulateRenderLayer()
    {
    }
}
