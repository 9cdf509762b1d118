using System;
using UnityEngine;

namespace JalneRen
{
	public class Cloud : FSprite
	{
		float speedX;

		public Cloud( string elementName ) : base( elementName )
		{
			speedX = NMRandom.Range( 5, 15 );
			scale = NMRandom.Range( 0.5f, 1f );
		}

		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
			
			ListenForUpdate( Update );
		}
		
		public void Update()
		{
			x = x + speedX * Core.time;
			// Once the cloud has fully left the right edge, it is respawned past the left edge
			// with a new size, height and speed.
			if( x - width * 0.5f > Core.gameHalfWidth ) {
				width = NMRandom.Range( 50, 100 );
				y = NMRandom.Range( -Core.gameHalfHeight * 0.5f, Core.gameHalfHeight );
				scale = NMRandom.Range( 0.5f, 1f );
				// Placed once the scale has set the final width. The extra random gap of 0–50
				// makes clouds re-enter at staggered times.
				x = -Core.gameHalfWidth - width * 0.5f - NMRandom.Range( 0, 50 );
				speedX = NMRandom.Range( 5, 15 );
			}
		}

	}
}
