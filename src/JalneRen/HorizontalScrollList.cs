/*
 * Lays spacers out in a horizontal row over a wide backing and lets the user drag it sideways
 * through an RXScroller, then eases the spacer nearest the center into place. The scroller
 * position is the x of the spacer to center, because Update sets the list's x to its negative; the
 * owner must call Update each frame. A quick touch that barely moves counts as a tap: tapping
 * another spacer animates to it through MoveToSpacer, and tapping the already selected one raises
 * SpacerTapped.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalneRen
{
	public class HorizontalScrollList : FSpacer, FSingleTouchableInterface
	{
		public delegate void HorizontalScrollListDelegate(FSpacer spacer);
		public event HorizontalScrollListDelegate SpacerTapped;
			
		List<FSpacer> _spacers = new List<FSpacer>();
		FSprite _background;
		FContainer _selectionContainer;
		FSprite _selection;
		RXScroller _scroller;
		float _scrollSpeed;
		float _scrollStartX;
		float _scrollPreviousX;
		float _scrollerDestX;

		float boundsMin;
		float boundsMax;
		float _currentSnapSpeed;
		
		bool _isMoving;
		
		FSpacer _selectedSpacer;

		Vector2 _touchStartPos;
		
		//Swipe and touch
		double _touchStartTime;
		
		public HorizontalScrollList(List<FSpacer> spacers, Color backgroundColor, Color selectionColor)
			:base(FSpacerType.Horizontal, false)
		{
			marginTop = marginBottom = Defines.GUI_SPACING * 3.0f;
			spacing = Defines.GUI_SPACING * 7.0f;

			//Background
			_background = new FSprite("Blank");
			_background.color = backgroundColor;
			_background.alpha = 0.9f;
			AddStaticChild(_background);

			_selectionContainer = new FContainer();
			AddStaticChild(_selectionContainer);

			//Selection
			_selection = new FSprite("Blank");
			_selection.color = selectionColor;
			_selection.alpha = 0.9f;
			_selectionContainer.AddChild(_selection);
			
			//Spacers
			_spacers = spacers;
			
			foreach(FSpacer spacer in spacers)
			{
				AddChild(spacer);
			}
			
			//Children
			UpdatePositions();
			
			// The extra four GUI widths keep the backing covering the screen when the row is
			// scrolled to either end.
			_background.width = width + Core.guiWidth * 4.0f;
			_background.height = height;
			
			// Square selection marker; Update moves its container by -x, so it stays still while
			// the row scrolls under it.
			_selection.width = height;
			_selection.height = height;

			//Scroller
			_scroller = new RXScroller(0.0f, Core.guiHalfWidth - width * 0.5f - Core.guiHalfWidth, (0.0f - Core.guiHalfWidth) + (width * 0.5f) + Core.guiHalfWidth);
		}
		
		public FSpacer selectedSpacer
		{
			get
			{
				return _selectedSpacer != null ? _selectedSpacer : null;
			}
		}
		
		public bool isMoving
		{
			get
			{
				return _isMoving;
			}
		}

		public override void HandleAddedToStage()
		{
			if(_scroller != null)
			{
				EnableSingleTouch();
			}

			// Clears leftover SmoothDamp velocity so the next snap or move starts from rest.
			_currentSnapSpeed = 0.0f;
			_isMoving = false;

			base.HandleAddedToStage();
		}
		
		public void SelectSpacer(FSpacer spacer)
		{
			// Jumps at once, unlike MoveToSpacer, which eases there over later Update calls.
			_scroller.SetPos(spacer.x);
			_selectedSpacer = spacer;
		}
		
		public void MoveToSpacer(FSpacer spacer)
		{
			_isMoving = true;
			
			_scrollerDestX = spacer.x;
			
			_selectedSpacer = spacer;
			spacer.MoveToFront();
		}
		
		private void SnapToClosestSpacer()
		{
			if(_scroller.isDragging)
			{
				return;
			}

			FSpacer closestSpacer = null;
			float closestDistance = float.MaxValue;
			foreach(FSpacer spacer in _spacers)
			{
				// Position relative to the parent; the smallest magnitude is nearest the center.
				// Example: with x = -120, a spacer at 100 sits at -20, distance 20.
				float spacerX = (spacer.x) + x;
				float distance = Mathf.Abs(spacerX);
	
				if(distance < closestDistance)
				{
					closestSpacer = spacer;
					closestDistance = distance;
				}
			}
			
			if(closestSpacer != null && _scroller.GetPos() != closestSpacer.x)
			{
				_selectedSpacer = closestSpacer;
				_selectedSpacer.MoveToFront();

				// Snaps more slowly (0.25 s) than MoveToSpacer (0.1 s); once within 0.1 units it
				// lands exactly on the spacer.
				_scroller.SetPos(Mathf.SmoothDamp(_scroller.GetPos(), closestSpacer.x, ref _currentSnapSpeed, 0.25f));
				
				if(Mathf.Abs(_scroller.GetPos() - closestSpacer.x) < 0.1f)
				{
					_isMoving = false;
					
					_scroller.SetPos(closestSpacer.x);
				}
			}
		}
		
		public void Update()
		{
			// Order matters: the scroller updates, then the eased move applies, then x is taken
			// from the position; a snap changes the scroller position only after x is set, so it
			// shows on the next frame.
			_scroller.Update();

			if(_isMoving)
			{
				_scroller.SetPos(Mathf.SmoothDamp(_scroller.GetPos(), _scrollerDestX, ref _currentSnapSpeed, 0.1f));
				
				if(Mathf.Abs(_scroller.GetPos() - _scrollerDestX) < 0.1f)
				{
					_isMoving = false;
					
					_scroller.SetPos(_scrollerDestX);
				}
			}

			x = 0.0f - _scroller.GetPos();

			if(!_isMoving)
			{
				SnapToClosestSpacer();
			}

			_selectionContainer.x = 0.0f - x;
		}
		
		#region Touchable
		
		private bool Inside(FTouch touch)
		{
			Vector2 touchPos = GlobalToLocal(touch.position);
			
			// Only the vertical band is checked, so a touch anywhere across the width counts as
			// inside.
			return (touchPos.y >= 0.0f - halfHeight && touchPos.y <= halfHeight);
		}
		
		public bool HandleSingleTouchBegan(FTouch touch)
		{
			if(!Inside(touch))
			{
				return false;
			}
			
			_isMoving = false;

			_scroller.BeginDrag(touch.position.x);
			
			_scrollStartX = touch.position.x;
			
			//Touch and swipe
			_touchStartPos = touch.position;
			_touchStartTime = Time.timeSinceLevelLoad;
			
			return true;
		}
		
		public void HandleSingleTouchMoved(FTouch touch)
		{
			if(!Inside(touch))
			{
				// Sliding out of the band ends the drag at that point.
				_scroller.EndDrag(touch.position.x);
				
			}
			else
			{
				_scroller.UpdateDrag(touch.position.x);
			}
		}
		
		public void HandleSingleTouchEnded(FTouch touch)
		{
			if(_scroller.isDragging)
			{
				_scroller.EndDrag(touch.position.x);
			}

			//Check for a swipe/touch
			if(Time.timeSinceLevelLoad - _touchStartTime < 0.25)
			{	
				{
					//Allow a little bit of "wobble"
					float distance = NMMath.calcDistance(_touchStartPos.x, _touchStartPos.y, touch.position.x, touch.position.y);
					// A tap is under 0.25 s and under 20 units of travel; the hit test below
					// assumes each spacer is centered on its own origin.
					if(distance < 20.0f)
					{
						foreach(FSpacer spacer in _spacers)
						{
							Vector2 touchPos = spacer.GlobalToLocal(touch.position);
							
							if(touchPos.x > -spacer.width * 0.5f && touchPos.x < spacer.width * 0.5f && touchPos.y > -spacer.height * 0.5f && touchPos.y < spacer.height * 0.5f)
							{
								//Was this already the selected spacer?
								if(spacer == _selectedSpacer)
								{
									//Trigger event

									if(this.SpacerTapped != null)
									{
										this.SpacerTapped(_selectedSpacer);
									}
								}
								else
								{
									MoveToSpacer(spacer);
								}
								break;
							}
						}
					}
				}
				
			}
			
			
		}
		
		public void HandleSingleTouchCanceled(FTouch touch)
		{
			// A canceled touch is handled like an ended one, so it can still count as a tap.
			HandleSingleTouchEnded(touch);
		}
		
		#endregion		
	}
}
