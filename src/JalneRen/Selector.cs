/*
 * A theme-selection highlight sprite that pulses while on stage. Its scale swings between 1.00 and
 * 1.04 as the sine of a phase that advances 8 per unit of Core.time.
 */
using UnityEngine;
using JsonFx.Json;
using Voodoo.Sauce;
using Tapjoy;
namespace JalneRen
{
public class Selector : FSprite
{
	private float _progress;

	public Selector() : base("Theme_Select")
	{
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

	public void Update()
	{
		_progress += Core.time * 8f;
		scale = 1.02f + Mathf.Sin(_progress) * 0.02f;
	}
}
}
