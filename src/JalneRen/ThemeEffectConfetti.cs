/*
 * Theme effect that scatters coloured confetti around each ball blast and adds spikes, a ring, a
 * flash and dust in one of four fixed colours. The Confetti container is made once per instance in
 * Start and advanced in Update, scaled by 0.7, before the base effects. Start must run before
 * CleanUp or AddConfetti, because both use the container.
 */
using UnityEngine;

namespace JalneRen {
	public class ThemeEffectConfetti : ThemeEffect {
				
		private static Color[] colors = {
			RXColor.GetColorFromHex(0xFF5A00), RXColor.GetColorFromHex(0xCA07E8), RXColor.GetColorFromHex(0x097AFF), RXColor.GetColorFromHex(0xFFDC03)
		};
		
		private Confetti _confetti;
		
		public ThemeEffectConfetti() : base() {
		}
		///////////////////////////////////////////////////////
		public override void Start() {
			// Created once per instance; the base then creates the shared spikes if they do not
			// exist yet.
			if (_confetti == null) {
				_confetti = new Confetti(40);
				Core.effectsLayerFront.AddChild(_confetti);
			}
			base.Start();
		}
		///////////////////////////////////////////////////////
		public override void CleanUp() {
			// The base returns the pooled flashes and blasts. Confetti must have been created by
			// Start first.
			base.CleanUp();
			_confetti.Reset();
		}
		///////////////////////////////////////////////////////
		protected void AddConfetti(float x, float y, float size) {
			FAtlasElement element = Futile.atlasManager.GetElementWithName("Blank");
			// The piece count scales with size: size 1.5 gives 15 pieces, each offset by up to 15
			// either way on both axes.
			for (int i=0; i<10*size; i++) {
				float partX = x + NMRandom.Range(-size*10, size*10);
				float partY = y + NMRandom.Range(-size*10, size*10);
				_confetti.AddConfetti(partX, partY, element, colors[NMRandom.Int(colors.Length)], 1f);
			}
		}

		public override void BallBlastAt (float x, float y, float size) {
			AddConfetti(x, y, size);
			Color blastColor = colors[NMRandom.Int(colors.Length)];
			AddSpikes(x, y, 10, blastColor);
			// The ring's end radius is 15 per unit of size, with speed 2 and thickness 1.
			AddBlast(x, y, blastColor, size*15, 2, 1f);
			AddFlash(x, y, Color.white, size*0.1f, 3);
			ParticleEmitter dustParticle = _particleSystem.AddParticleEmitter("Particles/Particle", Core.effectsLayerFront);
			Effects.initEmitter_Blast_Dust(dustParticle, new Vector2(x, y), 24*size, blastColor);
		}
		///////////////////////////////////////////////////////
		public override void Update() {
			if (_confetti != null) {
				_confetti.Update(Core.time*0.7f, 0f);
			}
			base.Update();
		}
	}
}
