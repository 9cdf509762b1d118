/*
 * Power-up balls built on `Special`. Each spawns just beyond a side edge and moves toward the
 * centre. It grows and eventually shakes as its value is shot down, and its collision test checks
 * the vertical band before the circle. The base class gives these balls two thirds of the
 * requested value. The plain container swaps through skin frames as damage accumulates, while the
 * sparkle variant tints itself over time and drags a particle emitter that it frees when removed.
 */
using UnityEngine;

namespace JalneRen
{
  public class PowerUpBounce : Special
  {
    public PowerUpBounce(SpecialTypes specialType) : base(specialType)
    {
    }

    public override void Reset(int size, long value)
    {
      // Multiplies before dividing to keep integer precision. For example, 300 becomes 200, and 10
      // becomes 6.
      base.Reset(size, value * 2 / 3);
    }
  }

  public class PowerUpContainerBounce : PowerUpBounce
  {
    private Color _hitColor = RXColor.GetColorFromHex(0xF37574);

    private string[] _elements;
    private int _currentElementIdx;

    public override Color hitColor
    {
      get
      {
        if (null != ballObject)
        {
          return ballObject.GetColor();
        }

        return _hitColor;
      }
    }

    private string[] _elementsPink =
    {
      "PowerUp/PowerUp_Pink_0",
      "PowerUp/PowerUp_Pink_1",
      "PowerUp/PowerUp_Pink_2",
      "PowerUp/PowerUp_Pink_3"
    };

    private string[] _elementsBrown =
    {
      "PowerUp/PowerUp_Brown_0",
      "PowerUp/PowerUp_Brown_1",
      "PowerUp/PowerUp_Brown_2",
      "PowerUp/PowerUp_Brown_3"
    };

    private string[] _elementsBlack =
    {
      "PowerUp/PowerUp_Black_0",
      "PowerUp/PowerUp_Black_1",
      "PowerUp/PowerUp_Black_2"
    };

    private string[] _elementsCandy =
    {
        "PowerUp/PowerUp_Candy_0",
        "PowerUp/PowerUp_Candy_1",
        "PowerUp/PowerUp_Candy_2",
        "PowerUp/PowerUp_Candy_3"
    };


    public PowerUpContainerBounce() : base(SpecialTypes.PowerUpContainerSpecial)
    {
      isMainBoss = false;
    }

    public override void Reset(int size, long value)
    {
      base.Reset(size, value);

      // Places the ball two ball widths past a side edge, and the velocity sign below always
      // points it toward the centre: a negative x gets +50, a positive x gets −50.
      _xPos = (Core.gameHalfWidth + _ball.width * 2f) * NMRandom.PlusMin();
      _velocityX = 50 * ((_xPos < 0) ? 1 : -1);

      SyncPos();

      // Pink is the default. Brown takes precedence over black, and black over candy, when several
      // flags are set.
      _elements = _elementsPink;
      if (Core.powerUpBrown)
      {
        _elements = _elementsBrown;
      }
      else if (Core.powerUpBlack)
      {
        _elements = _elementsBlack;
      }
      else if (Core.powerUpCandy)
      {
        _elements = _elementsCandy;
      }

      _currentElementIdx = 0;
      _ball.SetElementByName(_elements[_currentElementIdx]);

      _highlight.isVisible = false;
      _extra.isVisible = false;
      _label.isVisible = false;
      _labelShadow.isVisible = false;
    }

    private void UpdateElement()
    {
      // `power` is the fraction of the original value already shot away, and it picks the frame.
      // For example, with 4 frames, value 40 of 100 gives 0.6 and index 2. At value 0 it gives 4,
      // which the clamp turns into the last frame.
      float power = 1f - (_value / (float)_originalValue);
      int elementNew = (int)(power * _elements.Length);
      if (elementNew != _currentElementIdx)
      {
        _currentElementIdx = elementNew;
        _currentElementIdx = System.Math.Min(_currentElementIdx, _elements.Length - 1);
        _ball.SetElementByName(_elements[_currentElementIdx]);
      }
    }

    public override int Hit(int bulletPower)
    {
      int hit = base.Hit(bulletPower);

      float widthMin = Core.cellWidth;
      float widthMax = 2.5f * Core.cellWidth;
      // The ball widens linearly from one cell to 2.5 cells as it is depleted, and starts shaking
      // past 85 % depletion.
      float power = 1f - (_value / (float)_originalValue);

      _shaking = power > 0.85f;
      _ball.width = NMMath.Lerp_clamp_ease(widthMin, widthMax, power, EaseMethods.easeMethodLinear);
      // Height follows width so the ball stays round; the shadow only tracks width.
      _ball.height = _ball.width;

      _ballShadow.width = _ball.width;

      UpdateElement();
      return hit;
    }

    protected override void UpdateNormal()
    {
      base.UpdateNormal();

      // new shake
      if (_shaking)
      {
        // Random jitter of up to 2 units per axis, re-rolled every frame while shaking.
        _shakeOffsetX = NMRandom.Range(-2.0f, 2.0f);
        _shakeOffsetY = NMRandom.Range(-2.0f, 2.0f);
      }
    }

    public override bool CollidesWith(Bullet bullet)
    {
      // A cheap vertical-band check rejects most bullets before the circle test.
      if (bullet.y >= y - height * 0.5f && bullet.y <= y + height * 0.5f)
      {
        return NMMath.PointIsInsideCircle(bullet.GetPosition(), x, y, radius);
      }

      return false;
    }

