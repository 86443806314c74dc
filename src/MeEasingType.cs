/*
 * Easing curve kinds with explicit values, from Step at zero to Quintic at six.
 */
using UnityEngine;

public enum MeEasingType
{
  Step = 0,
  Linear = 1,
  Sine = 2,
  Quadratic = 3,
  Cubic = 4,
  Quartic = 5,
  Quintic = 6
}
