/*
 * Animates a power-up box that crosses the play area in 5 s, bobbing, with two ray sprites
 * spinning behind it. Hits drain its hit points and trigger a short scale bump. At zero hit points
 * it spawns confetti and a power-up, and its two halves swing open while it keeps moving. When the
 * crossing completes, its state becomes Done and it stops moving. The owner must call `Update`
 * each frame.
 */
using System;
using UnityEngine;

namespace JalneRen
{
  public class PowerUpContainer : FContainer
  {
    public float containerWidth;
    public float containerHeight;
    public float containerRadius;
    public PowerUpStates powerUpState;

    private float _moveProgress;
    private float _startX;
    private float _endX;
    private long _hitPoints;
    private float _baseY;
    private float _openProgress;

    private FSpacer _powerUpContainer;

    private FSprite _rays1;
    private FSprite _rays2;
    private FSprite _powerUpLeft;
    private FSprite _powerUpRight;

    private float _bumpSize;
    private bool _bumping;
    private float _bumpProgress;

    public PowerUpContainer()
    {
      _powerUpContainer = new FSpacer(FSpacerType.Horizontal);

      _rays1 = new FSprite("Particles/Rays");
      _rays1.color = ThemeManager.instance.unlockEffectColor;
      _rays1.shader = FShader.Additive;
      _rays1.scale = 0.7f;
      _rays1.alpha = 0.5f;
      _powerUpContainer.AddStaticChild(_rays1);

      _rays2 = new FSprite("Particles/Rays");
      _rays2.color = ThemeManager.instance.unlockEffectColor;
      _rays2.shader = FShader.Additive;
      _rays2.scale = 0.7f;
      _rays2.alpha = 0.5f;
      _powerUpContainer.AddStaticChild(_rays2);

      _powerUpLeft = new FSprite("PowerUp_Left");
      _powerUpLeft.scale = 0.35f;
      _powerUpContainer.AddChild(_powerUpLeft);
      _powerUpRight = new FSprite("PowerUp_Right");
      _powerUpRight.scale = 0.35f;
      _powerUpContainer.AddChild(_powerUpRight);

      _powerUpContainer.UpdatePositions();

      // correct pivot points on components
      _powerUpLeft.anchorX = 1f;
      _powerUpLeft.anchorY = 1f;
      _powerUpRight.anchorX = 0f;
      _powerUpRight.anchorY = 1f;

      // correct position with new pivot points
      _powerUpLeft.x += _powerUpLeft.width * 0.5f;
      _powerUpLeft.y += _powerUpLeft.height * 0.5f;
      _powerUpRight.x -= _powerUpRight.width * 0.5f;
      _powerUpRight.y += _powerUpLeft.height * 0.5f;

      containerWidth = _powerUpContainer.width;
      containerHeight = _powerUpContainer.height;
      containerRadius = _powerUpContainer.halfWidth;
    }

    public void Reset(long hitPoints)
    {
      _hitPoints = hitPoints;

      // The box starts just past the left edge and ends past the right one; half the time the two
      // ends are swapped so it runs right to left.
      _startX = -Core.gameHalfWidth - _powerUpLeft.width * 2f;
      _endX = Core.gameHalfWidth + _powerUpLeft.width;
      x = _startX;
      if (NMRandom.Int(100) < 50)
      {
        float endX = _endX;
        _endX = _startX;
        _startX = endX;
      }

      // Bob centre chosen between 10 % below and 25 % above the middle of the game area.
      _baseY = NMRandom.Range(-Core.gameHeight * 0.1f, Core.gameHeight * 0.25f);
      AddChild(_powerUpContainer);

      _bumping = false;
      _bumpProgress = 0f;
      // The bump amplitude is a fixed 2 units relative to the box width. For example, a width of
      // 200 gives 0.01.
      _bumpSize = 2f / containerWidth;

      _powerUpLeft.rotation = 0;
      _powerUpRight.rotation = 0;
      _moveProgress = 0f;
      _openProgress = 0f;

      powerUpState = PowerUpStates.Appearing;
    }

    public int Hit(int bulletPower)
    {
      long hitPointsOld = _hitPoints;
      // Clamps at zero and returns only the damage applied. For example, 5 hit points hit with
      // power 8 returns 5.
      if (_hitPoints >= bulletPower)
      {
        _hitPoints -= bulletPower;
      }
      else
      {
        _hitPoints = 0;
      }

      // Each hit nudges the box 0.25 units upward.
      _baseY += 0.25f;

      // A bump already running is not restarted, so rapid hits do not stack.
      if (!_bumping)
      {
        _bumping = true;
        _bumpProgress = 0f;
      }

      return (int)(hitPointsOld - _hitPoints);
    }

    private void Move()
    {
      // At 0.2 per second the crossing takes 5 s. The cosine produces five full bobs of ±5 units
      // per crossing.
      _moveProgress += Core.time * 0.2f;
      x = NMMath.Lerp(_startX, _endX, _moveProgress);
      y = _baseY + Mathf.Cos(_moveProgress * Mathf.PI * 10f) * 5f;

      if (_moveProgress >= 1f)
      {
        powerUpState = PowerUpStates.Done;
      }
    }

    public void Update()
    {
      _rays1.rotation += 20f * Core.time;
      _rays2.rotation -= 50f * Core.time;

      switch (powerUpState)
      {
        case PowerUpStates.Appearing:
          Move();
          if (_hitPoints <= 0)
          {
            // The confetti is pushed in the direction of travel.
            BallBlastGame.instance.AddConfettiOnSpot(this.x, this.y, (_endX > _startX) ? 40 : -40);
            BallBlastGame.instance.AddPowerUpOnSpot(x, y);
            powerUpState = PowerUpStates.Opening;
          }
          break;
        case PowerUpStates.Opening:
          Move();

          // The halves open to ±50 degrees over about 0.67 s with a bounce ease.
          _openProgress += Core.time * 1.5f;
          _powerUpLeft.rotation = NMMath.Lerp_clamp_ease(0f, 50f, _openProgress, EaseMethods.easeMethodOutBounce);
          _powerUpRight.rotation = -_powerUpLeft.rotation;
          if (_openProgress >= 1f)
          {
            powerUpState = PowerUpStates.Waiting;
          }
          break;
        case PowerUpStates.Waiting:
          Move();
          break;
      }

      if (_bumping)
      {
        // Each bump lasts 0.1 s: the scale rises from 1 plus half the amplitude by one more
        // amplitude at its peak, then snaps back to 1.
        _bumpProgress += Core.time * 10f;
        scale = 1f + _bumpSize * 0.5f + Mathf.Sin(_bumpProgress * Mathf.PI) * _bumpSize;
        if (_bumpProgress >= 1f)
        {
          scale = 1f;
          _bumping = false;
          _bumpProgress = 0f;
        }
      }
    }
  }
}
