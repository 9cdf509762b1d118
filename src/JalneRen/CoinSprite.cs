/*
 * Draws one coin or power-up icon from layered sprites. Depending on the object type given to the
 * constructor, it pairs that icon with a 3D prefab or a 2D UI object. UpdateColors picks the art
 * and tints from the coin value, where negative values mean a power-up chosen by powerUpType, and
 * the coinValue setter reruns it. While on stage, Update now and then plays a short sparkle over
 * high-value coins and power-ups. OnParentAdded and OnParentRemoved, called by the owning node,
 * load and release the companion object through the resource manager.
 */
using System;
using UnityEngine;

namespace JalneRen {
    public class CoinSprite : FSpacer {
        private FSprite _coinBase;

        private FSprite _coinBorder;
        private FSprite _coinBevel;
        private int _coinValue;

        private PowerUpTypes _powerUpType;

        private FSprite _sparkle;
        private bool _sparkling = false;
        private float _sparkleProgress;
        private float _sparkleRotationSpeed;
        private float _sparkleSize;

        private Zensano.CoinObjectType coinObjectType;

        private Coin3DObject coin3DObject;
        private Coin2DObject coin2DObject;

        public CoinSprite(Zensano.CoinObjectType objectType)
            : base(FSpacerType.Horizontal, false) {
            coinObjectType = objectType;
            GameRoomMgr.Instance.AddFNode(this);

            _coinBase = new FSprite("CoinBase");
            AddStaticChild(_coinBase);

            _coinBorder = new FSprite("CoinBorder");
            AddStaticChild(_coinBorder);

            _coinBevel = new FSprite("CoinBevel");
            AddStaticChild(_coinBevel);

            _sparkle = new FSprite("Particles/Sparkle");
            AddStaticChild(_sparkle);

            // Size is taken from the border sprite once, at construction. It is not recomputed
            // when UpdateColors later swaps the base element for a gem or power-up icon.
            this.width = _coinBorder.width;
            this.height = _coinBorder.height;

            UpdateColors();
        }

        public int coinValue {
            get { return _coinValue; }
            set {
                _coinValue = value;
                UpdateColors();
            }
        }

        /// <summary>
        /// The setter does not call UpdateColors, so powerUpType must be set before coinValue, or
        /// UpdateColors called again, for the icon to change.
        /// </summary>
        public PowerUpTypes powerUpType {
            get { return _powerUpType; }
            set {
                _powerUpType = value;
            }
        }

        public override void HandleAddedToStage() {
            base.HandleAddedToStage();
            ListenForUpdate(Update);
        }

        public override void HandleRemovedFromStage() {
            RemoveListenForUpdate();
            base.HandleRemovedFromStage();
        }

