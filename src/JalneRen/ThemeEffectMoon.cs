/*
 * Moon theme's ball blast: spikes, three rings and a flash, all in one colour drawn from four
 * fixed ones, plus dust. The base prefab particle is not spawned.
 */
using UnityEngine; 

namespace JalneRen {
	public class ThemeEffectMoon : ThemeEffect {
		private static Color[] colors = {
			RXColor.GetColorFromHex(0xFF5A00), RXColor.GetColorFromHex(0xCA07E8), RXColor.GetColorFromHex(0x097AFF), RXColor.GetColorFromHex(0xFFDC03)
		};

		public ThemeEffectMoon() : base() {
		}

		public override void BallBlastAt (float x, float y, float size) {
			Color blastColor = colors[NMRandom.Int(colors.Length)];
			AddSpikes(x, y, 15, blastColor, 1.75f);
			// The rings end 20 apart and the widest starts first: size 2 gives radii 30, 50 and 70
			// with delays 0.4, 0.2 and 0.
			AddBlast(x, y, blastColor, size*15, 2, 1.5f, 0.4f);
			AddBlast(x, y, blastColor, size*15+20, 2, 1.5f, 0.2f);
			AddBlast(x, y, blastColor, size*15+40, 2, 1.5f, 0f);
			AddFlash(x, y, blastColor, size*0.2f, 1);
			ParticleEmitter dustParticle = _particleSystem.AddParticleEmitter("Particles/Particle", Core.effectsLayerFront);
			Effects.initEmitter_Blast_Dust(dustParticle, new Vector2(x, y), 24*size, blastColor);
		}
	}
}
