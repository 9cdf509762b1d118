/*
 * Holds, as public fields with no behaviour of its own, the state of one confetti piece that other
 * code fills and reads. That state covers where the piece is, how it moves and flutters, its
 * scale, colour, alpha and rotation, and the four corners of its quad. Each corner is kept three
 * ways: as texture coordinates, as starting offsets, and as computed positions stored in separate
 * floats.
 */
using UnityEngine;

namespace JalneRen
{
	// One confetti piece of Confetti: position, motion, flutter, colour and its quad corners.
	public class Snippet
	{
		public float x;
		public float y;
		public float baseX;
		public float gameY;
		public Vector2 velocity;
		public float waggle;
		public float delay;
		public float timeRemaining;

		public float scaleX;
		public float scaleY;
		public float scaleOffset;

		public Color color;
		public Color colorStart;
		public float colorProgress;
		public float alpha;

		public float rotation;
		public float rotationDeltaPerSecond;
		public bool doesNeedRotationUpdates;

		public float elementHalfWidth;
		public float elementHalfHeight;

		public Vector2 uvTopLeft;
		public Vector2 uvTopRight;
		public Vector2 uvBottomRight;
		public Vector2 uvBottomLeft;

		public Vector2 initialTopLeft;
		public Vector2 initialTopRight;
		public Vector2 initialBottomRight;
		public Vector2 initialBottomLeft;

		public float resultTopLeftX;
		public float resultTopLeftY;
		public float resultTopRightX;
		public float resultTopRightY;
		public float resultBottomRightX;
		public float resultBottomRightY;
		public float resultBottomLeftX;
		public float resultBottomLeftY;
	}
}
