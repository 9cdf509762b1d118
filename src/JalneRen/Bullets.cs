/*
 * A fixed-size pool of Speck bullets drawn as quads by one facet node. AddSpeck takes a speck from
 * a free stack, or overwrites one when the pool is full. Update advances live specks and pushes
 * expired ones back onto the stack. Redraw and PopulateRenderLayer then write four vertices for
 * every slot, collapsing free slots. Facet setup is deferred until the first AddSpeck.
 */
using UnityEngine;

namespace JalneRen
{
	public class Bullets : FFacetNode 
	{
		private int _maxParticleCount;
		
		/// <summary>
		/// _particles holds every speck in fixed slot order for drawing. _availableParticles is a
		/// stack of free specks topped by _availableParticleCount. _unavailableParticleIndex walks
		/// downward to choose a victim when the stack is empty.
		/// </summary>
		private Speck[] _particles;
		private Speck[] _availableParticles;
		private int _availableParticleCount;
		private int _unavailableParticleIndex;
		
		private bool _isMeshDirty;
		
		private bool _hasInited;
		//---------------------------------------
		
		private FAtlasElement _element;
		public bool elementInitDone;
		//---------------------------------------
		
		
		public float elementHalfWidth;
		public float elementHalfHeight;
		public Vector2 uvTopLeft;
		public Vector2 uvTopRight;
		public Vector2 uvBottomRight;
		public Vector2 uvBottomLeft;
		
		public Vector2 initialTopLeft;
		public Vector2 initialTopRight;
		public Vector2 initialBottomRight;
		public Vector2 initialBottomLeft;
		
		public float resultTopLeftX;
		public float resultTopLeftY;
		public float resultTopRightX;
		public float resultTopRightY;
		public float resultBottomRightX;
		public float resultBottomRightY;
		public float resultBottomLeftX;
		public float resultBottomLeftY;
		
		/// <summary>
		/// When the pool is full, true reuses a slot and false silently drops the new bullet.
		/// </summary>
		public bool shouldNewParticlesOverwriteExistingParticles = true;
		
		public Bullets (int maxParticleCount)
		{
			
			_maxParticleCount = maxParticleCount;
			_particles = new Speck[_maxParticleCount];
			_availableParticles = new Speck[_maxParticleCount];
			
			_availableParticleCount = _maxParticleCount;
			_unavailableParticleIndex = _maxParticleCount - 1;
			
			for (int a = 0; a < _maxParticleCount; a++)
			{
				// Both arrays start out referencing the same specks, so every slot begins free.
				_particles[a] = _availableParticles[a] = new Speck();
			}
			
			_element = Futile.atlasManager.GetElementWithName("Bullet");
		}
		
		public Speck[] bullets {
			get {
				return _particles;
			}
		}
		
		public void AddSpeck (float xStartPos, float xEndPos, float yPos, int power)
		{
			
			// Facets are created on first use, one quad per pool slot, from the element's atlas.
			// Later calls require that atlas to stay the same.
			if (_hasInited) {
				if (_element.atlas != _atlas) throw new FutileException ("All elements added to a particle system must be from the same atlas");
			}
			else {
				_hasInited = true;
				Init (FFacetType.Quad,_element.atlas,_maxParticleCount);
				
				if (stage != null) stage.HandleFacetsChanged();
			}
			
			Speck newParticle;
			
			if (_availableParticleCount == 0)
			{
				if (!shouldNewParticlesOverwriteExistingParticles) return;
				
				// With no free specks, the speck at the victim index is reused and the index steps
				// down, wrapping from -1 back to the last slot.
				newParticle = _availableParticles[_unavailableParticleIndex--];
				
				if (_unavailableParticleIndex < 0)
				{
					_unavailableParticleIndex = _maxParticleCount - 1;
				}
			}
			else
			{
				// Pops the top of the free stack.
				_availableParticleCount--;
				newParticle = _availableParticles[_availableParticleCount];
			}
			
			// initialize speck
			newParticle.x = xStartPos;
			newParticle.shifting = false;
			
			if (xStartPos != xEndPos) {
				newParticle.shifting = true;
				newParticle.shiftProgress = 0;
				newParticle.shiftStartX = xStartPos;
				newParticle.shiftEndX = xEndPos;
			}
			
			newParticle.y = yPos;
			newParticle.power = power;
			
			// Power 1 or less is grey. Higher power uses the same hue formula as Bullet with
			// saturation 0.8.
			if (power <= 1) {
				newParticle.color = Color.grey;
			} else {
				newParticle.color = RXColor.ColorFromHSL(RXMath.Mod(0.2f + ((power)*0.1f), 1f), 0.8f, 0.5f);
			}
			
			newParticle.lifeTime = 1f;
			// timeRemaining is also the liveness flag: Update retires the speck after 2 s, and 0
			// means free.
			newParticle.timeRemaining = 2f;
			
			// Quad corners are centred on the speck from the element's source size. A 10×20
			// element gives (-5,10), (5,10), (5,-10) and (-5,-10).
			if (!elementInitDone) {
				elementHalfWidth = _element.sourceSize.x*0.5f;
				elementHalfHeight = _element.sourceSize.y*0.5f;
				uvTopLeft = _element.uvTopLeft;
				uvTopRight = _element.uvTopRight;
				uvBottomRight = _element.uvBottomRight;
				uvBottomLeft = _element.uvBottomLeft;
				initialTopLeft = new Vector2(-elementHalfWidth, elementHalfHeight);
				initialTopRight = new Vector2(elementHalfWidth, elementHalfHeight);
				initialBottomRight = new Vector2(elementHalfWidth, -elementHalfHeight);
				initialBottomLeft = new Vector2(-elementHalfWidth, -elementHalfHeight);
				
				resultTopLeftX = initialTopLeft.x;
				resultTopLeftY = initialTopLeft.y;
				resultTopRightX = initialTopRight.x;
				resultTopRightY = initialTopRight.y;
				resultBottomRightX = initialBottomRight.x;
				resultBottomRightY = initialBottomRight.y;
				resultBottomLeftX = initialBottomLeft.x;
				resultBottomLeftY = initialBottomLeft.y;
			}
		}
		
