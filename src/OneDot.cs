/*
 * Value struct for one dot's indices, UV, scale, position, timer and active flag.
 */
using UnityEngine;

public struct OneDot
{
  public int myIndex;
  public int topLeftIndex;
  public Vector2 topLeftUV;
  public float curScale;
  public Vector3 centerOfDot;
  public float scaleCountDownTimer;
  public bool isActive;
}
