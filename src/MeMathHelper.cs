using UnityEngine;

/// <summary>
/// Math functions and constants normally found in the .NET Math class, but not included.
/// Not all functions have been ported, as only those needed were moved over.
/// </summary>
public static class MeMathHelper
{
  public const float Pi = Mathf.PI;
  public const float HalfPi = Mathf.PI / 2;

  /// <summary>
  /// Not clamped: a step outside 0..1 extrapolates, e.g. Lerp(2, 4, 1.5) = 5. Work is done in
  /// double and cast to float once.
  /// </summary>
  public static float Lerp( double from, double to, double step )
  {
    return ( float )( ( to - from ) * step + from );
  }
}
