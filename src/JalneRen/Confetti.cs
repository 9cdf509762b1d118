/*
 * Runs a fixed pool of falling confetti quads, all drawn as one facet mesh from a single atlas.
 * AddConfetti takes a free particle from the pool, or reuses one when the pool is empty and
 * overwriting is allowed, and randomises its motion, lifetime, size and spin. The first
 * AddConfetti call also sets up the facets with that element's atlas. The owner calls Update with
 * the frame time and a vertical offset to advance live particles and return expired ones to the
 * pool. Redraw and PopulateRenderLayer then write each live particle's corners, UVs and colour
 * into the render layer, and Reset frees all live particles at once.
 */
using UnityEngine;
using System;

namespace JalneRen
{
	public class Confetti : FFacetNode
	{
		public float accelY = -5.0f;
		public float accelX = 0.0f;
        public bool shouldNewParticlesOverwriteExistingParticles = true;

        /// <summary>
        /// _particles holds every particle in fixed order for updating and drawing.
        /// _availableParticles is a stack of free ones whose top sits at _availableParticleCount -
        /// 1.
        /// </summary>
        private int _maxParticleCount;

		private int _availableParticleCount;
		/// <summary>
		/// Used only when no particle is free: it walks down the free stack from the top and wraps
		/// back there, choosing which particle to overwrite.
		/// </summary>
		private int _unavailableParticleIndex;

		private Snippet[] _particles;
		private Snippet[] _availableParticles;
		
		private bool _isMeshDirty = false;
		
		private bool _hasInited = false;
        public Color color;

        public Confetti(int maxParticleCount)
		{
			_maxParticleCount = maxParticleCount;
			_particles = new Snippet[_maxParticleCount];
			_availableParticles = new Snippet[_maxParticleCount];
			
			_availableParticleCount = _maxParticleCount;
            _unavailableParticleIndex = _maxParticleCount - 1;
            for (int i = 0; i < _maxParticleCount; i++)
			{
				_particles[i] = _availableParticles[i] = new Snippet();
			}
		}
		
		public int maxParticleCount
		{
			get { return _maxParticleCount; }
		}

		public int availableParticleCount
		{
			get { return _availableParticleCount; }
		}
		
		public void AddConfetti(float x, float y, FAtlasElement element, Color startColor, float scale = 1f)
		{
			// Default launch speeds: horizontal between -80 and 80, vertical between -25 and 150.
			AddConfetti(x, y, NMRandom.Range(-80, 80), NMRandom.Range(-25, 150), element, startColor, scale);
		}
		
