/*
 * Runs a ball-shooting game as one lazily created container. The constructor builds the draw
 * layers, the screen border, the background and the pause button, sizes every stage from the
 * "Cell" atlas element in ScaleGame, and resets a first game. Init must then attach the game and
 * register PreUpdate, Update and the touch handler. Each frame, PreUpdate applies screen shake and
 * Update drives a state machine through Payout, Idle, Playing, SecondChance, GameOver, Ending,
 * Waiting and Paused, with the handlers registered in InitStateMachine making the moves between
 * states. While Playing, balls spawn per game mode from shuffle bags and pooled bullets fire while
 * the screen is held; hits split balls, drop coins and power-ups, and set the level result that
 * ends the round. Pools keep live objects in their objects lists and removed objects go back
 * through PutObject, while run-wide values are shared through the static Core and Stats objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zensano;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;

namespace JalneRen
{
	public class BallBlastGame : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
	{
		/// <summary>
		/// Set by the constructor itself, so the instance getter builds a new game only while no
		/// BallBlastGame has been constructed yet.
		/// </summary>
		private static BallBlastGame _instance;

		/// <summary>
		/// Border tint while a Freeze power-up is active, and the tint CreateBorder gives the
		/// pieces at the start.
		/// </summary>
		private Color _borderFreezeColor = RXColor.GetColorFromHex(2703938u);

		/// <summary>
		/// Border tint for the pulsing warning shown when SpawnBall brings in a boss.
		/// </summary>
		private Color _borderWarningColor = RXColor.GetColorFromHex(14696255u);

		/// <summary>
		/// Attached to SceneBackground.instance rather than to this container, so the y tweens on
		/// this container do not move it. It holds the background spacer, the bottom bar and the
		/// laser cover.
		/// </summary>
		private FContainer _backLayer;

		private FContainer _effectsLayerBack;

		private FContainer _bulletsLayer;

		/// <summary>
		/// Holds split-shot and satellite bullets apart from the main bullets, so the whole group
		/// can be blinked while Split runs out.
		/// </summary>
		private FContainer _bulletsSubLayer;

		/// <summary>
		/// Ball layers by size, picked in AddBall. Size 1 and any size outside 2–4 go to layer 1,
		/// which also receives the bouncing power-up containers.
		/// </summary>
		private FContainer _ballsLayer1;

		private FContainer _ballsLayer2;

		private FContainer _ballsLayer3;

		private FContainer _ballsLayer4;

		private FContainer _powerUpLayer;

		private FContainer _playerLayer;

		private FContainer _coinsLayer;

		private FContainer _particleLayer;

		private FContainer _floaterLayer;

		private FContainer _effectsLayerFront;

		/// <summary>
		/// Stays on the GUI stage for good. The border is shown or hidden by adding or removing
		/// _borderSubContainer, which holds the eight border pieces.
		/// </summary>
		private FContainer _borderContainer;

		private FContainer _borderSubContainer;

		private FSubSprite _borderTop;

		private FSubSprite _borderBottom;

		private FSubSprite _borderLeft;

		private FSubSprite _borderRight;

		private FSubSprite _borderTopLeft;

		private FSubSprite _borderTopRight;

		private FSubSprite _borderBottomLeft;

		private FSubSprite _borderBottomRight;

		/// <summary>
		/// Pulse phase for the border alpha. Update adds 4 per second, which gives four cosine
		/// cycles per second.
		/// </summary>
		private float _borderProgress;

		/// <summary>
		/// Blink counter for the split sub-layer. Update adds 5 per second and shows the layer
		/// while the whole part is even, so it flips every 0.2 s.
		/// </summary>
		private float _splitProgress;

		private ObjectPool<Floater> _floaters = new ObjectPool<Floater>(() => new Floater(), 2);

		/// <summary>
		/// One ThemeEffect per theme id, created on first use in UpdateColors and reused on later
		/// switches to the same theme.
		/// </summary>
		private Dictionary<string, ThemeEffect> _themeEffects = new Dictionary<string, ThemeEffect>();

		/// <summary>
		/// Active balls are this pool's objects list; split halves and boss balls come from the
		/// same pool.
		/// </summary>
		private ObjectPool<Ball> _balls = new ObjectPool<Ball>(() => new Ball(), 50);

		/// <summary>
		/// Supplies the main cannon and every satellite. Its objects list is what
		/// CheckBallAndCannonCollisions tests against the balls.
		/// </summary>
		private ObjectPool<Cannon> _cannons = new ObjectPool<Cannon>(() => new Cannon(), 0);

		/// <summary>
		/// Bosses and power-up containers. This list is not pooled: obsolete entries are just
		/// dropped, while the two power-up containers stay in their own fields and are added again
		/// later.
		/// </summary>
		private List<Special> _specials = new List<Special>();

		private ObjectPool<Bullet> _bulletPool = new ObjectPool<Bullet>(() => new Bullet(), 200);

		private ObjectPool<Coin> _coins = new ObjectPool<Coin>(() => new Coin(0.25f, CoinObjectType.Model), 50);

		/// <summary>
		/// Ordered chain in which each live satellite follows the one before it and the first
		/// follows _cannon (see ReAttachSatellites).
		/// </summary>
		private List<Cannon> _satellites = new List<Cannon>();

		/// <summary>
		/// Refilled per game mode in StartNewGame. Each Next draw gives the fraction of the score
		/// used as a ball's maximum value.
		/// </summary>
		private ShuffleBag<float> _shuffleBagBallValueMultipliers = new ShuffleBag<float>();

		/// <summary>
		/// Weighted draw of sizes 1 to 4 for every spawned ball after the first.
		/// </summary>
		private ShuffleBag<int> _shuffleBagBallSizes = new ShuffleBag<int>();

		private ShuffleBag<PowerUpTypes> _shuffleBagPowerUpTypes = new ShuffleBag<PowerUpTypes>();

		/// <summary>
		/// Current range of the shake offset in game units. PreUpdate decays it toward zero every
		/// frame.
		/// </summary>
		private float _shakeAmount = 5f;

		private FStage _gameStage;

		private FStage _gameStageFixed;

		/// <summary>
		/// _guiStage and _gameGuiStage both hold BallBlastMain.stageGameGui, so scaling or shaking
		/// either one moves the same stage.
		/// </summary>
		private FStage _guiStage;

		private FStage _gameGuiStage;

		private ParticleSystems _particleSystem;

		private ThemeEffect _currentThemeEffect;

		private StateMachine _stateMachine;

		/// <summary>
		/// Per-state timer, zeroed by SetState. GameOver adds seconds to it, and Waiting uses it
		/// for the tutorial delay. Ending adds twice the frame time, so there it runs from 0 to 1
		/// in half a second.
		/// </summary>
		private float _progress;

		/// <summary>
		/// Interval timer for popping leftover balls and specials one by one after a level is won;
		/// SetState also zeroes it.
		/// </summary>
		private float _bossPopTimer;

		private PowerUpContainerBounce _powerUpContainerBounce;

		private PowerUpContainerBounceSparkle _powerUpContainerBounceSparkle;

		/// <summary>
		/// Seconds until the next timed ball spawn in Playing. It is re-rolled to 2.5–5 s after
		/// each spawn and set to 3 s when the laser ends.
		/// </summary>
		private float _spawnTimer;

		/// <summary>
		/// Counts down only while the screen is held. SpawnBullets runs when it reaches zero, and
		/// the timer is then reset to Core.fireSpeed.
		/// </summary>
		private float _fireTimer;

		private float _baseY;

		private Cannon _cannon;

		/// <summary>
		/// Bounds on the potential count of size-1 balls on screen (see CountPotentialNrOfBalls).
		/// Below the minimum a ball spawns at once; at or above the maximum none spawns. Update
		/// raises both over time.
		/// </summary>
		private float _minNrOfBalls;

		private float _maxNrOfBalls;

		/// <summary>
		/// While positive, balls and specials stop moving. EndPlaying sets it to 2 s, so the scene
		/// holds still after the cannon is hit.
		/// </summary>
		private float _ballsPauseTime;

		/// <summary>
		/// Balls spawned this game. The first one gets size 2 and the third gets a value bonus. In
		/// Easy and Levels modes every third ball (0, 3, 6, ...) is weaker.
		/// </summary>
		private int _nrOfSpawnedBalls;

		/// <summary>
		/// Bullets fired since the fire counters were last zeroed. Together with _touchedTime it
		/// gives how many bullets SpawnBullets still owes.
		/// </summary>
		private int _nrOfSpawnedBullets;

		/// <summary>
		/// Size-1 equivalents of all balls spawned in the current level. It is compared with
		/// Stats.ballsNeededInCurrentLevel so spawning stops once the level's quota is used up.
		/// </summary>
		private int _nrOfSpawnedSmallBallsTotal;

		/// <summary>
		/// Fractional carry for bullet power. Needed grows by Core.firePower per bullet, and each
		/// bullet gets the whole part of needed minus created. With firePower 1.5 the powers run 1,
		/// 2, 1, 2.
		/// </summary>
		private double _totalBulletPowerNeeded;

		private double _totalBulletPowerCreated;

		/// <summary>
		/// Same carry scheme for coin value in SpawnCoin, where needed grows by Core.coinSpeed ×
		/// _coinMultiplier per popped small ball.
		/// </summary>
		private double _totalCoinsNeeded;

		private double _totalCoinsCreated;

		/// <summary>
		/// Seconds the screen has been held while Playing. It is zeroed together with the bullet
		/// count when a boss appears or the laser is on.
		/// </summary>
		private double _touchedTime;

		/// <summary>
		/// Coin value factor. Update adds Stats.coinMultiplier to it each time _coinMultiplierTimer
		/// runs out during play.
		/// </summary>
		private float _coinMultiplier;

		private float _coinMultiplierTimer;

		/// <summary>
		/// While true, Update returns at once, so the whole game is frozen during an interstitial.
		/// InterstitialComplete clears it.
		/// </summary>
		private bool _showingInterstitial;

		/// <summary>
		/// Set when a theme unlock dialog opens, so the next RandomizeTheme call keeps the newly
		/// shown theme. Every RandomizeTheme call clears it.
		/// </summary>
		private bool _skipNextThemeRandomize;

		/// <summary>
		/// Unknown during a round. As soon as Playing sees Won or Lost, it sends the GameOver
		/// event.
		/// </summary>
		private LevelResult _levelResult;

		/// <summary>
		/// Set halfway through Ending after a won level, so FinishEnding goes to Waiting instead of
		/// Payout.
		/// </summary>
		private bool _goToNextLevel;

		/// <summary>
		/// Seconds of play in this game. SpawnBall holds off for the first 0.5 s, and
		/// SpawnBallLevels makes balls worth the level number during the first second.
		/// </summary>
		private float _playTimeInLevel;

		/// <summary>
		/// Boss warning border, which pulses while _warningTimer counts down from 3 s and is then
		/// hidden.
		/// </summary>
		private bool _warning;

		private float _warningTimer;

		/// <summary>
		/// Set by SpawnBallLevels so the next Playing frame may roll once for a power-up container.
		/// </summary>
		private bool _checkPowerUpSpawn;

		/// <summary>
		/// Container y during play and in the menu. Both values are computed in ScaleGame and
		/// tweened between by StartPlaying, GameOver and Ending.
		/// </summary>
		private float _playingY;

		private float _idleY;

		/// <summary>
		/// Accumulates Idle time so DoOfflinePayoutCheck runs about once per second there.
		/// </summary>
		private float _payoutTimer;

		/// <summary>
		/// At most one dialog at a time. DoOfflinePayoutCheck does nothing while this is set, and
		/// HandleDialogClosed clears it.
		/// </summary>
		private Dialog _dialog;

		private bool _shaking;

		private float _shakeTime;

		/// <summary>
		/// Full-screen black sprite shared by pause (faded to 0.5) and Ending (faded to 1). It is
		/// created on first need and reused.
		/// </summary>
		private FSprite _cover;

		private FSpacer _backgroundSpacer;

		private FSprite _backgroundTop;

		private FSprite _backgroundBottom;

		private FSprite _bottomBar;

		private Confetti _confetti;

		private Confetti _confettiBack;

		/// <summary>
		/// Weighted tints for all confetti, built once in the constructor from the theme's
		/// background color at that moment.
		/// </summary>
		private ShuffleBag<Color> _confettiColors;

		private Tutorial _tutorial;

		private NMButton _buttonPause;

		private FSprite _buttonPauseBadge;

		/// <summary>
		/// _buttonPauseOpenY is the button's on-screen spot; _buttonPauseCloseY lies above the top
		/// edge of the GUI area.
		/// </summary>
		private float _buttonPauseOpenY;

		private float _buttonPauseCloseY;

		private FSpacer _pauseSpacer;

		private NMLabel _labelPaused;

		private NMLabel _labelTapToContinue;

		/// <summary>
		/// Target for Core.slowmo, reset to 1 every frame in Update. Only Playing with no touch
		/// lowers it, to 0.65, for that frame.
		/// </summary>
		private float _slowmoDest;

		/// <summary>
		/// Playing checks this to send the Pause event. A new touch and StartNewGame both clear it.
		/// </summary>
		private bool _pauseRequested;

		/// <summary>
		/// Particle emitter and dark cover sprite for the laser power-up. UpdateCannon kills the
		/// emitter and fades the cover when the laser ends.
		/// </summary>
		private ParticleEmitter _laserEmitter;

		private FSprite _laserCover;

		/// <summary>
		/// Top edge of the upper background sprite, in the coordinates of this container's parent,
		/// since the container's own y is added.
		/// </summary>
		public float backgroundTopY => y + _backgroundSpacer.y + _backgroundTop.y + _backgroundTop.height * 0.5f;

		/// <summary>
		/// Lower edge of the upper background sprite, the ground line, in the parent's coordinates.
		/// </summary>
		public float backgroundGroundY => y + _backgroundSpacer.y + _backgroundTop.y - _backgroundTop.height * 0.5f;

		/// <summary>
		/// Same ground line as backgroundGroundY, but in this container's local coordinates.
		/// </summary>
		public float backgroundSceneElementsBaseY => _backgroundSpacer.y + _backgroundTop.y - _backgroundTop.height * 0.5f;

		public float backgroundTopScale => _backgroundTop.scale;

		public bool pauseRequested
		{
			get
			{
				return _pauseRequested;
			}
			set
			{
				_pauseRequested = value;
			}
		}

		public int state => _stateMachine.state;

		/// <summary>
		/// Counts pooled balls only; bosses and power-up containers are counted by
		/// nrOfActiveBosses.
		/// </summary>
		public int nrOfActiveBalls => _balls.objects.Count;

		public int nrOfActiveBosses => _specials.Count;

		public LevelResult levelResult => _levelResult;

		/// <summary>
		/// Creates the game on first access. The constructor does the whole setup, but Init must
		/// still be called to attach the game and start updates.
		/// </summary>
		public static BallBlastGame instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new BallBlastGame();
				}
				return _instance;
			}
		}

		public FContainer bulletsLayer => _bulletsLayer;

		public FContainer playerLayer => _playerLayer;

		/// <summary>
		/// True only in Playing; Paused and SecondChance report false.
		/// </summary>
		public bool isGameing => GameStates.Playing == _stateMachine.state;

		public BallBlastGame()
		{
			// Assigned before any setup, so code that reads BallBlastGame.instance during
			// construction gets this object instead of building another.
			_instance = this;
			_gameStage = BallBlastMain.stageGame;
			_gameStageFixed = BallBlastMain.stageGameFixed;
			_guiStage = BallBlastMain.stageGameGui;
			_gameGuiStage = BallBlastMain.stageGameGui;
			// Draw order follows AddChild order, with later children on top: back effects,
			// bullets, split bullets, balls from size 4 down to size 1, cannons, coins, power-ups,
			// floaters, front effects and particles.
			AddChild(_effectsLayerBack = new FContainer());
			SceneBackground.instance.AddChild(_backLayer = new FContainer());
			AddChild(_bulletsLayer = new FContainer());
			AddChild(_bulletsSubLayer = new FContainer());
			AddChild(_ballsLayer4 = new FContainer());
			AddChild(_ballsLayer3 = new FContainer());
			AddChild(_ballsLayer2 = new FContainer());
			AddChild(_ballsLayer1 = new FContainer());
			AddChild(_playerLayer = new FContainer());
			AddChild(_coinsLayer = new FContainer());
			AddChild(_powerUpLayer = new FContainer());
			AddChild(_floaterLayer = new FContainer());
			AddChild(_effectsLayerFront = new FContainer());
			AddChild(_particleLayer = new FContainer());
			// The border lives on the GUI stage, and _borderSubContainer is not attached until
			// ShowBorder.
			BallBlastMain.stageGui.AddChild(_borderContainer = new FContainer());
			_borderSubContainer = new FContainer();
			CreateBorder();
			// Layers and the particle system are published through Core for code outside this
			// class.
			Core.foregroundLayerBackground = _backLayer;
			Core.effectsLayerBack = _effectsLayerBack;
			Core.effectsLayerFront = _effectsLayerFront;
			_particleSystem = new ParticleSystems(256, 32);
			Core.particleSystem = _particleSystem;
			// Must run before the background setup below, which reads Core.gameWidth,
			// Core.playAreaHalfHeight and the other sizes that ScaleGame fills in.
			ScaleGame();
			StartNewGame();
			InitStateMachine();
			// Feature switches in Core that methods here read, for example pauseEnabled in
			// ShowPauseButton, positiveDeath in GameOver and bossesV2Enabled in SpawnBossBall.
			Core.pauseEnabled = true;
			Core.pauseEnabled = true;
			Core.slowmoEnabled = true;
			Core.extraLivesEnabled = true;
			Core.positiveDeath = true;
			Core.bossesEnabled = true;
			Core.bossesV2Enabled = true;
			Core.powerUpsEnabled = true;
			Core.powerUpsV2Enabled = true;
			Core.powerUpBrown = true;
			Core.powerUpBlack = true;
			Core.powerUpCandy = true;
			Core.tabbedShop = true;
			// The top and bottom background sprites are stacked in a vertical spacer and scaled to
			// 110% of the game width, so both overhang the sides.
			_backgroundSpacer = new FSpacer(FSpacerType.Vertical, debug: false);
			_backgroundTop = new FSprite("Themes/Mountain/Background_Top");
			_backgroundTop.scale = Core.gameWidth / _backgroundTop.width * 1.1f;
			_backgroundSpacer.AddChild(_backgroundTop);
			_backgroundBottom = new FSprite("Themes/Mountain/Background_Bottom");
			_backgroundBottom.scale = Core.gameWidth / _backgroundBottom.width * 1.1f;
			_backgroundSpacer.AddChild(_backgroundBottom);
			_backgroundSpacer.UpdatePositions();
			_backLayer.AddChild(_backgroundSpacer);
			// Puts the spacer's lower edge below the play area's bottom by the bottom sprite's
			// height minus 3: spacer centre = −playAreaHalfHeight + spacerHeight/2 − bottomHeight
			// + 3.
			_backgroundSpacer.y = (0f - Core.playAreaHalfHeight) + _backgroundSpacer.height * 0.5f - _backgroundBottom.height + 3f;
			// Filler below the background. anchorY 1 hangs the sprite downward from the spacer's
			// lower edge, and half the game height covers the rest of the screen beneath it.
			_bottomBar = new FSprite("Blank");
			_bottomBar.width = Core.gameWidth * 1.1f;
			_bottomBar.height = Core.gameHalfHeight;
			_bottomBar.anchorY = 1f;
			_bottomBar.y = _backgroundSpacer.y - _backgroundSpacer.height * 0.5f;
			_backLayer.AddChild(_bottomBar);
			Border border = new Border(Core.playAreaWidth + 2f, Core.playAreaHeight * 2f);
			border.y = Core.playAreaHeight * 0.5f - 1f;
			Menu.instance.Open(instant: false);
			// Players who already have a score record see the coin and heart bars on the menu.
			if (Stats.instance.scoreRecord > 0)
			{
				CoinBar.instance.ShowCoin(100000f, 0f);
				if (Core.extraLivesEnabled)
				{
					HeartBar.instance.ShowHearts(100000f, 0f);
				}
			}
			_buttonPause = NMButton.Create("Button_Pause");
			_buttonPauseBadge = _buttonPause.AddBadge("Button_Pause");
			// Top-left corner, inset by GUI_SPACING from the left and by the safe area plus twice
			// GUI_SPACING from the top.
			_buttonPause.x = 0f - Core.guiHalfWidth + _buttonPause.sprite.width * 0.5f + Defines.GUI_SPACING;
			_buttonPause.y = Core.guiHalfHeight - _buttonPause.sprite.height * 0.5f - Core.safeAreaTop - Defines.GUI_SPACING * 2f;
			BallBlastMain.stageGui.AddChild(_buttonPause);
			_buttonPauseOpenY = _buttonPause.y;
			// HidePauseButton(instant) parks the NMButton at this off-screen Y from the start; the
			// visible pause control is switched through MainUI.
			_buttonPauseCloseY = Core.guiHalfHeight + _buttonPause.sprite.height;
			HidePauseButton(instant: true);
			_buttonPause.SignalRelease += delegate
			{
				PauseClick();
			};
			UpdateColors();
			ListenToMessages();
			// Four confetti tints, each 75% of the way from the theme's background-bottom color
			// toward a fixed color. Each has two entries, so all four are equally weighted.
			_confettiColors = new ShuffleBag<Color>();
			_confettiColors.Add(Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(16734720u), 0.75f), 2);
			_confettiColors.Add(Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(13240296u), 0.75f), 2);
			_confettiColors.Add(Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(621311u), 0.75f), 2);
			_confettiColors.Add(Color.Lerp(ThemeManager.instance.backgroundBottomColor, RXColor.GetColorFromHex(16768003u), 0.75f), 2);
			// Requests a banner unless ads were turned off through
			// Core.adsDisabledFromSecretPopup. BannerDisplayed hides it again for premium users.
			if (!Core.adsDisabledFromSecretPopup)
			{
				VoodooSauce.ShowBanner(BannerDisplayed);
			}
		}

		/// <summary>
		/// Applies one color and alpha to all eight border pieces. Only _borderTop is null-checked,
		/// because CreateBorder creates the eight together.
		/// </summary>
		private void SetBorderColor(Color color, float alpha)
		{
			if (_borderTop != null)
			{
				_borderTop.color = color;
				_borderTop.alpha = alpha;
				_borderBottom.color = color;
				_borderBottom.alpha = alpha;
				_borderLeft.color = color;
				_borderLeft.alpha = alpha;
				_borderRight.color = color;
				_borderRight.alpha = alpha;
				_borderTopLeft.color = color;
				_borderTopLeft.alpha = alpha;
				_borderTopRight.color = color;
				_borderTopRight.alpha = alpha;
				_borderBottomLeft.color = color;
				_borderBottomLeft.alpha = alpha;
				_borderBottomRight.color = color;
				_borderBottomRight.alpha = alpha;
			}
		}

		/// <summary>
		/// Builds a frame from the "Border" atlas element as eight sub-sprites: four corners and
		/// four stretched edges, with the centre left empty. Each piece takes a UV rect of the
		/// texture and is sized in screen units, with thickness at 20% of the screen width. On a
		/// 1080-wide screen the thickness is 216, the top and bottom edges are 648 wide, and the
		/// sides fill the screen height minus 432.
		/// </summary>
		private void CreateBorder()
		{
			float thickness = Futile.screen.width * 0.2f;
			float edgeFraction = 0.1f;
			FAtlasElement borderElement = Futile.atlasManager.GetElementWithName("Border");
			float width = borderElement.sourceRect.width;
			float height = borderElement.sourceRect.height;
			// The width cancels, so edgeU is always 0.1. The border texture's outer 10% on each
			// side provides the corners and edges as UV fractions.
			float edgeU = width * edgeFraction / width;
			float edgeV = height * edgeFraction / height;
			// Top edge uses the middle 80% of the texture's top 10% strip. It is anchored at its
			// top so it hangs from the screen's top.
			_borderTop = new FSubSprite("Border", new Rect(edgeU, 1f - edgeV, 1f - edgeU * 2f, edgeV));
			_borderTop.width = Futile.screen.width - thickness * 2f;
			_borderTop.height = thickness;
			_borderTop.anchorY = 1f;
			_borderTop.y = Futile.screen.halfHeight;
			_borderSubContainer.AddChild(_borderTop);
			_borderBottom = new FSubSprite("Border", new Rect(edgeU, 0f, 1f - edgeU * 2f, edgeV));
			_borderBottom.width = Futile.screen.width - thickness * 2f;
			_borderBottom.height = thickness;
			_borderBottom.anchorY = 0f;
			_borderBottom.y = (0f - Futile.screen.halfHeight);
			_borderSubContainer.AddChild(_borderBottom);
			// Side pieces span only the height between the top and bottom strips, so they do not
			// overlap the corners.
			_borderLeft = new FSubSprite("Border", new Rect(0f, edgeV, edgeU, 1f - edgeV * 2f));
			_borderLeft.width = thickness;
			_borderLeft.height = Futile.screen.height - _borderTop.height - _borderBottom.height;
			_borderLeft.anchorX = 0f;
			_borderLeft.x = (0f - Futile.screen.halfWidth);
			_borderSubContainer.AddChild(_borderLeft);
			_borderRight = new FSubSprite("Border", new Rect(1f - edgeU, edgeV, edgeU, 1f - edgeV * 2f));
			_borderRight.width = thickness;
			_borderRight.height = Futile.screen.height - _borderTop.height - _borderBottom.height;
			_borderRight.anchorX = 1f;
			_borderRight.x = Futile.screen.halfWidth;
			_borderSubContainer.AddChild(_borderRight);
			_borderTopLeft = new FSubSprite("Border", new Rect(0f, 1f - edgeV, edgeU, edgeV));
			_borderTopLeft.width = thickness;
			_borderTopLeft.height = thickness;
			_borderTopLeft.anchorX = 0f;
			_borderTopLeft.anchorY = 1f;
			_borderTopLeft.x = (0f - Futile.screen.halfWidth);
			_borderTopLeft.y = Futile.screen.halfHeight;
			_borderSubContainer.AddChild(_borderTopLeft);
			_borderTopRight = new FSubSprite("Border", new Rect(1f - edgeU, 1f - edgeV, edgeU, edgeV));
			_borderTopRight.width = thickness;
			_borderTopRight.height = thickness;
			_borderTopRight.anchorX = 1f;
			_borderTopRight.anchorY = 1f;
			_borderTopRight.x = Futile.screen.halfWidth;
			_borderTopRight.y = Futile.screen.halfHeight;
			_borderSubContainer.AddChild(_borderTopRight);
			_borderBottomLeft = new FSubSprite("Border", new Rect(0f, 0f, edgeU, edgeV));
			_borderBottomLeft.width = thickness;
			_borderBottomLeft.height = thickness;
			_borderBottomLeft.anchorX = 0f;
			_borderBottomLeft.anchorY = 0f;
			_borderBottomLeft.x = (0f - Futile.screen.halfWidth);
			_borderBottomLeft.y = (0f - Futile.screen.halfHeight);
			_borderSubContainer.AddChild(_borderBottomLeft);
			_borderBottomRight = new FSubSprite("Border", new Rect(1f - edgeU, 0f, edgeU, edgeV));
			_borderBottomRight.width = thickness;
			_borderBottomRight.height = thickness;
			_borderBottomRight.anchorX = 1f;
			_borderBottomRight.anchorY = 0f;
			_borderBottomRight.x = Futile.screen.halfWidth;
			_borderBottomRight.y = (0f - Futile.screen.halfHeight);
			_borderSubContainer.AddChild(_borderBottomRight);
			// Sets a starting tint only; nothing shows until ShowBorder attaches the
			// sub-container.
			SetBorderColor(_borderFreezeColor, 0.35f);
		}

		/// <summary>
		/// Restarts the pulse phase at zero, where the cosine is 1, so a pulsing border starts at
		/// its brightest alpha of 0.5.
		/// </summary>
		public void ShowBorder(Color color)
		{
			_borderProgress = 0f;
			SetBorderColor(color, 0.35f);
			_borderContainer.AddChild(_borderSubContainer);
		}

		/// <summary>
		/// Detaches the pieces. The pulse timers in Update call this when a warning or a freeze
		/// ends.
		/// </summary>
		public void HideBorder()
		{
			_borderSubContainer.RemoveFromContainer();
		}

		/// <summary>
		/// Enables the MainUI pause control when pausing is on. In every case the NMButton itself
		/// is left at the off-screen Y.
		/// </summary>
		private void ShowPauseButton()
		{
			if (Core.pauseEnabled && _buttonPause.y != _buttonPauseOpenY)
			{
				_buttonPause.y = _buttonPauseCloseY;
				MainUI.Instance.SetPauseEnabled(true);
			}
		}

		/// <summary>
		/// Always disables the MainUI pause control. The instant path, or pausing being off, also
		/// parks the NMButton off screen.
		/// </summary>
		private void HidePauseButton(bool instant = false)
		{
			if (instant || !Core.pauseEnabled)
			{
				MainUI.Instance.SetPauseEnabled(false);
				_buttonPause.y = _buttonPauseCloseY;
			}
			else
			{
				MainUI.Instance.SetPauseEnabled(false);
			}
		}

		/// <summary>
		/// Callback after a banner is shown; for premium users the banner is hidden right away.
		/// </summary>
		private void BannerDisplayed(float bannerHeight)
		{
			if (VoodooSauce.IsPremium())
			{
				VoodooSauce.HideBanner();
			}
		}

		/// <summary>
		/// Theme switches redraw the background and theme effect. Second-chance answers become
		/// state-machine events, and only the SecondChance state has handlers for them.
		/// </summary>
		private void ListenToMessages()
		{
			ThemeManager.instance.ThemeSwitched += UpdateColors;
			SecondChance.instance.SecondChanceRequested += delegate
			{
				_stateMachine.HandleEvent(GameEvents.Second_Chance);
			};
			SecondChance.instance.SecondChanceDeclined += delegate
			{
				_stateMachine.HandleEvent(GameEvents.Declined);
			};
		}

		/// <summary>
		/// Replaces the themed background with an empty top and the Neon bottom element, and hides
		/// the bottom bar. UpdateColors skips element and layout changes while
		/// Core.usePlainBackground is set, so this layout survives theme switches and only the
		/// bottom tint follows the theme.
		/// </summary>
		public void SwitchToPlainBackground()
		{
			_backgroundTop.SetElementByName("Empty");
			_backgroundBottom.SetElementByName("Themes/Neon/Background_Bottom");
			_backgroundSpacer.UpdatePositions();
			_backgroundSpacer.y = (0f - Core.playAreaHalfHeight) + _backgroundSpacer.height * 0.5f - _backgroundBottom.height + 3f;
			_bottomBar.isVisible = false;
		}

		/// <summary>
		/// Applies the active theme to the background elements, the tints, the bottom bar, the
		/// theme effect and the pause button colors.
		/// </summary>
		private void UpdateColors()
		{
			ThemeInfo activeThemeInfo = ThemeData.instance.GetActiveThemeInfo();
			if (!Core.usePlainBackground)
			{
				// Scale is reset to 1 before the element swap, so width reads the new element's
				// own width. For example, game width 500 and element width 400 give a scale of
				// 500/400 × 1.1 = 1.375.
				_backgroundTop.scale = 1f;
				_backgroundTop.SetElementByName(activeThemeInfo.backgroundTopElement);
				_backgroundTop.scale = Core.gameWidth / _backgroundTop.width * 1.1f;
				_backgroundBottom.scale = 1f;
				_backgroundBottom.SetElementByName(activeThemeInfo.backgroundBottomElement);
				_backgroundBottom.scale = Core.gameWidth / _backgroundBottom.width * 1.1f;
			}
			_backgroundBottom.color = ThemeManager.instance.backgroundBottomColor;
			if (!Core.usePlainBackground)
			{
				_backgroundSpacer.UpdatePositions();
				// Same placement as in the constructor, with the theme's backgroundOffsetY in
				// place of the fixed 3.
				_backgroundSpacer.y = (0f - Core.playAreaHalfHeight) + _backgroundSpacer.height * 0.5f - _backgroundBottom.height + activeThemeInfo.backgroundOffsetY;
			}
			if (!Core.usePlainBackground)
			{
				_bottomBar.color = ThemeManager.instance.bottomBarColor;
				_bottomBar.y = _backgroundSpacer.y - _backgroundSpacer.height * 0.5f;
				// The bar is drawn only while its alpha is above zero.
				_bottomBar.isVisible = _bottomBar.alpha > 0f;
			}
			if (_currentThemeEffect != null)
			{
				// The previous effect is cleaned up before another effect, or the same cached one,
				// is started.
				_currentThemeEffect.CleanUp();
				_currentThemeEffect = null;
			}
			if (_themeEffects.ContainsKey(activeThemeInfo.themeId))
			{
				_currentThemeEffect = _themeEffects[activeThemeInfo.themeId];
			}
			else
			{
				// Looks up a class named "JalneRen.ThemeEffect" plus the theme id in this assembly
				// and builds it with its parameterless constructor; themes without such a class
				// fall back to the base ThemeEffect. Either way the instance is cached, so Init
				// runs once per theme id while Start runs on every switch.
				if (Assembly.GetExecutingAssembly().CreateInstance("JalneRen.ThemeEffect" + activeThemeInfo.themeId) is ThemeEffect themeEffect)
				{
					themeEffect.Init(_particleSystem);
					_themeEffects[activeThemeInfo.themeId] = themeEffect;
					_currentThemeEffect = themeEffect;
				}
				else
				{
					ThemeEffect baseEffect = new ThemeEffect();
					baseEffect.Init(_particleSystem);
					_themeEffects[activeThemeInfo.themeId] = baseEffect;
					_currentThemeEffect = baseEffect;
				}
			}
			if (_currentThemeEffect != null)
			{
				_currentThemeEffect.Start();
			}
			_buttonPause.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
			_buttonPauseBadge.color = ThemeManager.instance.menuButtonBadgeColor;
		}

		/// <summary>
		/// Derives every game size from the "Cell" atlas element, fitting the scale to width only.
		/// For a 1080-pixel-wide screen, 60-unit cells and Core.cellsWide of 9, the grid is 540
		/// wide and gameScale is 2. The game area is then 540 units wide and as tall as the screen
		/// height divided by 2. The play area is the cell grid around this container's origin.
		/// </summary>
		private void ScaleGame()
		{
			FAtlasElement cellElement = Futile.atlasManager.GetElementWithName("Cell");
			Core.cellWidth = cellElement.sourceRect.width;
			Core.cellHeight = cellElement.sourceRect.height;
			float extraRows = 3f;
			float gridWidth = Core.cellWidth * Core.cellsWide;
			float gridHeight = Core.cellHeight * (Core.cellsHigh + extraRows);
			float widthScale = Futile.screen.width / gridWidth;
			float heightScale = (Futile.screen.height - Core.safeAreaTop - Core.safeAreaBottom) / gridHeight;
			Core.gameScale = widthScale;
			Core.gameScaleInv = 1f / Core.gameScale;
			Core.gameWidth = Futile.screen.width * Core.gameScaleInv;
			Core.gameHeight = Futile.screen.height * Core.gameScaleInv;
			Core.gameHalfWidth = Core.gameWidth * 0.5f;
			Core.gameHalfHeight = Core.gameHeight * 0.5f;
			Core.playAreaWidth = Core.cellWidth * Core.cellsWide;
			Core.playAreaHeight = Core.cellHeight * Core.cellsHigh;
			Core.playAreaHalfWidth = Core.playAreaWidth * 0.5f;
			Core.playAreaHalfHeight = Core.playAreaHeight * 0.5f;
			Core.baseY = 0f - Core.playAreaHalfHeight;
			_gameStage.scale = Core.gameScale;
			_gameStageFixed.scale = Core.gameScale;
			_guiStage.scale = Core.gameScale;
			_gameGuiStage.scale = Core.gameScale;
			BallBlastMain.stageBackground.scale = Core.gameScale;
			// Places the container so the play area's bottom edge sits 120 screen pixels plus the
			// bottom safe area above the screen's bottom: y − playAreaHalfHeight = −gameHalfHeight
			// + (120 + safeAreaBottom) / gameScale.
			y = 0f - Core.gameHalfHeight + Core.playAreaHalfHeight + (120f + Core.safeAreaBottom) * Core.gameScaleInv;
			// Room from the play area's bottom to the screen top. Core.verticalScale is that room
			// divided by the play-area height, capped at 1.
			float heightAboveBase = Core.gameHalfHeight - Core.baseY - y;
			Core.verticalScale = heightAboveBase / Core.playAreaHeight;
			Core.verticalScale = Mathf.Min(Core.verticalScale, 1f);
			_playingY = y;
			_idleY = _playingY + Core.cellHeight * 1f;
			// Menu position, chosen so the play area's bottom clears the scaled menu tab height
			// plus 20 before conversion to game units. The container starts here because the game
			// opens in the menu.
			_idleY = 0f - Core.gameHalfHeight + Core.playAreaHalfHeight + (Menu.instance.tabHeight * Core.guiScale + 20f) * Core.gameScaleInv;
			y = _idleY;
		}

		/// <summary>
		/// Handlers are keyed by (event, state): AddEventHandler(e, s, a) runs a when event e
		/// arrives in state s. For example, in state 0 Update sends event 1, which runs FinishPayout
		/// and moves to state 1.
		/// </summary>
		private void InitStateMachine()
		{
			// Payout is the start state, so the first Update runs the offline payout check and
			// moves to Idle. Event and state pairs not listed here have no handler. EndPlaying and
			// GiveSecondChance also change the state directly, without SetState.
			_stateMachine = new StateMachine(GameStates.nrOfStates, GameEvents.nrOfEvents);
			_stateMachine.state = GameStates.Payout;
			_stateMachine.AddEventHandler(GameEvents.Done, GameStates.Payout, FinishPayout);
			_stateMachine.AddEventHandler(GameEvents.Touch, GameStates.Idle, StartPlaying);
			_stateMachine.AddEventHandler(GameEvents.GameOver, GameStates.Playing, EndPlaying);
			_stateMachine.AddEventHandler(GameEvents.Done, GameStates.GameOver, LeaveGameOver);
			_stateMachine.AddEventHandler(GameEvents.Touch, GameStates.GameOver, LeaveGameOver);
			_stateMachine.AddEventHandler(GameEvents.Done, GameStates.Ending, FinishEnding);
			_stateMachine.AddEventHandler(GameEvents.Second_Chance, GameStates.SecondChance, TakeSecondChance);
			_stateMachine.AddEventHandler(GameEvents.Declined, GameStates.SecondChance, DeclineSecondChance);
			_stateMachine.AddEventHandler(GameEvents.Error, GameStates.SecondChance, FailSecondChance);
			_stateMachine.AddEventHandler(GameEvents.Reward, GameStates.SecondChance, RewardSecondChance);
			_stateMachine.AddEventHandler(GameEvents.Touch, GameStates.Waiting, EndWaiting);
			_stateMachine.AddEventHandler(GameEvents.Pause, GameStates.Playing, PauseGame);
			_stateMachine.AddEventHandler(GameEvents.Done, GameStates.Paused, ResumeGame);
		}

		/// <summary>
		/// Enters a state with fresh timers; direct writes to _stateMachine.state elsewhere skip
		/// this reset.
		/// </summary>
		private void SetState(int newState)
		{
			_progress = 0f;
			_bossPopTimer = 0f;
			_stateMachine.state = newState;
		}

		/// <summary>
		/// Twelve hearts fly from the tab stage's origin to random points over 0.15–0.35 s. They
		/// shrink to nothing 0.4–0.7 s after arriving, and the tween removes them.
		/// </summary>
		public void CreateHeartsBurst()
		{
			for (int i = 0; i < 12; i++)
			{
				FSprite heart = new FSprite("Heart");
				heart.scale = 2f;
				heart.color = Color.red;
				heart.rotation = NMRandom.Range(-40, 40);
				float delay = NMRandom.Range(0.15f, 0.35f);
				Go.to(heart, delay, new TweenConfig().floatProp("x", NMRandom.Range(0f - Core.guiHalfWidth, Core.guiHalfWidth)).setEaseType(EaseType.CubeOut));
				Go.to(heart, delay, new TweenConfig().floatProp("y", NMRandom.Range(0f - Core.guiHalfHeight, Core.guiHalfHeight)).setEaseType(EaseType.CubeOut));
				Go.to(heart, 0.25f, new TweenConfig().setDelay(delay + NMRandom.Range(0.4f, 0.7f)).floatProp("scale", 0f).setEaseType(EaseType.BackIn).removeWhenComplete());
				BallBlastMain.stageTabs.AddChild(heart);
			}
		}

		/// <summary>
		/// Splits the amount into display coins, largest denomination first, stopping at 75 coins;
		/// this method only animates them and changes no balance. For 12 it gives two coins of 2
		/// (at 12, then at 10, the amount is still at least 10) and eight coins of 1, ten coins in
		/// all.
		/// </summary>
		public void CreateCoinBurst(long coinsEarned)
		{
			for (int i = 0; coinsEarned > 0 && i < 75; i++)
			{
				int coinValue = 1;
				if (coinsEarned >= 3000)
				{
					coinValue = 1000;
				}
				else if (coinsEarned >= 1000)
				{
					coinValue = 250;
				}
				else if (coinsEarned >= 500)
				{
					coinValue = 100;
				}
				else if (coinsEarned >= 250)
				{
					coinValue = 50;
				}
				else if (coinsEarned >= 100)
				{
					coinValue = 10;
				}
				else if (coinsEarned >= 25)
				{
					coinValue = 5;
				}
				else if (coinsEarned >= 10)
				{
					coinValue = 2;
				}
				coinsEarned -= coinValue;
				// These coins are new objects, not taken from the _coins pool, so the tween's
				// removeWhenComplete takes them off the stage.
				Coin coin = new Coin(1f, CoinObjectType.Sprite);
				coin.scale = 3f;
				coin.rotation = NMRandom.Range(-40, 40);
				float delay = NMRandom.Range(0.15f, 0.35f);
				coin.Reset(0f, 0f, coinValue);
				Go.to(coin, delay, new TweenConfig().floatProp("x", NMRandom.Range(0f - Core.guiHalfWidth, Core.guiHalfWidth)).setEaseType(EaseType.CubeOut));
				Go.to(coin, delay, new TweenConfig().floatProp("y", NMRandom.Range(0f - Core.guiHalfHeight, Core.guiHalfHeight)).setEaseType(EaseType.CubeOut));
				Go.to(coin, 0.25f, new TweenConfig().setDelay(delay + NMRandom.Range(0.4f, 0.7f)).floatProp("scale", 0f).setEaseType(EaseType.BackIn).removeWhenComplete());
				BallBlastMain.stageTabs.AddChild(coin);
			}
		}

		/// <summary>
		/// Freeze pickup effect on the floater layer: 25 faint flakes scatter over the game area
		/// and shrink away.
		/// </summary>
		private void CreateSnowBurst(float xPos, float yPos)
		{
			for (int i = 0; i < 25; i++)
			{
				FSprite flake = new FSprite("Particles/Freeze");
				flake.x = xPos;
				flake.y = yPos;
				flake.alpha = 0.75f;
				flake.scale = NMRandom.Range(0.1f, 0.3f);
				flake.rotation = NMRandom.Range(-40, 40);
				float delay = NMRandom.Range(0.25f, 0.45f);
				Go.to(flake, delay, new TweenConfig().floatProp("x", NMRandom.Range(0f - Core.gameHalfWidth, Core.gameHalfWidth)).setEaseType(EaseType.CubeOut));
				Go.to(flake, delay, new TweenConfig().floatProp("y", NMRandom.Range(0f - Core.gameHalfHeight, Core.gameHalfHeight)).setEaseType(EaseType.CubeOut));
				Go.to(flake, 0.25f, new TweenConfig().setDelay(delay + NMRandom.Range(0.4f, 1f)).floatProp("scale", 0f).setEaseType(EaseType.BackIn).removeWhenComplete());
				_floaterLayer.AddChild(flake);
			}
		}

		/// <summary>
		/// Pays the coins earned while the app was away. It needs a pending payout and at least 5
		/// minutes, and it caps the minutes at Stats.maxOfflinePayoutMinutes. For example, 120
		/// minutes at offlineSpeed 1 and 600 base coins per hour give 120 × 600 / 60 = 1200 coins.
		/// </summary>
		public void DoOfflinePayoutCheck()
		{
			if (_dialog != null)
			{
				return;
			}
			double minutesSinceLastPayout = OfflineManager.instance.GetMinutesSinceLastPayout();
			if (OfflineManager.instance.payoutNeeded && minutesSinceLastPayout >= 5.0)
			{
				if (minutesSinceLastPayout > Stats.instance.maxOfflinePayoutMinutes)
				{
					minutesSinceLastPayout = Stats.instance.maxOfflinePayoutMinutes;
				}
				long offlineCoins = (long)(minutesSinceLastPayout * Core.offlineSpeed * (Stats.instance.baseCoinsPerHour / 60f));
				// Small payouts, or players with no fire-rate upgrade, are credited and saved
				// without a dialog; otherwise the dialog presents the amount.
				if (offlineCoins < 10 || Stats.instance.bulletFrequencyUpgradesBought < 1)
				{
					Stats.instance.coinsBalance += offlineCoins;
					Stats.instance.Save();
				}
				else
				{
					_dialog = new DialogOfflinePayout(offlineCoins);
					BallBlastMain.stageTabs.AddChild(_dialog);
					_dialog.Show(DialogAnimations.SlideDown);
					_dialog.DialogClosed += HandleDialogClosed;
				}
				// PayoutDone runs on every path except the early return for an open dialog,
				// including when no payout was due.
				OfflineManager.instance.PayoutDone();
				Menu.instance.UpdateLabels();
			}
			else
			{
				OfflineManager.instance.PayoutDone();
			}
		}

		/// <summary>
		/// Done handler for the Payout state. Update sends Done on the first frame in Payout, so
		/// the check runs once and the game settles in Idle.
		/// </summary>
		private void FinishPayout()
		{
			DoOfflinePayoutCheck();
			SetState(GameStates.Idle);
		}

		/// <summary>
		/// Touch handler for Idle. It closes the menu, shows the score, coin and heart bars, logs
		/// analytics, and tweens the container down to the play position over 0.5 s.
		/// </summary>
		private void StartPlaying()
		{
			Menu.instance.Close(instant: false);
			ShowPauseButton();
			ScoreBoard.instance.ShowGame();
			CoinBar.instance.autoUpdateBalance = false;
			if (Stats.instance.scoreRecord > 0)
			{
				CoinBar.instance.ShowCoin(1f, 0f);
				if (Core.extraLivesEnabled)
				{
					HeartBar.instance.ShowHearts(1f, 0f);
				}
			}
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game", "level_" + Stats.instance.currentLevel);
			GameAnalytics.NewDesignEvent("Skin:Cannon:" + CannonData.instance.GetActiveCannonId());
			_showingInterstitial = false;
			Go.to(this, 0.5f, new TweenConfig().floatProp("y", _playingY).setEaseType(EaseType.BackInOut));
			// Bullet styles depend on theme and cannon: space bullets need the Moon theme with a
			// Space or Spaceship cannon, and candy bullets need any of the three Candy themes.
			// FinishEnding repeats this for the next level.
			Core.useSpaceBullets = Settings.instance.activeTheme == "Moon" && (Settings.instance.activeCannon == "Space" || Settings.instance.activeCannon == "Spaceship");
			Core.useCandyBullets = Settings.instance.activeTheme == "Candy_Rainbow" || Settings.instance.activeTheme == "Candy_Trees" || Settings.instance.activeTheme == "Candy_Canes";
			SetState(GameStates.Playing);
		}

		/// <summary>
		/// GameOver handler for Playing. A won level goes straight to GameOver. A loss freezes the
		/// balls for 2 s, shakes and vibrates, then offers a second chance once per game if one is
		/// available.
		/// </summary>
		private void EndPlaying()
		{
			if (Core.gameMode == GameModes.Levels && _levelResult == LevelResult.Won)
			{
				GameOver();
				return;
			}
			_ballsPauseTime = 2f;
			Shake(0.75f, 6f);
			if (Settings.instance.vibrationOn)
			{
				Handheld.Vibrate();
			}
			if (!Core.secondChanceUsed && SecondChance.instance.SecondChanceAvailable())
			{
				SecondChance.instance.Show();
				// Direct write rather than SetState, so only _progress is reset here and
				// _bossPopTimer keeps its value.
				_stateMachine.state = GameStates.SecondChance;
				_progress = 0f;
			}
			else
			{
				GameOver();
			}
		}

		/// <summary>
		/// Moves from the result screen to Ending. It revives the cannon, hides the pause control,
		/// and adds the cover at zero alpha for Ending to fade in.
		/// </summary>
		private void LeaveGameOver()
		{
			// LeaveGameOver acts only once the state timer has reached 1. Before that the handler
			// does nothing.
			if (!(_progress < 1f))
			{
				if (_cannon != null)
				{
					_cannon.Relive();
				}
				HidePauseButton();
				if (_cover == null)
				{
					_cover = new FSprite("Blank");
					_cover.width = Futile.screen.width * 1.5f;
					_cover.height = Futile.screen.height * 1.5f;
				}
				_cover.color = Color.black;
				_cover.alpha = 0f;
				BallBlastMain.stageGui.AddChild(_cover);
				SetState(GameStates.Ending);
			}
		}

		/// <summary>
		/// Done handler for Ending, sent once the fade has finished and either the menu is open or
		/// a next level is queued.
		/// </summary>
		private void FinishEnding()
		{
			// The cover is always created by LeaveGameOver or PauseGame before this point.
			_cover.RemoveFromContainer();
			// Next level: skips Payout and the menu, and waits for a touch in Waiting.
			if (Core.gameMode == GameModes.Levels && _goToNextLevel)
			{
				Debug.Log("state: GameStates.Playing");
				_goToNextLevel = false;
				Menu.instance.CloseTabs(false);
				Core.useSpaceBullets = Settings.instance.activeTheme == "Moon" && (Settings.instance.activeCannon == "Space" || Settings.instance.activeCannon == "Spaceship");
				Core.useCandyBullets = Settings.instance.activeTheme == "Candy_Rainbow" || Settings.instance.activeTheme == "Candy_Trees" || Settings.instance.activeTheme == "Candy_Canes";
				SetState(GameStates.Waiting);
			}
			else
			{
				// Back to the menu: the second chance becomes available again, then either a theme
				// unlock dialog or an app-rating prompt is shown before the payout check.
				Core.secondChanceUsed = false;
				ThemeInfo themeInfo = ThemeData.instance.FindFirstUnlockedButUnAnimatedTheme();
				if (themeInfo != null)
				{
					OpenThemeUnlockDialog(themeInfo);
				}
				else
				{
					VoodooSauce.TryToShowAppRater();
				}
				Debug.Log("state: GameStates.Payout");
				SetState(GameStates.Payout);
			}
		}

		/// <summary>
		/// Acts on the player's choice from SecondChance: a rewarded video, an extra life, or
		/// anything else, which ends the game.
		/// </summary>
		private void TakeSecondChance()
		{
			switch (SecondChance.instance.secondChanceResult)
			{
			case SecondChanceResult.Watch_Ad:
				if (VoodooSauce.IsRewardedVideoAvailable())
				{
					// The flag stays set while the video plays and is cleared in
					// RewardedVideoComplete.
					Stats.instance.skipNextSessionReset = true;
					VoodooSauce.ShowRewardedVideo(RewardedVideoComplete);
				}
				else
				{
					GameOver();
				}
				break;
			case SecondChanceResult.Extra_Life:
				// An extra life re-enters this machine with event 5 in state 5, which runs
				// RewardSecondChance.
				_stateMachine.HandleEvent(GameEvents.Reward);
				break;
			default:
				GameOver();
				break;
			}
		}

		private void DeclineSecondChance()
		{
			GameOver();
		}

		/// <summary>
		/// Lets Update run again after the interstitial started in Ending has closed.
		/// </summary>
		private void InterstitialComplete()
		{
			_showingInterstitial = false;
			Stats.instance.skipNextSessionReset = false;
		}

		private void RewardedVideoComplete(bool videoWatched)
		{
			Stats.instance.skipNextSessionReset = false;
			// Event 5 grants the second chance through RewardSecondChance. Event 6 goes to
			// FailSecondChance, which ends the game.
			if (videoWatched)
			{
				_stateMachine.HandleEvent(GameEvents.Reward);
			}
			else
			{
				_stateMachine.HandleEvent(GameEvents.Error);
			}
		}

		private void FailSecondChance()
		{
			GameOver();
		}

		/// <summary>
		/// Reward handler in SecondChance. Resetting the result to Unknown matters: Playing sends
		/// GameOver whenever the result is not Unknown, so otherwise the revived round would end on
		/// the next frame.
		/// </summary>
		private void RewardSecondChance()
		{
			_levelResult = LevelResult.Unknown;
			Core.secondChanceUsed = true;
			GiveSecondChance();
		}

		/// <summary>
		/// Touch handler for Waiting. It slides any tutorial out to the right and resumes play for
		/// the next level.
		/// </summary>
		private void EndWaiting()
		{
			if (_tutorial != null)
			{
				_tutorial.Destroy();
				Go.to(_tutorial, 0.5f, new TweenConfig().floatProp("x", Core.guiHalfWidth + _tutorial.width).setEaseType(EaseType.BackOut).removeWhenComplete());
				_tutorial = null;
			}
			ShowPauseButton();
			SetState(GameStates.Playing);
		}

		/// <summary>
		/// Pause handler for Playing. It dims the screen to half black and fades in the paused
		/// labels after 0.25 s.
		/// </summary>
		private void PauseGame()
		{
			if (_cover == null)
			{
				_cover = new FSprite("Blank");
				_cover.width = Futile.screen.width * 1.5f;
				_cover.height = Futile.screen.height * 1.5f;
			}
			_cover.color = Color.black;
			_cover.alpha = 0f;
			Go.to(_cover, 0.5f, new TweenConfig().floatProp("alpha", 0.5f));
			BallBlastMain.stageGui.AddChild(_cover);
			// The pause labels are built once and set not to be destroyed when removed from the
			// stage, so ResumeGame can fade them out and the next pause can reuse them.
			if (_pauseSpacer == null)
			{
				_pauseSpacer = new FSpacer(FSpacerType.Vertical, debug: false);
				_pauseSpacer.spacing = Defines.GUI_SPACING * 2f;
				_labelPaused = new NMLabel(Assets.font, TextManager.GetInstance().GetText("PAUSED"), Defines.textFontSize);
				_labelPaused.shouldDestroyOnRemoveFromStage = false;
				_pauseSpacer.AddChild(_labelPaused);
				_labelTapToContinue = new NMLabel(Assets.font, TextManager.GetInstance().GetText("TAP_TO_CONTINUE"), Defines.textFontSizeTiny);
				_labelTapToContinue.shouldDestroyOnRemoveFromStage = false;
				_pauseSpacer.AddChild(_labelTapToContinue);
			}
			// Text and color are refreshed on every pause, so language and theme changes show.
			_labelPaused.text = TextManager.GetInstance().GetText("PAUSED");
			_labelPaused.color = ThemeManager.instance.textColor;
			_labelTapToContinue.text = TextManager.GetInstance().GetText("TAP_TO_CONTINUE");
			_labelTapToContinue.color = ThemeManager.instance.textColor;
			_pauseSpacer.UpdatePositions();
			BallBlastMain.stageGui.AddChild(_pauseSpacer);
			_labelPaused.alpha = 0f;
			Go.to(_labelPaused, 0.3f, new TweenConfig().setDelay(0.25f).floatProp("alpha", 1f));
			_labelTapToContinue.alpha = 0f;
			Go.to(_labelTapToContinue, 0.3f, new TweenConfig().setDelay(0.25f).floatProp("alpha", 1f));
			Debug.Log("state: GameStates.Paused");
			SetState(GameStates.Paused);
		}

		/// <summary>
		/// Done handler for Paused, sent by any touch while paused. The cover and the label spacer
		/// fade out and are removed.
		/// </summary>
		private void ResumeGame()
		{
			Debug.Log("state: GameStates.Playing");
			Go.to(_cover, 0.5f, new TweenConfig().floatProp("alpha", 0f).removeWhenComplete());
			Go.to(_pauseSpacer, 0.5f, new TweenConfig().floatProp("alpha", 0f).removeWhenComplete());
			Go.to(_labelPaused, 0.5f, new TweenConfig().floatProp("alpha", 0f));
			Go.to(_labelTapToContinue, 0.5f, new TweenConfig().floatProp("alpha", 0f));
			// Slow motion restarts from 0, and Update's merge toward _slowmoDest brings it back
			// up, easing the game back in.
			Core.slowmo = 0f;
			SetState(GameStates.Playing);
		}

		/// <summary>
		/// Marks the theme's unlock animation as done and saves that before the dialog opens, then
		/// shows the unlock dialog on the tab stage.
		/// </summary>
		private void OpenThemeUnlockDialog(ThemeInfo themeInfo)
		{
			themeInfo.unlockAnimationDone = true;
			ThemeData.instance.Save();
			_dialog = new DialogTheme(themeInfo, DialogThemeModes.Unlock);
			_dialog.Show(DialogAnimations.GrowShrink);
			BallBlastMain.stageTabs.AddChild(_dialog);
			_dialog.DialogClosed += HandleDialogClosed;
			_skipNextThemeRandomize = true;
		}

		/// <summary>
		/// Unsubscribes through _dialog, the dialog this class opened, and frees the slot. After a
		/// theme dialog it looks for another unlocked theme not yet shown, so several unlocks are
		/// presented one after another.
		/// </summary>
		private void HandleDialogClosed(Dialog dialog)
		{
			_dialog.DialogClosed -= HandleDialogClosed;
			_dialog.RemoveFromContainer();
			_dialog = null;
			Menu.instance.UpdateLabels();
			Menu.instance.UpdateProgress();
			if (dialog.dialogId.Equals("DialogTheme"))
			{
				ThemeInfo themeInfo = ThemeData.instance.FindFirstUnlockedButUnAnimatedTheme();
				if (themeInfo != null)
				{
					OpenThemeUnlockDialog(themeInfo);
				}
			}
		}

		/// <summary>
		/// Revives the main cannon with 5 s of invincibility and returns to Playing by a direct
		/// state write, so _progress is not reset.
		/// </summary>
		private void GiveSecondChance()
		{
			_cannon.Relive();
			_cannon.gameOver = false;
			_cannon.MakeInvincible(5f);
			_stateMachine.state = GameStates.Playing;
			ShowPauseButton();
		}

		/// <summary>
		/// Records the finished game in Stats and the theme data, hides the in-game bars, reports
		/// analytics and enters GameOver. A level win also tweens the container back to the menu
		/// position and opens the tabs.
		/// </summary>
		private void GameOver()
		{
			Stats.instance.gamesPlayed++;
			Stats.instance.scorePrevious = Stats.instance.scoreLast;
			Stats.instance.scoreLast = Stats.instance.scoreGame;
			Stats.instance.UpdateRecords();
			Stats.instance.Save();
			ThemeData.instance.IncCurrentThemeUse();
			ThemeData.instance.UpdateUsedThemes();
			ThemeData.instance.CheckForThemesToUnlock();
			CoinBar.instance.HideCoin();
			ScoreBoard.instance.ShowGameOver(0.5f);
			HidePauseButton();
			if (Core.gameMode == GameModes.Levels && _levelResult == LevelResult.Won)
			{
				Go.to(this, 0.5f, new TweenConfig().setDelay(0.25f).floatProp("y", _idleY).setEaseType(EaseType.BackInOut));
				Menu.instance.OpenTabs();
				CoinBar.instance.ShowCoin(10000f, 0f);
				if (!Core.positiveDeath)
				{
					// While Core.positiveDeath is on, as the constructor sets it, the AddConfetti
					// call below runs instead of this older effect.
					Futile.instance.StartDelayedCallback(AddConfettiOld, 0.5f);
				}
			}
			if (Core.positiveDeath)
			{
				Futile.instance.StartDelayedCallback(AddConfetti, 0.5f);
			}
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{
					"score",
					Stats.instance.scoreGame
				},
				{
					"coinBalance",
					Stats.instance.coinsBalance
				},
				{
					"bulletFrequencyUpgradesBought",
					Stats.instance.bulletFrequencyUpgradesBought
				},
				{
					"bulletPowerUpgradesBought",
					Stats.instance.bulletPowerUpgradesBought
				},
				{
					"coinUpgradesBought",
					Stats.instance.coinUpgradesBought
				},
				{
					"offlineUpgradesBought",
					Stats.instance.offlineUpgradesBought
				}
			};
			Analytics.CustomEvent("gameOver", eventData);
			if (_levelResult == LevelResult.Won)
			{
				// The score is cast to int for the progression event.
				GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game", "level_" + Stats.instance.currentLevel, (int)Stats.instance.scoreGame);
				AudioManager.Instance.PlayNewSound("StageFinish");
			}
			else
			{
				GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "game", "level_" + Stats.instance.currentLevel, (int)Stats.instance.scoreGame);
			}
			if (Core.gameMode == GameModes.Levels)
			{
				VoodooSauce.OnGameFinished(_levelResult == LevelResult.Won, Stats.instance.scoreGame);
			}
			else
			{
				VoodooSauce.OnGameFinished(Stats.instance.scoreGame);
			}
			SetState(GameStates.GameOver);
			// The exit log records 1 for a win and 0 otherwise, along with the score and the
			// attempt count.
			SDKManager.CommonLog($"exit_level_{Stats.instance.currentLevel}_log", $"result={((_levelResult == LevelResult.Won) ? 1 : 0)},point={Stats.instance.scoreGame},times={Stats.instance.currentLevelAttempts}");
		}

		/// <summary>
		/// Call once after construction. It attaches the game to the given stage and registers
		/// Update, PreUpdate and the single-touch handler with Futile.
		/// </summary>
		public void Init(FStage stage)
		{
			stage.AddChild(_instance);
			ListenForUpdate(Update);
			ListenForPreUpdate(PreUpdate);
			Futile.touchManager.AddSingleTouchTarget(this);
		}

		/// <summary>
		/// Clears the camera offset and any shake, so a new game starts unshifted.
		/// </summary>
		private void ResetPosition()
		{
			Core.offset = Vector2.zero;
			Core.offsetDest = Vector2.zero;
			Core.offsetVelocity = Vector2.zero;
			_gameStage.x = 0f;
			_gameStage.y = 0f;
			_shaking = false;
			_shakeTime = 0f;
			_shakeAmount = 4f;
		}

		/// <summary>
		/// Walks backwards because entries are removed during the loop; every satellite goes back
		/// to the cannon pool.
		/// </summary>
		public void RemoveAllSatellites()
		{
			for (int i = _satellites.Count - 1; i >= 0; i--)
			{
				Cannon cannon = _satellites[i];
				cannon.RemoveFromContainer();
				_satellites.Remove(cannon);
				_cannons.PutObject(cannon);
			}
		}

		/// <summary>
		/// Returns every floater, ball, bullet and coin to its pool and drops all specials. Each
		/// while loop takes element 0 every time and relies on PutObject removing the object from
		/// objects in order to finish.
		/// </summary>
		public void CleanUp()
		{
			while (_floaters.objects.Count != 0)
			{
				Floater floater = _floaters.objects[0];
				floater.RemoveFromContainer();
				_floaters.PutObject(floater);
			}
			while (_balls.objects.Count != 0)
			{
				Ball ball = _balls.objects[0];
				ball.RemoveFromContainer();
				_balls.PutObject(ball);
			}
			while (_specials.Count != 0)
			{
				Special special = _specials[0];
				special.RemoveFromContainer();
				_specials.Remove(special);
			}
			while (_bulletPool.objects.Count != 0)
			{
				Bullet bullet = _bulletPool.objects[0];
				bullet.RemoveFromContainer();
				_bulletPool.PutObject(bullet);
			}
			while (_coins.objects.Count != 0)
			{
				Coin coin = _coins.objects[0];
				coin.RemoveFromContainer();
				_coins.PutObject(coin);
			}
			// Only satellites that are not alive are removed here, so live satellites carry over
			// into the next game. RemoveAllSatellites clears them when play returns to the menu.
			for (int i = _satellites.Count - 1; i >= 0; i--)
			{
				Cannon cannon = _satellites[i];
				if (cannon.satelliteState != SatelliteStates.Alive)
				{
					cannon.RemoveFromContainer();
					_satellites.Remove(cannon);
					_cannons.PutObject(cannon);
				}
			}
			// The power-up containers are only detached; the instances are kept for reuse.
			if (_powerUpContainerBounce != null && _powerUpContainerBounce.stage != null)
			{
				_powerUpContainerBounce.RemoveFromContainer();
			}
			if (_powerUpContainerBounceSparkle != null && _powerUpContainerBounceSparkle.stage != null)
			{
				_powerUpContainerBounceSparkle.RemoveFromContainer();
			}
			if (_laserCover != null)
			{
				_laserCover.RemoveFromContainer();
				_laserCover = null;
			}
		}

		/// <summary>
		/// The new satellite joins the end of the chain, following the last satellite or the main
		/// cannon. It wears the active skin and is invincible for 3 s.
		/// </summary>
		private void AddSatellite()
		{
			Cannon leader = _cannon;
			if (_satellites.Count > 0)
			{
				leader = _satellites.GetLastItem();
			}
			Cannon satellite = _cannons.GetObject();
			satellite.MakeSatellite(leader);
			string activeCannonId = CannonData.instance.GetActiveCannonId();
			CannonInfo cannonInfo = CannonData.instance.GetCannonInfo(activeCannonId);
			satellite.Reset(cannonInfo);
			satellite.MakeInvincible(3f);
			_playerLayer.AddChild(satellite);
			_satellites.Add(satellite);
		}

		/// <summary>
		/// Relinks live satellites in order and skips dead ones, so each follows the nearest live
		/// cannon ahead of it.
		/// </summary>
		private void ReAttachSatellites()
		{
			Cannon leader = _cannon;
			foreach (Cannon satellite in _satellites)
			{
				if (satellite.satelliteState == SatelliteStates.Alive)
				{
					satellite.target = leader;
					leader = satellite;
				}
			}
		}

		/// <summary>
		/// The main cannon comes from the same pool as the satellites, and StartNewGame creates it
		/// only once.
		/// </summary>
		private void InitPlayer()
		{
			_cannon = _cannons.GetObject();
			_playerLayer.AddChild(_cannon);
		}

		/// <summary>
		/// Applies the active cannon skin to the main cannon and every satellite, and moves
		/// satellites back to x = 0.
		/// </summary>
		public void SetCannonSkin()
		{
			string activeCannonId = CannonData.instance.GetActiveCannonId();
			CannonInfo cannonInfo = CannonData.instance.GetCannonInfo(activeCannonId);
			_cannon.Reset(cannonInfo);
			foreach (Cannon satellite in _satellites)
			{
				satellite.Reset(cannonInfo);
				satellite.x = 0f;
			}
		}

		/// <summary>
		/// Resets everything for a fresh round: clears objects, the camera, counters, carries and
		/// timers, restores normal speed, and ends freeze, split, shield and warning effects. The
		/// constructor calls it, and so does Ending at its halfway point.
		/// </summary>
		public void StartNewGame()
		{
			CleanUp();
			ResetPosition();
			if (_cannon == null)
			{
				InitPlayer();
			}
			SetCannonSkin();
			_spawnTimer = 0f;
			_minNrOfBalls = 1f;
			_maxNrOfBalls = 2f;
			_ballsPauseTime = 0f;
			_nrOfSpawnedBalls = 0;
			_nrOfSpawnedSmallBallsTotal = 0;
			_nrOfSpawnedBullets = 0;
			_touchedTime = 0.0;
			_totalBulletPowerCreated = 0.0;
			_totalBulletPowerNeeded = 0.0;
			_totalCoinsNeeded = 0.0;
			_totalCoinsCreated = 0.0;
			_coinMultiplier = 1f;
			_coinMultiplierTimer = Stats.instance.coinMultiplierTime;
			_levelResult = LevelResult.Unknown;
			_playTimeInLevel = 0f;
			Core.slowmo = 1f;
			_slowmoDest = 1f;
			Core.frozen = false;
			Core.frozenTimer = 0f;
			Core.split = false;
			Core.splitTimer = 0f;
			_pauseRequested = false;
			_cannon.StopShield();
			HideBorder();
			_warning = false;
			_warningTimer = 0f;
			_checkPowerUpSpawn = false;
			_bulletsSubLayer.isVisible = true;
			_shuffleBagBallValueMultipliers.Clear();
			_shuffleBagBallSizes.Clear();
			// Each mode sets the fire stats and fills the two shuffle bags. Value multipliers are
			// weighted 10:4:2:1, so the smallest is drawn most often; ball sizes 1–4 are weighted
			// 2:4:4:2.
			switch (Core.gameMode)
			{
			case GameModes.Normal:
				Core.UpdateFireStatsNormal();
				// Normal and Easy modes reset the second chance here. Levels mode keeps it until
				// the game ends in FinishEnding.
				Core.secondChanceUsed = false;
				Stats.instance.ResetForNewGame();
				_shuffleBagBallValueMultipliers.Add(0.03f, 10);
				_shuffleBagBallValueMultipliers.Add(0.06f, 4);
				_shuffleBagBallValueMultipliers.Add(0.09f, 2);
				_shuffleBagBallValueMultipliers.Add(0.12f, 1);
				_shuffleBagBallSizes.Add(1, 2);
				_shuffleBagBallSizes.Add(2, 4);
				_shuffleBagBallSizes.Add(3, 4);
				_shuffleBagBallSizes.Add(4, 2);
				break;
			case GameModes.Easy:
				Core.UpdateFireStatsEasy();
				Core.secondChanceUsed = false;
				Stats.instance.ResetForNewGame();
				_shuffleBagBallValueMultipliers.Add(0.02f, 10);
				_shuffleBagBallValueMultipliers.Add(0.05f, 4);
				_shuffleBagBallValueMultipliers.Add(0.08f, 2);
				_shuffleBagBallValueMultipliers.Add(0.11f, 1);
				_shuffleBagBallSizes.Add(1, 2);
				_shuffleBagBallSizes.Add(2, 4);
				_shuffleBagBallSizes.Add(3, 4);
				_shuffleBagBallSizes.Add(4, 2);
				break;
			case GameModes.Levels:
				Core.UpdateFireStatsLevels();
				Stats.instance.ResetForNewLevel();
				// Levels mode adds 0.01 to the ball cap per level, up to 5: level 100 gives 3, and
				// level 300 and beyond give 5.
				_maxNrOfBalls = 2f + Stats.instance.currentLevel * 0.01f;
				_maxNrOfBalls = Mathf.Min(_maxNrOfBalls, 5f);
				_shuffleBagBallValueMultipliers.Add(0.02f, 10);
				_shuffleBagBallValueMultipliers.Add(0.05f, 4);
				_shuffleBagBallValueMultipliers.Add(0.08f, 2);
				_shuffleBagBallValueMultipliers.Add(0.11f, 1);
				_shuffleBagBallSizes.Add(1, 2);
				_shuffleBagBallSizes.Add(2, 4);
				_shuffleBagBallSizes.Add(3, 4);
				_shuffleBagBallSizes.Add(4, 2);
				Stats.instance.ballsNeededInCurrentLevel = CalcBallsNeededForLevel(Stats.instance.currentLevel);
				Debug.Log("ballsNeededInCurrentLevel: " + Stats.instance.ballsNeededInCurrentLevel);
				break;
			}
		}

		/// <summary>
		/// Level quota in size-1 balls. It starts at 20 and adds a step per level; the step shrinks
		/// by an amount set by the current total and never drops below a floor. Level 2 gives 22,
		/// level 3 gives 23.9 and level 4 gives 25.7; from 25 on, the step keeps falling by 0.1
		/// toward 0.25. The result is truncated, so levels 3 and 4 need 23 and 25.
		/// </summary>
		private int CalcBallsNeededForLevel(int levelNr)
		{
			float ballsNeeded = 20f;
			float step = 2f;
			for (int i = 0; i < levelNr - 1; i++)
			{
				ballsNeeded += step;
				if (ballsNeeded < 25f)
				{
					step -= 0.1f;
					step = Mathf.Max(step, 1f);
				}
				else if (ballsNeeded < 50f)
				{
					step -= 0.1f;
					step = Mathf.Max(step, 0.25f);
				}
				else if (ballsNeeded < 75f)
				{
					step -= 0.025f;
					step = Mathf.Max(step, 0.1f);
				}
				else if (ballsNeeded < 100f)
				{
					step -= 0.0125f;
					step = Mathf.Max(step, 0.05f);
				}
				else
				{
					step -= 0.00625f;
					step = Mathf.Max(step, 0.025f);
				}
			}
			return (int)ballsNeeded;
		}

		/// <summary>
		/// Pooled floating text on the floater layer. It is run once with zero time before being
		/// added, and UpdateEffects returns it to the pool once it reports Done.
		/// </summary>
		public void AddFloater(float x, float y, string text, float baseScale, float lifeTime = 0.5f)
		{
			Floater floater = _floaters.GetObject();
			floater.Reset(lifeTime, baseScale);
			floater.x = x;
			floater.y = y;
			floater.text = text;
			floater.Update(0f);
			_floaterLayer.AddChild(floater);
		}

		/// <summary>
		/// Coin-value overload: shows the amount with a "$" prefix at the default lifetime.
		/// </summary>
		public void AddFloater(float x, float y, int value, float baseScale)
		{
			AddFloater(x, y, "$" + value, baseScale);
		}

		/// <summary>
		/// Replaces any running shake rather than adding to it.
		/// </summary>
		public void Shake(float shakeTime, float shakeAmount)
		{
			_shaking = true;
			_shakeTime = shakeTime;
			_shakeAmount = shakeAmount;
		}

		/// <summary>
		/// Runs before Update each frame. While shake time remains or the laser is active, it picks
		/// a random offset within ±_shakeAmount. The offset goes to the game, fixed, GUI and
		/// background stages, and only the game stage also follows Core.offset.
		/// </summary>
		public void PreUpdate()
		{
			float shakeX = 0f;
			float shakeY = 0f;
			if (_shaking || _cannon.isLaserActive)
			{
				if (_shakeTime > 0f || _cannon.isLaserActive)
				{
					_shakeTime -= Core.time;
					shakeX = NMRandom.Range(0f - _shakeAmount, _shakeAmount);
					shakeY = NMRandom.Range(0f - _shakeAmount, _shakeAmount);
				}
				else
				{
					_shaking = false;
				}
			}
			// The amount decays toward zero every frame, so a shake fades even before its time
			// runs out; the laser holds it at 2.
			_shakeAmount = NMMath.Merge(_shakeAmount, 0f, 7f * Core.time);
			if (_cannon.isLaserActive)
			{
				_shakeAmount = 2f;
			}
			_gameStage.x = Core.offset.x + shakeX;
			_gameStage.y = Core.offset.y + shakeY;
			_gameStageFixed.x = shakeX;
			_gameStageFixed.y = shakeY;
			_guiStage.x = shakeX;
			_guiStage.y = shakeY;
			BallBlastMain.stageBackground.x = shakeX;
			BallBlastMain.stageBackground.y = shakeY;
			// Visible vertical bounds of the game area in game units after the camera offset.
			Core.topY = (0f - Core.offset.y) * Core.gameScaleInv + Core.gameHalfHeight;
			Core.bottomY = (0f - Core.offset.y) * Core.gameScaleInv - Core.gameHalfHeight;
		}

		/// <summary>
		/// Adds the single bouncing power-up container, with a strength tied to progress:
		/// (bulletsPerSecond − 3 + powerUpgrades − 1 + level) × 3, at least 3. For 5 shots a
		/// second, 3 power upgrades and level 4, that is (2 + 2 + 4) × 3 = 24.
		/// </summary>
		public void AddPowerUpBounce()
		{
			if (_powerUpContainerBounce == null)
			{
				_powerUpContainerBounce = new PowerUpContainerBounce();
			}
			int containerPower = Stats.instance.bulletsPerSecond - 3 + (Stats.instance.bulletPowerUpgradesBought - 1) + Stats.instance.currentLevel;
			containerPower *= 3;
			containerPower = Math.Max(3, containerPower);
			_ballsLayer1.AddChild(_powerUpContainerBounce);
			_powerUpContainerBounce.Reset(1, containerPower);
			_specials.Add(_powerUpContainerBounce);
		}

		/// <summary>
		/// Same as AddPowerUpBounce, for the sparkle variant used when Core.newPowerUpBall is set.
		/// </summary>
		public void AddPowerUpBounceSparkle()
		{
			if (_powerUpContainerBounceSparkle == null)
			{
				_powerUpContainerBounceSparkle = new PowerUpContainerBounceSparkle();
			}
			int containerPower = Stats.instance.bulletsPerSecond - 3 + (Stats.instance.bulletPowerUpgradesBought - 1) + Stats.instance.currentLevel;
			containerPower *= 3;
			containerPower = Math.Max(3, containerPower);
			_ballsLayer1.AddChild(_powerUpContainerBounceSparkle);
			_powerUpContainerBounceSparkle.Reset(1, containerPower);
			_specials.Add(_powerUpContainerBounceSparkle);
		}

		/// <summary>
		/// Runs the unlock check and shows a dialog for the first theme that is unlocked but not
		/// yet presented.
		/// </summary>
		public void CheckForNewThemeUnlock()
		{
			ThemeData.instance.CheckForThemesToUnlock();
			ThemeInfo themeInfo = ThemeData.instance.FindFirstUnlockedButUnAnimatedTheme();
			if (themeInfo != null)
			{
				OpenThemeUnlockDialog(themeInfo);
			}
		}

		/// <summary>
		/// Advances particles, floaters, bullets and the theme effect in every state Update
		/// reaches, so bullets keep flying during GameOver or Paused. Floaters use the given time,
		/// while particles always use Core.time. Loops run backwards so finished objects can be
		/// returned to their pools mid-loop.
		/// </summary>
		private void UpdateEffects(float time)
		{
			_particleSystem.Update(Core.time, 0f, 0f);
			for (int i = _floaters.objects.Count - 1; i >= 0; i--)
			{
				Floater floater = _floaters.objects[i];
				floater.Update(time);
				if (floater.state == FloaterStates.Done)
				{
					floater.RemoveFromContainer();
					_floaters.PutObject(floater);
				}
			}
			for (int i = _bulletPool.objects.Count - 1; i >= 0; i--)
			{
				Bullet bullet = _bulletPool.objects[i];
				bullet.Update();
				if (bullet.obsolete)
				{
					bullet.RemoveFromContainer();
					_bulletPool.PutObject(bullet);
				}
			}
			if (_currentThemeEffect != null)
			{
				_currentThemeEffect.Update();
			}
		}

		/// <summary>
		/// Called for each popped size-1 ball. Coin value accrues by Core.coinSpeed ×
		/// _coinMultiplier per call and is paid out in at most three coins, largest denomination
		/// first. With coinSpeed 0.4, the third call is the first to owe 1 coin.
		/// </summary>
		public void SpawnCoin(float xPos, float yPos)
		{
			_totalCoinsNeeded += Core.coinSpeed * _coinMultiplier;
			int coinsOwed = (int)(_totalCoinsNeeded - _totalCoinsCreated);
			int spawnChance = ((Stats.instance.coinUpgradesBought <= 2) ? 100 : 80);
			// After more than two coin upgrades, 20% of calls pay nothing; the owed amount stays
			// in the carry and a later call pays it.
			if (NMRandom.Int(100) >= spawnChance)
			{
				return;
			}
			for (int i = 0; coinsOwed > 0 && i < 3; i++)
			{
				int coinValue = 1;
				if (coinsOwed >= 1000)
				{
					coinValue = 1000;
				}
				else if (coinsOwed >= 250)
				{
					coinValue = 250;
				}
				else if (coinsOwed >= 100)
				{
					coinValue = 100;
				}
				else if (coinsOwed >= 50)
				{
					coinValue = 50;
				}
				else if (coinsOwed >= 10)
				{
					coinValue = 10;
				}
				else if (coinsOwed >= 5)
				{
					coinValue = 5;
				}
				else if (coinsOwed >= 2)
				{
					coinValue = 2;
				}
				Coin coin = _coins.GetObject();
				_totalCoinsCreated += coinValue;
				coin.Reset(xPos, yPos, coinValue);
				_coinsLayer.AddChild(coin);
				coinsOwed -= coinValue;
			}
		}

		/// <summary>
		/// Coins power-up: pays 25–35% of the average of the four upgrade prices, at least 50. The
		/// coins go straight to the coin bar from the pickup's position instead of into the play
		/// field.
		/// </summary>
		public void SpawnCoinBurst(Coin coin)
		{
			Vector2 pos = coin.container.LocalToOther(coin.GetPosition(), CoinBar.instance.stage);
			long payout = Stats.instance.CalcCurrentBulletFrequencePrice(needFree: true);
			long priceSum = Stats.instance.CalcCurrentBulletFrequencePrice(needFree: true) + Stats.instance.CalcCurrentBulletPowerPrice(needFree: true) + Stats.instance.CalcCurrentCoinUpgradePrice(needFree: true) + Stats.instance.CalcCurrentOfflineUpgradePrice(needFree: true);
			long averagePrice = priceSum / 4;
			payout = (long)(averagePrice * NMRandom.Range(0.25f, 0.35f));
			payout = Math.Max(50L, payout);
			// Up to 15 coins carry the payout, largest first, and the payout is cut off after 15.
			// The bar then gets filler coins up to 25 in total, each worth 1, 2, 5 or 10 with
			// equal odds, on top of the payout.
			int coinCount = 0;
			while (payout > 0 && coinCount < 15)
			{
				int amount = 1;
				if (payout >= 1000)
				{
					amount = 1000;
				}
				else if (payout >= 250)
				{
					amount = 250;
				}
				else if (payout >= 100)
				{
					amount = 100;
				}
				else if (payout >= 50)
				{
					amount = 50;
				}
				else if (payout >= 10)
				{
					amount = 10;
				}
				else if (payout >= 5)
				{
					amount = 5;
				}
				else if (payout >= 2)
				{
					amount = 2;
				}
				CoinBar.instance.CoinCollected(pos, amount, 3f);
				payout -= amount;
				coinCount++;
			}
			for (int i = coinCount; i < 25; i++)
			{
				int amount = 1;
				switch (NMRandom.Int(4))
				{
				case 1:
					amount = 2;
					break;
				case 2:
					amount = 5;
					break;
				case 3:
					amount = 10;
					break;
				}
				CoinBar.instance.CoinCollected(pos, amount, 3f);
			}
		}

		/// <summary>
		/// Coin drop in the play field. With doAveragePrice it drops 15–25% of the average upgrade
		/// price, at least 50, and nothing else. Otherwise it drops the cheapest current upgrade
		/// price, at least 100, then tops up to 25 coins with small random ones. For example,
		/// prices of 400, 300, 500 and 800 give 300, paid as 250 and 50, followed by 23 filler
		/// coins.
		/// </summary>
		public void SpawnPowerUpCoins(float xPos, float yPos, bool doAveragePrice)
		{
			Debug.Log("BallBlastGame.SpawnPowerUpCoins ============");
			long payout = Stats.instance.CalcCurrentBulletFrequencePrice(needFree: true);
			if (doAveragePrice)
			{
				long priceSum = Stats.instance.CalcCurrentBulletFrequencePrice(needFree: true) + Stats.instance.CalcCurrentBulletPowerPrice(needFree: true) + Stats.instance.CalcCurrentCoinUpgradePrice(needFree: true) + Stats.instance.CalcCurrentOfflineUpgradePrice(needFree: true);
				long averagePrice = priceSum / 4;
				payout = (long)(averagePrice * NMRandom.Range(0.15f, 0.25f));
				payout = Math.Max(50L, payout);
			}
			else
			{
				payout = Math.Min(payout, Stats.instance.CalcCurrentBulletPowerPrice(needFree: true));
				payout = Math.Min(payout, Stats.instance.CalcCurrentCoinUpgradePrice(needFree: true));
				payout = Math.Min(payout, Stats.instance.CalcCurrentOfflineUpgradePrice(needFree: true));
				payout = Math.Max(100L, payout);
			}
			int coinCount = 0;
			while (payout > 0 && coinCount < 15)
			{
				int coinValue = 1;
				if (payout >= 1000)
				{
					coinValue = 1000;
				}
				else if (payout >= 250)
				{
					coinValue = 250;
				}
				else if (payout >= 100)
				{
					coinValue = 100;
				}
				else if (payout >= 50)
				{
					coinValue = 50;
				}
				else if (payout >= 10)
				{
					coinValue = 10;
				}
				else if (payout >= 5)
				{
					coinValue = 5;
				}
				else if (payout >= 2)
				{
					coinValue = 2;
				}
				Coin coin = _coins.GetObject();
				coin.ResetForPowerUp(xPos, yPos, coinValue);
				_coinsLayer.AddChild(coin);
				payout -= coinValue;
				coinCount++;
			}
			if (doAveragePrice)
			{
				return;
			}
			for (int i = coinCount; i < 25; i++)
			{
				int coinValue = 1;
				switch (NMRandom.Int(4))
				{
				case 1:
					coinValue = 2;
					break;
				case 2:
					coinValue = 5;
					break;
				case 3:
					coinValue = 10;
					break;
				}
				Coin coin = _coins.GetObject();
				coin.ResetForPowerUp(xPos, yPos, coinValue);
				_coinsLayer.AddChild(coin);
			}
		}

		/// <summary>
		/// Puts a ball on the layer for its size; any size other than 2, 3 or 4 goes to layer 1.
		/// </summary>
		private void AddBall(Ball ball)
		{
			switch (ball.size)
			{
			case 2:
				_ballsLayer2.AddChild(ball);
				break;
			case 3:
				_ballsLayer3.AddChild(ball);
				break;
			case 4:
				_ballsLayer4.AddChild(ball);
				break;
			default:
				_ballsLayer1.AddChild(ball);
				break;
			}
		}

		/// <summary>
		/// Easy-mode ball. The value floor is the total upgrade count scaled by Lerp(0.1, 1,
		/// spawned/5), and at least 2. The first ball is size 2, and later sizes come from the bag.
		/// </summary>
		public void SpawnBallEasy()
		{
			int minValue = Stats.instance.bulletFrequencyUpgradesBought + Stats.instance.bulletPowerUpgradesBought;
			minValue = (int)(minValue * NMMath.Lerp(0.1f, 1f, _nrOfSpawnedBalls / 5f));
			minValue = Math.Max(2, minValue);
			int ballSize = 2;
			if (_nrOfSpawnedBalls != 0)
			{
				ballSize = _shuffleBagBallSizes.Next();
			}
			int rangeMin = 1;
			float valueMultiplier = _shuffleBagBallValueMultipliers.Next();
			long baseScore = Stats.instance.scoreGame;
			// Every third ball (0, 3, 6, ...) rolls against a quarter of the score, but never less
			// than the floor plus 1.
			if (_nrOfSpawnedBalls % 3 == 0)
			{
				baseScore /= 4;
				baseScore = Math.Max(baseScore, minValue + 1);
				valueMultiplier = Mathf.Min(valueMultiplier, 0.9f);
			}
			// The upper bound is the score times the drawn multiplier, at least the floor, then
			// scaled by Core.firePower. For example, score 1000, multiplier 0.06 and firePower 2
			// give 60 × 2 = 120.
			int rangeMax = (int)(baseScore * valueMultiplier);
			rangeMax = Math.Max(minValue, rangeMax);
			rangeMax = (int)(rangeMax * Core.firePower);
			int ballValue = NMRandom.Range(rangeMin, rangeMax);
			// Up to ten rerolls try to stay within Core.maxBallValue; if they all miss, the last
			// roll stands.
			for (int i = 0; i < 10; i++)
			{
				if ((float)ballValue <= Core.maxBallValue)
				{
					break;
				}
				ballValue = NMRandom.Range(rangeMin, rangeMax);
			}
			// The third ball gets the floor added on top.
			if (_nrOfSpawnedBalls == 2)
			{
				ballValue += minValue;
			}
			Ball ball = _balls.GetObject();
			ball.Reset(ballSize, ballValue);
			AddBall(ball);
			_nrOfSpawnedBalls++;
		}

		/// <summary>
		/// Same as SpawnBallEasy, except that the quarter-score reduction applies to every ball
		/// while Core.recordMode is set, instead of to every third ball.
		/// </summary>
		public void SpawnBallNormal()
		{
			int minValue = Stats.instance.bulletFrequencyUpgradesBought + Stats.instance.bulletPowerUpgradesBought;
			minValue = (int)(minValue * NMMath.Lerp(0.1f, 1f, _nrOfSpawnedBalls / 5f));
			minValue = Math.Max(2, minValue);
			int ballSize = 2;
			if (_nrOfSpawnedBalls != 0)
			{
				ballSize = _shuffleBagBallSizes.Next();
			}
			int rangeMin = 1;
			float valueMultiplier = _shuffleBagBallValueMultipliers.Next();
			long baseScore = Stats.instance.scoreGame;
			if (Core.recordMode)
			{
				baseScore /= 4;
				baseScore = Math.Max(baseScore, minValue + 1);
				valueMultiplier = Mathf.Min(valueMultiplier, 0.9f);
			}
			int rangeMax = (int)(baseScore * valueMultiplier);
			rangeMax = Math.Max(minValue, rangeMax);
			rangeMax = (int)(rangeMax * Core.firePower);
			int ballValue = NMRandom.Range(rangeMin, rangeMax);
			for (int i = 0; i < 10; i++)
			{
				if ((float)ballValue <= Core.maxBallValue)
				{
					break;
				}
				ballValue = NMRandom.Range(rangeMin, rangeMax);
			}
			if (_nrOfSpawnedBalls == 2)
			{
				ballValue += minValue;
			}
			Ball ball = _balls.GetObject();
			ball.Reset(ballSize, ballValue);
			AddBall(ball);
			_nrOfSpawnedBalls++;
		}

		/// <summary>
		/// Levels-mode ball. Nothing spawns once the level's quota of size-1 equivalents has been
		/// issued.
		/// </summary>
		public void SpawnBallLevels()
		{
			if (_nrOfSpawnedSmallBallsTotal >= Stats.instance.ballsNeededInCurrentLevel)
			{
				return;
			}
			int minValue = Stats.instance.bulletFrequencyUpgradesBought + Stats.instance.bulletPowerUpgradesBought;
			minValue = (int)(minValue * NMMath.Lerp(0.1f, 1f, _nrOfSpawnedBalls / 5f));
			minValue = Math.Max(2, minValue);
			int ballSize = 2;
			if (_nrOfSpawnedBalls != 0)
			{
				ballSize = _shuffleBagBallSizes.Next();
			}
			// Shrinks the drawn size until the ball's contained small balls fit in what is left of
			// the quota, but not below size 1.
			int quotaLeft = Stats.instance.ballsNeededInCurrentLevel - _nrOfSpawnedSmallBallsTotal;
			while (Core.CalcNrOfContainedBallsForSize(ballSize) > quotaLeft)
			{
				ballSize--;
			}
			ballSize = Mathf.Max(ballSize, 1);
			// Values start from the level number and are based on the level score plus 10 per
			// level, scaled by the fire power fixed at level start.
			int rangeMin = Stats.instance.currentLevel;
			float valueMultiplier = _shuffleBagBallValueMultipliers.Next();
			long baseScore = Stats.instance.scoreLevel + Stats.instance.currentLevel * 10;
			if (_nrOfSpawnedBalls % 3 == 0)
			{
				baseScore /= 4;
				baseScore = Math.Max(baseScore, minValue + 1);
				valueMultiplier = Mathf.Min(valueMultiplier, 0.9f);
			}
			int rangeMax = (int)(baseScore * valueMultiplier);
			rangeMax = Math.Max(minValue, rangeMax);
			rangeMax = (int)(rangeMax * Core.firePowerAtStartOfLevel);
			// Keeps the range non-empty when the computed bound is at or below the level number.
			if (rangeMin >= rangeMax)
			{
				rangeMax = rangeMin + 1;
			}
			int ballValue = NMRandom.Range(rangeMin, rangeMax);
			for (int i = 0; i < 10; i++)
			{
				if ((float)ballValue <= Core.maxBallValue)
				{
					break;
				}
				ballValue = NMRandom.Range(rangeMin, rangeMax);
			}
			// Whatever the rerolls give, the value is capped at twice Core.maxBallValue.
			ballValue = (int)Mathf.Min(ballValue, Core.maxBallValue * 2f);
			// During the first second of a level, balls are worth exactly the level number.
			if (_playTimeInLevel <= 1f)
			{
				ballValue = Stats.instance.currentLevel;
			}
			int containedBalls = Core.CalcNrOfContainedBallsForSize(ballSize);
			// The ball that completes the quota gets a quarter of its value, at least 1.
			if (_nrOfSpawnedSmallBallsTotal + containedBalls >= Stats.instance.ballsNeededInCurrentLevel)
			{
				ballValue /= 4;
				ballValue = Mathf.Max(ballValue, 1);
			}
			Ball ball = _balls.GetObject();
			ball.Reset(ballSize, ballValue);
			AddBall(ball);
			_nrOfSpawnedSmallBallsTotal += containedBalls;
			_nrOfSpawnedBalls++;
			_checkPowerUpSpawn = true;
		}

		/// <summary>
		/// Places a boss child ball at a given spot. With bosses v2 it is an ordinary pooled ball,
		/// valued like SpawnBallLevels but without the floor ramp or rerolls, and it does not count
		/// toward the level quota. Otherwise it is a BossMini special with a fifth of the level's
		/// boss power.
		/// </summary>
		public void SpawnBossBall(float xPos, float yPos, int size)
		{
			if (Core.bossesV2Enabled)
			{
				int minValue = Stats.instance.bulletFrequencyUpgradesBought + Stats.instance.bulletPowerUpgradesBought;
				float valueMultiplier = _shuffleBagBallValueMultipliers.Next();
				long baseScore = Stats.instance.scoreLevel + Stats.instance.currentLevel * 10;
				int rangeMax = (int)(baseScore * valueMultiplier);
				rangeMax = Math.Max(minValue, rangeMax);
				rangeMax = (int)(rangeMax * Core.firePowerAtStartOfLevel);
				int ballValue = NMRandom.Range(Stats.instance.currentLevel, rangeMax);
				Ball ball = _balls.GetObject();
				ball.Reset(size, ballValue);
				ball.MoveToLocation(xPos, yPos, NMRandom.Neg() < 0f);
				AddBall(ball);
			}
			else
			{
				Special special = new BossMini();
				special.Reset(size, Stats.instance.bossPowerInCurrentLevel / 5);
				special.MoveToLocation(xPos, yPos, NMRandom.Neg() < 0f);
				AddBall(special);
				_specials.Add(special);
			}
		}

		/// <summary>
		/// Spawn step for Playing; nothing spawns in the first 0.5 s or while the laser is on.
		/// </summary>
		private void SpawnBall()
		{
			if (_playTimeInLevel < 0.5f || _cannon.isLaserActive)
			{
				return;
			}
			// On boss levels, a BossEight is added when no special exists. Its power is the fire
			// power at level start × bullets per second × a multiplier rising from 15 at level 0
			// to 35 at level 150. Level 75 with fire power 10 at 6 shots per second gives 10 × 6 ×
			// 25 = 1500.
			if (Stats.instance.IsBossLevel() && _specials.Count <= 0)
			{
				float bossPowerMultiplier = NMMath.Lerp_clamp_ease(15f, 35f, Stats.instance.currentLevel / 150f, EaseMethods.easeMethodLinear);
				Stats.instance.bossPowerHitsInCurrentLevel = 0;
				Stats.instance.bossPowerInCurrentLevel = (int)(Core.firePowerAtStartOfLevel * Core.bulletsPerSecond * bossPowerMultiplier);
				Special special = new BossEight(Stats.instance.bossPowerInCurrentLevel);
				AddBall(special);
				_specials.Add(special);
				BossMessage.instance.Show();
				ShowBorder(_borderWarningColor);
				_warning = true;
				_warningTimer = 3f;
			}
			// Boss levels never spawn ordinary balls through this path.
			if (!Stats.instance.IsBossLevel())
			{
				switch (Core.gameMode)
				{
				case GameModes.Easy:
					SpawnBallEasy();
					break;
				case GameModes.Normal:
					SpawnBallNormal();
					break;
				case GameModes.Levels:
					SpawnBallLevels();
					break;
				}
			}
		}

		/// <summary>
		/// True while a special on a boss level is still in its Spawning state; firing is held back
		/// during that time.
		/// </summary>
		private bool IsBossAppearing()
		{
			if (Stats.instance.IsBossLevel() && _specials.Count > 0)
			{
				foreach (Special special in _specials)
				{
					if (special.ballState == BallStates.Spawning)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Fires the bullets owed since the screen was first held. The count is the whole part of
		/// held time × bullets per second, minus the bullets already fired, and at least 1. Holding
		/// 0.5 s at 8 per second with 3 already fired gives 1.
		/// </summary>
		private void SpawnBullets()
		{
			// Zeroing both counters while a boss appears or the laser runs prevents a burst of
			// owed bullets afterwards.
			if (IsBossAppearing() || _cannon.isLaserActive)
			{
				_touchedTime = 0.0;
				_nrOfSpawnedBullets = 0;
				return;
			}
			string bulletPath = _cannon.cannonInfo.bulletPath;
			int bulletCount = Math.Max((int)(_touchedTime * Core.bulletsPerSecond) - _nrOfSpawnedBullets, 1);
			float outX = _cannon.x;
			float outY = _cannon.y + _cannon.height * 1.5f;
			// A GetBulletOut result of positive infinity keeps the fallback point 1.5 cannon
			// heights above the cannon.
			Vector2 bulletOut = _cannon.GetBulletOut();
			if (!bulletOut.Equals(Vector2.positiveInfinity))
			{
				outX = bulletOut.x;
				outY = bulletOut.y;
			}
			// Bullets fan out 3 units apart around the cannon. With 3 bullets, halfSpan is 3 and
			// the end x values are x − 3, x and x + 3.
			float halfSpan = (bulletCount - 1) * 3f * 0.5f;
			for (int i = 0; i < bulletCount; i++)
			{
				_totalBulletPowerNeeded += Core.firePower;
				int bulletPower = (int)(_totalBulletPowerNeeded - _totalBulletPowerCreated);
				_totalBulletPowerCreated += bulletPower;
				float endX = _cannon.x - halfSpan + i * 3;
				Bullet bullet = _bulletPool.GetObject();
				bullet.Reset(outX, endX, outY, bulletPower, 0f, bulletPath);
				_bulletsLayer.AddChild(bullet);
				_nrOfSpawnedBullets++;
			}
			// Split adds one pair per volley on the sub-layer, at plain fire power, with ±20 as
			// the extra Reset argument where normal bullets pass 0.
			if (Core.split)
			{
				Bullet rightBullet = _bulletPool.GetObject();
				rightBullet.Reset(_cannon.x, _cannon.x, outY, (int)Core.firePower, 20f, bulletPath);
				_bulletsSubLayer.AddChild(rightBullet);
				Bullet leftBullet = _bulletPool.GetObject();
				leftBullet.Reset(_cannon.x, _cannon.x, outY, (int)Core.firePower, -20f, bulletPath);
				_bulletsSubLayer.AddChild(leftBullet);
			}
			// Each live satellite fires one bullet from its own x at the main cannon's muzzle
			// height.
			if (_satellites.Count > 0)
			{
				foreach (Cannon satellite in _satellites)
				{
					if (satellite.satelliteState == SatelliteStates.Alive)
					{
						Bullet satelliteBullet = _bulletPool.GetObject();
						satelliteBullet.Reset(satellite.x, satellite.x, outY, (int)Core.firePower, 0f, bulletPath);
						_bulletsSubLayer.AddChild(satelliteBullet);
						satellite.Fire();
					}
				}
			}
			if (bulletCount > 0)
			{
				SoundPlayer.instance.PlaySound("Fire");
				_cannon.Fire();
			}
		}

		/// <summary>
		/// Dust particle at the ball's bottom edge in screen coordinates, scaled by the ball's
		/// size.
		/// </summary>
		public void BallHitFloor(Ball ball)
		{
			GameRoomMgr.AddParticle("Prefabs/Particle/BallDust", instance.LocalToScreen(new Vector2(ball.x, ball.y - ball.height * 0.5f)), delegate(ParticleManager particleManager)
			{
				particleManager.transform.localScale = new Vector3(ball.size, ball.size, ball.size);
			});
		}

		/// <summary>
		/// Hands out the reward for a special that has just been destroyed.
		/// </summary>
		private void PopSpecial(Special special)
		{
			switch (special.specialType)
			{
			case SpecialTypes.BossEight:
				if (!Core.disableCoins)
				{
					SpawnPowerUpCoins(special.x, special.y, doAveragePrice: false);
				}
				// In Levels mode a boss counts as beaten only once the capped hit total reaches
				// its power, and beating it wins the level.
				if (Core.gameMode == GameModes.Levels && Stats.instance.bossPowerHitsInCurrentLevel >= Stats.instance.bossPowerInCurrentLevel)
				{
					_levelResult = LevelResult.Won;
					Stats.instance.highestLevelBeaten = Stats.instance.currentLevel;
					Stats.instance.currentLevelAttempts = 0;
				}
				break;
			case SpecialTypes.PowerUpContainerSpecial:
				AddPowerUpOnSpot(special.x, special.y);
				// Confetti is pushed 40 units to one side or the other, depending on the sign of
				// the container's velocityY.
				instance.AddConfettiOnSpot(special.x, special.y, 40 * ((special.velocityY > 0f) ? 1 : (-1)));
				if (_currentThemeEffect != null)
				{
					_currentThemeEffect.BallBlastAt(special.x, special.y, special.size);
				}
				Shake(0.25f, 2f);
				break;
			}
		}

		/// <summary>
		/// Removes everything marked Obsolete; the backward loops keep indices valid during
		/// removal.
		/// </summary>
		private void RemoveBallsAndSpecials()
		{
			for (int i = _balls.objects.Count - 1; i >= 0; i--)
			{
				Ball ball = _balls.objects[i];
				if (ball.ballState == BallStates.Obsolete)
				{
					ball.RemoveFromContainer();
					_balls.PutObject(ball);
				}
			}
			for (int i = _specials.Count - 1; i >= 0; i--)
			{
				Special special = _specials[i];
				if (special.ballState == BallStates.Obsolete)
				{
					special.RemoveFromContainer();
					_specials.Remove(special);
				}
			}
		}

		/// <summary>
		/// Applies damage to a ball: particles, score from the amount Hit returns, and on
		/// destruction the split, the coin and the effects.
		/// </summary>
		private void HitBall(Ball ball, Vector2 hitPos, int power)
		{
			Vector2 hitOffset = new Vector2(hitPos.x - ball.x, hitPos.y - ball.y);
			ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Blank2", _particleLayer);
			Effects.initEmitter_Bullet_Hit(emitter, hitPos, 15f, 0.5f, ball.color, 0f - RXUtils.GetAngle(hitOffset));
			int damage = ball.Hit(power);
			Stats.instance.scoreGame += damage;
			Stats.instance.scoreLevel += damage;
			ScoreBoard.instance.IncScore(damage);
			// Written as !(0 < value), which also treats NaN as destroyed.
			if (!(0f < ball.value))
			{
				Stats.instance.ballsBlastedTotal++;
				UserEventManager.TriggerEvent("Ball_Split");
				AudioManager.Instance.PlayNewSound("BallSplit");
				SoundPlayer.instance.PlaySound("Break", NMRandom.Range(1f, 1.2f));
				// Sizes above 1 split into two balls one size smaller, each with half the original
				// value truncated (15 gives 7 and 7), placed to the left and right of the parent.
				// They are added to this container directly, not to a size layer through AddBall.
				if (ball.size > 1)
				{
					Ball leftHalf = _balls.GetObject();
					leftHalf.Reset(ball.size - 1, (int)(ball.originalValue / 2f));
					leftHalf.Split(ball.x - (ball.width - leftHalf.width) * 0.5f, ball.unscaledPosY, left: true);
					AddChild(leftHalf);
					Ball rightHalf = _balls.GetObject();
					rightHalf.Reset(ball.size - 1, (int)(ball.originalValue / 2f));
					rightHalf.Split(ball.x + (ball.width - leftHalf.width) * 0.5f, ball.unscaledPosY, left: false);
					AddChild(rightHalf);
				}
				else
				{
					// Only size-1 pops count toward the level quota and drop coins.
					Stats.instance.ballsPoppedInCurrentLevel++;
					if (!Core.disableCoins)
					{
						SpawnCoin(ball.x, ball.y);
					}
				}
				if (_currentThemeEffect != null)
				{
					_currentThemeEffect.BallBlastAt(ball.x, ball.y, ball.size);
				}
				Shake(0.25f, 2f);
				// Marking the ball Obsolete leaves its removal to RemoveBallsAndSpecials.
				ball.ballState = BallStates.Obsolete;
			}
		}

		/// <summary>
		/// The laser is a vertical beam at the cannon's x. For each ball the beam crosses, the
		/// lower intersection lies at y − sqrt(r² − dx²), and the lowest one wins. With r 10 and dx
		/// 6, 10² − 6² = 64, so the hit is 8 below the centre.
		/// </summary>
		private void CheckBallAndLaserCollisions()
		{
			Vector2 position = _cannon.GetPosition();
			Ball nearestBall = null;
			float nearestY = float.MaxValue;
			for (int i = _balls.objects.Count - 1; i >= 0; i--)
			{
				Ball candidate = _balls.objects[i];
				float radius = candidate.width * 0.5f;
				if (candidate.ballState != BallStates.Obsolete && position.x > candidate.x - radius && position.x < candidate.x + radius)
				{
					float dx = position.x - candidate.x;
					float dy = Mathf.Sqrt(radius * radius - dx * dx);
					dy = Mathf.Abs(dy);
					if (candidate.y - dy < nearestY)
					{
						nearestBall = candidate;
						nearestY = candidate.y - dy;
					}
				}
			}
			if (nearestBall != null)
			{
				Vector2 hitPoint = new Vector2(position.x, nearestY);
				_cannon.SetLaserHitPoint(hitPoint);
				nearestBall.laserHitTime += Core.time;
				// Damage starts after 0.05 s of accumulated beam time and is value × 50 × frame
				// time, at least 1. A value of 40 with a 0.016 s frame gives 32.
				if (nearestBall.laserHitTime > 0.05f)
				{
					int damage = (int)(nearestBall.value * 50f * Core.time);
					damage = Mathf.Max(1, damage);
					HitBall(nearestBall, hitPoint, damage);
					RemoveBallsAndSpecials();
					// Each damage tick resets the laser's activeTime, so the 3 s limit in
					// UpdateCannon counts from the last hit.
					_cannon.laser.activeTime = 0f;
				}
			}
			else
			{
				_cannon.SetLaserHitPoint(new Vector2(0f, Core.gameHeight));
			}
		}

		/// <summary>
		/// Resolves this frame's bullet hits; with the laser on, only the beam is checked. Each
		/// bullet tests specials first and then balls, and it is spent on its first hit.
		/// </summary>
		private void CheckBallAndBulletCollisions()
		{
			bool needsRemoval = false;
			bool ballSplit = false;
			if (_cannon.isLaserActive)
			{
				CheckBallAndLaserCollisions();
				return;
			}
			for (int i = 0; i < _bulletPool.objects.Count; i++)
			{
				Bullet bullet = _bulletPool.objects[i];
				for (int j = 0; j < _specials.Count; j++)
				{
					Special special = _specials[j];
					if (bullet.obsolete || !special.CollidesWith(bullet))
					{
						continue;
					}
					bullet.obsolete = true;
					SoundPlayer.instance.PlaySound("Ball_Hit");
					Vector2 hitOffset = new Vector2(bullet.x - special.x, bullet.y - special.y);
					ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Blank2", _particleLayer);
					Effects.initEmitter_Bullet_Hit(emitter, bullet.GetPosition(), 15f, 0.5f, special.hitColor, 0f - RXUtils.GetAngle(hitOffset));
					int damage = special.Hit(bullet.power);
					// Only the main boss adds score and boss progress, and the progress is capped
					// at the boss's power.
					if (special.isMainBoss)
					{
						Stats.instance.scoreGame += damage;
						Stats.instance.scoreLevel += damage;
						ScoreBoard.instance.IncScore(damage);
						Stats.instance.bossPowerHitsInCurrentLevel += damage;
						if (Stats.instance.bossPowerHitsInCurrentLevel > Stats.instance.bossPowerInCurrentLevel)
						{
							Stats.instance.bossPowerHitsInCurrentLevel = Stats.instance.bossPowerInCurrentLevel;
						}
					}
					// Pops each special once: the Obsolete check stops a second bullet in the same
					// frame from repeating the reward.
					if (special.value <= 0f && special.ballState != BallStates.Obsolete)
					{
						if (_currentThemeEffect != null)
						{
							_currentThemeEffect.BallBlastAt(special.x, special.y, 2f);
						}
						special.ballState = BallStates.Obsolete;
						Shake(0.25f, 2f);
						PopSpecial(special);
					}
					needsRemoval = true;
					break;
				}
				for (int j = _balls.objects.Count - 1; j >= 0; j--)
				{
					Ball ball = _balls.objects[j];
					// A quick vertical band check runs before the circle test.
					if (!bullet.obsolete && ball.ballState != BallStates.Obsolete && bullet.y >= ball.y - ball.height * 0.5f && bullet.y <= ball.y + ball.height * 0.5f && NMMath.PointIsInsideCircle(bullet.GetPosition(), ball.x, ball.y, ball.radius))
					{
						bullet.obsolete = true;
						SoundPlayer.instance.PlaySound("Ball_Hit");
						HitBall(ball, bullet.GetPosition(), bullet.power);
						if (ball.value <= 0f)
						{
							if (ball.size > 1)
							{
								ballSplit = true;
							}
							needsRemoval = true;
							break;
						}
					}
					// After a split the whole scan stops for this frame, so the new halves added
					// by HitBall are not tested against the remaining bullets until the next
					// frame.
					if (ballSplit)
					{
						break;
					}
				}
				if (ballSplit)
				{
					break;
				}
			}
			// Removal waits until the loops end, so list indices stay valid during the scan.
			if (needsRemoval)
			{
				RemoveBallsAndSpecials();
			}
		}

		/// <summary>
		/// Boss entrance impact at the boss message's position, converted into the front effects
		/// layer; it runs only when a theme effect exists.
		/// </summary>
		public void AddSmashAt()
		{
			if (_currentThemeEffect != null)
			{
				Vector2 smashPos = BossMessage.instance.container.LocalToOther(BossMessage.instance.GetPosition(), _effectsLayerFront);
				float smashScale = 2f;
				_currentThemeEffect.AddSpikes(smashPos.x, smashPos.y, 10, ThemeManager.instance.effectsColor, 1f);
				_currentThemeEffect.AddFlash(smashPos.x, smashPos.y, Color.white, smashScale * 0.1f, 3f);
				ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particles/Dust", Core.effectsLayerFront);
				Effects.initEmitter_Blast_Dust(emitter, smashPos, 12f * smashScale, new Color(0.8f, 0.8f, 0.8f));
			}
		}

		/// <summary>
		/// Loses the round. Playing sends GameOver at the end of the same frame, because the result
		/// is no longer Unknown.
		/// </summary>
		private void MainCannonHit()
		{
			_cannon.gameOver = true;
			_levelResult = LevelResult.Lost;
			Stats.instance.currentLevelAttempts++;
			AudioManager.Instance.PlayNewSound("GameOver");
		}

		/// <summary>
		/// When the main cannon is protected by the laser, invincibility or a shield, no cannon is
		/// checked, satellites included.
		/// </summary>
		private bool CheckBallAndCannonCollisions()
		{
			if (_cannon.isLaserActive || _cannon.isInvincible || _cannon.IsShieldActive())
			{
				return false;
			}
			// Every cannon in the pool is checked, the main one included. A satellite that is hit
			// takes damage and checking goes on, while a hit on the main cannon ends the check and
			// returns true.
			for (int i = _cannons.objects.Count - 1; i >= 0; i--)
			{
				Cannon cannon = _cannons.objects[i];
				if (cannon.isInvincible || cannon.IsShieldActive() || cannon.satelliteState != SatelliteStates.Alive)
				{
					continue;
				}
				foreach (Ball ball in _balls.objects)
				{
					if (!cannon.CheckBallCollision(ball))
					{
						continue;
					}
					cannon.Blink();
					cannon.OnHit();
					if (cannon.cannonType == CannonTypes.Main)
					{
						ball.Blink();
						MainCannonHit();
						return true;
					}
					cannon.Hit();
				}
				foreach (Special special in _specials)
				{
					if (!cannon.CheckBallCollision(special))
					{
						continue;
					}
					cannon.Blink();
					cannon.OnHit();
					if (cannon.cannonType == CannonTypes.Main)
					{
						special.Blink();
						MainCannonHit();
						return true;
					}
					cannon.Hit();
				}
			}
			return false;
		}

		/// <summary>
		/// Size-1 equivalents on screen: a ball of size s counts 2^(s−1), so a size 3 ball and a
		/// size 1 ball give 5. Specials and other sizes count 0.
		/// </summary>
		private int CountPotentialNrOfBalls()
		{
			int count = 0;
			foreach (Ball ball in _balls.objects)
			{
				switch (ball.size)
				{
				case 1:
					count++;
					break;
				case 2:
					count += 2;
					break;
				case 3:
					count += 4;
					break;
				case 4:
					count += 8;
					break;
				case 5:
					count += 16;
					break;
				}
			}
			return count;
		}

		/// <summary>
		/// Counts balls in their Normal state; Update eases Core.ballAppearSpeed toward 1 when
		/// there are none.
		/// </summary>
		private int CountNormalBalls()
		{
			int count = 0;
			foreach (Ball ball in _balls.objects)
			{
				if (ball.ballState == BallStates.Normal)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Blinks always update; movement stops during _ballsPauseTime and in SecondChance or
		/// Paused.
		/// </summary>
		private void UpdateBalls()
		{
			foreach (Ball ball in _balls.objects)
			{
				ball.UpdateBlink();
			}
			if (_ballsPauseTime > 0f)
			{
				_ballsPauseTime -= Core.time;
			}
			else if (_stateMachine.state != GameStates.SecondChance && _stateMachine.state != GameStates.Paused)
			{
				foreach (Ball ball in _balls.objects)
				{
					ball.Update();
				}
				for (int i = _specials.Count - 1; i >= 0; i--)
				{
					_specials[i].Update();
				}
			}
		}

		/// <summary>
		/// Moves coins and collects those near the main cannon; coins that report obsolete are
		/// returned to the pool without being collected.
		/// </summary>
		private void UpdateCoins()
		{
			if (_stateMachine.state == GameStates.Paused)
			{
				return;
			}
			for (int i = _coins.objects.Count - 1; i >= 0; i--)
			{
				Coin coin = _coins.objects[i];
				coin.Update();
				// The pickup test compares the squared distance with (coin width + cannon width) ×
				// 6. Widths of 20 and 60 give 480, a reach of about 21.9 units.
				if (NMMath.calcSquaredDistance(coin.x, coin.y, _cannon.x, _cannon.y) < (coin.width + _cannon.width) * 6f)
				{
					// A negative coinValue marks a power-up pickup, and its type selects the
					// effect below.
					if (coin.coinValue < 0)
					{
						ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particles/Sparkle", _particleLayer);
						Effects.InitEmitter_Power_Up_Star_Blast(emitter, new Vector2(coin.x, coin.y), 40f);
						float lifeTime = 1.5f;
						switch (coin.powerUpType)
						{
						case PowerUpTypes.Shield:
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("SHIELD"), 0.35f, lifeTime);
							_cannon.ActivateShield();
							break;
						case PowerUpTypes.Freeze:
						{
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("FREEZE"), 0.35f, lifeTime);
							Core.frozenTimer = Defines.FREEZE_TIME;
							Core.frozen = true;
							ParticleEmitter leftEmitter = _particleSystem.AddParticleEmitter("Particles/Freeze", _particleLayer);
							Effects.InitEmitter_Freeze(leftEmitter, 0f - Core.gameHalfWidth + 10f, 10f, 10);
							ParticleEmitter rightEmitter = _particleSystem.AddParticleEmitter("Particles/Freeze", _particleLayer);
							Effects.InitEmitter_Freeze(rightEmitter, Core.gameHalfWidth - 10f, 10f, 10);
							ParticleEmitter middleEmitter = _particleSystem.AddParticleEmitter("Particles/Freeze", _particleLayer);
							Effects.InitEmitter_Freeze(middleEmitter, 0f, Core.gameHalfWidth, 5);
							CreateSnowBurst(coin.x, coin.y);
							ShowBorder(_borderFreezeColor);
							AudioManager.Instance.PlayNewSound("Freeze");
							break;
						}
						case PowerUpTypes.Split:
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("SPLIT"), 0.35f, lifeTime);
							Core.split = true;
							Core.splitTimer = Defines.SPLIT_TIME;
							break;
						case PowerUpTypes.Coins2:
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("COINS"), 0.35f, lifeTime);
							SpawnCoinBurst(coin);
							break;
						case PowerUpTypes.Satellite:
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("EXTRA_CANNON"), 0.35f, lifeTime);
							AddSatellite();
							ReAttachSatellites();
							break;
						case PowerUpTypes.Ghost:
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("GHOST"), 0.35f, lifeTime);
							_cannon.Ghost();
							break;
						case PowerUpTypes.Laser:
						{
							AddFloater(coin.x, coin.y, TextManager.GetInstance().GetText("FEVER"), 0.35f, lifeTime);
							_cannon.ActivateLaser();
							_laserEmitter = _particleSystem.AddParticleEmitter("Particles/Sparkle", _particleLayer);
							Effects.InitEmitter_Laser(_laserEmitter, 0f, Core.gameWidth, 30);
							foreach (Cannon satellite in _satellites)
							{
								satellite.Glow();
							}
							// Any earlier cover is removed first, so only one laser cover exists.
							if (_laserCover != null)
							{
								_laserCover.RemoveFromContainer();
								_laserCover = null;
							}
							_laserCover = new FSprite("Blank");
							_laserCover.color = Color.black;
							_laserCover.alpha = 0.5f;
							_laserCover.width = Core.gameWidth * 2f;
							_laserCover.height = Core.gameHeight * 2f;
							_backLayer.AddChild(_laserCover);
							Go.to(_laserCover, 1f, new TweenConfig().floatProp("alpha", 0.75f));
							break;
						}
						}
					}
					else
					{
						if (!Core.hideFloaters)
						{
							AddFloater(coin.x, coin.y, coin.coinValue, 0.35f);
						}
						SoundPlayer.instance.PlaySound("Coin");
						AudioManager.Instance.PlayNewSound("CollectCoin");
						CoinBar.instance.CoinCollected(coin, (_stateMachine.state == GameStates.Playing) ? 3 : 100000);
					}
					coin.RemoveFromContainer();
					_coins.PutObject(coin);
				}
				else if (coin.obsolete)
				{
					coin.RemoveFromContainer();
					_coins.PutObject(coin);
				}
			}
		}

		/// <summary>
		/// Switches to a random unlocked theme if the setting is on, unless a theme unlock dialog
		/// has just asked to keep the current theme once.
		/// </summary>
		private void RandomizeTheme()
		{
			if (Settings.instance.randomizeTheme && !_skipNextThemeRandomize)
			{
				ThemeInfo randomUnlockedThemeInfo = ThemeData.instance.GetRandomUnlockedThemeInfo();
				if (randomUnlockedThemeInfo != null)
				{
					randomUnlockedThemeInfo.selected = true;
					ThemeData.instance.Save();
					ThemeManager.instance.SwitchToTheme(randomUnlockedThemeInfo.themeId);
				}
			}
			_skipNextThemeRandomize = false;
		}

		/// <summary>
		/// Picks a random unlocked cannon when the setting is on, saves it as active and reapplies
		/// the skin to every cannon.
		/// </summary>
		private void RandomizeCannon()
		{
			if (Settings.instance.randomizeCannon)
			{
				CannonInfo randomUnlockedCannonInfo = CannonData.instance.GetRandomUnlockedCannonInfo();
				if (randomUnlockedCannonInfo != null)
				{
					Settings.instance.activeCannon = randomUnlockedCannonInfo.cannonId;
					Settings.instance.Save();
					SetCannonSkin();
				}
			}
		}

		/// <summary>
		/// Swaps in a fresh pool created with 100 as its second argument; later spawns, updates and
		/// CleanUp use only the new pool.
		/// </summary>
		public void ResetBalls()
		{
			_balls = new ObjectPool<Ball>(() => new Ball(), 100);
		}

		/// <summary>
		/// Weights of 2, 2, 3, 3, 2 and 1 make thirteen entries, so the laser is 1 in 13.
		/// </summary>
		private void FillPowerUpsShuffleBag()
		{
			_shuffleBagPowerUpTypes.Add(PowerUpTypes.Shield, 2);
			_shuffleBagPowerUpTypes.Add(PowerUpTypes.Freeze, 2);
			_shuffleBagPowerUpTypes.Add(PowerUpTypes.Split, 3);
			_shuffleBagPowerUpTypes.Add(PowerUpTypes.Coins2, 3);
			_shuffleBagPowerUpTypes.Add(PowerUpTypes.Satellite, 2);
			_shuffleBagPowerUpTypes.Add(PowerUpTypes.Laser, 1);
		}

		/// <summary>
		/// The bag is emptied and refilled on every call, so each drop starts from the full
		/// thirteen entries.
		/// </summary>
		public void AddPowerUpOnSpot(float x, float y)
		{
			_shuffleBagPowerUpTypes.Clear();
			FillPowerUpsShuffleBag();
			if (_shuffleBagPowerUpTypes.Size() > 0)
			{
				PowerUpTypes powerUpType = _shuffleBagPowerUpTypes.Next();
				if (powerUpType == PowerUpTypes.Coins)
				{
					SpawnPowerUpCoins(x, y, doAveragePrice: true);
					return;
				}
				// The power-up travels as a pooled coin, and UpdateCoins applies it when the
				// cannon reaches it.
				Coin coin = _coins.GetObject();
				coin.Reset(x, y, powerUpType);
				_coinsLayer.AddChild(coin);
			}
		}

		/// <summary>
		/// The back confetti is created once and moved behind the other children of the power-up
		/// layer.
		/// </summary>
		public void AddConfettiOnSpot(float x, float y, float speedX)
		{
			if (_confettiBack == null)
			{
				_confettiBack = new Confetti(100);
				_powerUpLayer.AddChild(_confettiBack);
				_confettiBack.MoveToBack();
			}
			FAtlasElement blankElement = Futile.atlasManager.GetElementWithName("Blank");
			for (int i = 0; i < 20; i++)
			{
				float confettiSpeedX = NMRandom.Range(-50, 50) + speedX;
				float speedY = NMRandom.Range(-25, 0);
				_confettiBack.AddConfetti(x, y, confettiSpeedX, speedY, blankElement, _confettiColors.Next());
			}
		}

		/// <summary>
		/// Celebration confetti: 60 pieces anywhere on screen, plus 25 pairs of sparkles that enter
		/// from just outside the left edge and, mirrored, the right edge, moving inward.
		/// </summary>
		public void AddConfetti()
		{
			if (_confetti == null)
			{
				_confetti = new Confetti(100);
				AddChild(_confetti);
			}
			_confetti.Reset();
			FAtlasElement element = Futile.atlasManager.GetElementWithName("Blank");
			for (int i = 0; i < 60; i++)
			{
				float confettiX = NMRandom.Range(0f - Core.gameHalfWidth, Core.gameHalfWidth);
				float confettiY = NMRandom.Range(0f - Core.gameHalfHeight, Core.gameHalfHeight);
				_confetti.AddConfetti(confettiX, confettiY, element, _confettiColors.Next());
			}
			element = Futile.atlasManager.GetElementWithName("Particles/Sparkle");
			for (int j = 0; j < 25; j++)
			{
				float confettiX = 0f - Core.gameHalfWidth + NMRandom.Range(-20, 0);
				float confettiY = NMRandom.Range(0f - Core.gameHalfHeight, Core.gameHalfHeight);
				float speedX = NMRandom.Range(50, 150);
				float speedY = NMRandom.Range(-25, 150);
				_confetti.AddConfetti(confettiX, confettiY, speedX, speedY, element, _confettiColors.Next());
				_confetti.AddConfetti(confettiX + Core.gameWidth + 20f, confettiY, 0f - speedX, speedY, element, _confettiColors.Next());
			}
		}

		/// <summary>
		/// Older effect with 40 pieces scattered around the score board's game-over position.
		/// Whichever of this method and AddConfetti runs first fixes the Confetti capacity at 40 or
		/// 100.
		/// </summary>
		public void AddConfettiOld()
		{
			if (_confetti == null)
			{
				_confetti = new Confetti(40);
				AddChild(_confetti);
			}
			_confetti.Reset();
			FAtlasElement blankElement = Futile.atlasManager.GetElementWithName("Blank");
			for (int i = 0; i < 40; i++)
			{
				float confettiX = NMRandom.Range(0f - ScoreBoard.instance.halfWidth, ScoreBoard.instance.halfWidth);
				float offsetY = NMRandom.Range(0f - ScoreBoard.instance.height, ScoreBoard.instance.height);
				Color color = _confettiColors.Next();
				_confetti.AddConfetti(confettiX, ScoreBoard.instance.gameOverY + offsetY, blankElement, color);
			}
		}

		/// <summary>
		/// Rolls for the bouncing container when it is not on stage and the quota is not used up.
		/// The chance is 10% plus 2% per failed attempt at this level, capped at 30%, so five
		/// attempts give 20%.
		/// </summary>
		private void SpawnPowerUpBounceContainer()
		{
			if (_powerUpContainerBounce == null || _powerUpContainerBounce.stage == null)
			{
				int chance = 10 + 2 * Stats.instance.currentLevelAttempts;
				chance = Math.Min(chance, 30);
				bool rollSucceeded = NMRandom.Int(100) < chance;
				if (_nrOfSpawnedSmallBallsTotal < Stats.instance.ballsNeededInCurrentLevel && rollSucceeded)
				{
					AddPowerUpBounce();
				}
			}
		}

		/// <summary>
		/// Same roll, for the sparkle container.
		/// </summary>
		private void SpawnPowerUpBounceSparkleContainer()
		{
			if (_powerUpContainerBounceSparkle == null || _powerUpContainerBounceSparkle.stage == null)
			{
				int chance = 10 + 2 * Stats.instance.currentLevelAttempts;
				chance = Math.Min(chance, 30);
				bool rollSucceeded = NMRandom.Int(100) < chance;
				if (_nrOfSpawnedSmallBallsTotal < Stats.instance.ballsNeededInCurrentLevel && rollSucceeded)
				{
					AddPowerUpBounceSparkle();
				}
			}
		}

		/// <summary>
		/// Updates the main cannon and the satellites, and removes destroyed satellites with an
		/// explosion. It ends the laser when no balls remain, the result is decided, or 3 s have
		/// passed since the laser's last damage tick.
		/// </summary>
		private void UpdateCannon()
		{
			_cannon.Update();
			for (int i = _satellites.Count - 1; i >= 0; i--)
			{
				Cannon satellite = _satellites[i];
				satellite.Update();
				if (satellite.satelliteState == SatelliteStates.Obsolete)
				{
					satellite.RemoveFromContainer();
					_satellites.Remove(satellite);
					_cannons.PutObject(satellite);
					_currentThemeEffect.CannonExplosionAt(satellite.x, satellite.y);
				}
			}
			foreach (Cannon satellite in _satellites)
			{
				satellite.Update();
			}
			if (_cannon.isLaserActive && (_balls.objects.Count <= 0 || _levelResult != LevelResult.Unknown || _cannon.laser.activeTime > 3f))
			{
				_cannon.DeactivateLaser();
				foreach (Cannon satellite in _satellites)
				{
					satellite.UnGlow();
				}
				// Timed spawns wait 3 s after the laser ends.
				_spawnTimer = 3f;
				if (_laserEmitter != null)
				{
					_particleSystem.KillEmitter(_laserEmitter);
					_laserEmitter = null;
				}
				if (_laserCover != null)
				{
					Go.to(_laserCover, 0.5f, new TweenConfig().setDelay(0f).floatProp("alpha", 0f).removeWhenComplete());
					_laserCover = null;
				}
			}
		}

		private void UpdateBlinks()
		{
			_cannon.UpdateBlink();
			foreach (Cannon satellite in _satellites)
			{
				satellite.UpdateBlink();
			}
		}

		/// <summary>
		/// Stops the attack animation on satellites that have a cannon object; the main cannon is
		/// left alone.
		/// </summary>
		public void StopAllAttackAnim()
		{
			foreach (Cannon satellite in _satellites)
			{
				if (null != satellite.cannonObject)
				{
					satellite.cannonObject.animManager.SetAttack(attack: false);
				}
			}
		}

		/// <summary>
		/// Frame step. Shared effects and timers run first in every state, then the state switch
		/// runs. Nothing at all runs while an interstitial or a menu dialog is up.
		/// </summary>
		public void Update()
		{
			if (_showingInterstitial || Menu.instance.dialogOpen)
			{
				return;
			}
			// The down arrow key switches to a random unlocked theme.
			if (Input.GetKey(KeyCode.DownArrow))
			{
				ThemeInfo randomUnlockedThemeInfo = ThemeData.instance.GetRandomUnlockedThemeInfo();
				ThemeManager.instance.SwitchToTheme(randomUnlockedThemeInfo.themeId);
			}
			// Slow motion eases toward _slowmoDest at a rate of smoothDeltaTime per frame. The
			// target is reset to 1 right after, so only the Playing case can hold it lower.
			Core.slowmo = NMMath.Merge(Core.slowmo, _slowmoDest, 1f * Time.smoothDeltaTime);
			_slowmoDest = 1f;
			UpdateEffects(Core.time);
			UpdateBalls();
			UpdateCoins();
			_cannon.UpdateEffects();
			Stats.instance.playTimeWithNoFreeChest += Core.time;
			foreach (Cannon satellite in _satellites)
			{
				satellite.UpdateEffects();
			}
			if (_warning)
			{
				_warningTimer -= Core.time;
				_borderProgress += Core.time * 4f;
				// Alpha pulses between 0.2 and 0.5 (0.35 ± 0.15), four times per second.
				SetBorderColor(_borderWarningColor, Mathf.Cos(_borderProgress * Mathf.PI * 2f) * 0.15f + 0.35f);
				if (_warningTimer <= 0f)
				{
					_warning = false;
					HideBorder();
				}
			}
			if (Core.frozen && Core.frozenTimer > 0f)
			{
				Core.frozenTimer -= Core.time;
				// The freeze border pulses only during its last second.
				if (Core.frozenTimer < 1f)
				{
					_borderProgress += Core.time * 4f;
					SetBorderColor(_borderFreezeColor, Mathf.Cos(_borderProgress * Mathf.PI * 2f) * 0.15f + 0.35f);
				}
				if (Core.frozenTimer <= 0f)
				{
					Core.frozen = false;
					HideBorder();
				}
			}
			if (Core.split)
			{
				Core.splitTimer -= Core.time;
				// Split bullets blink during the last 2 s.
				if (Core.splitTimer < 2f)
				{
					_splitProgress += Core.time * 5f;
					_bulletsSubLayer.isVisible = (int)_splitProgress % 2 == 0;
				}
				if (Core.splitTimer <= 0f)
				{
					_bulletsSubLayer.isVisible = true;
					Core.split = false;
				}
			}
			if (_confetti != null)
			{
				_confetti.Update(Core.time * 0.7f, 0f);
			}
			if (_confettiBack != null)
			{
				_confettiBack.Update(Core.time * 0.7f, 0f);
			}
			switch (_stateMachine.state)
			{
			case GameStates.Paused:
				break;
			case GameStates.Payout:
				// Payout passes straight through to Idle.
				_stateMachine.HandleEvent(GameEvents.Done);
				break;
			case GameStates.Idle:
				// A touch in the lower half of the game stage (y below 0) starts play.
				if (Core.touched & (Core.touchPos.y < 0f))
				{
					_stateMachine.HandleEvent(GameEvents.Touch);
				}
				_cannon.UpdateTutorial();
				_payoutTimer += Core.time;
				if (_payoutTimer >= 1f)
				{
					DoOfflinePayoutCheck();
					_payoutTimer = 0f;
				}
				break;
			case GameStates.Waiting:
				_progress += Core.time;
				// The tutorial slides in if the player waits more than 3 s.
				if (_progress > 3f && _tutorial == null)
				{
					_tutorial = new Tutorial();
					_tutorial.x = 0f - Core.gameWidth;
					_tutorial.x = 0f - Core.guiHalfWidth - _tutorial.width;
					BallBlastMain.stageGui.AddChild(_tutorial);
					Go.to(_tutorial, 0.5f, new TweenConfig().setDelay(0.25f).floatProp("x", 0f).setEaseType(EaseType.BackOut));
				}
				break;
			case GameStates.Playing:
				// Not touching eases the game toward 0.65 speed.
				if (!Core.touched && Core.slowmoEnabled)
				{
					_slowmoDest = 0.65f;
				}
				if (Core.pauseEnabled && _pauseRequested)
				{
					_pauseRequested = false;
					_stateMachine.HandleEvent(GameEvents.Pause);
				}
				Stats.instance.playTimeWithNoFreeUpgrade += Core.time;
				_playTimeInLevel += Core.time;
				_coinMultiplierTimer -= Core.time;
				// The coin multiplier steps up every coinMultiplierTime seconds. The timer is
				// increased rather than reset, so surplus time carries over. A time of 10 s and a
				// step of 0.5 give a multiplier of 2 after 20 s.
				if (_coinMultiplierTimer <= 0f)
				{
					_coinMultiplier += Stats.instance.coinMultiplier;
					_coinMultiplierTimer += Stats.instance.coinMultiplierTime;
				}
				UpdateCannon();
				int potentialBalls = CountPotentialNrOfBalls();
				// In Easy and Levels modes the spawn bounds grow by 0.04 and 0.08 per second,
				// capped at 4 and 8. In Normal mode they grow faster, by 0.07 and 0.12, with no
				// cap.
				if (Core.gameMode == GameModes.Easy)
				{
					_minNrOfBalls += 0.04f * Core.time;
					_maxNrOfBalls += 0.08f * Core.time;
					_minNrOfBalls = Mathf.Min(_minNrOfBalls, 4f);
					_maxNrOfBalls = Mathf.Min(_maxNrOfBalls, 8f);
				}
				else if (Core.gameMode == GameModes.Levels)
				{
					if (Core.gameMode != GameModes.Normal)
					{
						_minNrOfBalls += 0.04f * Core.time;
						_maxNrOfBalls += 0.08f * Core.time;
						_minNrOfBalls = Mathf.Min(_minNrOfBalls, 4f);
						_maxNrOfBalls = Mathf.Min(_maxNrOfBalls, 8f);
					}
				}
				else
				{
					_minNrOfBalls += 0.07f * Core.time;
					_maxNrOfBalls += 0.12f * Core.time;
				}
				// Core.ballAppearSpeed moves toward 1 when no ball is in the Normal state, and
				// toward 0.5 otherwise.
				if (CountNormalBalls() == 0)
				{
					Core.ballAppearSpeed = NMMath.Merge(Core.ballAppearSpeed, 1f, 10f * Core.time);
				}
				else
				{
					Core.ballAppearSpeed = NMMath.Merge(Core.ballAppearSpeed, 0.5f, 10f * Core.time);
				}
				_spawnTimer -= Core.time;
				// Spawns when the timer is up or too few balls are on screen, but never once the
				// cap is reached.
				if ((_spawnTimer <= 0f || potentialBalls < _minNrOfBalls) && potentialBalls < _maxNrOfBalls)
				{
					SpawnBall();
					_spawnTimer = NMRandom.Range(2.5f, 5f);
				}
				if (_checkPowerUpSpawn)
				{
					_checkPowerUpSpawn = false;
					// Power-up containers appear from level 3 on, but not on boss levels or during
					// the laser.
					if (Core.powerUpsEnabled && !Stats.instance.IsBossLevel() && Stats.instance.currentLevel > 2 && !_cannon.isLaserActive)
					{
						if (Core.newPowerUpBall)
						{
							SpawnPowerUpBounceSparkleContainer();
						}
						else
						{
							SpawnPowerUpBounceContainer();
						}
					}
				}
				if (Core.touched)
				{
					_touchedTime += Core.time;
					_fireTimer -= Core.time;
					if (_fireTimer <= 0f)
					{
						SpawnBullets();
						_fireTimer = Core.fireSpeed;
					}
				}
				CheckBallAndBulletCollisions();
				// Levels win: the quota has been popped and no ball is left. The cannon check
				// below runs later in the same frame, so a hit by a remaining special then sets
				// Lost over this result.
				if (Core.gameMode == GameModes.Levels && Stats.instance.ballsPoppedInCurrentLevel >= Stats.instance.ballsNeededInCurrentLevel && _balls.objects.Count <= 0)
				{
					_levelResult = LevelResult.Won;
					Stats.instance.highestLevelBeaten = Stats.instance.currentLevel;
					Stats.instance.currentLevelAttempts = 0;
				}
				if (CheckBallAndCannonCollisions())
				{
					SoundPlayer.instance.PlaySound("Hit");
				}
				// Any decided result ends the round through the GameOver event.
				if (_levelResult != LevelResult.Unknown)
				{
					_stateMachine.HandleEvent(GameEvents.GameOver);
				}
				break;
			case GameStates.SecondChance:
				// UpdateBalls freezes the balls in this state, while the cannon and the blinks
				// keep updating.
				UpdateCannon();
				UpdateBlinks();
				break;
			case GameStates.GameOver:
			{
				UpdateBlinks();
				float previousProgress = _progress;
				_progress += Core.time;
				if (Core.gameMode == GameModes.Levels)
				{
					if (_levelResult == LevelResult.Won)
					{
						UpdateCannon();
					}
					// In Levels mode _progress is capped at 10, so the automatic Done at 30 s
					// below never fires there and leaving takes a tap.
					_progress = Mathf.Min(10f, _progress);
				}
				// After a win, leftover balls and then specials pop one every 0.35 s, sharing
				// _bossPopTimer.
				if (_balls.objects.Count > 0 && _levelResult == LevelResult.Won)
				{
					_bossPopTimer += Core.time;
					if (_bossPopTimer > 0.35f)
					{
						Ball ball = _balls.objects[0];
						if (_currentThemeEffect != null)
						{
							_currentThemeEffect.BallBlastAt(ball.x, ball.y, ball.size);
						}
						ball.RemoveFromContainer();
						_balls.PutObject(ball);
						_bossPopTimer = 0f;
					}
				}
				if (_specials.Count > 0 && _levelResult == LevelResult.Won)
				{
					_bossPopTimer += Core.time;
					if (_bossPopTimer > 0.35f)
					{
						Special special = _specials[0];
						if (_currentThemeEffect != null)
						{
							_currentThemeEffect.BallBlastAt(special.x, special.y, special.size);
						}
						special.RemoveFromContainer();
						_specials.Remove(special);
						_bossPopTimer = 0f;
					}
				}
				// The level increment happens once, when the timer crosses 0.5 s, and is saved.
				if (previousProgress < 0.5f && _progress >= 0.5f && _levelResult == LevelResult.Won)
				{
					Stats.instance.currentLevel++;
					Stats.instance.bulletFrequencyUpgradesBoughtAtLevelStart = Stats.instance.bulletFrequencyUpgradesBought;
					Stats.instance.bulletPowerUpgradesBoughtAtLevelStart = Stats.instance.bulletPowerUpgradesBought;
					Stats.instance.Save();
					ThemeData.instance.CheckForThemesToUnlock();
				}
				if (_progress > 30f)
				{
					_stateMachine.HandleEvent(GameEvents.Done);
				}
				break;
			}
			case GameStates.Ending:
			{
				float previousProgress = _progress;
				// Ending runs twice as fast, so the cover fades in over 0.5 s along C_curve.
				_progress += Core.time * 2f;
				_cover.alpha = NMMath.Lerp(0f, 1f, NMMath.C_curve(_progress));
				// At the halfway point the particles are flushed and the next game is set up
				// behind the cover, either the next level or the menu.
				if (previousProgress < 0.5f && _progress >= 0.5f)
				{
					_particleSystem.Flush();
					if (Core.gameMode == GameModes.Levels && _levelResult == LevelResult.Won)
					{
						_goToNextLevel = true;
						Go.to(this, 0.5f, new TweenConfig().floatProp("y", _playingY).setEaseType(EaseType.BackInOut));
						ScoreBoard.instance.ShowGame();
					}
					else
					{
						Menu.instance.Open(instant: false);
						Background.instance.UpdateColors();
						ScoreBoard.instance.Hide();
						RemoveAllSatellites();
						CoinBar.instance.autoUpdateBalance = true;
						if (Core.extraLivesEnabled)
						{
							HeartBar.instance.ShowHearts(10000f, 0f);
						}
						y = _idleY;
						Stats.instance.ResetForNewGame();
					}
					// An interstitial may show here, and Update halts until InterstitialComplete.
					if (!Core.adsDisabledFromSecretPopup && VoodooSauce.IsInterstitialAvailable())
					{
						_showingInterstitial = true;
						Stats.instance.skipNextSessionReset = true;
						VoodooSauce.ShowInterstitial(InterstitialComplete);
					}
					StartNewGame();
				}
				// Done waits for the fade to finish and for the menu to be open, unless a next
				// level is queued.
				if (Menu.instance.menuState == MenuStates.Open || _goToNextLevel)
				{
					if (_progress >= 1f)
					{
						_stateMachine.HandleEvent(GameEvents.Done);
					}
				}
				break;
			}
			}
		}

		/// <summary>
		/// Records the touch state in game-stage coordinates and routes touches in Waiting and
		/// Paused to the state machine. Returns true to take the touch.
		/// </summary>
		public bool HandleSingleTouchBegan(FTouch touch)
		{
			Core.touched = true;
			Core.touchPos = _gameStage.OtherToLocal(BallBlastMain.stageTransition, touch.position);
			Core.touchTime = Time.timeSinceLevelLoad;
			_pauseRequested = false;
			if (_stateMachine.state == GameStates.Idle)
			{
				SDKManager.CommonLog($"enter_level_{Stats.instance.currentLevel}_log", "times=" + Stats.instance.currentLevelAttempts);
			}
			if (_stateMachine.state == GameStates.Waiting)
			{
				_stateMachine.HandleEvent(GameEvents.Touch);
			}
			// More than 2 s into GameOver, a touch sets the cannon's gameOver flag.
			if (_stateMachine.state == GameStates.GameOver && _progress > 2f)
			{
				_cannon.gameOver = true;
			}
			if (_stateMachine.state == GameStates.Paused)
			{
				_stateMachine.HandleEvent(GameEvents.Done);
			}
			return true;
		}

		public void HandleSingleTouchMoved(FTouch touch)
		{
			Core.touchPos = _gameStage.OtherToLocal(BallBlastMain.stageTransition, touch.position);
		}

		/// <summary>
		/// A quick tap, released within 0.2 s, after ScoreBoardUI.continueDelayTime leaves the
		/// result screen; LeaveGameOver still waits until _progress reaches 1.
		/// </summary>
		public void HandleSingleTouchEnded(FTouch touch)
		{
			if (_stateMachine.state == GameStates.GameOver && _progress > ScoreBoardUI.continueDelayTime && Time.timeSinceLevelLoad - Core.touchTime < 0.2f)
			{
				_stateMachine.HandleEvent(GameEvents.Done);
			}
			// After a won level, every release in GameOver also checks for new theme unlocks.
			if (_stateMachine.state == GameStates.GameOver && _levelResult == LevelResult.Won)
			{
				CheckForNewThemeUnlock();
			}
			Core.touched = false;
		}

		/// <summary>
		/// A canceled touch clears Core.touched, which stops firing and lets slow motion set in.
		/// </summary>
		public void HandleSingleTouchCanceled(FTouch touch)
		{
			Core.touched = false;
		}

		public void PauseClick()
		{
			// Event 7 is registered only for state 3, through PauseGame. The pause button does
			// nothing in other states.
			_stateMachine.HandleEvent(GameEvents.Pause);
		}
	}
}
