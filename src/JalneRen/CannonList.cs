/*
 * Builds a vertically scrolling shop grid of cannon previews, three per row, with a checkbox for
 * theme randomizing and a button that buys a random locked cannon. The constructor creates one
 * CannonView per cannon id, filling empty row slots with hidden "DUMMY" views, then sets up an
 * RXScroller whose position becomes the list's y whenever UpdateScroll runs. Touches drive the
 * scroller, and a touch that ends within 10 units of where it began counts as a tap that selects
 * the unlocked cannon under it. RandomClick charges coins, marks a cannon unlocked and selects it,
 * then starts a half-second timer after which UpdateScroll plays that view's unlock animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
	#region CannonInfo

	/// <summary>
	/// Per-cannon data record served by CannonData; in this file only cannonId and unlocked are
	/// read, and unlocked is the only field written.
	/// </summary>
	public class CannonInfo
	{
		public string cannonId;
		public string cannonElement;
		public string wheelElement;
		public bool rotateWheels;
		/// <summary>
		/// Set to true by RandomClick just before CannonData.Save; CannonView reads it to choose
		/// between preview mode and the normal look.
		/// </summary>
		public bool unlocked;
		public float shadowWidth;
		public float cannonY;
		public float wheelLeftX;
		public float wheelRightX;
		public float wheelsY;
		public string preview;
		public string prefabPath;
		public string bulletPath;
		public float wheelLenght;
		public int used;
	};

	#endregion

	#region CannonList

	public class CannonList: FSpacer, FSingleTouchableInterface, FCapturedTouchableInterface
	{
		public delegate void CannonListEventHandler();
		/// <summary>
		/// Raised once per successful purchase, at the very end of RandomClick, after coins,
		/// saving, selection and scrolling are done.
		/// </summary>
		public event CannonListEventHandler CannonBought;

		#region Variables
		
		private FButton _buttonRandom;
		private NMLabel _randomLabel;
		private ButtonUpgrade _buttonUnlock;
		/// <summary>
		/// While true, a purchase animation is pending, and RandomClick refuses to start another
		/// purchase.
		/// </summary>
		private bool _unlocking;
		/// <summary>
		/// Seconds since the purchase, advanced by UpdateScroll; the unlock animation fires once it
		/// reaches 0.5.
		/// </summary>
		private float _unlockProgress;
		/// <summary>
		/// The view that was bought. It is kept separately so the animation plays on it even if the
		/// selection changes during the 0.5 s wait.
		/// </summary>
		private CannonView _unlockingView;
		private Selector _cannonSelector;
		private float _cannonSelectorProgress;
		/// <summary>
		/// View that currently holds the selection frame, set by UpdateCannonSelector; it keeps its
		/// old value when the active id matches no view.
		/// </summary>
		private CannonView _selectedCannonView;
		
		/// <summary>
		/// Every cell in grid order, hidden placeholders included; used for id lookup, selection
		/// and tap hit testing.
		/// </summary>
		private List<CannonView> _cannonViews = new List<CannonView>();

		protected RXScroller _scroller;

		protected float _scrollSpeed;
		protected float _scrollStartX;
		/// <summary>
		/// Y of the touch that started the current drag; HandleSingleTouchEnded compares it with
		/// the end y to tell a tap from a scroll.
		/// </summary>
		protected float _scrollStartY;
		protected float _scrollPreviousY;
		protected float _boundsMin;
		protected float _boundsMax;
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Returns an empty string until AddRandomToggle has created the label.
		/// </summary>
		public string randomLabelStr {
			get {
				if (_randomLabel != null) {
					return _randomLabel.text;
				}
				return string.Empty;
			}
		}
		
        public ButtonUpgrade buttonUnlock {
			get {
				return _buttonUnlock;
			}
		}

		#endregion
		
		#region Constructors
		
		/// <summary>
		/// The order of steps matters: all rows are added and positioned before AddScroller,
		/// because AddScroller derives its bounds from the list's height. The selector comes last
		/// because UpdateCannonSelector needs the views to exist.
		/// </summary>
		public CannonList( float headerSize ) : base( FSpacerType.Vertical, false )
		{
			Debug.Log( "headerSize: " + headerSize );
			
			spacing = Defines.GUI_SPACING * 2;
			marginTop = Defines.GUI_SPACING * 4;
			marginBottom = 100f;
			
			AddRandomToggle();
			AddUnlockButton();
			
			// Add cannon views
			for( int i = 0; i < CannonData.instance.GetCannonCount(); i = i + 3 ) {
				// Cannons are taken three at a time, and every null info becomes a hidden
				// placeholder in AddRow. For example, 7 cannons give i = 0, 3, 6, and the last row
				// asks for indices 6, 7 and 8.
				AddRow( this, new CannonInfo[] { CannonData.instance.GetCannonInfo( i ), CannonData.instance.GetCannonInfo( i + 1 ), CannonData.instance.GetCannonInfo( i + 2 ) } );
			}

			// Update positions
			UpdatePositions();
			
			// Runs after UpdatePositions so that height covers every row.
			AddScroller( headerSize );
			
			_cannonSelector = new Selector();
			_cannonSelector.color = ThemeManager.instance.selectionColor;
			UpdateCannonSelector();
		}
		
		#endregion
		
		#region FContainer
		
		/// <summary>
		/// The checkbox handler and touch input are active only while the list is on stage.
		/// HandleRemovedFromStage undoes both, so adding the list again does not register them
		/// twice. Each time the list is shown it scrolls to the selected cannon.
		/// </summary>
		public override void HandleAddedToStage()
		{
			_buttonRandom.SignalRelease += HandleButtonRelease;
			EnableSingleTouch();
			
			MoveToView( _selectedCannonView );

			base.HandleAddedToStage();
		}
		
		public override void HandleRemovedFromStage()
		{
			_buttonRandom.SignalRelease -= HandleButtonRelease;
			DisableSingleTouch();

			base.HandleRemovedFromStage();
		}
		
		#endregion

		#region Private methods
		
		/// <summary>
		/// Flips the saved randomizeTheme setting, persists it, and swaps the checkbox sprite to
		/// match.
		/// </summary>
		private void HandleButtonRelease( FButton button )
		{
			if( button == _buttonRandom ) {
				Settings.instance.randomizeTheme = !Settings.instance.randomizeTheme;
				Settings.instance.Save();
				UpdateRandomButton();
				SoundPlayer.instance.PlaySound( "Button" );
			}
		}
		
		private void AddRandomToggle()
		{
			FSpacer container = new FSpacer( FSpacerType.Horizontal, false );
			container.spacing = Defines.GUI_SPACING * 2;
			
			_randomLabel = new NMLabel( Assets.font, TextManager.GetInstance().GetText( "RANDOM" ), Defines.textFontSize, -1, -1 );
			_randomLabel.scale = 0.8f;
			_randomLabel.color = ThemeManager.instance.dialogTextColor;
			container.AddChild( _randomLabel );
			
			_buttonRandom = new FButton( "Checkbox_On" );
			_buttonRandom.sprite.color = ThemeManager.instance.dialogTextColor;
			container.AddChild( _buttonRandom );
			
			UpdateRandomButton();
			container.UpdatePositions();
			AddChild( container );
		}

		private void AddUnlockButton()
		{
			_buttonUnlock = new ButtonUpgrade( ButtonUpgradeModes.Buy_Cannon, ThemeManager.instance.buttonColor );
			AddChild( _buttonUnlock );
			// The bool result of RandomClick is ignored here; the outcome of a purchase is seen
			// through CannonBought and the refreshed labels.
			_buttonUnlock.SignalRelease += ( FButton a ) => { RandomClick(); };
		}

		/// <summary>
		/// The scroll target is the y of the view's row container plus 40, clamped into the
		/// scroller bounds. For example, with bounds -25..300 and a row at y = -100, the target -60
		/// is clamped to -25. Views without a container are ignored.
		/// </summary>
		private void MoveToView( CannonView cannonView )
		{
			if( cannonView != null && cannonView.container != null ) {
				// Move to top
				Vector2 posView = cannonView.container.GetPosition();
				float yPos = posView.y + 40;
				if( yPos < _scroller.boundsMin ) {
					yPos = _scroller.boundsMin;
				} else if( yPos > _scroller.boundsMax ) {
					yPos = _scroller.boundsMax;
				}
				_scroller.SetPos( yPos, 0f );
			}
		}
		
		/// <summary>
		/// Linear search that returns the first view with a matching id, or null when none matches.
		/// </summary>
		private CannonView FindCannonView( string cannonId )
		{
			foreach( CannonView cannonView in _cannonViews ) {
				if( cannonView.cannonId == cannonId ) {
					return cannonView;
				}
			}
			return null;
		}
		
		private void UpdateRandomButton()
		{
			if( Settings.instance.randomizeTheme ) {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName( "Checkbox_On" );
			} else {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName( "Checkbox_Off" );
			}
		}
		
		#endregion
		
		#region Buttons

		/// <summary>
		/// Every slot adds a view, even when its info is null, so that the columns of all rows line
		/// up. Null slots keep the id "DUMMY" and are hidden. The row is laid out only after it has
		/// been added to the spacer.
		/// </summary>
		private void AddRow( FSpacer spacer, params CannonInfo[] cannonInfos )
		{
			FSpacer row = new FSpacer( FSpacerType.Horizontal, false );
			row.spacing = Defines.GUI_SPACING * 2;

			for( int i = 0; i < cannonInfos.Length; i++ ) {

				string cannonId = "DUMMY";
				if( cannonInfos[i] != null ) {
					cannonId = cannonInfos[i].cannonId;
				}
				CannonView cannonView = new CannonView( cannonId );
				row.AddChild( cannonView );
				_cannonViews.Add( cannonView );
				if( cannonId == "DUMMY" ) {
					cannonView.isVisible = false;
				}
			}
			spacer.AddChild( row );
			row.UpdatePositions();
		}
		
		#endregion
		
		#region Scroll
		
		/// <summary>
		/// The bounds come from the content height relative to the GUI half height. For example,
		/// with guiHalfHeight 480, height 1200 and headerSize 100: min = 480 - 600 = -120 and max =
		/// -480 + 600 + 100 = 220. Short content is widened to at least -25..25. The scroll then
		/// starts at the max bound, capped by the scroller's own boundsMax.
		/// </summary>
		protected void AddScroller( float headerSize )
		{
			float boundsMin = Core.guiHalfHeight - height * 0.5f;
			float boundsMax = -Core.guiHalfHeight + height * 0.5f + headerSize;
			// Limit to visible area
			boundsMin = Mathf.Min( -25f, boundsMin );
			boundsMax = Mathf.Max(  25f, boundsMax );
			
			_scroller = new RXScroller( 0f, boundsMin, boundsMax );
			
			// Try to gotoend by default
			float pos = boundsMax;
			pos = Mathf.Min( pos, _scroller.boundsMax );
			_scroller.SetPos( pos );
		}
		
		/// <summary>
		/// Detaches the selector, then attaches it to the first view whose id equals the active
		/// cannon id and passes that id to ShopUI. When no view matches, the selector stays
		/// detached.
		/// </summary>
		public void UpdateCannonSelector()
		{
			_cannonSelector.RemoveFromContainer();
			foreach( CannonView cannonView in _cannonViews ) {
				if( cannonView.cannonId.Equals( CannonData.instance.GetActiveCannonId() ) ) {
					cannonView.AddStaticChild( _cannonSelector );
					_selectedCannonView = cannonView;
					// Select shader preview
					ShopUI.Instance.SelectCannon( cannonView.cannonId );
					break;
				}
			}
		}
		
		/// <summary>
		/// Meant to be called every frame from outside. The list follows the negative scroller
		/// position only while visible, but the unlock timer advances even when the list is hidden.
		/// </summary>
		public void UpdateScroll()
		{
			if( isVisible ) {
				_scroller.Update();
				x = 0f;
				y = -_scroller.GetPos();
			}
			
			// Unlock
			if( _unlocking ) {
				_unlockProgress += Core.time;
				if( _unlockProgress >= 0.5f ) {
					// Unlocks the bought view, even if another one was selected since.
					if( _unlockingView is CannonView ) {
						CannonView cannonView = _unlockingView;
						if( cannonView != null ) {
							CannonInfo cannonInfo = CannonData.instance.GetCannonInfo( cannonView.cannonId );
							if( cannonInfo != null ) {
								cannonView.Unlock();
							}
						}
					}
					_buttonUnlock.UpdateLabels();
					_unlocking = false;
				}
			}
		}
		
		#endregion
		
		#region HandleTouch
		
		/// <summary>
		/// A drag begins on every touch, but the touch is claimed only while the list is visible.
		/// </summary>
		public bool HandleSingleTouchBegan( FTouch touch )
		{
			_scroller.BeginDrag( touch.position.y );
			_scrollStartY = touch.position.y;
			return isVisible;
		}
		
		public void HandleSingleTouchMoved( FTouch touch )
		{
			_scroller.UpdateDrag( touch.position.y );
		}
		
		/// <summary>
		/// After ending the drag, a movement under 10 units counts as a tap. The tap is hit-tested
		/// against each view's local box, centred on its origin. The search stops at the first hit
		/// view that has info, whether or not it is unlocked.
		/// </summary>
		public void HandleSingleTouchEnded( FTouch touch )
		{
			_scroller.EndDrag( touch.position.y );
			Vector2 pos = touch.position;
			// Only if we didn't scroll
			if( Mathf.Abs( _scrollStartY - touch.position.y ) < 10f ) {
				// Check if clicked on cannonview
				foreach( CannonView cannonView in _cannonViews ) {
					// Hit test in the view's local space, within half its width and half its
					// height in each direction. Hidden placeholders can pass this test, but they
					// are skipped because they have no info.
					if( cannonView.GlobalToLocal( pos ).x > -cannonView.width * 0.5f && cannonView.GlobalToLocal( pos ).x < cannonView.width * 0.5f &&
					    cannonView.GlobalToLocal( pos ).y > -cannonView.height * 0.5f && cannonView.GlobalToLocal( pos ).y < cannonView.height * 0.5f ) {
						CannonInfo cannonInfo = CannonData.instance.GetCannonInfo( cannonView.cannonId );
						if( cannonInfo != null ) {
							if( cannonView.unlocked && cannonInfo != null ) {
								// Tapping the already selected cannon does nothing, which avoids a
								// redundant save and reskin.
								if( _selectedCannonView == null || !_selectedCannonView.cannonId.Equals( cannonView.cannonId ) || _selectedCannonView.cannonId.Equals( "DUMMY" ) ) {
									SelectCannon( cannonView.cannonId );
								}
							}
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A cancelled touch is handled as an ended one, so it also finishes the drag and can still
		/// select a cannon.
		/// </summary>
		public void HandleSingleTouchCanceled( FTouch touch )
		{
			HandleSingleTouchEnded( touch );
		}
		
		#endregion
		
		#region Other
		
		/// <summary>
		/// Stores the id as the active cannon and saves, applies the skin in the running game, then
		/// re-runs UpdateCannonSelector to move the selection frame.
		/// </summary>
		public void SelectCannon( string cannonId )
		{
			Settings.instance.activeCannon = cannonId;
			Settings.instance.Save();
			BallBlastGame.instance.SetCannonSkin();
			UpdateCannonSelector();
		}
		
		/// <summary>
		/// Requires the button to report the upgrade as affordable, the price to fit the balance,
		/// and no unlock already pending. When no locked cannon remains, or its view is missing,
		/// nothing is charged and the method returns false.
		/// </summary>
		public bool RandomClick()
		{
			if( _buttonUnlock.canAffordUpgrade && ( Stats.instance.CalcCurrentCannonPrice() <= Stats.instance.coinsBalance ) && !_unlocking ) {
				CannonInfo cannonInfo = CannonData.instance.GetRandomLockedCannonInfo();
				if( cannonInfo != null ) {
					CannonView cannonView = FindCannonView( cannonInfo.cannonId );
					if( cannonView != null ) {
						Stats.instance.coinsBalance -= Stats.instance.CalcCurrentCannonPrice();
						Stats.instance.Save();
						// The info is marked unlocked and saved now, but the cell keeps its locked
						// preview until UpdateScroll calls Unlock after 0.5 s.
						cannonInfo.unlocked = true;
						CannonData.instance.Save();
						SelectCannon( cannonView.cannonId );
						MoveToView( cannonView );
						_buttonUnlock.UpdateLabels();
						Menu.instance.UpdateProgress();
						Menu.instance.UpdateLabels();
						_unlocking = true;
						_unlockProgress = 0f;
						_unlockingView = cannonView;
						if( CannonBought != null ) {
							CannonBought();
						}
						return true;
					}
				}
			}
			return false;
		}
		
		#endregion

	}

	#endregion

	#region CannonView

	/// <summary>
	/// One grid cell: a dimmed background sprite plus, when the id has info, a Cannon preview at
	/// scale 2. unlocked starts true and is cleared only for a known cannon that is locked, so
	/// placeholders count as unlocked.
	/// </summary>
	public class CannonView : FSpacer
	{
		public string cannonId;
		public bool unlocked = true;

		private Cannon _cannon;
		private bool _beHappy;
		private float _happyProgress;
		private float _baseScale;

		#region Constructors

		public CannonView( string cannonId ) : base( FSpacerType.Horizontal, false )
		{
			this.cannonId = cannonId;
			FSprite sprBackground = new FSprite( "Themes/Previews/Theme_Preview" );
			sprBackground.color = Color.black;
			sprBackground.alpha = 0.1f;
			AddChild( sprBackground );
			UpdatePositions();
			
			CannonInfo cannonInfo = CannonData.instance.GetCannonInfo( cannonId );
			
			if( cannonInfo != null ) {
				_cannon = new Cannon();
				_cannon.scale = 2f;
				_cannon.Reset( cannonInfo );
				// Locked cannons are drawn in preview mode.
				_cannon.SetToPreviewMode( !cannonInfo.unlocked );
				AddStaticChild( _cannon );
				
				if( !cannonInfo.unlocked ) {
					unlocked = false;
				}
			}
		}
		
		#endregion
		
		#region Public methods
		
		/// <summary>
		/// Re-reads the now unlocked info, rebuilds the preview in normal mode and plays the
		/// celebration. It does nothing when the id has no info.
		/// </summary>
		public void Unlock()
		{
			CannonInfo cannonInfo = CannonData.instance.GetCannonInfo( cannonId );
			if( cannonInfo != null ) {
				_cannon.Reset( cannonInfo );
				_cannon.SetToPreviewMode( false );
				unlocked = true;
				BeHappy();
			}
		}
		
		/// <summary>
		/// Records the current scale as the rest scale for the wobble in HandleUpdate. Two additive
		/// ray sprites fade in over 0.3 s, turn 90° in opposite directions over 2 s, fade out from
		/// 1.5 s and remove themselves. Twenty stars are launched: the first 15 at angles in [0,
		/// π), so upward, and the last 5 in any direction. Each flies 100–400 units, with the
		/// vertical part stretched by 1.25.
		/// </summary>
		public void BeHappy()
		{
			_baseScale = _cannon.scale;
			_beHappy = true;
			_happyProgress = 0f;
			
			for( int i = 0; i < 2; i++ ) {
				FSprite flash = new FSprite( "Particles/Rays" );
				AddChild( flash );
				flash.shader = FShader.Additive;
				flash.alpha = 0f;
				flash.scale = 1.5f;
				flash.MoveToBack();
				
				Go.to( flash, 0.3f, new TweenConfig().floatProp( "alpha", 0.5f ) );
				float angle = NMRandom.Float( 360 );
				flash.rotation = angle;
				Go.to( flash, 2.0f, new TweenConfig().floatProp( "rotation", angle + ( i == 0 ? 90 : -90 ) ) );
				Go.to( flash, 0.3f, new TweenConfig().setDelay( 1.5f ).floatProp( "alpha", 0f ).removeWhenComplete() );
			}
			
			for( int i = 0; i < 20; i++ ) {
				GravitySprite star = new GravitySprite( "Star" );
				star.x = 0;
				star.y = 0;
				
				float angle = NMRandom.Float( 2f * Mathf.PI );
				if( i < 15 ) {
					angle = NMRandom.Float( 1f * Mathf.PI );
				}
				float dist = NMRandom.Range( 100, 400 );
				
				star.Move( Mathf.Cos( angle ) * dist, Mathf.Sin( angle ) * dist * 1.25f, NMRandom.Range( -100, 100 ), NMRandom.Range( 0f, 0.1f ) );
				AddChild( star );
				star.MoveBehindOtherNode( this );
			}
		}
		
		public void UpdateColors()
		{
		}
		
		#endregion

		#region FNode
		
		/// <summary>
		/// For one second the cannon rocks ±10° at two cycles per second (sin of t·4π). Its scale
		/// eases between the rest scale and 2.35, then scale and rotation are restored exactly.
		/// </summary>
		public override void HandleUpdate()
		{
			base.HandleUpdate();
			if( _beHappy ) {
				_happyProgress += Core.time;
				_cannon.rotation = Mathf.Sin( _happyProgress * Mathf.PI * 4 ) * 10f;
				_cannon.scale = NMMath.Lerp_clamp_ease( _baseScale, 2.35f, NMMath.C_curve( _happyProgress ), EaseMethods.easeMethodInOutBack );
				if( _happyProgress >= 1f ) {
					_cannon.scale = _baseScale;
					_cannon.rotation = 0f;
					_beHappy = false;
				}
			}
		}
		
		#endregion

	}
	
	#endregion

}