		public void AddConfetti(float x, float y, float vx, float vy, FAtlasElement element, Color startColor, float scale = 1f)
		{
			// The facet mesh is created lazily from the first element's atlas. Every later element
			// must come from that same atlas, or an exception is thrown.
			if (_hasInited)
			{
				if (element.atlas != _atlas)
				{
					throw(new FutileException("All elements added to a particle system must be from the same atlas"));
				}
			}
			else
			{
				_hasInited = true;
				
				Init(FFacetType.Quad, element.atlas, _maxParticleCount);
				
				// When the node is already on stage, the stage is told the facet count changed so
				// the new quads get render space.
				if (stage != null) stage.HandleFacetsChanged();
			}
			
			Snippet particle;
			if (_availableParticleCount == 0)
			{
                // With the pool exhausted and overwriting off, the request is dropped. Otherwise
                // the free stack still holds references to particles already handed out, so a live
                // one is reused and the free count stays at 0.
                if (shouldNewParticlesOverwriteExistingParticles == false)
                {
                    return;
                }

                //Ta den på index ovanför
                particle = _availableParticles[_unavailableParticleIndex--];
                if (_unavailableParticleIndex < 0)
                {
                    _unavailableParticleIndex = _maxParticleCount - 1;
                }
            }
            else
			{
                //Ta den innersta istället
                _availableParticleCount--;
				particle = _availableParticles[_availableParticleCount];
			}

			// widthScale maps x from -halfWidth..halfWidth onto 0..1. A particle at x = 0 gets
			// delayAdd 0.15 and a start delay below that, while the right edge allows up to 0.2.
			var widthScale = (x + Futile.screen.halfWidth) / Futile.screen.width;
			var delayAdd = NMMath.Lerp(0.1f, 0.2f, widthScale);
			particle.velocity.x = vx;
			particle.velocity.y = vy;
			particle.x = x;
			particle.baseX = x;
			particle.gameY = y;
			particle.waggle = NMRandom.Float(1000);

			particle.delay = NMRandom.Range(0f, delayAdd);

			// Lifetime is 1 to 2 seconds; only the final 0.2 s changes alpha in Update.
			particle.timeRemaining = NMRandom.Range(1.0f, 2.0f);
			particle.scaleOffset = NMRandom.Float(100.0f);
			particle.scaleX = NMRandom.Range(0.75f, 1.25f) * scale;
			particle.scaleY = particle.scaleX;
			
			particle.color = startColor;
			particle.colorStart = startColor;
			particle.colorProgress = 0.0f;
			particle.alpha = 1.0f;
			
			particle.elementHalfWidth = element.sourceSize.x * 0.5f;
			particle.elementHalfHeight = element.sourceSize.y * 0.5f;
			
			particle.uvTopLeft = element.uvTopLeft;
			particle.uvTopRight = element.uvTopRight;
			particle.uvBottomRight = element.uvBottomRight;
			particle.uvBottomLeft = element.uvBottomLeft;
			
			// Corners are kept relative to the particle centre, so rotation and scale are applied
			// around it.
			particle.initialTopLeft = new Vector2(-particle.elementHalfWidth, particle.elementHalfHeight);
			particle.initialTopRight = new Vector2(particle.elementHalfWidth, particle.elementHalfHeight);
			particle.initialBottomRight = new Vector2(particle.elementHalfWidth, -particle.elementHalfHeight);
			particle.initialBottomLeft = new Vector2(-particle.elementHalfWidth, -particle.elementHalfHeight);
			
			//rotate around pivot at 0,0

            particle.rotation = NMRandom.Range(0, 360);
            particle.rotationDeltaPerSecond = NMRandom.Range(-5, 5);
            // A non-spinning particle has its rotated corners computed once here; spinning
            // particles are rotated on every Update instead.
            if (particle.rotationDeltaPerSecond == 0)
			{
				particle.doesNeedRotationUpdates = false;
				
				if (particle.rotation == 0)
				{
					particle.resultTopLeftX = particle.initialTopLeft.x;
					particle.resultTopLeftY = particle.initialTopLeft.y;
					particle.resultTopRightX = particle.initialTopRight.x;
					particle.resultTopRightY = particle.initialTopRight.y;
					particle.resultBottomRightX = particle.initialBottomRight.x;
					particle.resultBottomRightY = particle.initialBottomRight.y;
					particle.resultBottomLeftX = particle.initialBottomLeft.x;
					particle.resultBottomLeftY = particle.initialBottomLeft.y;
				}
				else
				{
					// Each corner is rotated with x' = x cos − y sin and y' = x sin + y cos.
					float sin = (float)Math.Sin(particle.rotation);
					float cos = (float)Math.Cos(particle.rotation);
				
					float tx = particle.initialTopLeft.x;
					float ty = particle.initialTopLeft.y;
					particle.resultTopLeftX = tx * cos - ty * sin;
					particle.resultTopLeftY = tx * sin + ty * cos;
				
					tx = particle.initialTopRight.x;
					ty = particle.initialTopRight.y;
					particle.resultTopRightX = tx * cos - ty * sin;
					particle.resultTopRightY = tx * sin + ty * cos;
				
					tx = particle.initialBottomRight.x;
					ty = particle.initialBottomRight.y;
					particle.resultBottomRightX = tx * cos - ty * sin;
					particle.resultBottomRightY = tx * sin + ty * cos;
				
					tx = particle.initialBottomLeft.x;
					ty = particle.initialBottomLeft.y;
					particle.resultBottomLeftX = tx * cos - ty * sin;
					particle.resultBottomLeftY = tx * sin + ty * cos;
				}			
			}
			else
			{
				particle.doesNeedRotationUpdates = true;
			}
		}
		
