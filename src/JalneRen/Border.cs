/*
 * Draws a rectangular frame centred on its origin from eight sprites: four corners, two horizontal
 * bars and two vertical bars. The constructor and SetDimensions place them with the same
 * arithmetic. When animate is set, Update is registered while the frame is on a stage. There it
 * plays a short scale pulse requested by Bump, and fades a red warning flash in or out toward the
 * target set by SetWarning.
 */
using UnityEngine;

namespace JalneRen
{
	public class Border : FContainer
	{
		/// <summary>
		/// Read in both stage handlers, so its value when the frame is added and removed decides
		/// whether Update runs.
		/// </summary>
		public bool animate = true;
		
		private FSprite _borderTL;
		private FSprite _borderTR;
		private FSprite _borderTop;
		
		private FSprite _borderBL;
		private FSprite _borderBR;
		private FSprite _borderBottom;
		
		private FSprite _borderLeft;
		private FSprite _borderRight;

		private bool _bumping;
		private float _bumpProgress;
		
		
		private float _warningVisibleProgress;
		private float _warningVisibleProgressDest;
		private float _warningProgress;
		private float _width;
		private float _height;
		
		/// <summary>
		/// The corners are anchored to the outer edges, and the horizontal bars fill the width
		/// between them. diff is half the height difference between a corner sprite and a bar
		/// sprite, and moves the corners inward. For example, corners 20 high and bars 10 high give
		/// diff 5. With height 300, each vertical bar is 300 - 40 + 10 + 2 = 272 high and sits 3.5
		/// in from the edge.
		/// </summary>
		public Border(float borderWidth, float borderHeight)
		{
			_width = borderWidth;
			_height = borderHeight;
			
			float wHalf = borderWidth * 0.5f;
			float hHalf = borderHeight * 0.5f;
		
			_borderTL = new FSprite("Border_TL");
			_borderTL.anchorX = 0.0f;
			_borderTL.x = -wHalf;
			_borderTL.y = hHalf;
			AddChild(_borderTL);
			
			_borderTR = new FSprite("Border_TR");
			_borderTR.anchorX = 1.0f;
			_borderTR.x = wHalf;
			_borderTR.y = hHalf;
			AddChild(_borderTR);
			
			_borderTop = new FSprite("Border_H");
			_borderTop.y = hHalf;
			_borderTop.width = borderWidth - _borderTL.width - _borderTR.width;
			
			AddChild(_borderTop);
			
			float diff = (_borderTL.height - _borderTop.height) * 0.5f;
			_borderTL.y -= diff;
			_borderTR.y -= diff;
			
			_borderBL = new FSprite("Border_BL");
			_borderBL.anchorX = 0.0f;
			_borderBL.x = -wHalf;
			_borderBL.y = -hHalf;
			AddChild(_borderBL);
			
			_borderBR = new FSprite("Border_BR");
			_borderBR.anchorX = 1.0f;
			_borderBR.x = wHalf;
			_borderBR.y = -hHalf;
			AddChild(_borderBR);
			
			_borderBottom = new FSprite("Border_H");
			_borderBottom.y = -hHalf;
			_borderBottom.width = _borderTop.width;
			
			AddChild(_borderBottom);
			
			_borderBL.y += diff;
			_borderBR.y += diff;
			
			_borderLeft = new FSprite("Border_V");
			_borderLeft.x = -wHalf + diff * 0.5f + 1.0f;
			_borderLeft.height = borderHeight - _borderTL.height - _borderBL.height + diff * 2.0f + 2.0f;
			AddChild(_borderLeft);
			
			_borderRight = new FSprite("Border_V");
			_borderRight.x = wHalf - diff * 0.5f - 1.0f;
			_borderRight.height = _borderLeft.height;
			AddChild(_borderRight);
		}
		
		public float width
		{
			get
			{
				return _width;
			}
		}
		
		public float height
		{
			get
			{
				return _height;
			}
		}
		
		/// <summary>
		/// Taken from the left vertical bar sprite, not from the horizontal bars.
		/// </summary>
		public float borderThickness
		{
			get
			{
				return _borderLeft.width;
			}
		}
		
		public void SetColor(Color c)
		{
			_borderTL.color = c;
			_borderTR.color = c;
			_borderTop.color = c;
			
			_borderBL.color = c;
			_borderBR.color = c;
			_borderBottom.color = c;
			
			_borderLeft.color = c;
			_borderRight.color = c;
		}
		
