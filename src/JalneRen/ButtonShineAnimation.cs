/*
 * Plays a looping shine flipbook on a sprite. The first instance builds the shared frame list:
 * "Empty" followed by elementName0 up to elementName(N-1). Frames advance at 50 per second, and
 * each time the loop wraps to the empty frame it pauses for a random 0.5 to 1 s. Updates run only
 * while the sprite is on stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
	public class ButtonShineAnimation : FSprite
	{
		private static List<FAtlasElement> _elements = new List<FAtlasElement>();
		
		private int _currentFrame;
		private float _timer;
		
		private float _delay;
		
		public ButtonShineAnimation (string elementName, int nrOfElements) : base(elementName + "0")
		{
			// The static list is filled only once, so later instances reuse the first instance's
			// frames whatever name or count they pass.
			if (_elements.Count == 0) {
				_elements.Add(Futile.atlasManager.GetElementWithName("Empty"));
				for (int i = 0; i < nrOfElements; i++) {
					_elements.Add(Futile.atlasManager.GetElementWithName(elementName + i));
				}
			}
			
			this.alpha = 0.75f;
		}
		
		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			
			ListenForUpdate(this.UpdateAnimation);
		}
		
		public override void HandleRemovedFromStage ()
		{
			RemoveListenForUpdate();
			base.HandleRemovedFromStage();
		}
		
		public void UpdateAnimation ()
		{
			_delay -= Core.time;
			
			if (_delay > 0f)
				return;
			
			_timer -= Core.time;
			
			if (_timer <= 0f)
			{
				// With N = 4 the list has 5 entries, so frames 1 to 4 play, then index 0 (empty)
				// starts a new delay.
				_currentFrame = (_currentFrame + 1) % _elements.Count;
				element = _elements[_currentFrame];
				// Each frame is held for 0.02 s.
				_timer = 1f/50f;
				
				if (_currentFrame == 0)
				{
					_delay = NMRandom.Range(0.5f, 1f);
				}
			}
		}
	}
}
