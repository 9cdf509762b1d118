/*
 * Drives the player's cannon and its satellite copies, and keeps the table of cannon skins. A
 * Cannon builds its sprites once in the constructor and takes a skin's layout and a fresh state in
 * Reset. Each frame it is advanced by Update for movement, the firing bounce, invincibility and
 * ghosting, by UpdateEffects for the muzzle flash, the laser and the skin effect, and by
 * UpdateBlink through its own update listener. A CannonObject prefab is loaded in
 * ResetCannonObject and released in RemoveCannonObject; it supplies animations, the laser and
 * shield objects, the bullet spawn point and the collision points. CannonData fills CannonInfo
 * entries from the bundled data file and merges the saved unlock and use state into them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace JalneRen {

    public class Cannon : FContainer
    {
        /// <summary>
        /// _backLayer is added as the first child, so the shield and the skin effect's back sprites
        /// draw beneath everything else; _frontLayer is added last and draws above the rest.
        /// </summary>
        private FContainer _backLayer;
        private Shield _shield;
        private FSprite _muzzle;
        private Laser _laser;
        private FSprite _shadow;
        private FSprite _cannon;
        private FSprite _wheelLeft;
        private FSprite _wheelRight;
        private FContainer _frontLayer;
        private FSprite _block;
        private FSprite _turret;
        private float _speedX;
        private float _turretBaseY;
        private float _cannonBaseY;
        /// <summary>
        /// Backing field for the _turretBouncing property below. Writes through the property also
        /// drive the prefab's attack animation.
        /// </summary>
        private bool __turretBouncing;

        private bool _turretBouncing
        {
            get { return __turretBouncing;}
            // Every assignment, true or false, is forwarded. Fire therefore starts the attack
            // animation, and the end of the bounce in Update stops it.
            set { 
                __turretBouncing = value;
                if (null != cannonObject)
                {
                    cannonObject.animManager.SetAttack(value);
                }
            }
        }

        private float _turretBounceProgress;
        /// <summary>
        /// Effects are cached per cannon id, so switching back to a skin reuses the effect object
        /// built for it earlier.
        /// </summary>
        private Dictionary<string, CannonEffect> _cannonEffects = new Dictionary<string, CannonEffect>();
        private bool _blinking;
        private float _blinkProgress;
        /// <summary>
        /// This is half a wheel's circumference. UpdateWheels multiplies x by it to get the wheel
        /// rotation.
        /// </summary>
        private float _wheelLength;
        /// <summary>
        /// Counts down by Core.time in Update. While it is above zero the cannon flickers and
        /// isInvincible is true.
        /// </summary>
        private float _invincibleTime;
        public bool gameOver;
        private float _tutorialTime;
        private bool _rotateWheels;
        private bool _preview;
        private CannonEffect _currentCannonEffect;
        public CannonTypes cannonType;

        private Cannon _target;
        private SatelliteStates _satelliteState;
        private float _satelliteProgress;
        private bool _ghosting;
        /// <summary>
        /// _ghostTime is the length of a ghost phase and _ghostActiveTime the part already elapsed.
        /// Ghost and Reset set them to 20 and 0.
        /// </summary>
        private float _ghostTime;
        private float _ghostActiveTime;
        private CannonInfo _cannonInfo;
        /// <summary>
        /// Holds the skin that was current before the last cannonInfo assignment.
        /// RemoveCannonObject compares bullet paths against it.
        /// </summary>
        private CannonInfo _oldCannonInfo;

        /// <summary>
        /// Registers with GameRoomMgr, then adds the children in drawing order: back layer with
        /// shield, laser, muzzle, shadow, cannon body, the two wheels and the front layer. _block
        /// supplies width and height and sets the turret's rest height.
        /// </summary>
        public Cannon()
        {
            GameRoomMgr.Instance.AddFNode(this);

            _backLayer = new FContainer();
            AddChild(_backLayer);

            _shield = new Shield(this);
            _shield.y = 5.0f;
            _backLayer.AddChild(_shield);

            _block = new FSprite("Blank");
            _block.width = Core.cellWidth * 0.75f;
            _block.height = Core.cellHeight * 0.75f - Core.cellHeight * 0.2f;

            _turret = new FSprite("Blank");
            _turret.width = Core.cellWidth * 0.2f;
            _turret.height = Core.cellHeight * 0.2f;
            // The turret rests on top of the block. With a cellHeight of 20 the block is 0.55 × 20
            // = 11 tall and the turret is 4 tall, so y = 5.5 + 2 = 7.5.
            _turret.y = _block.height * 0.5f + _turret.height * 0.5f;
            _turretBaseY = _turret.y;

            _laser = new Laser();
            AddChild(_laser);

            _muzzle = new FSprite("Muzzle");
            _muzzle.shader = FShader.Additive;
            _muzzle.alpha = 0.0f;
            // The flash pivots a quarter of the way up its height. UpdateEffects places that pivot
            // at the top of the barrel.
            _muzzle.anchorY = 0.25f;
            AddChild(_muzzle);

            _shadow = new FSprite("Blank");
            _shadow.color = ThemeManager.instance.shadowColor;
            AddChild(_shadow);

            _cannon = new FSprite("Cannons/Space/Cannon");
            _cannon.scale = 0.5f;
            _cannon.y = 3.0f;
            AddChild(_cannon);
            _cannonBaseY = _cannon.y;

            _wheelLeft = new FSprite("Cannons/Space/Wheel");
            _wheelLeft.scale = 0.5f;
            _wheelLeft.x = -7.0f;
            _wheelLeft.y = -4.0f;
            AddChild(_wheelLeft);

            _wheelRight = new FSprite("Cannons/Space/Wheel");
            _wheelRight.scale = 0.5f;
            _wheelRight.x = 7.0f;
            _wheelRight.y = -4.0f;
            AddChild(_wheelRight);

            _frontLayer = new FContainer();
            AddChild(_frontLayer);

            // A wheel 10 wide gives about 15.7, so each unit of x turns the wheels by 15.7.
            _wheelLength = Mathf.PI * _wheelLeft.width * 0.5f;

            _shadow.width = _cannon.width + 4.0f;
            _shadow.height = 2.0f;
            _shadow.y = -5.5f;

            _rotateWheels = false;

            UpdateColors();

            // SetToPreviewMode removes this handler, so the darkened colors of a preview cannon
            // survive a theme switch.
            ThemeManager.instance.ThemeSwitched += UpdateColors;

            _block.MoveToFront();

            // Blinking advances on its own listener, apart from the Update and UpdateEffects calls
            // the game makes.
            ListenForUpdate(UpdateBlink);
        }

        public float width { get { return _block.width; } }
        public float height { get { return _block.height; } }
        public bool isInvincible { get { return _invincibleTime > 0.0f; } }
        public float invincibleTime { get { return _invincibleTime; } }

        public Cannon target { set { _target = value; } }
        public SatelliteStates satelliteState { get { return _satelliteState; } }
        public bool isLaserActive { get { return _laser.laserState != LaserStates.Disabled; } }
        public Laser laser { get { return _laser; } }
        /// <summary>
        /// Every assignment shifts the previous value into _oldCannonInfo, even when the same info
        /// is assigned again.
        /// </summary>
        public CannonInfo cannonInfo { 
            get { return _cannonInfo; }
            set { 
                _oldCannonInfo = _cannonInfo;
                _cannonInfo = value; 
            }
        }
        public CannonObject cannonObject;

        /// <summary>
        /// A satellite is drawn at 75% scale and follows target in Update. It ignores the prefab's
        /// laser and shield toggles, and Hit can retire it.
        /// </summary>
        public void MakeSatellite(Cannon target)
        {
            scale = 0.75f;
            _target = target;
            _satelliteState = SatelliteStates.Following;
            cannonType = CannonTypes.Satellite;
        }

        private void UpdateColors()
        {
            _block.color = ThemeManager.instance.textColor;
            _turret.color = ThemeManager.instance.textColor;
            _cannon.color = Color.white;
            _wheelLeft.color = Color.white;
            _wheelRight.color = Color.white;
        }

      
        /// <summary>
        /// cannonInfo is assigned first because ResetCannonObject reads it to decide whether a
        /// different prefab must be loaded.
        /// </summary>
        public void Reset(CannonInfo info)
        {
            cannonInfo = info;
            ResetCannonObject();

            _cannon.SetElementByName(cannonInfo.cannonElement);
            _cannon.y = cannonInfo.cannonY;

            _wheelLeft.SetElementByName(cannonInfo.wheelElement);
            _wheelLeft.x = cannonInfo.wheelLeftX;
            _wheelLeft.y = cannonInfo.wheelsY;

            _wheelRight.SetElementByName(cannonInfo.wheelElement);
            _wheelRight.x = cannonInfo.wheelRightX;
            _wheelRight.y = cannonInfo.wheelsY;

            _rotateWheels = cannonInfo.rotateWheels;
            _shadow.width = cannonInfo.shadowWidth;

            // The base heights are captured after the skin's cannonY is applied, because the
            // firing bounce in Update offsets from them.
            _cannonBaseY = _cannon.y;
            _turretBaseY = _turret.y;
      
            _cannon.shader =  FShader.Basic;
            _wheelLeft.shader = FShader.Basic;
            _wheelRight.shader = FShader.Basic;

            x = 0.0f;
            y = Core.baseY + _block.height * 0.5f + 2.5f;

            if (cannonType == CannonTypes.Satellite)
            {
                x = (Core.gameHalfWidth + width) * NMRandom.PlusMin();
                // A satellite sits 1.5 lower than the regular cannon, which uses a 2.5 margin
                // above the block.
                y = Core.baseY + _block.height * 0.5f + 1.0f;
            }  

            _speedX = 0.0f;
            _blinking = false;
            _blinkProgress = 0.0f;
            UpdateColors();
            _invincibleTime = 0.0f;
            alpha = 1.0f;
            _wheelLeft.rotation = 0.0f;
            _wheelRight.rotation = 0.0f;
            _preview = false;
            gameOver = false;
            _ghosting = false;
            // A ghost phase started later by Ghost lasts until 20 of accumulated Core.time have
            // passed.
            _ghostTime = 20.0f;
            _ghostActiveTime = 0.0f;
            alpha = 1.0f;
            _satelliteState = SatelliteStates.Following;

            // The previous skin's effect is cleaned up but stays in _cannonEffects, so it can be
            // restarted later without another Init.
            if (_currentCannonEffect != null)
            {
                _currentCannonEffect.CleanUp();
                _currentCannonEffect = null;
            }

            // Init runs only once for each id, while Start runs on every Reset, including for
            // cached effects.
            if (_cannonEffects.ContainsKey(cannonInfo.cannonId))
            {
                _currentCannonEffect = _cannonEffects[cannonInfo.cannonId];
            }
            else
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The effect class is found by name, "JalneRen.CannonEffect" plus the id. An id
                // with no matching class gives null and the skin has no effect.
                CannonEffect effect = assembly.CreateInstance("JalneRen.CannonEffect" + cannonInfo.cannonId) as CannonEffect;
                if (effect != null)
                {
                    effect.Init(_frontLayer, _backLayer);
                    _cannonEffects[cannonInfo.cannonId] = effect;
                    _currentCannonEffect = effect;
                }
            }

            if (_currentCannonEffect != null)
            {
                _currentCannonEffect.Start();
            }
        }

        /// <summary>
        /// Shield visuals exist twice, as the Shield node and as the prefab's shield object, and
        /// both are switched together.
        /// </summary>
        public void ActivateShield()
        {
            _shield.Reset();
            SetShieldActive(true);
        }

        public void StopShield()
        {
            _shield.Stop();
            SetShieldActive(false);
        }

        /// <summary>
        /// A satellite never toggles the prefab's laser object. Without a loaded prefab nothing
        /// changes.
        /// </summary>
        public void SetLaserActive(bool isActive)
        {
            if (cannonType == CannonTypes.Satellite)
                return;

            if (null != cannonObject)
            {
                cannonObject.laserObject.SetActive(isActive);
            }
        }

        public void SetShieldActive(bool isActive)
        {
            if (cannonType == CannonTypes.Satellite)
                return;

            if (null != cannonObject)
            {
                cannonObject.shieldObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Ghosting counts as an active shield for every caller of this method.
        /// </summary>
        public bool IsShieldActive()
        {
            return _shield.active || _ghosting;
        }

        public void Ghost()
        {
            _ghosting = true;
            _ghostTime = 20.0f;
            _ghostActiveTime = 0.0f;
        }

        /// <summary>
        /// Moves the cannon to a fixed preview height, hides the shadow and detaches from theme
        /// switches. In darken mode the wheels copy the body color, and the sprites are painted in
        /// that color by the SolidColored shader.
        /// </summary>
        public void SetToPreviewMode(bool darken)
        {
            _preview = true;
            y = -17.0f + _block.height * 0.5f + 2.5f;
            _shadow.width = 0.0f;
            ThemeManager.instance.ThemeSwitched -= UpdateColors;

            if (darken)
            {
                if (Core.tabbedShop)
                {
                    _cannon.color = RXColor.GetColorFromHex(0xe18fe8);
        
                }
                else
                {
                    // Outside the tabbed shop the body color is the theme's button color, moved
                    // 25% toward black.
                    _cannon.color = Color.Lerp(ThemeManager.instance.buttonColor, Color.black, 0.25f);
                }
       
                _wheelLeft.color = _cannon.color;
                _wheelRight.color = _cannon.color;

                _cannon.shader = FShader.SolidColored;
                _wheelLeft.shader = FShader.SolidColored;
                _wheelRight.shader = FShader.SolidColored;
            }
        }

        /// <summary>
        /// A bounce that is already running is not restarted. A new flash is rolled only after the
        /// previous one has faded to zero alpha, with a random size between 0.25 and 0.75.
        /// </summary>
        public void Fire()
        {
            if (!_turretBouncing)
            {
                _turretBouncing = true;
                _turretBounceProgress = 0.0f;
            }

            if (_muzzle.alpha <= 0.0f)
            {
                _muzzle.scale = NMRandom.Range(0.25f, 0.75f);
                _muzzle.scaleX *= NMRandom.PlusMin();

                _muzzle.alpha = 1.0f;
            }
        }

        public void ActivateLaser()
        {
            _laser.Reset();
            SetLaserActive(true);
        }

        public void DeactivateLaser()
        {
            _laser.Deactivate();
            SetLaserActive(false);
        }

        /// <summary>
        /// The length is the vertical gap from the laser's start to the hit point. For example, a
        /// cannon at y -100 with the laser at 10 and a hit at 50 gives 50 - (-90) = 140.
        /// </summary>
        public void SetLaserHitPoint(Vector2 hitPoint)
        {
            float laserStart = y + _laser.y;
            _laser.SetLaserLength(hitPoint.y - laserStart);
        }

        /// <summary>
        /// Only a satellite in the Following state reacts. Update then counts 2 of Core.time before
        /// setting it to Obsolete.
        /// </summary>
        public void Hit()
        {
            if (cannonType == CannonTypes.Satellite && _satelliteState == SatelliteStates.Following)
            {
                _satelliteState = SatelliteStates.Hit;
                _satelliteProgress = 0.0f;
            }
        }

        /// <summary>
        /// UpdateBlink adds half of Core.time per call, so a blink lasts until 2 of Core.time have
        /// accumulated.
        /// </summary>
        public void Blink()
        {
            _blinking = true;
            _blinkProgress = 0.0f;
        }

        /// <summary>
        /// The prefab's attack animation stops for every cannon type. Only a Normal cannon also
        /// stops every attack animation in the game and plays its death animation.
        /// </summary>
        public void OnHit()
        {
            if (null != cannonObject)
            {
                cannonObject.animManager.SetAttack(false);
            }

            if (CannonTypes.Normal == cannonType)
            {
                BallBlastGame.instance.StopAllAttackAnim();
                cannonObject.animManager.SetDead(true);
            }
        }

        public void Relive()
        {
            if (null != cannonObject)
            {
                cannonObject.animManager.SetDead(false);
            }
        }

        /// <summary>
        /// Cancels a running blink and restores the normal colors. Update then counts the time
        /// down, flickers alpha and keeps the shield object on.
        /// </summary>
        public void MakeInvincible(float invincibleTime = 5.0f)
        {
            _invincibleTime = invincibleTime;
            _blinking = false;
            _block.color = ThemeManager.instance.textColor;
            _turret.color = _block.color;
            _cannon.color = Color.white;
            _wheelLeft.color = Color.white;
            _wheelRight.color = Color.white;
        }

        /// <summary>
        /// The angle comes from the position, not the speed: x = 3 with a _wheelLength of 15.7
        /// gives 47.1, so the wheels roll back when the cannon returns. The effect receives the
        /// value even when the skin does not rotate its wheels.
        /// </summary>
        private void UpdateWheels()
        {
            if (_rotateWheels)
            {
                _wheelLeft.rotation = x * _wheelLength;
                _wheelRight.rotation = _wheelLeft.rotation;
            }

            if (_currentCannonEffect != null)
            {
                _currentCannonEffect.wheelRotation = x * _wheelLength;
            }
        }

        /// <summary>
        /// Sways the cannon around x = 0 with an amplitude of 7, and the phase advances twice as
        /// fast as Core.time. _speedX is shared with Update, so velocity carries over when
        /// switching between the two.
        /// </summary>
        public void UpdateTutorial()
        {
            _tutorialTime += Core.time * 2.0f;   
            x = Mathf.SmoothDamp(x, Mathf.Sin(_tutorialTime) * 7.0f, ref _speedX, 
                0.1f, 500.0f, Core.time);

            UpdateWheels();
        }

        /// <summary>
        /// Swaps shaders only and leaves the colors as they are. The skin effect is asked to do the
        /// same.
        /// </summary>
        public void Glow()
        {
            _cannon.shader = FShader.SolidColored;
            _wheelLeft.shader = FShader.SolidColored;
            _wheelRight.shader = FShader.SolidColored;

            if (_currentCannonEffect != null)
            {
                _currentCannonEffect.Glow();
            }
        }

        public void UnGlow()
        {
            _cannon.shader = FShader.Basic;
            _wheelLeft.shader = FShader.Basic;
            _wheelRight.shader = FShader.Basic;

            if (_currentCannonEffect != null)
            {
                _currentCannonEffect.UnGlow();
            }
        }

        /// <summary>
        /// A regular cannon chases the touch x only while touched and not game over. A satellite
        /// always moves, toward an x derived from its leader. After moving, x is clamped to the
        /// play area, and then the wheels, the bounce, invincibility and ghosting advance in that
        /// order.
        /// </summary>
        public void Update()
        {
            float smoothTime = 0.1f;
            float maxSpeed = 500.0f;
            float touchX = Core.touchPos.x;

            if (cannonType == CannonTypes.Satellite)
            {
                // The satellite copies the leader's alpha, so it flickers and fades along with it.
                if (_target.alpha != alpha)
                {
                    alpha = _target.alpha;
                }

                // A following satellite aims 5 units from the leader on the side where it already
                // is, so it never crosses over. It uses a slower smooth time of 0.25.
                if (_satelliteState == SatelliteStates.Following)
                {
                    touchX = x;
                    smoothTime = 0.25f;
                    maxSpeed = 500.0f;

                    float maxDist = 30.0f;
                    float targetDistance = Mathf.Abs(x - _target.x);

                    if (x < _target.x)
                    {
                        touchX = _target.x - 5.0f;

                        // Beyond 30 units it is also pulled toward the 30-unit limit at a speed of
                        // max(25, 6 × gap); a gap of 50 gives 300.
                        if (x < _target.x - maxDist)
                        {
                            float pullSpeed = Mathf.Max(25.0f, targetDistance * 6.0f);
                            x = NMMath.Merge(x, _target.x - maxDist, pullSpeed * Core.time);
                        }
                    }
                    else
                    {
                        touchX = _target.x + 5.0f;

                        if (x > _target.x + maxDist)
                        {
                            float pullSpeed = Mathf.Max(25.0f, targetDistance * 6.0f);
                            x = NMMath.Merge(x, _target.x + maxDist, pullSpeed * Core.time);
                        }
                    }
                }
                else
                {
                    // A satellite that is Hit or Obsolete targets its own x, so SmoothDamp only
                    // uses up the speed it still has.
                    touchX = x;
                }

                if (_satelliteState == SatelliteStates.Hit)
                {
                    if (null != cannonObject)
                    {
                        cannonObject.animManager.SetAttack(false);
                    }

                    // After 2 of accumulated Core.time the satellite becomes Obsolete; Update does
                    // nothing further with that state.
                    _satelliteProgress += Core.time;
                    if (_satelliteProgress >= 2.0f)
                    {
                        _satelliteState = SatelliteStates.Obsolete;
                    }
                }
            }

            if (cannonType == CannonTypes.Satellite)
            {
                x = Mathf.SmoothDamp(x, touchX, ref _speedX, smoothTime, maxSpeed, Core.time);
            }
            else if (Core.touched && !gameOver)
            {
                x = Mathf.SmoothDamp(x, touchX, ref _speedX, smoothTime, maxSpeed, Core.time);
            }

            // The clamp keeps the block's edges within the play area. With a half width of 50 and
            // a width of 15, x stays between -42.5 and 42.5.
            if (x + width * 0.5f > Core.playAreaHalfWidth)
            {
                x = Core.playAreaHalfWidth - width * 0.5f;
            }

            if (x - width * 0.5f < -Core.playAreaHalfWidth)
            {
                x = -Core.playAreaHalfWidth + width * 0.5f;
            }

            UpdateWheels();

            if (_turretBouncing)
            {
                // Progress rises by 10 × Core.time, so a bounce lasts 0.1 of Core.time. The turret
                // and the body are pushed down by amounts shaped by C_curve, at most half the
                // turret's height and a tenth of the body's height. Resetting the flag through the
                // property stops the attack animation.
                _turretBounceProgress += Core.time * 10.0f;
                _turretBounceProgress = Mathf.Clamp01(_turretBounceProgress);
                _turret.y = _turretBaseY + NMMath.Lerp(0.0f, -_turret.height * 0.5f, NMMath.C_curve(_turretBounceProgress));
                _cannon.y = _cannonBaseY + NMMath.Lerp(0.0f, -_cannon.height * 0.1f, NMMath.C_curve(_turretBounceProgress));

                if (_turretBounceProgress >= 1.0f)
                {
                    _turretBounceProgress = 0.0f;
                    _turretBouncing = false;
                }
            }

            if (_invincibleTime > 0.0f)
            {
                // The shield object is forced on every frame while invincible and switched off on
                // the frame the timer runs out.
                SetShieldActive(true);

                _invincibleTime -= Core.time;
                // Alpha toggles every 0.1 of remaining time. For example, 4.25 gives 42, which is
                // even, so the cannon is shown; 4.15 gives 41, so it is hidden.
                alpha = ((int)(_invincibleTime * 10)) % 2 == 0 ? 1.0f : 0.0f;

                if (_invincibleTime <= 0.0f)
                {
                    SetShieldActive(false);
                    alpha = 1.0f;
                }
            }

            // This block runs after the invincibility block, so while both are active the ghost
            // alpha replaces the flicker.
            if (_ghosting)
            {
                _ghostActiveTime += Core.time;
                // While ghosting, alpha swings between 0.2 and 0.4.
                alpha = 0.3f + Mathf.Sin(_ghostActiveTime * 4.0f) * 0.1f;

                // In the last 2.5 units alpha blends toward 1 with a weight that cycles four times
                // per unit, so the cannon flashes just before the ghost phase ends.
                if (_ghostTime - _ghostActiveTime < 2.5f)
                {
                    float fadeTime = _ghostTime - _ghostActiveTime;
                    float t = 0.5f + Mathf.Sin(fadeTime * Mathf.PI * 2.0f * 4.0f) * 0.5f;
                    alpha = NMMath.Lerp_clamp_ease(alpha, 1.0f, t, EaseMethods.easeMethodLinear);
                }

                if (_ghostActiveTime >= _ghostTime)
                {
                    alpha = 1.0f;
                    _ghosting = false;
                }
            }
        }

        public void UpdateBlink()
        {
            if (_blinking)
            {
                _blinkProgress += Core.time * 0.5f;
                // Colors switch between red and white each 0.1 of progress, which is each 0.2 of
                // Core.time. At a progress of 1 the normal colors return.
                _block.color = ((int)(_blinkProgress * 10)) % 2 == 0 ? Color.red : Color.white;
                _turret.color = _block.color;
                _cannon.color = _block.color;
                _wheelLeft.color = _block.color;
                _wheelRight.color = _block.color;

                if (_blinkProgress >= 1.0f)
                {
                    _block.color = ThemeManager.instance.textColor;
                    _turret.color = _block.color;
                    _cannon.color = Color.white;
                    _wheelLeft.color = Color.white;
                    _wheelRight.color = Color.white;
                    _blinking = false;
                }
            }
        }

        public void UpdateEffects()
        {
            // The flash follows the barrel top while visible and merges toward zero alpha at 250
            // per unit of Core.time.
            if (_muzzle.alpha > 0.0f)
            {
                _muzzle.y = _cannon.y + _cannon.height * 0.5f;
                _muzzle.alpha = NMMath.Merge(_muzzle.alpha, 0.0f, 250.0f * Core.time);
            }

            // The laser is updated on every call, but it follows the barrel only while it is not
            // Disabled.
            _laser.Update();
            if (_laser.laserState != LaserStates.Disabled)
            {
                _laser.y = _cannon.y + _cannon.height * 0.5f;
            }

            if (_currentCannonEffect != null)
            {
                _currentCannonEffect.Update();
            }
        }

        /// <summary>
        /// Converts the prefab's bulletOutPos from screen space into the bullets layer's local
        /// space. Without a prefab it returns positive infinity.
        /// </summary>
        public Vector2 GetBulletOut()
        {
            if (null != cannonObject)
            {
                return BallBlastGame.instance.bulletsLayer.ScreenToLocal(cannonObject.bulletOutPos);
            }

            return Vector2.positiveInfinity;
        }

        /// <summary>
        /// Each collision point goes from world space to a screen point, then through
        /// fx.ScreenToLocal, and is tested against the ball's circle. The first point inside the
        /// circle returns true.
        /// </summary>
        public bool CheckBallCollision(Ball ball)
        {
            if (null == cannonObject)
            {
                Debug.LogError("Cannon.CheckBallCollision : null == cannonObject");
                return false;
            }

            foreach(Transform cp in cannonObject.collisionPoints)
            {
                Vector3 cpScreenPoint = GameRoomMgr.Instance.WorldToScreenPoint(cp.position);
                Vector2 p = fx.ScreenToLocal(cpScreenPoint);
                if (NMMath.PointIsInsideCircle(p, ball.x, ball.y, ball.radius))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Loads a prefab only when an info is set, fx is the game's player layer and the current
        /// prefab's path differs from the skin's path. The bullet path is requested here with 200;
        /// RemoveCannonObject requests an old one with 0.
        /// </summary>
        public void ResetCannonObject()
        {           
            if (_cannonInfo == null || BallBlastGame.instance.playerLayer != fx)
            {
                return;
            }
            if (null != cannonObject && _cannonInfo.prefabPath == cannonObject.prefabPath)
            {
                return;
            }
            RemoveCannonObject();
            string prefabPath = _cannonInfo.prefabPath;
            // The load is asynchronous. If the cannon was taken off the stage meanwhile, fx is
            // null, or if its skin changed since, the path differs; either way the loaded object
            // goes back to the resource manager.
            Zensano.ResourceManager.LoadResource<GameObject>(prefabPath, false, delegate (GameObject loadedObject)
            {
                if (null != this.fx && this._cannonInfo.prefabPath == prefabPath)
                {
                    // If a prefab was attached meanwhile by an earlier load, it is released before
                    // the new one replaces it.
                    if (null != this.cannonObject && this._cannonInfo.prefabPath == prefabPath)
                    {
                        RemoveCannonObject();
                    }
                    this.cannonObject = loadedObject.GetComponent<CannonObject>();
                    // With false, Unity keeps the object's local transform under cannonParent.
                    // Init then links the object back to this cannon and its path.
                    this.cannonObject.transform.SetParent(GameRoomMgr.Instance.cannonParent, false);
                    this.cannonObject.Init(this, prefabPath);
                }
                else
                {
                    Zensano.ResourceManager.RemoveResource(prefabPath, false, loadedObject);
                }
            });

            Zensano.ResourceManager.LoadPermanentPoolResource<GameObject>(_cannonInfo.bulletPath, false, 200, true, null);
        }

        /// <summary>
        /// The old skin's bullet path is requested again with 0 only when it differs from the
        /// current skin's path, so a bullet path shared by both skins is left alone.
        /// </summary>
        public void RemoveCannonObject()
        {           
            if (null != cannonObject)
            {
                Zensano.ResourceManager.RemoveResource
                    (cannonObject.prefabPath, false, cannonObject.gameObject);
            }
            if (null != _oldCannonInfo && _oldCannonInfo.bulletPath != cannonInfo.bulletPath)
            {
                Zensano.ResourceManager.LoadPermanentPoolResource<GameObject>(_oldCannonInfo.bulletPath, false, 0, true, null);              
            }
            cannonObject = null;
        }

        /// <summary>
        /// The prefab's lifetime follows this node: being added loads it and being removed releases
        /// it.
        /// </summary>
        override public void OnAdded()
        {
            Debug.Log("Cannon.OnAdded");
            base.OnAdded();         
            ResetCannonObject();
        }

        override public void OnRemoved()
        {
            Debug.Log("Cannon.OnRemoved");
            base.OnRemoved();
            RemoveCannonObject();
        }
    }

    /// <summary>
    /// The list and the id map are static, so every CannonData shares them. The instance property
    /// creates one on first use.
    /// </summary>
    public class CannonData	
    {
        static private List<CannonInfo> _cannons = new List<CannonInfo>();
        static private Dictionary<string, CannonInfo> _cannonsById = new Dictionary<string, CannonInfo>();

        private const string _keyCannonData = "Cannons";
        private static CannonData _instance;

        public CannonData()
        {
        }

        public static CannonData instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CannonData();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Saved entries are added first, so _cannonsById holds the saved objects. Init then clears
        /// the list and refills it from the data file, reusing those objects by id, which keeps the
        /// saved unlocked and used values while layout fields come from the file. A duplicate id in
        /// the saved data makes Add throw, and the catch resets everything.
        /// </summary>
        public void Load()
        {
            // Check if we have saved the game before
            SavedData savedData = SavedData.Load(_keyCannonData);

            if (savedData != null)
            {
                try
                {
                    // We do, de-serialize it
                    CannonInfo[] tempCannons = JsonFx.Json.JsonReader.Deserialize<CannonInfo[]>(savedData.decryptedData);

                    foreach (CannonInfo tempCannon in tempCannons)
                    {
                        _cannons.Add(tempCannon);
                        _cannonsById.Add(tempCannon.cannonId, tempCannon);
                    }
                }
                catch (System.Exception ex)
                {
                    // Something went wrong, set all the default values
                    Debug.Log(string.Empty + ex);
                    Reset();
                }
            }
            else
            {
                // We don't so we set the default values
                Reset();
            }

            Init();
        }

        public void Save()
        {
            // Serialize the game data and save it to the player prefs
            SavedData.Save(_cannons, _keyCannonData);
        }

        /// <summary>
        /// Empties both collections and the saved key, rebuilds from the data file and saves. Only
        /// Default starts unlocked.
        /// </summary>
        public void Reset()
        {
            _cannons.Clear();
            _cannonsById.Clear();
            PlayerPrefs.DeleteKey(_keyCannonData);
            _instance.Init();
            Save();
        }

        /// <summary>
        /// Reuses the entry for this id if one exists, otherwise creates and maps it. It then
        /// appends the entry to the list and overwrites every layout field, leaving unlocked and
        /// used untouched. Default is always set to unlocked.
        /// </summary>
        private void AddCannonInfo(string cannonId, 
                                    string cannonElement, 
                                    string wheelElement, 
                                    bool rotateWheels, 
                                    float shadowWidth, 
                                    float cannonY, 
                                    float wheelLeftX, 
                                    float wheelRightX,
                                    float wheelsY,
                                    string preview,
                                    string prefabPath,
                                    string bulletPath,
                                    float  wheelLenght)
        {
            CannonInfo cannonInfo = null;
            if (_cannonsById.ContainsKey(cannonId))
            {
                cannonInfo = _cannonsById[cannonId];
            }
            else
            {
                cannonInfo = new CannonInfo();
                _cannonsById.Add(cannonId, cannonInfo);
            }
            
           _cannons.Add(cannonInfo);
           cannonInfo.cannonId = cannonId;
           cannonInfo.cannonElement = cannonElement;
           cannonInfo.wheelElement = wheelElement;
           cannonInfo.rotateWheels = rotateWheels;
           cannonInfo.shadowWidth = shadowWidth;
           cannonInfo.cannonY = cannonY;
           cannonInfo.wheelLeftX = wheelLeftX;
           cannonInfo.wheelRightX = wheelRightX;
           cannonInfo.wheelsY = wheelsY;
           cannonInfo.preview = preview;
           cannonInfo.prefabPath = prefabPath;
           cannonInfo.bulletPath = bulletPath;
           cannonInfo.wheelLenght = wheelLenght;       

           if (cannonInfo.cannonId.Equals("Default"))
           {
               cannonInfo.unlocked = true;
           }
        }

        /// <summary>
        /// Only the list is cleared, so the map keeps entries for ids that are not open in the
        /// file. Entries whose open value is not "true" are skipped, and the list follows the
        /// parsed dictionary's enumeration order.
        /// </summary>
        public void Init()
        {
            _cannons.Clear();

            TextAsset text = Resources.Load("Data/Cannons", typeof(TextAsset)) as TextAsset;
            Dictionary<string, object> data = MiniJsonExtensions.dictionaryFromJson(text.text);
            Dictionary<string, object> cannons = (Dictionary<string, object>)(data[_keyCannonData]);
            foreach (KeyValuePair<string, object> kvp in cannons)
            {
                string cannonId = kvp.Key;
                System.Collections.IDictionary content = (System.Collections.IDictionary)kvp.Value;
                string cannonElement = (string)content["cannonElement"];
                string wheelElement = (string)content["wheelElement"];
                // Every value in the data file is a string; booleans are compared to "true" and
                // numbers go through float.Parse, with a decimal point whatever the culture.
                string rotateWheels = (string)content["rotateWheels"];
                float shadowWidth = float.Parse((string)content["shadowWidth"], CultureInfo.InvariantCulture);
                float cannonY = float.Parse((string)content["cannonY"], CultureInfo.InvariantCulture);
                float wheelLeftX = float.Parse((string)content["wheelLeftX"], CultureInfo.InvariantCulture);
                float wheelRightX = float.Parse((string)content["wheelRightX"], CultureInfo.InvariantCulture);
                float wheelsY = float.Parse((string)content["wheelsY"], CultureInfo.InvariantCulture);
                string open = (string)content["open"];
                string preview = (string)content["preview"];
                string prefabPath = (string)content["prefabPath"];
                string bulletPath = (string)content["bulletPath"];
                float wheelLenght = float.Parse((string)content["wheelLenght"], CultureInfo.InvariantCulture);

                if ("true" == open)
                {
                    AddCannonInfo(cannonId,
                              cannonElement,
                              wheelElement,
                              rotateWheels == "true",
                              shadowWidth,
                              cannonY,
                              wheelLeftX,
                              wheelRightX,
                              wheelsY,
                              preview,
                              prefabPath,
                              bulletPath,
                              wheelLenght);        
                }
            }
            // The text asset is unloaded once parsing is done, so each Init reloads it from
            // Resources.
            Resources.UnloadAsset(text);    
        }

        /// <summary>
        /// An index at or past Count returns null.
        /// </summary>
        public CannonInfo GetCannonInfo(int idx)
        {
            if (idx < _cannons.Count)
            {
                return _cannons[idx];
            }
            return null;
        }

        public List<CannonInfo> GetAllCannon ()
        {
            return _cannons;
        }

        public CannonInfo GetCannonInfo(string cannonId)
        {
            if (_cannonsById.ContainsKey(cannonId))
            {
                return _cannonsById[cannonId];
            }        

            return null;
        }

        public int GetCannonCount()
        {
            return _cannons.Count;
        }

        /// <summary>
        /// A null or empty active id is replaced by Default and written back to Settings.
        /// </summary>
        public string GetActiveCannonId()
        {
            if (Settings.instance.activeCannon == null || Settings.instance.activeCannon.Equals(string.Empty))
            {
                Settings.instance.activeCannon = "Default";
            }
            return Settings.instance.activeCannon;
        }
    
        public int CountCannonsLeftToUnlock()
        {
            int total = 0;
            {
                foreach (CannonInfo tempCannon in _cannons)
                {
                    if (!tempCannon.unlocked)
                    {
                        total++;
                    }
                }
            }
            return total;
        }

        public int CountUnlockedCannons()
        {
            int total = 0;
            {
                foreach (CannonInfo tempCannon in _cannons)
                {
                    if (tempCannon.unlocked)
                    {
                        total++;
                    }
                }
            }   
            return total;
        }

        /// <summary>
        /// Each unlocked id goes into the bag with weight 1. If none is unlocked, the first
        /// cannon's id is used, and the drawn id is looked up in the map.
        /// </summary>
        public CannonInfo GetRandomUnlockedCannonInfo()
        {
            ShuffleBag<string> shuffler = new ShuffleBag<string>();
            bool listIsNotEmpty = false;
            {
                foreach (CannonInfo tempCannon in _cannons)
                {
                    if (tempCannon.unlocked)
                    {
                        shuffler.Add(tempCannon.cannonId, 1);
                        listIsNotEmpty = true;
                    }
                }
            }
            if (!listIsNotEmpty)
            {
                shuffler.Add(_cannons[0].cannonId, 1);
            }
            return GetCannonInfo(shuffler.Next());
        }

        /// <summary>
        /// Returns null when every cannon is unlocked.
        /// </summary>
        public CannonInfo GetRandomLockedCannonInfo()
        {
            ShuffleBag<string> shuffler = new ShuffleBag<string>();
            bool listIsEmpty = true;
            {
                foreach (CannonInfo tempCannon in _cannons)
                {
                    if (!tempCannon.unlocked)
                    {
                        shuffler.Add(tempCannon.cannonId, 1);
                        listIsEmpty = false;
                    }
                }
            }
            if (listIsEmpty)
            {
                return null;
            }
            return GetCannonInfo(shuffler.Next());
        }

        public void UnlockAllCannons()
        {
            foreach(CannonInfo tempCannon in _cannons)
            {
                tempCannon.unlocked = true;
            }
            Save();
        }

        /// <summary>
        /// A use is counted only for an unlocked active cannon, but the data is saved in either
        /// case.
        /// </summary>
        public void IncCurrentCannonUse()
        {
            CannonInfo activeCannon = GetCannonInfo(GetActiveCannonId());
            if (activeCannon != null && activeCannon.unlocked)
            {
                activeCannon.used++;
            }
            _instance.Save();
        }
    }

}
