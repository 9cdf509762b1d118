/*
 * Runs the HUD coin counter as a lazily created singleton registered with GameRoomMgr.
 * CoinCollected adds to Stats at once and launches a pooled CoinDummy flying toward the bar.
 * Update recycles finished dummies, adds their values to the displayed count, and otherwise rolls
 * the displayed number toward the real balance. ShowCoin and HideCoin set a timer that slides the
 * bar in and out and also tell MainUI. Update also converts the 3D coin icon's position into local
 * coordinates and stores them as Core.coinCollectX/Y.
 */
using UnityEngine;
using Zensano;


namespace JalneRen
{
	public class CoinBar : FContainer
	{
		private static CoinBar _instance;
		
		private FSpacer _base;
		private FSliceSprite _background;
		private CoinSprite _coin;
		private NMLabel _labelCoins;
		/// <summary>
		/// Starts empty; the factory creates new dummies when the pool has none to hand out.
		/// </summary>
		private ObjectPool<CoinDummy> _coinDummies = new ObjectPool<CoinDummy>(() => { return new CoinDummy(); }, 0);
		public bool autoUpdateBalance = true;
		/// <summary>
		/// The number on the label, which trails Stats.coinsBalance and is moved toward it a step
		/// at a time in Update.
		/// </summary>
		private long _displayedCoinBalance;
		private bool _bumpingCoin;
		private float _bumpCoinProgress;
		private float _coinX;
		private float _coinY;
		private float _coinProgress;
		private float _coinProgressShowTime;
		private float _coinProgressShowDelay;
		/// <summary>
		/// Starts at positive infinity so that the first Update always computes the collect
		/// position.
		/// </summary>
		private Vector3 _oldCoinPos = Vector3.positiveInfinity;

		private double _lastCoinCollectedTime;
		/// <summary>
		/// Counts coin pickups that follow the previous one within 2 seconds; a longer gap resets
		/// it to 0.
		/// </summary>
		private int	   _collectCombo;

		#region Properties
		
		public float height {
			get { return _base.height; }
		}
		
		/// <summary>
		/// The first access builds the bar, which also registers it with GameRoomMgr and subscribes
		/// it to theme switches.
		/// </summary>
		public static CoinBar instance {
			get {
				if ( _instance == null ) {
					_instance = new CoinBar();
				}
				return _instance;
			}
		}

        public NMLabel labelCoins {
            get { return _labelCoins; }
        }

        #endregion
		
        #region Constructors
		
        /// <summary>
        /// x = 10000 keeps the bar out of the way until the first Update places it, and
        /// _coinProgress = 1 means it starts fully slid out.
        /// </summary>
        private CoinBar()
        {
			GameRoomMgr.Instance.AddFNode(this);

			_base = new FSpacer(FSpacerType.Horizontal, false);
			_base.spacing = 2;
			AddChild(_base);
			
			_background = new FSliceSprite("Shadow", 10, 10, 10, 10, 10, 10);
			_background.x = 60;
			_background.y = 3;
			_base.AddStaticChild(_background);
			
			_coin = new CoinSprite(CoinObjectType.Sprite);
			_coin.y = 2f;
			_coin.scale = 0.5f;
			_base.AddChild(_coin);
			
			_labelCoins = new NMLabel(Assets.font, StringExtensions.ToSimpleK(Stats.instance.coinsBalance), Defines.textFontSizeSmall, -1, -1);
			_labelCoins.shouldDestroyOnRemoveFromStage = false;
			_labelCoins.y = 1f;
			_displayedCoinBalance = Stats.instance.coinsBalance;
			_base.AddChild(_labelCoins);
			
			_base.UpdatePositions();
			
			x = 10000f;
			_coinProgress = 1f;

			PositionCoinBalance();
				
			ListenForUpdate(Update);
			
			UpdateColors();
			
			ThemeManager.instance.ThemeSwitched += UpdateColors;
        }
		
		#endregion
		
		#region Public methods
		
		public void UpdateColors()
		{
			_background.color = ThemeManager.instance.menuColor;
			_labelCoins.color = ThemeManager.instance.textColor;
			_coin.UpdateColors();
		}