		/// <summary>
		/// Pushes every live particle back onto the free stack and zeroes its lifetime, so it is
		/// neither updated nor drawn until reused.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < _maxParticleCount; i++)
			{
				Snippet particle = _particles[i];
				if (particle.timeRemaining > 0.0f)
				{
					_availableParticles[_availableParticleCount] = particle;
					++_availableParticleCount;
					
					particle.timeRemaining = 0.0f;
				}
			}
			_isMeshDirty = true;
        }

		public void Update(float time, float offsetY)
		{
			for (int i = 0; i < _maxParticleCount; i++)
			{
				Snippet particle = _particles[i];
				if (particle.timeRemaining > 0.0f)
				{
                    // A particle whose remaining time runs out within this step is freed now
                    // rather than drawn for part of a frame.
                    if (particle.timeRemaining <= time)
					{
						_availableParticles[_availableParticleCount] = particle;
						++_availableParticleCount;
						
						particle.timeRemaining = 0.0f;
					}
					else
					{
						particle.delay -= time;
						particle.timeRemaining -= time;

                        // Alpha stays 1 until the last 0.2 s. With 0.1 s left the clamp gives 0.5
                        // before easing; at 0.2 s or more it gives 1.
                        if (particle.timeRemaining <= 1f)
						{
							particle.alpha = NMMath.EaseOutCubic(Mathf.Clamp01(particle.timeRemaining * 5.0f));
						}
                        
						particle.scaleOffset += 10.0f * time;
                        // scaleX swings between -scaleY and scaleY as scaleOffset grows by 10 per
                        // second, so the quad appears to flip about every 0.31 s.
                        particle.scaleX = Mathf.Cos(particle.scaleOffset) * particle.scaleY;
                        
						// Position moves only once the start delay has passed; until then the
						// particle is also skipped when drawing.
						if (particle.delay <= 0)
						{
                            particle.velocity.y += accelY;
							particle.waggle += 10.0f * time;
                            particle.waggle = 0.0f;

							particle.baseX += particle.velocity.x * time;
                            particle.x = particle.baseX + Mathf.Sin(particle.waggle) * 4.0f;
							
							particle.gameY += particle.velocity.y * time;
							// gameY holds the particle's own track, and offsetY is added only to
							// the drawn y. Changing the offset therefore shifts all confetti
							// without altering their paths.
							particle.y = particle.gameY + offsetY;
						}

                        if (particle.doesNeedRotationUpdates)
                        {
                            particle.rotation += particle.rotationDeltaPerSecond * time;

                            float sin = (float)Math.Sin(particle.rotation);
                            float cos = (float)Math.Cos(particle.rotation);

                            float tx = particle.initialTopLeft.x;
                            float ty = particle.initialTopLeft.y;
                            particle.resultTopLeftX = tx * cos - ty * sin;
                            particle.resultTopLeftY = tx * sin + ty * cos;

                            tx = particle.initialTopRight.x;
                            ty = particle.initialTopRight.y;
                            particle.resultTopRightX = tx * cos - ty * sin;
                            particle.resultTopRightY = tx * sin + ty * cos;

                            tx = particle.initialBottomRight.x;
                            ty = particle.initialBottomRight.y;
                            particle.resultBottomRightX = tx * cos - ty * sin;
                            particle.resultBottomRightY = tx * sin + ty * cos;

                            tx = particle.initialBottomLeft.x;
                            ty = particle.initialBottomLeft.y;
                            particle.resultBottomLeftX = tx * cos - ty * sin;
                            particle.resultBottomLeftY = tx * sin + ty * cos;
                        }
                    }
                }
            }
			
			// Marked dirty on every call, so the next Redraw rebuilds the mesh.
			_isMeshDirty = true;
        }
		
