/*
 * Base class for a theme's hit effects: it spawns pooled flashes and blasts, plus spikes, on the
 * front effects layer and advances them each frame. Start must run before AddSpikes, because the
 * Spikes container is static, shared by every ThemeEffect and created only by the first Start.
 * Update moves finished flashes and blasts back into their pools, and CleanUp does the same for
 * all of them at once. Subclasses override BallBlastAt and the lifecycle methods and build on
 * these helpers.
 */
using UnityEngine;

namespace JalneRen {
	public class ThemeEffect {
		
		protected ParticleSystems _particleSystem;

		private ObjectPool<Flash> _flashes = new ObjectPool<Flash>(() => new Flash(), 50);
		private ObjectPool<Blast> _blasts = new ObjectPool<Blast>(() => new Blast(), 50);
		private static Spikes _spikes;
		
		public ThemeEffect() {
		}
		///////////////////////////////////////////////////////
		public virtual void Init (ParticleSystems particleSystem) {
			_particleSystem = particleSystem;
		}
		///////////////////////////////////////////////////////
		public virtual void Start() {
			if (_spikes == null) {
				_spikes = new Spikes("Particles/Spike");
				Core.effectsLayerFront.AddChild(_spikes);
			}
		}
		///////////////////////////////////////////////////////
		public virtual void CleanUp() {
			// The loop ends only because PutObject takes the item out of objects, which is why it
			// always reads index 0.
			while (_flashes.objects.Count != 0) {
				Flash flash = _flashes.objects[0];
				flash.RemoveFromContainer();
				_flashes.PutObject(flash);
			}
			while (_blasts.objects.Count != 0) {
				Blast blast = _blasts.objects[0];
				blast.RemoveFromContainer();
				_blasts.PutObject(blast);
			}
		}
		///////////////////////////////////////////////////////
		public void AddSpikes(float x, float y, int amount, Color col, float size=1f) {
			for (int i=0; i<amount; i++) {
				// A random angle in radians and a distance of 40 to 60 set the end point; rotation
				// 0 with distance 50 gives (x+50, y).
				float rotation = NMRandom.Float(Mathf.PI*2);
				float distance = NMRandom.Range(40, 60);
				_spikes.AddSpikeOn(x, y, x+Mathf.Cos(rotation)*distance, y+Mathf.Sin(rotation)*distance, size, col);
			}
		}
		///////////////////////////////////////////////////////
		public void AddFlash(float x, float y, Color color, float size, float speed) {
			Flash flash = _flashes.GetObject();
			flash.x = x;
			flash.y = y;
			flash.color = color;
			flash.size = size;
			flash.speed = speed;
			// Put on the layer at each call; Update takes it off again once it is obsolete.
			Core.effectsLayerFront.AddChild(flash);
		}
		///////////////////////////////////////////////////////
		public void AddBlast(float x, float y, Color color, float radiusEnd, float speed, float thickness=3f, float delay=0f) {
			Blast blast = _blasts.GetObject();
			blast.Reset(thickness);
			blast.x = x;
			blast.y = y;
			blast.color = color;
			blast.speed = speed;
			blast.radiusEnd = radiusEnd;
			blast.delay = delay;
			Core.effectsLayerFront.AddChild(blast);
		}
		///////////////////////////////////////////////////////
		public virtual void BallBlastAt(float x, float y, float size) {
			// Converted to screen space for the prefab particle, which is scaled uniformly by
			// size.
			Vector3 pos = BallBlastGame.instance.LocalToScreen(new Vector2(x,y));
			GameRoomMgr.AddParticle("Prefabs/Particle/BallExplosion", pos, delegate(ParticleManager particleManager){
				particleManager.transform.localScale = new Vector3(size, size, size);
			}); 
		}
		///////////////////////////////////////////////////////
		public virtual void CannonExplosionAt(float x, float y) {
			AddSpikes(x, y, 10, ThemeManager.instance.effectsColor);
			AddFlash(x, y, Color.white, 0.2f, 3f);
			ParticleEmitter dustParticle = _particleSystem.AddParticleEmitter("Particles/Dust", Core.effectsLayerFront);
			Effects.initEmitter_Blast_Dust(dustParticle, new Vector2(x,y), 25, new Color(0.8f, 0.8f, 0.8f));
		}
		///////////////////////////////////////////////////////
		public virtual void Update() {
			if (_spikes != null) {
				_spikes.Update(Core.time);
			}
			
			int nrOfFlashes = _flashes.objects.Count;
			// Runs backwards so that PutObject removing the current item does not skip the next
			// one.
			for (int i=nrOfFlashes-1; i>=0; i--) {
				Flash flash = _flashes.objects[i];
				flash.Update(Core.time);
				if (flash.obsolete) {
					flash.Reset();
					flash.RemoveFromContainer();
					_flashes.PutObject(flash);
				}
			}
			
			int nrOfBlasts = _blasts.objects.Count;
			for (int i=nrOfBlasts-1; i>=0; i--) {
				Blast blast = _blasts.objects[i];
				blast.Update(Core.time);
				if (blast.obsolete) {
					// 3 matches the default thickness of AddBlast.
					blast.Reset(3f);
					blast.RemoveFromContainer();
					_blasts.PutObject(blast);
				}
			}
		}
	}
}