		/// <summary>
		/// Credits the game, total and balance counters immediately. The dummy starts at the given
		/// position with a random rotation and flies off in a random direction at 150–600, after a
		/// 0–0.25 s delay, with a 0.7–2 speed factor.
		/// </summary>
		public void CoinCollected( Vector2 position, int coinValue, float time )
		{
			ShowCoin( time, 0f ); 
			Stats.instance.coinsBalance += coinValue;
			Stats.instance.coinsCollectedGame += coinValue;
			Stats.instance.coinsCollectedTotal += coinValue;
			
			CoinDummy dummy = _coinDummies.GetObject();
			dummy.Reset( position.x, position.y, NMRandom.Float( 360 ), coinValue );
			BallBlastMain.stageGui.AddChild( dummy );
			
			float angle = NMRandom.Float( 2f * Mathf.PI );
            Vector2 velocity = new Vector2( Mathf.Cos( angle ), Mathf.Sin( angle ) );
            velocity *= NMRandom.Range( 150f, 600f );
            dummy.velocity = velocity;
			dummy.delay = NMRandom.Range( 0f, 0.25f );
			dummy.speed = NMRandom.Range( 0.7f, 2f );
		}

		/// <summary>
		/// The coin's position is converted from its container into stage space so the dummy starts
		/// where the coin was. Pickups less than 2 s apart raise the combo.
		/// </summary>
		public void CoinCollected( Coin coin, float time )
		{
			ShowCoin( time, 0f );
			Stats.instance.coinsBalance += coin.coinValue;
			Stats.instance.coinsCollectedGame += coin.coinValue;
			Stats.instance.coinsCollectedTotal += coin.coinValue;

			CoinDummy dummy = _coinDummies.GetObject();
			Vector2 pos = coin.container.LocalToOther( coin.GetPosition(), stage );
			dummy.Reset( pos.x, pos.y, 0, coin.coinValue );
			BallBlastMain.stageGui.AddChild( dummy );

			if ( Time.timeSinceLevelLoad - _lastCoinCollectedTime < 2.0 ) {
				//Collect combo
				_collectCombo++;
			} else {
				_collectCombo = 0;
			}
			_lastCoinCollectedTime = Time.timeSinceLevelLoad;
		}

		/// <summary>
		/// The background is sized to the content plus padding and an extra 120 in width.
		/// _coinX/_coinY anchor the bar near the top right of the GUI, below the safe area; Update
		/// adds the slide offset to _coinX.
		/// </summary>
		private void PositionCoinBalance()
		{
			//Expensive line but needed
			_base.UpdatePositions();
			
			_background.width = _base.width + Defines.GUI_SPACING * 2 + 120;
			_background.height = _base.height + Defines.GUI_SPACING*2;

			_coinX = Core.guiHalfWidth - _base.width*0.5f - Defines.GUI_SPACING * 1f;
			_coinY = Core.guiHalfHeight - _base.height*0.5f - Defines.GUI_SPACING * 4f - Core.safeAreaTop;
			y = _coinY;
		}
		
		/// <summary>
		/// Ignored unless a game is running. time is how long the bar stays in after delay seconds
		/// have passed.
		/// </summary>
		public void ShowCoin( float time, float delay )
		{
			if (!BallBlastGame.instance.isGameing)
				return ;
			Debug.Log("CoinBar.ShowCoin time = " + time + " delay = "+delay);
			_coinProgressShowTime = time;
			_coinProgressShowDelay = delay;

			MainUI.Instance.ShowCoinBar(time, delay);
		}

		/// <summary>
		/// With the timer at zero, the next Update starts sliding the bar out.
		/// </summary>
		public void HideCoin()
		{
			_coinProgressShowTime = 0;
			_coinProgressShowDelay = 0;

			MainUI.Instance.HideCoinBar(0);
		}
		
		#endregion
		
		#region FNode
		
