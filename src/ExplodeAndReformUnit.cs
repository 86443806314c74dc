/*
 * Holds the state of one piece of an explode-and-reform effect: its index and UV, its start,
 * random and target positions, and its travel timing and mode.
 */
using UnityEngine;

public struct ExplodeAndReformUnit
{
	public int index;
	public int topLeftIndex;
	public Vector2 topLeftUV;

	public Vector3 targetTopLeftPos;
	public Vector3 startTopLeftPos;
	public Vector3 startBotRightDeltaPos;
	public Vector3 randTargetTopLeftPos;
	public Vector3 targetBotRightDeltaPos;    //delta between target and target+1
	public Vector2 targetTopLeftUV;
	public float targetPercentTravelTime;
	
	public int playAnimationMode;
}
