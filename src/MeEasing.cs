/*
 * Reshapes a linear progress value, nominally 0 to 1, into eased curves for animation timing. Ease
 * uses the sign of acceleration to pick the accelerating (EaseIn) or decelerating (EaseOut) curve,
 * then blends that curve with the linear value. EaseIn, EaseOut and EaseInOut map each
 * MeEasingType onto the nested Sine and Power formulas. Inputs are not clamped, and a type with no
 * case throws NotImplementedException.
 */
using System;
using UnityEngine;

/// <summary>
/// Easings parameters and calculations.
/// Easings lets us transform a linear interval parameter 'linearStep' (goes from 0 to 1) in a non-linear way.
/// </summary>
public static class MeEasing
{
  public static float Ease( double linearStep, float acceleration, MeEasingType type )
  {
    float result =
        acceleration > 0 ? EaseIn( linearStep, type ) :
        acceleration < 0 ? EaseOut( linearStep, type ) :
        ( float )linearStep;

    // The magnitude of acceleration blends from linear to eased without clamping, so magnitudes
    // above 1 overshoot the curve; e.g. step 0.5, acceleration 0.5, Quadratic: eased 0.25, result
    // (0.25 - 0.5) * 0.5 + 0.5 = 0.375.
    return MeMathHelper.Lerp( linearStep, result, Math.Abs( acceleration ) );
  }

  public static float EaseIn( double linearStep, MeEasingType type )
  {
    switch( type )
    {
    case MeEasingType.Step: return linearStep < 0.5 ? 0 : 1;
    case MeEasingType.Linear: return ( float )linearStep;
    case MeEasingType.Sine: return Sine.EaseIn( linearStep );
    case MeEasingType.Quadratic: return Power.EaseIn( linearStep, 2 );
    case MeEasingType.Cubic: return Power.EaseIn( linearStep, 3 );
    case MeEasingType.Quartic: return Power.EaseIn( linearStep, 4 );
    case MeEasingType.Quintic: return Power.EaseIn( linearStep, 5 );
    }
    throw new NotImplementedException();
  }

  public static float EaseOut( double linearStep, MeEasingType type )
  {
    switch( type )
    {
    case MeEasingType.Step: return linearStep < 0.5 ? 0 : 1;
    case MeEasingType.Linear: return ( float )linearStep;
    case MeEasingType.Sine: return Sine.EaseOut( linearStep );
    case MeEasingType.Quadratic: return Power.EaseOut( linearStep, 2 );
    case MeEasingType.Cubic: return Power.EaseOut( linearStep, 3 );
    case MeEasingType.Quartic: return Power.EaseOut( linearStep, 4 );
    case MeEasingType.Quintic: return Power.EaseOut( linearStep, 5 );
    }
    throw new NotImplementedException();
  }

  public static float EaseInOut( double linearStep, MeEasingType easeInType, MeEasingType easeOutType )
  {
    // Each half comes from its own type's in-out curve. Linear, Sine and Power curves all give 0.5
    // at the midpoint, so mixing them stays continuous there, while Step jumps straight to 1.
    return linearStep < 0.5 ?
        EaseInOut( linearStep, easeInType ) :
        EaseInOut( linearStep, easeOutType );
  }

  public static float EaseInOut( double linearStep, MeEasingType type )
  {
    switch( type )
    {
    case MeEasingType.Step: return linearStep < 0.5 ? 0 : 1;
    case MeEasingType.Linear: return ( float )linearStep;
    case MeEasingType.Sine: return Sine.EaseInOut( linearStep );
    case MeEasingType.Quadratic: return Power.EaseInOut( linearStep, 2 );
    case MeEasingType.Cubic: return Power.EaseInOut( linearStep, 3 );        
    case MeEasingType.Quartic: return Power.EaseInOut( linearStep, 4 );
    case MeEasingType.Quintic: return Power.EaseInOut( linearStep, 5 );
    }
    throw new NotImplementedException();
  }

  private static class Sine
  {
    public static float EaseIn( double s )
    {
      // Equals 1 - cos(s·π/2): 0 at s = 0 and 1 at s = 1, with a flat start.
      return ( float )( Math.Sin( s * MeMathHelper.HalfPi - MeMathHelper.HalfPi ) + 1 );
    }

    public static float EaseOut( double s )
    {
      return ( float )Math.Sin( s * MeMathHelper.HalfPi );
    }

    public static float EaseInOut( double s )
    {
      return ( float )( Math.Sin( s * MeMathHelper.Pi - MeMathHelper.HalfPi ) + 1 ) / 2;
    }
  }

  private static class Power
  {
    public static float EaseIn( double s, int power )
    {
      return ( float )Math.Pow( s, power );
    }

    public static float EaseOut( double s, int power )
    {
      // The sign flip makes both parities equal 1 - (1 - s)^power; e.g. power 2, s 0.5: -((-0.5)^2
      // - 1) = 0.75.
      var sign = power % 2 == 0 ? -1 : 1;
      return ( float )( sign * ( Math.Pow( s - 1, power ) + sign ) );
    }

    public static float EaseInOut( double s, int power )
    {
      // Doubling maps the two halves to 0..1 and 1..2: the first half is (2s)^power / 2 and the
      // second is 1 - (2 - 2s)^power / 2; e.g. power 3, s 0.75: 0.5 * ((-0.5)^3 + 2) = 0.9375.
      s *= 2;
      if( s < 1 )
      {
        return EaseIn( s, power ) / 2;
      }
      else
      {
        var sign = power % 2 == 0 ? -1 : 1;
        return ( float )( sign / 2.0 * ( Math.Pow( s - 2, power ) + sign * 2 ) );
      }
    }
  }
}
