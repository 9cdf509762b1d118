/*
 * Draws a "new" badge sprite with an exclamation mark that periodically wiggles. It only animates
 * while on the stage, because the update listener is added and removed with stage membership.
 */
using UnityEngine;

namespace JalneRen
{
  public class NewBadge : FContainer
  {
    private float _progress;
    private FSprite _badge;
    private FSprite _exclamation;

    public NewBadge()
    {
      _badge = new FSprite("New");
      AddChild(_badge);

      _exclamation = new FSprite("New_Exclamation");
      AddChild(_exclamation);

      UpdateColors();
    }

    public override void HandleAddedToStage()
    {
      ListenForUpdate(Update);
      base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
      RemoveListenForUpdate();
      base.HandleRemovedFromStage();
    }

    public void UpdateColors()
    {
      _badge.color = ThemeManager.instance.newBadgeColor;
      _exclamation.color = ThemeManager.instance.textColor;
    }

    public void Update()
    {
      _progress += 6f * Core.time;
      // `_progress` advances 6 units per second, so each 9-unit cycle lasts 1.5 s. The badge
      // wiggles only while the integer part mod 9 is 7 or 8, which is about a third of a second.
      if (((int)_progress % 9) > 6)
      {
        // Swings up to ±10 degrees, one full swing per unit, which is about six per second.
        rotation = Mathf.Sin(_progress * Mathf.PI * 2f) * 10f;
      }
      else
      {
        rotation = 0f;
      }
    }
  }
}
