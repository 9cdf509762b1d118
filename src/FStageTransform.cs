/*
 * Plain data holder for a position, rotation and local scale.
 */
using UnityEngine;

public class FStageTransform 
{
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 localScale;

	public FStageTransform() 
	{
	}
}
