/*
 * An animated splat sprite. Reset gives it a random drift speed and a lifetime that starts between
 * -0.25 and 0. Update moves it along y and grows it from half of startSize to startSize, then
 * towards endSize. Once its lifetime passes 3 it fades at 1 alpha per second, and it sets obsolete
 * when alpha reaches 0. The type setter swaps the image to Splatter followed by the number.
 */
using UnityEngine;

namespace JalneRen
{
	public class Splatter : FSprite
	{
		public float startSize;
		public float endSize;
		
		float _progress;
		
		public bool obsolete;
		
		int _type;
		
		float lifeTime;
		
		float speed;
		
		public Splatter(string elementName) : base(elementName)
		{
		}
		
		public int type
		{
			set
			{
				_type=value;
				SetElementByName("Splatter"+type);
			}
			
			get
			{
				return _type;
			}
		}

		public void Reset()
		{
			alpha=0.7f;
			
			_progress=0;
			startSize=2;
			endSize=2.2f;
			
			obsolete=false;
			
			lifeTime=NMRandom.Range(-0.25f, 0);
			
			speed=NMRandom.Range(2.5f, 10f);
		}

		public void Finish()
		{
			_progress=1;
			scale=endSize;
		}

		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			
			ListenForUpdate(Update);
		}

		public override void HandleRemovedFromStage ()
		{
			RemoveListenForUpdate();
			
			base.HandleRemovedFromStage ();
		}
		
		
		public void Update()
		{
			lifeTime+=Core.time;
			
			y-=speed*Core.time;
			
			_progress+=Core.time*2;
			_progress=Mathf.Clamp01(_progress);
			
			// In the first 0.05 s, _progress*10 maps 0 to 0.1 onto 0 to 1, so at _progress 0.05
			// the default startSize of 2 gives a scale of 1.5.
			if (_progress<0.1f)
			{
				scale = NMMath.Lerp(startSize*0.5f, startSize, _progress*10);
			}
			else
			if (_progress<1)
			{
				
				
				scale = NMMath.Lerp(startSize, endSize, _progress);
			}
			else
			if (lifeTime>3)
			{
				alpha-=1.0f*Core.time;
			}
			
			if (alpha<=0)
			{
				obsolete=true;
			}
		}
	}
}
