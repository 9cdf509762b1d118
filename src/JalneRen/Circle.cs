/*
 * Draws a ring as a facet node: the circle is cut into a chosen number of sections, and each
 * becomes a quad of two triangles between the inner radius (radius minus thickness) and the outer
 * radius. The setters only raise dirty flags. Redraw merges those flags with matrix and alpha
 * changes and rebuilds the mesh when anything changed. PopulateRenderLayer writes positions, UVs
 * and colours straight into the render layer, and each section maps the whole atlas element.
 */
using UnityEngine;

namespace JalneRen
{
	public class Circle : FFacetNode
	{
		#region Variables
		
		protected Color _color = Futile.white;
		protected Color _alphaColor = Futile.white;
		
		private FAtlasElement _element;
		private float _radius;
		private float _thickness;
		private int _nrOfSections;
		private bool _isMeshDirty;
		
		#endregion
		
		#region Constructors
		
		public Circle( string elementName, float radius, float thickness, int nrOfSections )
		{
			_element = Futile.atlasManager.GetElementWithName( elementName );
			_radius = radius;
			_thickness = thickness;
			_nrOfSections = nrOfSections;
			
			// Reserves two triangle facets, six vertices, per section. The section count is fixed
			// after construction.
			Init( FFacetType.Triangle, _element.atlas, nrOfSections * 2 );
			
			_isMeshDirty = true;
		}
		
		#endregion
		
		#region Public methods
		
		public virtual float radius {
			get {
				return _radius;
			}
			set {
				if( _radius != value ) {
					_radius = value;
					_isMeshDirty = true;
				}
			}
		}
		
		/// <summary>
		/// A new colour marks alpha dirty, so that Redraw recomputes the premultiplied vertex
		/// colour.
		/// </summary>
		public virtual Color color {
			get {
				return _color;
			}
			set {
				if( _color != value ) {
					_color = value;
					_isAlphaDirty = true;
				}
			}
		}

		/// <summary>
		/// Write-only; it always marks the mesh dirty, even when the value is unchanged.
		/// </summary>
		public virtual float thickness {
			set {
				_thickness = value;
				_isMeshDirty = true;
			}
		}

		#endregion
		
		#region FFacetNode

		public override void Redraw( bool shouldForceDirty, bool shouldUpdateDepth )
		{
			// The dirty flags are read before the update call, so the changes that caused this
			// redraw still count when deciding whether to rebuild.
			bool wasMatrixDirty = _isMatrixDirty;
			bool wasAlphaDirty = _isAlphaDirty;
			
			UpdateDepthMatrixAlpha( shouldForceDirty, shouldUpdateDepth );
			if( shouldUpdateDepth ) {
				UpdateFacets();
			}
			if( wasMatrixDirty || shouldForceDirty || shouldUpdateDepth ) {
				_isMeshDirty = true;
			}
			
			if( wasAlphaDirty || shouldForceDirty ) {
				_isMeshDirty = true;
				// Vertex colour is the base colour with its alpha multiplied by the node's
				// concatenated alpha.
				_color.ApplyMultipliedAlpha( ref _alphaColor, _concatenatedAlpha );
			}
			
			if( _isMeshDirty ) {
				PopulateRenderLayer();
			}
		}
		
		/// <summary>
		/// Writes the mesh only when the node is on stage and has facets assigned. The first vertex
		/// index is the first facet index × 3, since each triangle facet has three vertices.
		/// </summary>
		public override void PopulateRenderLayer()
		{
			if( _isOnStage && _firstFacetIndex != -1 ) {
				_isMeshDirty = false;
				Vector3[] vertices = _renderLayer.vertices;
				Vector2[] uvs = _renderLayer.uvs;
				Color[] colors = _renderLayer.colors;
				
				float vertexWidth = _radius;
				float deltaAngle = 2f * Mathf.PI / _nrOfSections;

				int v0 = _firstFacetIndex * 3;
				int v1 = v0 + 1;
				int v2 = v0 + 2;
				int v3 = v0 + 3;
				int v4 = v0 + 4;
				int v5 = v0 + 5;

				// Section i spans angles i·Δ to (i+1)·Δ, with triangles (inner0, outer0, outer1)
				// and (inner0, outer1, inner1). For example, 4 sections give Δ = π/2. A thickness
				// equal to the radius collapses the inner points to the centre, which gives a
				// filled disc.
				for( int i = 0; i < _nrOfSections; i++ ) {
					float angle0 = deltaAngle * i;
                    float angle1 = deltaAngle * (i + 1);

					float innerCos0 = Mathf.Cos( angle0 ) * (vertexWidth - _thickness);
					float innerSin0 = Mathf.Sin( angle0 ) * (vertexWidth - _thickness);
					float outerCos0 = Mathf.Cos( angle0 ) * vertexWidth;
					float outerSin0 = Mathf.Sin( angle0 ) * vertexWidth;

					float innerCos1 = Mathf.Cos( angle1 ) * (vertexWidth - _thickness);
					float innerSin1 = Mathf.Sin( angle1 ) * (vertexWidth - _thickness);
					float outerCos1 = Mathf.Cos( angle1 ) * vertexWidth;
					float outerSin1 = Mathf.Sin( angle1 ) * vertexWidth;

					_concatenatedMatrix.ApplyVector3FromLocalVector2( ref vertices[v0], new Vector2( innerCos0, innerSin0 ), _meshZ );
					_concatenatedMatrix.ApplyVector3FromLocalVector2( ref vertices[v1], new Vector2( outerCos0, outerSin0 ), _meshZ );
					_concatenatedMatrix.ApplyVector3FromLocalVector2( ref vertices[v2], new Vector2( outerCos1, outerSin1 ), _meshZ );
					_concatenatedMatrix.ApplyVector3FromLocalVector2( ref vertices[v3], new Vector2( innerCos0, innerSin0 ), _meshZ );
					_concatenatedMatrix.ApplyVector3FromLocalVector2( ref vertices[v4], new Vector2( outerCos1, outerSin1 ), _meshZ );
					_concatenatedMatrix.ApplyVector3FromLocalVector2( ref vertices[v5], new Vector2( innerCos1, innerSin1 ), _meshZ );
					
					uvs[v0] = _element.uvBottomLeft;
					uvs[v1] = _element.uvTopLeft;
					uvs[v2] = _element.uvTopRight;
					uvs[v3] = _element.uvBottomLeft;
					uvs[v4] = _element.uvTopRight;
					uvs[v5] = _element.uvBottomRight;
					
					colors[v0] = _alphaColor;
					colors[v1] = _alphaColor;
					colors[v2] = _alphaColor;
					colors[v3] = _alphaColor;
					colors[v4] = _alphaColor;
					colors[v5] = _alphaColor;
					
					v0 += 6;
					v1 += 6;
					v2 += 6;
					v3 += 6;
					v4 += 6;
					v5 += 6;
				}
				
				_renderLayer.HandleVertsChange();
			}
		}
		
		#endregion
		
	}
}
