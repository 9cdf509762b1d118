/*
 * Draws a sprite as a vertical stack of quads, or sections, whose side edges shift horizontally
 * along a cosine wave that moves over time. Update advances the wave phase and marks the mesh
 * dirty. PopulateRenderLayer then rebuilds each section's four vertices and gives it a matching
 * horizontal strip of the texture.
 */
using UnityEngine;

namespace JalneRen
{
	public class FSpriteWavy : FSprite
	{	
		private int _nrOfSections;
		private int _nrOfVertices;

		private Vector2[] _vertices;

		private float _progress;

		private float _amplitude = 1.5f;
		private float _speed = 5f;

		public float speed { get { return _speed; } set { _speed = value; } }

		public FSpriteWavy (string elementName, int nrOfSections = 5) : base (elementName)
		{
			_nrOfSections = nrOfSections;
			// Each section is a separate quad with 4 vertices.
			_nrOfVertices = _nrOfSections * 4;
			_vertices = new Vector2[_nrOfVertices];

			// Passing the section count as the quad count makes the render layer reserve one quad
			// per section.
			Init (FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), _nrOfSections);
		}

		public void Refresh () {
			_isMeshDirty = true;
		}

		public override void PopulateRenderLayer() {
			// Draws nothing while off stage or before the render layer has assigned facets.
			if (_isOnStage == false || _firstFacetIndex == -1) return;

			_isMeshDirty = false;

			int vIndex = _firstFacetIndex * 4;

			UpdateLocalVertices();

			// ---- We update the positions of the vertices here to create a wave effect

			float tmpVertical = _localVertices[0].y - _localVertices[3].y;
			// This is the height of one section. A sprite 100 tall with 5 sections gives 20 per
			// section.
			float tmpDelta = tmpVertical / _nrOfSections;

			for (int i = 0; i < _nrOfSections; i++) {
				// U is a section's lower edge and D its upper edge. Section i's D and section i +
				// 1's U use the same phase, so neighbouring quads meet without a gap.
				float xOffsetU = Mathf.Cos ((_progress + i) * _speed) * _amplitude;
				float xOffsetD = Mathf.Cos ((_progress + (i+1)) * _speed) * _amplitude;

				if (i == 0) {
					// The bottom edge of the lowest section gets no offset, so the sprite's base
					// stays fixed while the rest sways.
					xOffsetU = 0;
				}
				// Each quad's vertices go top-left, top-right, bottom-right, bottom-left, the same
				// order as the UVs set below.
				_vertices[i * 4].Set(_localVertices[0].x + xOffsetD, _localVertices[3].y + (i + 1) * tmpDelta);
				_vertices[i * 4 + 1].Set(_localVertices[1].x + xOffsetD, _localVertices[3].y + (i + 1) * tmpDelta);
				_vertices[i * 4 + 2].Set(_localVertices[2].x + xOffsetU, _localVertices[3].y + i * tmpDelta);
				_vertices[i * 4 + 3].Set(_localVertices[3].x + xOffsetU, _localVertices[3].y + i * tmpDelta);
				
			}


			//apply all matrix transformations to the vertices
			Color[] cols = _renderLayer.colors;
			Vector3[] verts = _renderLayer.vertices;
			Vector2[] uvs = _renderLayer.uvs;

			// --- We update uv values here
			float element_delta = _element.uvTopLeft.y - _element.uvBottomLeft.y;
			// Each section takes 1/nrOfSections of the element's vertical UV range, from the
			// bottom up.
			float element_deltaU = element_delta / _nrOfSections;

			_color.a = alpha;

			for(int i = 0; i < _nrOfSections; i++)
			{
				
				int vI0 = vIndex + i * 4;
				int vI1 = vIndex + i * 4 + 1;
				int vI2 = vIndex + i * 4 + 2;
				int vI3 = vIndex + i * 4 + 3;
				cols[vI0] = color;
				cols[vI1] = color;
				cols[vI2] = color;
				cols[vI3] = color;

				// The local vertex index is the render-layer index minus this sprite's first
				// vertex.
				_concatenatedMatrix.ApplyVector3FromLocalVector2 (ref verts [vI0], _vertices [vI0 - vIndex], 0f);
				_concatenatedMatrix.ApplyVector3FromLocalVector2 (ref verts [vI1], _vertices [vI1 - vIndex], 0f);
				_concatenatedMatrix.ApplyVector3FromLocalVector2 (ref verts [vI2], _vertices [vI2 - vIndex], 0f);
				_concatenatedMatrix.ApplyVector3FromLocalVector2 (ref verts [vI3], _vertices [vI3 - vIndex], 0f);


				float tmp_uv_down = _element.uvBottomLeft.y + i * element_deltaU;
				float tmp_uv_top = _element.uvBottomLeft.y + (i + 1) * element_deltaU;

				uvs[vI0].x = element.uvTopLeft.x;
				uvs[vI0].y = tmp_uv_top;

				uvs[vI1].x = element.uvTopRight.x;
				uvs[vI1].y = tmp_uv_top;

				uvs[vI2].x = element.uvBottomRight.x;
				uvs[vI2].y = tmp_uv_down;

				uvs[vI3].x = element.uvBottomLeft.x;
				uvs[vI3].y = tmp_uv_down;
			}

			_renderLayer.HandleVertsChange();
		}

		public void Update (float time)
		{
			_progress += time * 1f;

			// A single section cannot wave, and a hidden sprite is not drawn, so neither rebuilds
			// the mesh.
			if (_nrOfSections > 1 && isVisible) {
				Refresh ();
			}
		}
	}
}
