/*
 * Plays one collected-coin fly-out. Reset places the coin and picks a random launch velocity from
 * the touch position. Each Update first waits out a short delay. After that, the launch point
 * drifts under a gravity term while the drawn position is eased from it toward
 * Core.coinCollectX/Y. The wrapped CoinSprite is built as a Sprite-type coin, and
 * OnAdded/OnRemoved pass stage changes on to it so its companion object is created and released
 * along with this node.
 */
using System;
using UnityEngine;

namespace JalneRen {
    public class CoinDummy : FContainer {
        private CoinSprite _coin;

        private float _startX;
        private float _startY;

        private float _delay;
        private Vector2 _velocity;

        /// <summary>
        /// _progress runs from 0 to 1 at _speed per second and drives the eased flight; _doneTime
        /// counts the seconds spent at 1, which IsDone compares with 0.25.
        /// </summary>
        private float _progress;
        private float _doneTime;

        private float _rotationSpeed;

        private float _speed;

        public CoinDummy() {
            GameRoomMgr.Instance.AddFNode(this);

            _coin = new CoinSprite(Zensano.CoinObjectType.Sprite);
            AddChild(_coin);

            ListenForUpdate(Update);
        }

        public int coinValue {
            get { return _coin.coinValue; }
        }

        public Vector2 velocity {
            set { _velocity = value; }
        }

        public float delay {
            set { _delay = value; }
        }

        public float speed {
            set { _speed = value; }
        }

        public void Reset(float startX, float startY, float startRotation, int coinValue) {
            x = startX;
            y = startY;
            _coin.coinValue = coinValue;

            _startX = startX;
            _startY = startY;

            scale = 0.5f;
            isVisible = true;

            // The y difference is taken as start minus touch, the reverse of the x term. The angle
            // only sets the direction: its y part is doubled, then the whole vector is scaled by a
            // random 10 to 20.
            var posPath = new Vector2(Core.touchPos.x - startX, startY - Core.touchPos.y);
            var ang = RXUtils.GetRadians(posPath);
            _velocity = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang) * 2f);
            _velocity *= NMRandom.Range(10f, 20f);

            _progress = 0f;
            _doneTime = 0f;

            // With these defaults the coin holds still for 0.04 s, then reaches the collect point
            // 0.5 s later (2 per second), and IsDone turns true 0.25 s after that.
            _delay = 0.04f;
            _speed = 2;

            _coin.rotation = startRotation;
            _rotationSpeed = NMRandom.Range(-100, 100);
        }

        public bool IsDone() {
            return _doneTime >= 0.25f;
        }

        public void Update() {
            if (_delay > 0) {
                _delay -= Core.time;
            } else {
                var oldProgress = _progress;
                _progress += _speed * Core.time;
                if (_progress >= 1f) {
                    _progress = 1f;
                    _doneTime += Core.time;
                    // Hidden only on the frame where progress first reaches 1, so the coin
                    // vanishes on arrival while IsDone still waits out _doneTime.
                    if (oldProgress < 1f) {
                        isVisible = false;
                    }
                }
                _velocity.y += 50 * Core.time;
                _startX -= _velocity.x * Core.time;
                _startY -= _velocity.y * Core.time;

                _coin.rotation += _rotationSpeed * Core.time;
            }

            // This runs during the delay as well, at progress 0, so the coin sits on its start
            // point. On the first call it also replaces the 0.5 scale set in Reset with 0.6.
            x = NMMath.Lerp_clamp_ease(_startX, Core.coinCollectX, _progress, EaseMethods.easeMethodInCubic);
            y = NMMath.Lerp_clamp_ease(_startY, Core.coinCollectY, _progress, EaseMethods.easeMethodInCubic);
            scale = NMMath.Lerp_clamp_ease(0.6f, 0.25f, _progress, EaseMethods.easeMethodInCirc);
        }

        public override void OnAdded() {
            base.OnAdded();
            if (null != _coin) {
                _coin.OnParentAdded();
            }
        }

        public override void OnRemoved() {
            base.OnRemoved();
            if (null != _coin) {
                _coin.OnParentRemoved();
            }
        }
    }
}