    public override Color CalcBallColor(float value)
    {
      // Always white, so the visible colour comes from the skin frame.
      return RXColor.GetColorFromHex(0xFFFFFF);
    }

    public override void UpdateLabels()
    {
      base.UpdateLabels();
    }

    public override void Update()
    {
      base.Update();
    }

    public override string GetBallPath()
    {
      return "Prefabs/Ball/Ball_01";
    }
  }

  public class PowerUpContainerBounceSparkle : PowerUpBounce
  {
    private Color _hitColor = RXColor.GetColorFromHex(0xF37574);

    private ParticleEmitter _particleEmitter;
    private float _hue;

    public override Color hitColor
    {
      get
      {
        if (null != ballObject)
        {
          return ballObject.GetColor();
        }

        return _hitColor;
      }
    }

    public PowerUpContainerBounceSparkle() : base(SpecialTypes.PowerUpContainerSpecial)
    {
      isMainBoss = false;
    }

    public override void Reset(int size, long value)
    {
      base.Reset(size, value);

      _xPos = (Core.gameHalfWidth + _ball.width * 2f) * NMRandom.PlusMin();
      _velocityX = 50 * ((_xPos < 0) ? 1 : -1);

      SyncPos();

      // The emitter lives as long as the ball and is killed in `HandleRemovedFromContainer`.
      _particleEmitter = Core.particleSystem.AddParticleEmitter("Particles/Sparkle", Core.effectsLayerBack);
      Effects.InitEmitter_PowerUpBall(_particleEmitter, _xPos, _yPos);
    }

    public override void HandleRemovedFromContainer()
    {
      Core.particleSystem.KillEmitter(_particleEmitter);
      _particleEmitter = null;

      base.HandleRemovedFromContainer();
    }

    public override int Hit(int bulletPower)
    {
      int hit = base.Hit(bulletPower);

      float widthMin = Core.cellWidth;
      float widthMax = 2.5f * Core.cellWidth;
      float power = 1f - (_value / (float)_originalValue);

      _shaking = power > 0.85f;
      _ball.width = NMMath.Lerp_clamp_ease(widthMin, widthMax, power, EaseMethods.easeMethodLinear);
      _ball.height = _ball.width;

      // Unlike the plain container, the extra sprite and both labels grow with the ball; the
      // labels stay at half the ball's scale.
      _extra.width = _ball.width;
      _extra.height = _ball.height;

      _ballShadow.width = _ball.width;

      _label.scale = _ball.scale * 0.5f;
      _labelShadow.scale = _ball.scale * 0.5f;

      return hit;
    }

    protected override void UpdateNormal()
    {
      base.UpdateNormal();

      // new shake
      if (_shaking)
      {
        _shakeOffsetX = NMRandom.Range(-2.0f, 2.0f);
        _shakeOffsetY = NMRandom.Range(-2.0f, 2.0f);
      }
    }

    public override bool CollidesWith(Bullet bullet)
    {
      if (bullet.y >= y - height * 0.5f && bullet.y <= y + height * 0.5f)
      {
        return NMMath.PointIsInsideCircle(bullet.GetPosition(), x, y, radius);
      }

      return false;
    }

    public override void UpdateLabels()
    {
      base.UpdateLabels();

      // The value is hidden behind a question mark.
      _label.text = "?";
      _labelShadow.text = "?";
    }

    public override void Update()
    {
      base.Update();

      // The hue advances with frame time. The ball's tint ping-pongs between two fixed colours,
      // faster for a larger ball because the phase is multiplied by its scale.
      _hue += Core.time; 
      Color trail = RXColor.ColorFromHSL(_hue, 0.7f, 0.85f);
      _ball.color = Color.Lerp(RXColor.GetColorFromHex(0xFFFD3C), RXColor.GetColorFromHex(0xFF983D), RXMath.PingPong(_hue * _ball.scale * 10.0f, 1.0f));

      if (_particleEmitter != null)
      {
        // The emitter follows the ball, spreads over its half-width, and emits in the trail hue.
        // Particles fade to zero alpha with the same RGB, and their size scales with the ball. The
        // emission angle is derived from the velocity direction.
        _particleEmitter.sourcePosition.x = this.x;
        _particleEmitter.sourcePosition.y = this.y;
        _particleEmitter.sourcePositionVariance.x = _ball.width * 0.5f;
        _particleEmitter.sourcePositionVariance.y = _ball.width * 0.5f;

        _particleEmitter.startColor.a = trail.a;
        _particleEmitter.startColor.r = trail.r;
        _particleEmitter.startColor.g = trail.g;
        _particleEmitter.startColor.b = trail.b;
        _particleEmitter.finishColor.a = 0;
        _particleEmitter.finishColor.r = trail.r;
        _particleEmitter.finishColor.g = trail.g;
        _particleEmitter.finishColor.b = trail.b;
        _particleEmitter.startParticleSize = _ball.scale * 2.0f;

        Vector2 dir = new Vector2(_velocityX, _velocityY);
        _particleEmitter.angle = 180.0f - RXUtils.GetAngle(dir);
      }
    }

    public override string GetBallPath()
    {
      return "Prefabs/Ball/Ball_01";
    }
  }
}