		/// <summary>
		/// Each finished dummy is detached, returned to the pool, and its value added to the
		/// displayed count, which also triggers a bump unless one is already running.
		/// </summary>
		public void Update()
		{
			// Remove dummies
			for( int i = _coinDummies.objects.Count - 1; i >= 0; i-- ) {
				CoinDummy dummy = _coinDummies.objects[i];
				if( dummy.IsDone() ) {
					dummy.RemoveFromContainer();
					_coinDummies.PutObject( dummy );
					
					// Update balance
					_displayedCoinBalance += dummy.coinValue;
					_labelCoins.text = _displayedCoinBalance.ToSimpleK();
					PositionCoinBalance();
					
					if( !_bumpingCoin ) {
						_bumpingCoin = true;
						_bumpCoinProgress = 0;
					}
				}
			}
			
			// Update coin animation
            if( autoUpdateBalance && _displayedCoinBalance < Stats.instance.coinsBalance ) {
				// Gaps over 100 close by 5% per frame, truncated; gaps from 6 to 100 close by 5;
				// otherwise by 1. For example, with a balance of 1000 and 0 shown, the first step
				// adds 50; a gap of 101 adds 5.
				if( _displayedCoinBalance < Stats.instance.coinsBalance - 100 ) {
					_displayedCoinBalance += (long)(Mathf.Abs(Stats.instance.coinsBalance - _displayedCoinBalance) * 0.05f);
				} else if( _displayedCoinBalance < Stats.instance.coinsBalance - 5 ) {
					_displayedCoinBalance += 5;
				} else {
					_displayedCoinBalance++;
				}
				_labelCoins.text = _displayedCoinBalance.ToSimpleK();
				PositionCoinBalance();
			}
			if( _displayedCoinBalance > Stats.instance.coinsBalance ) {
				if( _displayedCoinBalance > Stats.instance.coinsBalance + 100 ) {
					_displayedCoinBalance -= (long)(Mathf.Abs(Stats.instance.coinsBalance - _displayedCoinBalance) * 0.05f);
				} else if( _displayedCoinBalance > Stats.instance.coinsBalance + 5 ) {
					_displayedCoinBalance -= 5;
				} else {
					_displayedCoinBalance--;
				}
				_labelCoins.text = _displayedCoinBalance.ToSimpleK();
				PositionCoinBalance();
			}
			
			// Coin bump
			if( _bumpingCoin ) {
				// The bump lasts 0.2 s (progress × 5), and the scale peaks at 1.15 halfway
				// through.
				_bumpCoinProgress += Core.time * 5f;
				scale = 1f + Mathf.Sin( _bumpCoinProgress * Mathf.PI ) * 0.15f;
				if( _bumpCoinProgress >= 1f ) {
					scale = 1f;
					_bumpingCoin = false;
					_bumpCoinProgress = 0;
				}
			}

			// The show timer counts down only after the delay has run out. While it is positive
			// the bar eases toward progress 0, fully in; otherwise it eases toward 1, fully out.
			if( _coinProgressShowTime > 0 ) {
				if( _coinProgressShowDelay <= 0 ) {
					_coinProgressShowTime -= Core.time;
					// Slide coin in
					_coinProgress = NMMath.Merge( _coinProgress, 0, 3f * Core.time );
				} else {
					_coinProgressShowDelay -= Core.time;
				}
			} else {
				// Slide coin away
				_coinProgress = NMMath.Merge( _coinProgress, 1, 3f * Core.time );
			}
			
			// At progress 0 the bar sits at _coinX; at 1 it is shifted right by the content width
			// plus five spacings.
			x = _coinX + NMMath.EaseInOutBack( _coinProgress ) * ( _base.width + Defines.GUI_SPACING * 5f );
			y = _coinY;

			// Puts the content back under the bar when it starts sliding in and the content is not
			// on stage.
			if( _coinProgress < 1f && _base.stage == null ) {
				AddChild( _base );					
			}
			
			// Calculate the coin collect position from the 3d coin bar icon
			Vector3 iconPos = new Vector3(MainUI.Instance.coinBarIcon.position.x, MainUI.Instance.coinBarIcon.position.y, MainUI.Instance.coinBarIcon.position.z);
			// The icon's position is converted through screen space into this container's parent
			// space only when it moves, which saves the conversion on frames where it stays still.
			if(!_oldCoinPos.Equals(iconPos))
			{
				_oldCoinPos = iconPos;
				Vector2 screenPos = UIRootMgr.WorldToScreenPoint(iconPos);
				Vector2 hudPos = container.ScreenToLocal(screenPos);
				Core.coinCollectX = hudPos.x;
				Core.coinCollectY = hudPos.y;
			}
		}
		
		#endregion
		
    }
}
