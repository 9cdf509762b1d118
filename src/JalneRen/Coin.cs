/*
 * Simulates a dropped coin or power-up pickup: it is thrown out, falls under gravity, bounces on a
 * floor line, slides to a stop and bounces off the play-area sides. It blinks during its last 2
 * seconds and then sets obsolete, which is how its owner knows to remove it. Update must be called
 * by the owner every frame. Each Reset variant sets a start position, a value or power-up type,
 * and an initial velocity whose horizontal part points toward x = 0 (leftward when x is exactly
 * 0).
 */
using UnityEngine;
using Zensano;

namespace JalneRen
{
	public class Coin : FSpacer
	{
		/// <summary>
		/// Set once the 10-second lifetime runs out; cleared again by every Reset.
		/// </summary>
		public bool obsolete;

		private CoinSprite coin;
		private bool _landed;
		private int _coinValue;
		private PowerUpTypes _powerType;
		private float _lifeTime;
		private float _baseY;
		private float _velocityX;
		private float _velocityY;

		public Coin ( float coinScale = 0.25f, CoinObjectType coinType = CoinObjectType.None ) : base( FSpacerType.Horizontal, false )
		{
			coin = new CoinSprite(coinType);
			coin.scale = coinScale;
			AddChild( coin );
			
			UpdatePositions();
		}
		
		#region Properties

		public int coinValue {
			get {
				return _coinValue;
			}
		}
		
		public PowerUpTypes powerUpType {
			get {
				return _powerType;
			}
		}
		
		#endregion
		
		#region Public methods
		
		/// <summary>
		/// Coins with a value of 1 or less use a floor 1.4 above Core.baseY; higher values use
		/// 3.36. They start moving 25–75 toward the centre and 25–150 upward.
		/// </summary>
		public void Reset( float xPos, float yPos, int coinValue )
		{
			x = xPos;
			y = yPos;
			_coinValue = coinValue;
			coin.coinValue = coinValue;
			_landed = false;
			coin.isVisible = true;
			_lifeTime = 10f;
			obsolete = false;
			
			if ( coin.coinValue <= 1 ) {
					_baseY = Core.baseY + 1.4f;
			} else {
				_baseY = Core.baseY + 3.36f;
			}
			
			_velocityX = NMRandom.Range(25, 75) * ( x < 0 ? 1 : -1 );
			_velocityY = NMRandom.Range(25, 150);
		}

		/// <summary>
		/// Floor is always 1.4 above Core.baseY. The sideways speed is stronger (50–150), and the
		/// vertical speed ranges from -50 to 250, so the coin may start falling.
		/// </summary>
		public void ResetForPowerUp( float xPos, float yPos, int coinValue )
		{
			x = xPos;
			y = yPos;
			_coinValue = coinValue;
			coin.coinValue = coinValue;
			_landed = false;
			coin.isVisible = true;
			_lifeTime = 10f;
			obsolete = false;
			
					_baseY = Core.baseY + 1.4f;
			
			_velocityX = NMRandom.Range(50, 150) * ( x < 0 ? 1 : -1 );
			_velocityY = NMRandom.Range(-50, 250);
		}

		/// <summary>
		/// Marks the object as a power-up with coinValue -1, and the sprite receives that same -1
		/// through the coinValue property. PowerUpTypes.Coins only triggers an error log; setup
		/// still proceeds. The coin starts with a downward speed between -25 and 0.
		/// </summary>
		public void Reset( float xPos, float yPos, PowerUpTypes powerUpType )
		{
			if (powerUpType == PowerUpTypes.Coins)
			{
				Debug.LogError("Look this!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			}
			x = xPos;
			y = yPos;
			_coinValue = -1;
			_powerType = powerUpType;
			coin.powerUpType = powerUpType;
			coin.coinValue = coinValue;
			_landed = false;
			coin.isVisible = true;
			_lifeTime = 10f;
			obsolete = false;
					_baseY = Core.baseY + 1.4f;
			
			_velocityX = NMRandom.Range(25, 75) * ( x < 0 ? 1 : -1 );
			_velocityY = NMRandom.Range(-25, 0);
		}
		
		#endregion
		
		#region FNode
		
		/// <summary>
		/// Motion runs at 0.75 of frame time, and gravity applies only until the coin has landed.
		/// Each floor hit puts the bottom edge back on the floor and keeps 40% of the vertical
		/// speed in the opposite direction. An impact at 25 leaves 10, which is within the limit,
		/// so the coin lands.
		/// </summary>
		public void Update()
		{
			float deltaTime = Core.time * 0.75f;
			x += _velocityX * deltaTime;
			y += _velocityY * deltaTime;
			if( !_landed ) {
				_velocityY += Core.gravity * deltaTime;
			}
			if( y - height * 0.5f < _baseY ) {
				y = _baseY + height * 0.5f;
				_velocityY *= -0.4f;
				if( Mathf.Abs( _velocityY ) <= 10 ) {
					_velocityY = 0;
					_landed = true;
				}
			}
			
			// Once landed, sideways speed decays by 3% per update and snaps to 0 below 0.2.
			if( _landed ) {
				_velocityX *= 0.97f;
				if( Mathf.Abs( _velocityX ) < 0.2f ) {
					_velocityX = 0;
				}
			}
			
			// A wall flips the velocity only while the coin is moving outward, so a coin already
			// clamped inside is not flipped back.
			if( x + width * 0.5f > Core.playAreaHalfWidth && _velocityX > 0 ) {
				x = Core.playAreaHalfWidth - width * 0.5f;
				_velocityX *= -1;
			}
			if( x - width * 0.5f < -Core.playAreaHalfWidth && _velocityX < 0 ) {
				x = -Core.playAreaHalfWidth + width * 0.5f;
				_velocityX *= -1;
			}
			
			// Lifetime uses unscaled Core.time. The blink toggles every 0.1 s: at 1.95 s left, 19
			// is odd and the coin is hidden; at 1.85 s, 18 is even and it is shown.
			_lifeTime -= Core.time;
			if( _lifeTime < 2f ) {
				coin.isVisible = ( int )( _lifeTime * 10 ) % 2 == 0 ? true : false;
				if( _lifeTime <= 0 ) {
					obsolete = true;
				}
			}
		}

		public override void OnAdded()
		{
			base.OnAdded();
			if (coin != null) coin.OnParentAdded();
		}
		
		// Called when this is removed from parent
		public override void OnRemoved()
		{
			base.OnRemoved();
			if (coin != null) coin.OnParentRemoved();
		}
		#endregion
	}
}
