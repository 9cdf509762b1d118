/*
 * Shows a full-screen dark overlay with a spinning progress sprite, faded in and out through the
 * container's `alpha`. The overlay starts fully transparent, and its child alphas follow the
 * container's alpha only while it is on the stage.
 */
using UnityEngine;

namespace JalneRen
{
  public class ProgressIndicator : FContainer
  {
    private FButton _button;
    private FSprite _progressIndicator;
    private float _progressIndicatorProgress;


    public ProgressIndicator()
    {
      _button = new FButton("Blank");
      _button.sprite.alpha = 0.75f;
      _button.sprite.color = Color.black;
      _button.sprite.width = Futile.screen.width;
      _button.sprite.height = Futile.screen.height;
      // The button covers the whole screen.
      _button.expansionAmount = Futile.screen.width;
      AddChild(_button);

      _progressIndicator = new FSprite("Progress");
      AddChild(_progressIndicator);

      alpha = 0f;
    }

    public override void HandleAddedToStage()
    {
      base.HandleAddedToStage();
      ListenForUpdate(Update);
    }

    public override void HandleRemovedFromStage()
    {
      RemoveListenForUpdate();
      base.HandleRemovedFromStage();
    }

    public void Update()
    {
      // Keeps the overlay at 75 % of the container's opacity, and the spinner at the full
      // container opacity.
      _button.alpha = 0.75f * alpha;
      _progressIndicator.alpha = alpha;

      // The spinner turns 100 degrees per second.
      _progressIndicatorProgress += Core.time * 100f;
      _progressIndicator.rotation = _progressIndicatorProgress;
    }
  }
}
