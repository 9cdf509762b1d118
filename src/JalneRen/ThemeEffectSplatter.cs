/*
 * Theme effect that leaves pooled paint splatters on the back effects layer under each ball blast,
 * then runs the base prefab particle. The splatter colour is one of four hues blended with the
 * theme's backgroundBottomColor. Update returns obsolete splatters to their pool, and CleanUp
 * clears them along with the base pools.
 */
using UnityEngine;

namespace JalneRen {
	public class ThemeEffectSplatter : ThemeEffect {

		private ObjectPool<Splatter> _splatters = new ObjectPool<Splatter>(() => new Splatter("Splatter1"), 10);
		
		public ThemeEffectSplatter() : base() {
		}
		///////////////////////////////////////////////////////
		public override void CleanUp() {
			// The base cleanup returns the flashes and blasts.
			base.CleanUp();
			while (_splatters.objects.Count != 0) {
				Splatter splatter = _splatters.objects[0];
				splatter.RemoveFromContainer();
				_splatters.PutObject(splatter);
			}
		}
		///////////////////////////////////////////////////////
		private void AddSplatter(float x, float y, float size, float rotation, float alpha, int type, Color color) {
			Splatter splatter = _splatters.GetObject();
			splatter.Reset();
			splatter.x = x;
			splatter.y = y;
			
			splatter.scale = size;
			splatter.startSize = size;
			splatter.endSize = size*1.2f;
			splatter.rotation = rotation;
			splatter.alpha = alpha;
			
			splatter.type = type;
			splatter.color = color;
			
			splatter.Update();
			Core.effectsLayerBack.AddChild(splatter);
		}
		///////////////////////////////////////////////////////
		private void CreateSplatters(float splatX, float splatY, Color color, float size) {
			// The main splatter is scaled to 25 to 30 percent of size. Its type and the extras'
			// types come from separate ranges offset by 3 and 5.
			AddSplatter(splatX, splatY, NMRandom.Range(size*0.25f,size*0.3f), NMRandom.Float(360), 0.7f, NMRandom.Int(2)+3, color);
			int nrOfExtraSplatters = 2+NMRandom.Int(4);
			for (int i=0; i<nrOfExtraSplatters; i++) {
				// Extras scatter within 20 times size on each axis, but their scale of 0.25 to 0.3
				// does not grow with size.
				AddSplatter(splatX+NMRandom.Range(-20*size, 20*size), splatY+NMRandom.Range(-20*size, 20*size), NMRandom.Range(0.25f,0.3f), NMRandom.Float(360), 0.7f, NMRandom.Int(2)+5, color);
			}
		}

		public override void BallBlastAt (float x, float y, float size) {
			// Starts as the first hue before the switch picks a case. Lerp at 0.75 gives one
			// quarter background colour and three quarters hue.
			Color splatColor = RXColor.GetColorFromHex(0xFF5A00);
			switch(NMRandom.Int(4)) {
				case 0:
					splatColor = Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(0xFF5A00), 0.75f);
					break;
				case 1:
					splatColor = Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(0xCA07E8), 0.75f);
					break;
				case 2:
					splatColor = Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(0x097AFF), 0.75f);
					break;
				case 3:
					splatColor = Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(0xFFDC03), 0.75f);
					break;
			}
			CreateSplatters(x, y, splatColor, size);
			base.BallBlastAt(x, y, size);
		}
		///////////////////////////////////////////////////////
		public override void Update() {
			base.Update();
			// Splatters are not advanced here, only collected once obsolete; going backwards keeps
			// PutObject's removal from skipping items.
			for (int i=_splatters.objects.Count-1; i>=0; i--) {
				Splatter splatter = _splatters.objects[i];
				if (splatter.obsolete) {
					splatter.RemoveFromContainer();
					_splatters.PutObject(splatter);
				}
			}
		}
	}
}
