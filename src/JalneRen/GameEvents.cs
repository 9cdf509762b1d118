/*
 * Integer ids 0 to 7 for game events, with nrOfEvents as the count for sizing arrays indexed by
 * these ids.
 */
using UnityEngine;

namespace JalneRen
{
	public class GameEvents{
		public const int Touch = 0;
		public const int Done = 1;
		public const int GameOver = 2;
		public const int Second_Chance = 3;
		public const int Declined = 4;
		public const int Reward = 5;
		public const int Error = 6;
		public const int Pause = 7;
		public const int nrOfEvents = 8;
	}
}