		public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
		{
			bool wasMatrixDirty = _isMatrixDirty;
			
			UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
			
			if (shouldUpdateDepth) UpdateFacets();
			
			// The mesh is rebuilt when the matrix was dirty, a redraw is forced, or depth is
			// updated, as well as after any Update or Reset.
			if (wasMatrixDirty || shouldForceDirty || shouldUpdateDepth) _isMeshDirty = true;
			
			if (_isMeshDirty) PopulateRenderLayer();
		}
		
		public override void PopulateRenderLayer()
		{
			// Nothing is written until the node is on stage and has facets assigned.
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
			
			// Each particle owns four consecutive vertices, starting at the first facet index
			// times four, in pool order whether live or not.
			int vertexIndex0 = _firstFacetIndex*4;
			int vertexIndex1 = vertexIndex0 + 1;
			int vertexIndex2 = vertexIndex0 + 2;
			int vertexIndex3 = vertexIndex0 + 3;
			
			for (int i=0; i<_maxParticleCount; ++i)
			{
				Snippet particle = _particles[i];
				
				if (particle.timeRemaining > 0.0f && 
					particle.delay <= 0.0f)
				{
						float sx = particle.scaleX;
						float sy = particle.scaleY;
						
						float tx0 = particle.x + particle.resultTopLeftX * sx;
						float ty0 = particle.y + particle.resultTopLeftY * sy;
						// Corners are scaled, offset by the particle position, then put through
						// the node's affine matrix: x' = x·a + y·c + tx and y' = x·b + y·d + ty.
						vertices[vertexIndex0].Set(tx0*a + ty0*c + tx, tx0*b + ty0*d + ty, _meshZ);
						
						float tx1 = particle.x + particle.resultTopRightX * sx;
						float ty1 = particle.y + particle.resultTopRightY * sy;
						vertices[vertexIndex1].Set(tx1*a + ty1*c + tx, tx1*b + ty1*d + ty, _meshZ);
						
						float tx2 = particle.x + particle.resultBottomRightX * sx;
						float ty2 = particle.y + particle.resultBottomRightY * sy;
						vertices[vertexIndex2].Set(tx2*a + ty2*c + tx, tx2*b + ty2*d + ty, _meshZ);
						
						float tx3 = particle.x + particle.resultBottomLeftX * sx;
						float ty3 = particle.y + particle.resultBottomLeftY * sy;
						vertices[vertexIndex3].Set(tx3*a + ty3*c + tx, tx3*b + ty3*d + ty, _meshZ);
					
					uvs[vertexIndex0] = particle.uvTopLeft;
					uvs[vertexIndex1] = particle.uvTopRight;
					uvs[vertexIndex2] = particle.uvBottomRight;
					uvs[vertexIndex3] = particle.uvBottomLeft;
					
					colors[vertexIndex0] = particle.color;
					colors[vertexIndex1] = particle.color;
					colors[vertexIndex2] = particle.color;
					colors[vertexIndex3] = particle.color;
				}
				else
				{
					// Free or still-delayed quads collapse all four corners onto one point at a
					// large z, giving a zero-area quad.
					vertices[vertexIndex0].Set(50.0f, 0.0f, 1000000.0f);
					vertices[vertexIndex1].Set(50.0f, 0.0f, 1000000.0f);
					vertices[vertexIndex2].Set(50.0f, 0.0f, 1000000.0f);
					vertices[vertexIndex3].Set(50.0f, 0.0f, 1000000.0f);
				}
				
				vertexIndex0 += 4;
				vertexIndex1 += 4;
				vertexIndex2 += 4;
				vertexIndex3 += 4;
			}
			
			_renderLayer.HandleVertsChange();
		}
	}
}
