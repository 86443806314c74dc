/*
 * Carries an exploding piece's index, top-left UV, velocity, and start and target top-left
 * positions.
 */
using UnityEngine;

public struct ExplosiveUIUnit
{
	public int index;
	public int topLeftIndex;
	public Vector2 topLeftUV;

	public Vector3 velocity;
	public Vector3 targetTopLeftPos;
	public Vector3 startTopLeftPos;
}
