/*
 * Nine screen anchors, ordered row by row from upper-left to lower-right.
 */
using UnityEngine;

public enum ScreenPosition
{
  UpperLeft,
  UpperMiddle,
  UpperRight,
  Left,
  Middle,
  Right,
  LowerLeft,
  LowerMiddle,
  LowerRight
}
