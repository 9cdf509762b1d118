/*
 * A plain data record for one speck: position, power, colour, lifetime counters and a shift
 * between shiftStartX and shiftEndX.
 */
using UnityEngine;

namespace JalneRen
{
	public class Speck
	{
		//position of the speck
		public float x;
		public float y;
		
		public int power;
		
		public Color color;
		
		public float timeRemaining;
		public float lifeTime;
		
		public bool shifting;

		public float shiftProgress;

		public float shiftStartX;

		public float shiftEndX;
	}
}