        /// <summary>
        /// Starts by hiding border, bevel and any running sparkle, so each branch shows only what
        /// it needs. A listed power-up returns early with just the base sprite visible.
        /// </summary>
        public void UpdateColors() {
            _coinBorder.isVisible = false;
            _coinBevel.isVisible = false;

            _sparkling = false;
            _sparkle.isVisible = false;

            // Negative values are power-ups. A type missing from the switch falls through to the
            // coin branches below; it matches none of the listed values and is drawn as a yellow
            // plain coin.
            if (_coinValue < 0) {
                _coinBase.color = Color.white;
                switch (_powerUpType) {
                    case PowerUpTypes.Shield:
                        _coinBase.SetElementByName("Powerup_Shield");
                        return;
                    case PowerUpTypes.Freeze:
                        _coinBase.SetElementByName("Powerup_Freeze");
                        return;
                    case PowerUpTypes.Split:
                        _coinBase.SetElementByName("Powerup_Split");
                        return;
                    case PowerUpTypes.Coins2:
                        _coinBase.SetElementByName("Powerup_Coins2");
                        return;
                    case PowerUpTypes.Satellite:
                        _coinBase.SetElementByName("Powerup_Satellite");
                        return;
                    case PowerUpTypes.Ghost:
                        _coinBase.SetElementByName("Powerup_Ghost");
                        return;
                    case PowerUpTypes.Laser:
                        _coinBase.SetElementByName("Powerup_Laser");
                        return;
                }
            }
            // Single-colour mode turns every value of 50 or more into a yellow gem. Otherwise only
            // the exact values 1000, 250, 100 and 50 become gems, so a value such as 75 falls to
            // the plain-coin branch.
            if (Core.useSingleColorCoins && _coinValue >= 50) {
                _coinBase.SetElementByName("Gem");
                _coinBase.color = RXColor.GetColorFromHex(0xFFF20B);
            } else if (_coinValue == 1000) {
                _coinBase.SetElementByName("Gem");
                _coinBase.color = RXColor.GetColorFromHex(0xE556DD);
            } else if (_coinValue == 250) {
                _coinBase.SetElementByName("Gem");
                _coinBase.color = RXColor.GetColorFromHex(0xE54345);
            } else if (_coinValue == 100) {
                _coinBase.SetElementByName("Gem");
                _coinBase.color = RXColor.GetColorFromHex(0x2859E5);
            } else if (_coinValue == 50) {
                _coinBase.SetElementByName("Gem");
                _coinBase.color = RXColor.GetColorFromHex(0xFFF20B);
            } else {
                // The base element is re-selected here because an earlier call may have swapped it
                // for a gem or power-up icon.
                _coinBase.SetElementByName("CoinBase");
                _coinBorder.SetElementByName("CoinBorder");
                _coinBevel.SetElementByName("CoinBevel");

                _coinBorder.isVisible = true;
                _coinBevel.isVisible = true;

                if (Core.useSingleColorCoins) {
                    _coinBase.color = RXColor.GetColorFromHex(0xFFF20B);
                    _coinBorder.color = RXColor.GetColorFromHex(0xFFBC00);
                    _coinBevel.color = RXColor.GetColorFromHex(0xFF6700);
                } else {
                    // Exact values 10, 5 and 2 get their own tint sets; any other value, including
                    // 1 and unlisted ones, gets the yellow set.
                    if (_coinValue == 10) {
                        _coinBase.color = RXColor.GetColorFromHex(0xE556DD);
                        _coinBorder.color = RXColor.GetColorFromHex(0xFF61F4);
                        _coinBevel.color = RXColor.GetColorFromHex(0xCC4EC4);
                    } else if (_coinValue == 5) {
                        _coinBase.color = RXColor.GetColorFromHex(0xE54345);
                        _coinBorder.color = RXColor.GetColorFromHex(0xFF4A4D);
                        _coinBevel.color = RXColor.GetColorFromHex(0xCC3B3E);
                    } else if (_coinValue == 2) {
                        _coinBase.color = RXColor.GetColorFromHex(0x2859E5);
                        _coinBorder.color = RXColor.GetColorFromHex(0x2B64FF);
                        _coinBevel.color = RXColor.GetColorFromHex(0x2350CC);
                    } else {
                        _coinBase.color = RXColor.GetColorFromHex(0xFFF20B);
                        _coinBorder.color = RXColor.GetColorFromHex(0xFFBC00);
                        _coinBevel.color = RXColor.GetColorFromHex(0xFF6700);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one sparkle at a time. While a sparkle is active, progress advances 2 per second,
        /// so it lasts 0.5 s. When idle, each call starts a new sparkle if NMRandom.Int(100) is
        /// below 8, and this chance is checked once per call.
        /// </summary>
        private void Sparkle() {
            if (_sparkling) {
                _sparkleProgress += Core.time * 2.0f;
                _sparkle.alpha = Mathf.Clamp01(NMMath.C_curve(_sparkleProgress));
                // Scale grows from half to the full random size along the same curve that drives
                // alpha.
                _sparkle.scale = NMMath.Lerp(0.5f * _sparkleSize, 1.0f * _sparkleSize, NMMath.C_curve(_sparkleProgress));
                _sparkle.rotation += _sparkleRotationSpeed * Core.time;
                if (_sparkleProgress >= 1.0f) {
                    _sparkling = false;
                    _sparkle.isVisible = false;
                }
            } else {
                if (NMRandom.Int(100) < 8) {
                    _sparkling = true;
                    _sparkleProgress = 0.0f;
                    // Each sparkle gets a rotation speed of 20 to 40 per second in a random
                    // direction and a size factor of 0.8 to 1.2.
                    _sparkleRotationSpeed = NMRandom.Range(20.0f, 40.0f) * NMRandom.PlusMin();
                    _sparkleSize = NMRandom.Range(0.8f, 1.2f);

                    _sparkle.isVisible = true;
                    _sparkle.alpha = 0.0f;
                    // Lower sparkles have smaller x spread: at y equal to -height/2,
                    // heightFraction is 0 and the sparkle sits on the centre line.
                    _sparkle.y = NMRandom.Range(-_coinBase.width * 0.35f, _coinBase.width * 0.4f);
                    // Example: with a base height of 100 and y = 30, heightFraction is (30 + 50) /
                    // 100 = 0.8 and xSpread is 0.32. So x lands within 0.32 of the base width on
                    // either side of centre.
                    var heightFraction = (_sparkle.y + _coinBase.height * 0.5f) / _coinBase.height;
                    var xSpread = NMMath.Lerp(0f, 0.4f, heightFraction);
                    _sparkle.x = NMRandom.Range(-_coinBase.width * xSpread, _coinBase.width * xSpread);
                }
            }
        }

        /// <summary>
        /// Only values above 10 or below 0 (power-ups) sparkle. This runs only while on stage,
        /// since the update listener is added and removed with the stage.
        /// </summary>
        public void Update() {
            if (_coinValue > 10 || _coinValue < 0) {
                Sparkle();
            }
        }

        /// <summary>
        /// Power-ups map to a prefab named after the enum value. Coins are capped at index 2, so 1
        /// gives Coins_1, 5 or 1000 give Coins_2, and 0 gives Coins_0.
        /// </summary>
        private string Get3DPrefabPath() {
            var prefabPath = "";
            if (this.coinValue < 0) {
                prefabPath = "Prefabs/PowerUp/" + this.powerUpType.ToString();
            } else {
                var coinIndex = 2 < this.coinValue ? 2 : this.coinValue;
                prefabPath = "Prefabs/Coins/Coins_" + coinIndex;
            }
            return prefabPath;
        }

        /// <summary>
        /// An existing object is kept when its path still matches, so repeated parent-added calls
        /// don't reload it. Otherwise the old object is released before the new one is loaded.
        /// </summary>
        private void Create3DObject() {
            var prefabPath = this.Get3DPrefabPath();

            if (null != this.coin3DObject) {
                if (prefabPath == this.coin3DObject.prefabPath) {
                    return;
                }
                Zensano.ResourceManager.RemoveResource(this.coin3DObject.prefabPath, false, this.coin3DObject.gameObject);
            }

            // If fx is null by the time the load calls back, the loaded object is released at once
            // instead of being kept.
            Zensano.ResourceManager.LoadResource<GameObject>(prefabPath, false, loadedObject => {
                if (null != this.fx) {
                    this.coin3DObject = loadedObject.GetComponent<Coin3DObject>();
                    // A missing component or parent is only logged with the path; the lines after
                    // it still run.
                    if (null == this.coin3DObject || null == GameRoomMgr.Instance.powerUpParent) {
                        Debug.LogError(prefabPath);
                    }
                    this.coin3DObject.transform.SetParent(GameRoomMgr.Instance.powerUpParent, false);
                    this.coin3DObject.Init(this, prefabPath);
                } else {
                    Zensano.ResourceManager.RemoveResource(prefabPath, false, loadedObject);
                }
            });
        }

        /// <summary>
        /// Same pattern as the 3D case, but always with the one UI prefab path; the object is kept
        /// only if fx is non-null when it arrives.
        /// </summary>
        private void Create2DObject() {
            var prefabPath = "Prefabs/UI/Coin2DObject";

            UIRootMgr.AddCoin2DObject(prefabPath, delegate (Coin2DObject scriptObject) {
                if (null != this.fx) {
                    this.coin2DObject = scriptObject;
                    this.coin2DObject.Init(this, prefabPath);
                } else {
                    Zensano.ResourceManager.RemoveResource(prefabPath, false, scriptObject.gameObject);
                }
            });
        }

        /// <summary>
        /// CoinDummy builds its coin as Sprite, so it takes the 2D path; any other type value
        /// creates nothing.
        /// </summary>
        public void OnParentAdded() {
            if (this.coinObjectType == Zensano.CoinObjectType.Model) {
                this.Create3DObject();
            } else if (this.coinObjectType == Zensano.CoinObjectType.Sprite) {
                this.Create2DObject();
            }
        }

        /// <summary>
        /// Releases whichever companion objects exist and clears both fields, so a later
        /// OnParentAdded creates fresh ones.
        /// </summary>
        public void OnParentRemoved() {
            if (null != this.coin3DObject) {
                Zensano.ResourceManager.RemoveResource(this.coin3DObject.prefabPath, false, this.coin3DObject.gameObject);
            }
            this.coin3DObject = null;
            if (null != this.coin2DObject) {
                Zensano.ResourceManager.RemoveResource(this.coin2DObject.prefabPath, false, this.coin2DObject.gameObject);
            }
            this.coin2DObject = null;
        }
    }
}
