/*
 * Skin-specific visuals attached to a Cannon. Cannon creates a subclass by name and calls Init
 * once with its front and back layers. After that it calls Start on each Reset to that skin,
 * Update every frame from UpdateEffects after setting wheelRotation, Glow and UnGlow together with
 * its own, and CleanUp when another skin replaces it. The base class owns a particle system that
 * it steps in Update. The spaceship effect adds two engine emitters, and the tank effect moves
 * dots around a track outline driven by wheelRotation.
 */
using UnityEngine;

namespace JalneRen {
    public class CannonEffect {

        protected ParticleSystems _particleSystem;
        protected FContainer _frontLayer;
        protected FContainer _backLayer;
        public float wheelRotation;

        public CannonEffect()
        {
            _particleSystem = new ParticleSystems(8, 8);
        }

        public virtual void Init(FContainer frontLayer, FContainer backLayer)
        {
            _frontLayer = frontLayer;
            _backLayer = backLayer;
        }

        public virtual void Glow()
        {

        }

        public virtual void UnGlow()
        {

        }

        public virtual void Start()
        {

        }

        public virtual void CleanUp()
        {

        }

        public virtual void Update()
        {
            // Overrides call this so the particles keep advancing.
            _particleSystem.Update(Core.time, 0.0f, 0.0f);
        }
    }

    public class CannonEffectSpaceship : CannonEffect
    {
        private ParticleEmitter _leftEmitter;
        private ParticleEmitter _rightEmitter;

        public CannonEffectSpaceship()
        {

        }

        /// <summary>
        /// Both emitters are created on every Start and killed in CleanUp, so each Reset pairs one
        /// Start with one CleanUp. They sit 5 to each side at a height of 1.5 on the back layer.
        /// </summary>
        public override void Start()
        {
            base.Start();

            _leftEmitter = _particleSystem.AddParticleEmitter("Cannons/Space/Bullet", _backLayer);
            Effects.InitEmitter_Spaceship_Engine(_leftEmitter, new Vector2(-5.0f, 1.5f), Color.white);

            _rightEmitter = _particleSystem.AddParticleEmitter("Cannons/Space/Bullet", _backLayer);
            Effects.InitEmitter_Spaceship_Engine(_rightEmitter, new Vector2(5.0f, 1.5f), Color.white);
        }

        public override void CleanUp()
        {
            _particleSystem.KillEmitter(_leftEmitter);
            _particleSystem.KillEmitter(_rightEmitter);
            _particleSystem.Flush();

            base.CleanUp();
        }
    }

    public class CannonEffectTank : CannonEffect
    {
        private System.Collections.Generic.List<FSprite> _dots;
        private float _radius;
        private float _distance;
        private float _halfCircle;
        private float _totalLength;
        private float _offsetY;
        private float _offset;

        Color dotColor = RXColor.GetColorFromHex(0x2f2916);

        public CannonEffectTank() 
        {

        }

        /// <summary>
        /// The track is a stadium shape: two straight runs of 14.5 joined by half circles of radius
        /// 4.25. Each half circle is about 13.35 long, for a total of about 55.7. The 20 dots are
        /// made once here, added to the back layer in Start and removed in CleanUp.
        /// </summary>
        public override void Init(FContainer frontLayer, FContainer backLayer)
        {
            base.Init(frontLayer, backLayer);

            _radius = 4.25f;
            _distance = 14.5f;
            _halfCircle = Mathf.PI * _radius;
            _totalLength = _halfCircle * 2.0f + _distance * 2.0f;
            _offsetY = -0.5f;

            _dots = new System.Collections.Generic.List<FSprite>();
            for (int i = 0; i < 20; i++)
            {
                FSprite dot = new FSprite("Blank");
                dot.scale = 0.45f;
                dot.color = dotColor;
                _dots.Add(dot);
            }
        }

        public override void Start()
        {
            foreach (FSprite dot in _dots)
            {
                _backLayer.AddChild(dot);
            }
         
            base.Start();
        }

        public override void CleanUp()
        {
            foreach (FSprite dot in _dots)
            {
                dot.RemoveFromContainer();
            }
         
            base.CleanUp();
        }

        /// <summary>
        /// The distance is wrapped to the track length. The path runs left to right along the
        /// bottom at y -4.75, up the right half circle, right to left along the top at y 3.75, and
        /// down the left half circle. For example, a distance of 20 falls 5.5 into the right arc,
        /// at about (11.34, -1.66).
        /// </summary>
        private void positionDot(FSprite dot, float dist)
        {
            dist = RXMath.Mod(dist, _totalLength);

            if (dist < _distance)
            {
                dot.x = -_distance * 0.5f + dist;
                dot.y = -_radius + _offsetY;
                dot.rotation = 0.0f;
            }
            else if (dist < _distance + _halfCircle)
            {
                dist -= _distance;

                float t = dist / _halfCircle;
                t = Mathf.PI * (1.5f + t);

                dot.x = _distance * 0.5f + Mathf.Cos(t) * _radius;
                dot.y = Mathf.Sin(t) * _radius + _offsetY;

                // The dot turns with the arc, so it lies along the curve.
                dot.rotation = 180.0f - NMMath.RadiansToDegrees(t);
            }
            else if (dist < _distance + _halfCircle + _distance)
            {
                dist -= _distance + _halfCircle;

                dot.x = _distance * 0.5f - dist;
                dot.y = _radius + _offsetY;
                dot.rotation = 180.0f;
            }
            else
            {
                dist -= _distance + _halfCircle + _distance;

                float t = dist / _halfCircle;
                t = Mathf.PI * (0.5f + t);

                dot.x = -_distance * 0.5f + Mathf.Cos(t) * _radius;
                dot.y = Mathf.Sin(t) * _radius + _offsetY;
       
                dot.rotation = 180.0f - NMMath.RadiansToDegrees(t);
            }
        }

        public override void Glow()
        {
            base.Glow();

            for (var i = 0; i < _dots.Count; i++)
            {
                _dots[i].shader = FShader.SolidColored;
                _dots[i].color = Color.white;
            }
        }

        public override void UnGlow()
        {
            base.UnGlow();

            for (var i = 0; i < _dots.Count; i++)
            {    
                _dots[i].shader = FShader.Basic;
                _dots[i].color = dotColor;
            }
        }

        public override void Update()
        {
            // Dots are spaced about 55.7 / 20 ≈ 2.79 apart. A wheelRotation of 26.7 gives an
            // offset of -2, which shifts every dot back along the track.
            _offset = -wheelRotation / _halfCircle;

            float baseDist = _totalLength / _dots.Count;
            for (int i = 0; i < _dots.Count; i++)
            {
                positionDot(_dots[i], i * baseDist + _offset);
            }

            base.Update();
        }
    }
}
