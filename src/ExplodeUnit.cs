/*
 * Holds one exploding piece's index, its velocity, and its start and target top-left positions.
 */
using UnityEngine;

public struct ExplodeUnit
{
	public int index;
	public int topLeftIndex;
	
	public Vector3 velocity;
	public Vector3 targetTopLeftPos;
	public Vector3 startTopLeftPos;
}
