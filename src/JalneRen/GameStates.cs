/*
 * Integer ids 0 to 7 for game states, with nrOfStates as the count for sizing arrays indexed by
 * these ids.
 */
using UnityEngine;

namespace JalneRen
{
	public class GameStates{
		public const int Payout = 0;
		public const int Idle = 1;
		public const int Waiting = 2;
		public const int Playing = 3;
		public const int Paused = 4;
		public const int SecondChance = 5;
		public const int GameOver = 6;
		public const int Ending = 7;

		public const int nrOfStates = 8;
	}
}
