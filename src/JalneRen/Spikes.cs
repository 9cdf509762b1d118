/*
 * Pooled, short-lived spike sprites that travel from a source point to a destination while fading
 * and thinning. AddSpikeOn takes a spike from the pool, aims it, hides it and gives it a random
 * start delay of up to 0.1 s. Update(time), driven by the owner, waits out each delay, then moves
 * the spike along an S-curve over about half a second. After that it detaches the spike and
 * returns it to the pool.
 */
using UnityEngine;
using System;

namespace JalneRen
{
	public class Spikes : FContainer
	{
		private ObjectPool<Spike> _spikes;
		
		public Spikes(string elementName)
		{
			_spikes=new ObjectPool<Spike>(() =>
			                              {
					return new Spike(elementName);
			},0);
			
			// Takes out and returns 30 spikes up front, so the pool already holds 30 before play
			// starts.
			for (int i=0; i<30; i++)
			{
				Spike spike=_spikes.GetObject();
				_spikes.PutObject(spike);
			}
		}
		
		public void AddSpikeOn(float sourceX, float sourceY, float destX, float destY, float size, Color color)
		{
			Spike spike=_spikes.GetObject();
			
			spike.x=sourceX;
			spike.y=sourceY;
			
			spike.startPos.x=sourceX;
			spike.startPos.y=sourceY;

			spike.endPos.x=destX;
			spike.endPos.y=destY;
			
			spike.dir.x=destX-sourceX;
			spike.dir.y=destY-sourceY;
			spike.dir.Normalize();
			
			spike.size = size;
			
			spike.rotation=RXUtils.GetAngle(spike.dir);
			
			spike.alpha=0;
			
			spike.scaleX=0;
			
			spike.delay=NMRandom.Range(0,0.1f);
			
			spike.progress = 0;
			
			spike.color=color;
			
			AddChild(spike);
		}
		
		public void Update(float time)
		{
			int count=_spikes.objects.Count;

			for (int i=count-1; i>=0; i--)
			{
				Spike spike=_spikes.objects[i];
				
				if (spike.delay>0)
				{
					spike.delay-=time;
					continue;
				}
				
				
				// position (and alpha, rotation, etc)
				if (spike.progress <= 1)
				{

					spike.progress += time * 2;

					float progress=NMMath.Sig_curve(spike.progress);
					spike.x = NMMath.Lerp(spike.startPos.x, spike.endPos.x, progress);
					spike.y = NMMath.Lerp(spike.startPos.y, spike.endPos.y, progress);


					spike.alpha = NMMath.C_curve(spike.progress*1);
					
					// Width shrinks from size towards 0 as progress runs from 0 to 1; at progress
					// 0.5 it is half of size.
					spike.scaleX=(1-spike.progress)*spike.size;
				}
				else
				{
					spike.RemoveFromContainer();
					_spikes.PutObject(spike);
				}
			}
		}
	}
}