		public void Update(float time)
		{
			for (int a = 0; a < _maxParticleCount; a++)
			{
				Speck particle = _particles[a];
				
				// Free slots are skipped.
				if (particle.timeRemaining <= 0) continue;
				
				// If the remaining time runs out within this step, the speck is pushed back onto
				// the free stack and zeroed without moving.
				if (particle.timeRemaining <= time)
				{
					_availableParticles[_availableParticleCount] = particle;
					_availableParticleCount++;
					
					particle.timeRemaining = 0;
				}
				else
				{
					particle.timeRemaining -= time;
					particle.lifeTime += time;
					
					if (particle.shifting) {
						// The shift matches Bullet: 10 progress per second, then x snaps to the
						// end value.
						particle.shiftProgress += time * 10f;
						
						particle.x = NMMath.Lerp_ease(particle.shiftStartX, particle.shiftEndX, particle.shiftProgress, EaseMethods.easeMethodInCirc);
						
						if (particle.shiftProgress >= 1f) {
							particle.shifting = false;
							particle.x = particle.shiftEndX;
						}
					}
					
					// Specks climb straight up at bulletSpeed and have no horizontal velocity
					// apart from the shift.
					particle.y += Core.bulletSpeed*time;
				}
			}

			// The mesh is marked dirty on every Update, so the next Redraw rebuilds every quad.
			_isMeshDirty = true;
		}
		
		public override void Redraw (bool shouldForceDirty, bool shouldUpdateDepth)
		{
			// The matrix flag is captured before UpdateDepthMatrixAlpha runs, since that call may
			// reset it.
			bool wasMatrixDirty = _isMatrixDirty;
			
			UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
			
			if (shouldUpdateDepth)
			{
				UpdateFacets();
			}
			
			if (wasMatrixDirty || shouldForceDirty || shouldUpdateDepth)
			{
				_isMeshDirty = true;
			}
			
			if (_isMeshDirty) PopulateRenderLayer();
		}
		
		public override void PopulateRenderLayer ()
		{
			// Nothing is written until the node is on stage and has been given facets.
			if (!_isOnStage || _firstFacetIndex == -1) return;
			
			_isMeshDirty = false;
			
			Vector3[] vertices = _renderLayer.vertices;
			Vector2[] uvs = _renderLayer.uvs;
			Color[] colors = _renderLayer.colors;
			
			float a = _concatenatedMatrix.a;
			float b = _concatenatedMatrix.b;
			float c = _concatenatedMatrix.c;
			float d = _concatenatedMatrix.d;
			float tx = _concatenatedMatrix.tx;
			float ty = _concatenatedMatrix.ty;
			
			// Slot i always owns vertices _firstFacetIndex*4 + 4i through +3, live or not, so the
			// vertex layout follows pool order.
			int v0 = _firstFacetIndex*4;
			int v1 = v0 + 1;
			int v2 = v0 + 2;
			int v3 = v0 + 3;
			
			for (int i = 0; i < _maxParticleCount; i++) {
				Speck particle = _particles[i];
				
				if (particle.timeRemaining > 0)
				{
					float x = particle.x + resultTopLeftX;
					float y = particle.y + resultTopLeftY;
					// Affine transform into the render layer: x' = x·a + y·c + tx and y' = x·b +
					// y·d + ty.
					vertices[v0] = new Vector3(x*a + y*c + tx, x*b + y*d + ty, _meshZ);
					
					x = particle.x + resultTopRightX;
					y = particle.y + resultTopRightY;
					vertices[v1] = new Vector3(x*a + y*c + tx, x*b + y*d + ty, _meshZ);
					
					x = particle.x + resultBottomRightX;
					y = particle.y + resultBottomRightY;
					vertices[v2] = new Vector3(x*a + y*c + tx, x*b + y*d + ty, _meshZ);
					
					x = particle.x + resultBottomLeftX;
					y = particle.y + resultBottomLeftY;
					vertices[v3] = new Vector3(x*a + y*c + tx, x*b + y*d + ty, _meshZ);

					uvs[v0] = uvTopLeft;
					uvs[v1] = uvTopRight;
					uvs[v2] = uvBottomRight;
					uvs[v3] = uvBottomLeft;
					
					colors[v0] = particle.color;
					colors[v1] = particle.color;
					colors[v2] = particle.color;
					colors[v3] = particle.color;
				}
				else
				{
					// All four corners of a free slot collapse to one point with a large z, giving
					// a zero-area quad.
					vertices[v0].Set(50f, 0.0f, 1000000f);
					vertices[v1].Set(50f, 0.0f, 1000000f);
					vertices[v2].Set(50f, 0.0f, 1000000f);
					vertices[v3].Set(50f, 0.0f, 1000000f);
				}
				
				v0 += 4;
				v1 += 4;
				v2 += 4;
				v3 += 4;
			}
			
			_renderLayer.HandleVertsChange();
		}
	}
}