		/// <summary>
		/// Repeats the constructor's layout on the existing sprites. Sprite sizes do not change, so
		/// diff and the corner heights come out the same.
		/// </summary>
		public void SetDimensions(float newWidth, float newHeight)
		{
			_width = newWidth;
			_height = newHeight;
			float wHalf = newWidth * 0.5f;
			float hHalf = newHeight * 0.5f;
			
			_borderTL.anchorX = 0.0f;
			_borderTL.x = -wHalf;
			_borderTL.y = hHalf;
			
			_borderTR.anchorX = 1.0f;
			_borderTR.x = wHalf;
			_borderTR.y = hHalf;
			
			_borderTop.y = hHalf;
			_borderTop.width = newWidth - _borderTL.width - _borderTR.width;
			
			float diff = (_borderTL.height - _borderTop.height) * 0.5f;
			_borderTL.y -= diff;
			_borderTR.y -= diff;
			
			_borderBL.anchorX = 0.0f;
			_borderBL.x = -wHalf;
			_borderBL.y = -hHalf;
			
			_borderBR.anchorX = 1.0f;
			_borderBR.x = wHalf;
			_borderBR.y = -hHalf;
			
			_borderBottom.y = -hHalf;
			_borderBottom.width = _borderTop.width;
			
			_borderBL.y += diff;
			_borderBR.y += diff;
			
			_borderLeft.x = -wHalf + diff * 0.5f + 1.0f;
			_borderLeft.height = newHeight - _borderTL.height - _borderBL.height + diff * 2.0f + 2.0f;
			
			_borderRight.x = wHalf - diff * 0.5f - 1.0f;
			_borderRight.height = _borderLeft.height;
		}
		
		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
			
			if(animate)
			{
				ListenForUpdate(Update);
			}
		}
		
		public override void HandleRemovedFromStage()
		{
			if(animate)
			{
				RemoveListenForUpdate();
			}
			
			base.HandleRemovedFromStage();
		}
		
		/// <summary>
		/// A new bump is ignored while one is still running; it does not restart the pulse.
		/// </summary>
		public void Bump()
		{
			if(_bumping)
			{
				return;
			}
			
			_bumping = true;
			_bumpProgress = 0.0f;
		}
		
		public void SetWarning(bool warningOn)
		{
			_warningVisibleProgressDest = !warningOn ? 0.0f : 1.0f;
		}
		
		/// <summary>
		/// The bump runs for 0.2 s (progress goes up 5 per second) and peaks at scale 1.025 halfway
		/// through. The warning visibility moves toward its target at a rate of 10 × Core.time
		/// through NMMath.Merge. When it drops to zero, the plain theme text colour is set again.
		/// </summary>
		public void Update()
		{
			if(_bumping)
			{
				_bumpProgress += Core.time * 5.0f;
				scale = 1.0f + Mathf.Sin(_bumpProgress * Mathf.PI) * 0.025f;
				
				if(_bumpProgress >= 1.0f)
				{
					scale = 1.0f;
					
					_bumping = false;
					_bumpProgress = 0.0f;
				}
			}
			
			float oldWarningVisibleProgress = _warningVisibleProgress;
			
			if(_warningVisibleProgress != _warningVisibleProgressDest)
			{
				_warningVisibleProgress = NMMath.Merge(_warningVisibleProgress, _warningVisibleProgressDest, 10.0f * Core.time);
			}
			
			if(oldWarningVisibleProgress > 0.0f && _warningVisibleProgress <= 0.0f)
			{
				SetColor(ThemeManager.instance.textColor);
			}
			
			if(_warningVisibleProgress >= 0.0f)
			{
				_warningProgress += Core.time * 2.0f;
				
				Color c = Color.white;
				// The sine moves between -0.5 and 0.5 at 2 cycles per second. Color.Lerp clamps t
				// at 0, so the colour is plain text colour for half of each cycle and at most half
				// red for the other half.
				c = Color.Lerp(ThemeManager.instance.textColor, Color.red, Mathf.Sin(_warningProgress * Mathf.PI * 2.0f) * 0.5f);
				
				// With visibility at 0 this blend gives the plain text colour, so the flash is
				// hidden without any branch.
				SetColor(Color.Lerp(ThemeManager.instance.textColor, c, _warningVisibleProgress));
			}		
		}
	}
}
