using UnityEngine;

/**
 * A wrapper for Unity's UTouch API to mimic iPhone's UITouch class.
 */
public class FTouch
{
	// a unique index for a touch
	public int fingerId;

	// the screen position of the touch.
	public Vector2 position;

	/// <summary>
	/// This class holds data only. Callers fill every field, including this change in position.
	/// </summary>
	public Vector2 deltaPosition;

	// amount of time that has passed since the last state change.
	public float deltaTime;

	// the iPhone doesn't track how many times a touch has "tapped", so I add this in.
	// you can use it to filter out touch events - if (touch.tapCount > 1) return;
	public int tapCount;

	// describes the state of the touch (ie, just started, ended, moving, etc).
	public TouchPhase phase;

	public FTouchSlot slot;
}
