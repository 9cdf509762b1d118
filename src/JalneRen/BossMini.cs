/*
 * Draws a smaller, non-main boss that reuses the eight-ball boss art and hides the highlight,
 * extra and label sprites. A cross sprite and a spikes sprite follow the ball: Reset sizes them
 * from the ball, UpdateLabels tints them, and Update copies the ball's rotation onto both.
 */
using UnityEngine;

namespace JalneRen
{
	public class BossMini : Special
	{
		
		private FSprite _cross;
		private FSprite _spikes;
		
		public BossMini() : base(SpecialTypes.BossMini)
		{
			
			_cross = new FSprite("Cross");
			_spikes = new FSprite("Themes/Spikes");
			
			isMainBoss = false;
			
			// This runs after the cross and spikes are created because the Reset override sizes
			// them from the ball.
			Reset (1, 0);
		}
		
		public override Color hitColor {
			get {
				// Once a ball object exists its color is used; until then the fixed fallback color
				// below is returned.
				if (null != ballObject) {
					return ballObject.GetColor();
				}
				return _hitColor;
			}
		}
		
		private Color _hitColor = RXColor.GetColorFromHex(0xF37574);
	
		
		public override void Reset(int size, long value)
		{
			base.Reset(size, value);
			
			_ball.SetElementByName("Bosses/Eight/Ball");
	
			_highlight.isVisible = false;
			_extra.isVisible = false;
			_label.isVisible = false;
			_labelShadow.isVisible = false;
			
			_cross.width = _ball.width * 0.5f;
			_cross.height = _ball.height * 0.5f;
			
			_spikes.scale = _ball.scale * 1.1f;
		}
		
		public override bool CollidesWith (Bullet bullet)
		{
			// A cheap check against the vertical band comes first, so a bullet above or below the
			// boss is rejected without the circle test.
			if (bullet.y >= y - height*0.5f && bullet.y <= y + height*0.5f) {
				return NMMath.PointIsInsideCircle(bullet.GetPosition(), x, y, radius);
			}
			return false;
		}
		
		public override Color CalcBallColor(float value)
		{
			return RXColor.GetColorFromHex(0xFFFFFF);
		}
		
		public override void UpdateLabels()
		{
			base.UpdateLabels();
			
			_cross.color = Color.white;
			// The spikes take the ball color darkened halfway toward black.
			_spikes.color = Color.Lerp(_ball.color, Color.black, 0.5f);
		}
		
		public override void Update()
		{
			
			base.Update();
			
			_spikes.rotation = _ballRotation;
			_cross.rotation = _ballRotation;
		}
		
		public override string GetBallPath()
		{
			return "Prefabs/Ball/Ball_02";
		}
		
		
	}
}
