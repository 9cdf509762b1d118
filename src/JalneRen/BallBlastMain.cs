/*
 * Bootstraps the game scene and then runs the per-frame loop. Start sets the static instance, sets
 * up Futile and bloom, creates the stages and enters Loading, which loads assets and sizes the
 * GUI; the first Update moves to Game, which builds the game objects. Update writes the frame step
 * into Core.time, advances the message bar while in Game and runs the bloom intensity tweens
 * started by BloomOn and BloomOff. The application focus and pause callbacks pause the game and
 * end or resume the time session and offline save.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace JalneRen
{
	public class BallBlastMain : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Start rather than Awake, so any code reading it before this object's Start
		/// sees null.
		/// </summary>
		public static BallBlastMain instance;
		
		/// <summary>
		/// All of these are created and registered in InitGame; the order of the AddStage calls
		/// there decides how the stages stack.
		/// </summary>
		public static FStage stageBackground;
		public static FStage stageGameGui;
		public static FStage stageGame;
		public static FStage stageGameFixed;
		public static FStage stageGui;
		public static FStage stageTabs;
		public static FStage stageTransition;
		public static FStage stageMessageBar;

		/// <summary>
		/// Built in Start with no null check on the Shader.Find result, unlike the bloom shader in
		/// InitFutile.
		/// </summary>
		public static FShader transparentSingleColorShader;
		
		public BallBlastMain()
		{}
		
		/// <summary>
		/// If the bloom shader is missing, this returns before Futile.instance.Init and before the
		/// bloom component exists, so _bloom stays null and the bloom methods below depend on this
		/// path having finished.
		/// </summary>
		private void InitFutile()
		{
			Shader shader = Shader.Find("Hidden/FastMobileBloom");
			if(shader == null)
			{
				Debug.LogError("InitFutile failed!cannot find shader Hidden/FastMobileBloom");
				return;
			}
			
			fastMobileBloom = new FShader("glowShader", shader);
			
			FutileParams fParams = new FutileParams(false, false, true, true);
			fParams.shouldLerpToNearestResolutionLevel = true;
			// With the Closest and Shortest pick settings below, Futile compares the screen's
			// shortest side with these lengths. For example, a 1080-pixel-wide portrait screen is
			// 312 from 768 and 840 from 1920, so it gets the 768 level and the "_Scale2" assets.
			fParams.AddResolutionLevel(320.0f, 1.0f, 1.0f, "_Scale1");
			fParams.AddResolutionLevel(640.0f, 2.0f, 2.0f, "_Scale2");
			fParams.AddResolutionLevel(640.0f, 2.0f, 2.0f, "_Scale2");
			fParams.AddResolutionLevel(750.0f, 2.0f, 2.0f, "_Scale2");
			fParams.AddResolutionLevel(768.0f, 2.0f, 2.0f, "_Scale2");
			fParams.AddResolutionLevel(1920.0f, 4.0f, 4.0f, "_Scale4");


			Debug.Log("deviceModel: " + SystemInfo.deviceModel);
			Debug.Log("TargetFrameRate: " + fParams.targetFrameRate);
			Debug.Log("QualityLevel: " + QualitySettings.GetQualityLevel());
			Debug.Log("AntiAliasing: " +QualitySettings.antiAliasing);

			fParams.resolutionLevelPickMode = FResolutionLevelPickMode.Closest;
			fParams.resolutionLevelPickDimension = FResolutionLevelPickDimension.Shortest;

			Futile.instance.shouldTrackNodesInRXProfiler = false;
			Futile.instance.Init(fParams);

			// Futile's camera exists only after Init, so the bloom component has to be added after
			// that call.
			_bloom = Futile.instance.camera.gameObject.AddComponent<FastMobileBloom>();
			
			_bloom.threshold = 0.6f;
			_bloom.intensity = _defaultBloomIntensity;
			// The blur is given per display-scale unit, so it keeps the same apparent size at
			// every resolution level.
			_bloom.blurSize = 0.5f * Futile.displayScale;
			_bloom.blurIterations = 3;
			
			_bloom.fastBloomShader = fastMobileBloom.shader;
		}
		
		private void Awake()
		{
		}
		
		/// <summary>
		/// The background stage alone is moved to the "BackGround" Unity layer; the others keep
		/// their default layer.
		/// </summary>
		private void InitGame()
		{
			Futile.AddStage(stageBackground = new FStage("background"));
			stageBackground.layer = LayerMask.NameToLayer("BackGround");

			Futile.AddStage(stageGameGui = new FStage("stageGameGui"));
			Futile.AddStage(stageGame = new FStage("game"));
			Futile.AddStage(stageGameFixed = new FStage("stageGameFixed"));
			Futile.AddStage(stageGui = new FStage("gui"));
			Futile.AddStage(stageTabs = new FStage("tabs"));
			Futile.AddStage(stageTransition = new FStage("transition"));
			Futile.AddStage(stageMessageBar = new FStage("stageMessageBar"));
		}
		
		/// <summary>
		/// Runs once, when the state switches to Game. CoinBar and HeartBar are added only if they
		/// are not already on a stage, so they are never added twice. The game mode and theme are
		/// set before the game and backgrounds are initialised with their stages.
		/// </summary>
		private void SetupGame()
		{
			SetupSafeArea();
			
			if(CoinBar.instance.stage == null)
			{
				stageTabs.AddChild(CoinBar.instance);
			}
			
			if(HeartBar.instance.stage == null)
			{
				stageTabs.AddChild(HeartBar.instance);
			}
			
			Core.gameMode = GameModes.Levels;
			ThemeManager.instance.SwitchToTheme(Settings.instance.activeTheme, false);

			BallBlastGame.instance.Init(stageGame);
			Background.instance.Init(stageBackground);
			SceneBackground.instance.Init(stageBackground);
            Zensano.UserEventManager.TriggerEvent("Init_Game_Finish", null);
            Zensano.SDKManager.CommonLog("enter_game_log", string.Empty);
        }

		/// <summary>
		/// The order matters: Futile must be ready before the stages exist, and the Loading state
		/// loads the assets that ScaleGui reads from the atlas.
		/// </summary>
		void Start()
		{
			instance = this;

			transparentSingleColorShader = new FShader("TransparentSingleColorShader", Shader.Find("Sprites/TransparentSingleColorShader"));
			InitFutile();
			InitGame();

			SoundPlayer.instance.Init();
			
			SwitchToState(BallBlastMainStates.Loading);
			//when the sound fx are disabled only their volume goes down to 0, so the volume is set to enforce the actual setting
			SoundPlayer.instance.SetVolume("Sound FXs", !Settings.instance.soundFxOn ? 0.0f : 1.0f);
			AudioManager.Instance.SetVolume(!Settings.instance.soundFxOn ? 0.0f : 1.0f);
		}
		
		/// <summary>
		/// Makes the GUI stages wide enough for the logo plus 25%. For example, a 400-wide logo
		/// gives fixedWidth 500; on a 400-wide screen the scale is 0.8, guiScaleInv is 1.25 and
		/// guiWidth is 500. Screens at least 500 wide keep scale 1.
		/// </summary>
		private void ScaleGui()
		{
			FAtlasElement logoElement = Futile.atlasManager.GetElementWithName("Logo");
			
			float scale = 1.0f;
			
			// Assets must already be loaded, since logoElement comes from the atlas and is used
			// without a null check.
			float fixedWidth = logoElement.sourceRect.width * 1.25f;
			
			if(fixedWidth > Futile.screen.width)
			{
				scale = Futile.screen.width / fixedWidth;
			}
			
			stageGui.scale = scale;
			stageTabs.scale = scale;
			
			Core.guiScale = scale;
			Core.guiScaleInv = 1.0f / Core.guiScale;

			Core.guiWidth = Futile.screen.width * Core.guiScaleInv;
			Core.guiHeight = Futile.screen.height * Core.guiScaleInv;
			Core.guiHalfWidth = Core.guiWidth * 0.5f;
			Core.guiHalfHeight = Core.guiHeight * 0.5f;
			
			Core.baseDialogWidth = logoElement.sourceRect.width * 1.25f - Defines.GUI_SPACING;
		}
		
		private BallBlastMainStates _state;
		
		/// <summary>
		/// Both states do their work at once, inside this call. Loading is left on the next Update.
		/// </summary>
		private void SwitchToState(BallBlastMainStates state)
		{
			_state = state;
			
			switch(_state)
			{
				case BallBlastMainStates.Loading:
					Assets.instance.Load();
					ScaleGui();
					break;
				case BallBlastMainStates.Game:
					SetupGame();
					break;
			}
		}
		
		/// <summary>
		/// Shared by BloomOn, BloomOff and Update. The start and destination intensities are lerped
		/// by _bloomProgress.
		/// </summary>
		private bool _bloomingOn;
		private bool _bloomingOff;
		private bool _bloomWasOn;
		private float _bloomIntencityStart;
		private float _bloomIntencityDest;
		private float _bloomProgress;
		private float _defaultBloomIntensity = 0.4f;
		
		/// <summary>
		/// Sets the default intensity right away. It does not clear a running tween, so Update can
		/// still overwrite the intensity until that tween ends.
		/// </summary>
		public void SetBloom(bool enabled)
		{
			_bloom.intensity = _defaultBloomIntensity;
			_bloom.enabled = enabled;
		}
		
		/// <summary>
		/// Ramps up to intensity 2.5. It starts from 0 if bloom was disabled, or from the current
		/// intensity if it was already on. _bloomWasOn is kept so that BloomOff can restore that
		/// earlier state.
		/// </summary>
		public void BloomOn()
		{
			_bloomWasOn = _bloom.enabled;
			_bloom.enabled = true;
			_bloomingOn = true;
			_bloomIntencityStart = !_bloomWasOn ? 0.0f : _bloom.intensity;
			_bloomIntencityDest = 2.5f;
			_bloomProgress = 0.0f;
			_bloom.intensity = _bloomIntencityStart;
		}

		/// <summary>
		/// Tweens back to the default intensity if bloom was on before the last BloomOn, or else to
		/// 0, after which Update disables the component. The _bloomingOn flag is left as it is;
		/// Update clears both flags at the end.
		/// </summary>
		public void BloomOff()
		{
			_bloomingOff = true;
			_bloomIntencityStart = _bloom.intensity;
			_bloomIntencityDest = !_bloomWasOn ? 0.0f : _defaultBloomIntensity;
			_bloomProgress = 0.0f;
		}
		
		private FastMobileBloom _bloom;
		public static FShader fastMobileBloom;
		private bool spaceReleased = false;
		
		void Update()
		{
			// Core.time is the game's scaled frame step. The objects in the other files advance
			// their animations by it instead of by Time.deltaTime.
			Core.time = Time.smoothDeltaTime;
			Core.time *= Core.slowmo;
			
			// Holding Up Arrow slows both Core.time and Unity's timeScale to a tenth.
			if(Input.GetKey(KeyCode.UpArrow))
			{
				Core.time *= 0.1f;
				Time.timeScale = 0.1f;
			}
			else
			{
				Time.timeScale = 1.0f;
			}
			
			if(_state == BallBlastMainStates.Game)
			{
				MessageBar.instance.Update(Core.time);
			}
			
			// spaceReleased makes a held Space key take only one screenshot, on the first frame of
			// the press. The file is named after the seconds since the level loaded.
			if(Input.GetKey(KeyCode.Space))
			{
				if(spaceReleased)
				{
					ScreenCapture.CaptureScreenshot("" + Time.timeSinceLevelLoad + ".png");
				}
				
				spaceReleased = false;
			}
			else
			{
				spaceReleased = true;
			}
			
			switch(_state)
			{
				case BallBlastMainStates.Loading:
					SwitchToState(BallBlastMainStates.Game);
					break;
			}

			if(_bloomingOn || _bloomingOff)
			{
				// Progress goes up by 2 per second of Core.time, so a tween lasts about 0.5 s. At
				// a 0.016 step that is 0.032 per frame, about 31 frames.
				_bloomProgress += Core.time * 2.0f;
				_bloomProgress = Mathf.Clamp01(_bloomProgress);
				
				_bloom.intensity = NMMath.Lerp(_bloomIntencityStart, _bloomIntencityDest, _bloomProgress);
				
				if(_bloomProgress >= 1.0f)
				{
					// Bloom is turned off only when a fade-out ends and bloom was off before
					// BloomOn.
					if(_bloomingOff && !_bloomWasOn)
					{
						_bloom.enabled = false;
					}
					
					_bloomingOn = false;
					_bloomingOff = false;
				}
			}
		}
		
		/// <summary>
		/// For example, with pixelHeight 2436, safeArea.y 102, height 2202 and displayScaleInverse
		/// 0.5: top = (2436 - 2202 - 102 + 50) × 0.5 = 91 and bottom = (102 + 25) × 0.5 = 63.5.
		/// </summary>
		void SetupSafeArea()
		{
			Rect safeArea = Screen.safeArea;
			// Converts insets into points with fixed margins: 50 at the top and 25 at the bottom.
			// The safe area's origin is its bottom left, so safeArea.y is the bottom inset.
			Core.safeAreaTop = ( Futile.screen.pixelHeight - safeArea.height - safeArea.y + 50.0f) * Futile.displayScaleInverse; 
			Core.safeAreaBottom = (safeArea.y + 25.0f) * Futile.displayScaleInverse;
		} 
		
		private void OnApplicationFocus(bool focusStatus)
		{
			// On focus loss a pause is only requested, and only while a round is being played. The
			// game object acts on pauseRequested.
			if(!focusStatus)
			{
				if(_state == BallBlastMainStates.Game && BallBlastGame.instance.state == GameStates.Playing)
				{
					BallBlastGame.instance.pauseRequested = true;
				}
			}
			else
			{
				UnbiasedTime.Instance.SessionStart();
				OfflineManager.instance.Load();
			}
		}
		
		/// <summary>
		/// Only the pausing side is handled here. Resuming is handled by OnApplicationFocus(true),
		/// which restarts the session and reloads offline data.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if(pauseStatus)
			{
				UnbiasedTime.Instance.SessionEnd();
				OfflineManager.instance.Save();
			}
		}
	}
}
