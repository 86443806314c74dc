/*
 * Runs one particle's life: it sleeps with activityTime negative, fades in, drifts outward at a
 * fixed velocity while growing, fades out over the last tenth of its life, then respawns with a
 * new position, colour and width. ResetPointValues sets its limits and a staggered start age;
 * UpdatePoint advances time each frame and recomputes alpha and width, which the caller reads
 * along with currentPos and myColor.
 */
using UnityEngine;

using System;

[System.Serializable]
public class MeMenuBackgroundPointsInsideCircle {
	public Vector2 targetOffset;
	public Vector2 currentPos;
	private Vector2 spawnPoint;
	private Vector2 currentOutVel;
	public float activityTime;
	public float activityStartTime;
	public float activityEndFadeInTime;
	public float myMaxLife;
	public float mySleepTime;
	public float myMoveOutwardTime;
	public float myOutSpeed;
	public float myAlphaValue;
	public float myWidth;
	public float myBaseWidth;
	public float myCurModifiedBaseWidth;
	
	public float beginFadeOutTime;
	public float endFadeInTime;
	
	public Color myColor;
	public float myChanceForAltColor;
	public float myGrowthRate;
	
	public MeVisualBase.meIntensity myIntensity;
	
	public float mySpecialFadeOutCountdown;
	public float mySpecialFadeOutMax;// 0 means not active. Gets greater than 0 when this point should be faded slowly.
	
	
	public void PickRandomColor( Color color1, Color color2 ) {
		float value = UnityEngine.Random.value;
		// A chance of 0 always gives color1; 0.25 sends about a quarter of picks to color2.
		if( myChanceForAltColor > 0f && value <= myChanceForAltColor ) {
			myColor = color2;
		} else {
			myColor = color1;
		}
	}
	
	public void PickRandomPos( float circleRadius ) {
		float angle = UnityEngine.Random.Range( 0f, 1f ) * MeUtils.TWOPI;
		Vector2 ringPoint;
		ringPoint = new Vector2();
		MeUtils.CalcPointOnCircle( ref ringPoint, angle, circleRadius );
		
		if( myIntensity == MeVisualBase.meIntensity.HIGH ) {
			// For high intensity, we're going to make the center of the ring generate all these at the zero point
			MeUtils.CalcPointOnCircle( ref spawnPoint, angle, circleRadius/10f );
		} else {
			spawnPoint.x = ringPoint.x;
			spawnPoint.y = ringPoint.y;
		}
		
		if( myIntensity == MeVisualBase.meIntensity.HIGH ) {
			targetOffset = new Vector2( 0f, 0f );
		} else {
			// Pick an angle random and move that ways.
			float maxMove = circleRadius/10f;
			targetOffset.x = UnityEngine.Random.Range( -maxMove, maxMove );
			targetOffset.y = UnityEngine.Random.Range( -maxMove, maxMove );
		}
		
		// Velocity runs from the offset target to the ring point, scaled by myOutSpeed, so a
		// larger radius means faster points.
		currentOutVel = ( ringPoint - targetOffset ) * myOutSpeed;
		
		// A point starting mid-flight is placed where that velocity would have carried it from the
		// origin and fades in over the next 5% of its outward time; a sleeping one waits at the
		// origin with its fade-in window starting at 0.
		if( activityTime >= 0f ) {
			activityStartTime = activityTime;
			activityEndFadeInTime = activityTime + ( myMoveOutwardTime * .05f );
			
			// Catch up current pos we want to drift outward.
			currentPos = currentOutVel * activityTime;
		} else {
			activityStartTime = 0f;
			activityEndFadeInTime = ( myMoveOutwardTime * .05f );
			
			// Catch up current pos we want to drift outward.
			currentPos = new Vector2( 0f, 0f );
		}
	}
	
	/// <summary>
	/// Durations are floored at 0.25 s and speed at 0.1, keeping the fade divisions finite; e.g. an
	/// outward time of 5 gives a start age between -3 and 1.5, so about two thirds of points begin
	/// asleep.
	/// </summary>
	public void ResetPointValues( float circleRadius, float startingWidth, float pointSleepTime, float pointMoveInwardTime, float pointMoveOutwardTime, float pointOutSpeed, Color curColor, Color curColorAlternate, float chanceForAltColor, MeVisualBase.meIntensity intensity, float particleGrowthRate, float initialWidthModifier )
	{
		myIntensity = intensity;
		myChanceForAltColor = chanceForAltColor;
		myGrowthRate = particleGrowthRate;
		myMoveOutwardTime = Mathf.Max( pointMoveOutwardTime, 0.25f );
		mySleepTime = Mathf.Max( pointSleepTime, 0.25f );
		myOutSpeed = Mathf.Max( 0.1f, pointOutSpeed );
		
		myMaxLife = myMoveOutwardTime;
		myWidth = startingWidth/2;
		myBaseWidth = startingWidth;
		myCurModifiedBaseWidth = myBaseWidth * initialWidthModifier;
		
		mySpecialFadeOutCountdown = 0f;
		mySpecialFadeOutMax = 0f;
		
		// Start up a lot of the points so we get a random spread of them right away.
		float curAge = UnityEngine.Random.Range( -0.6f, 0.3f ) * myMoveOutwardTime;
		
		activityTime = curAge;
		
		PickRandomPos( circleRadius );
		
		PickRandomColor( curColor, curColorAlternate );
		
		endFadeInTime = 0f;
		beginFadeOutTime = myMoveOutwardTime * .9f;
		
		CalculateAlpha();
	}
	
	/// <summary>
	/// Outside a special fade, e.g. with an outward time of 5, alpha falls linearly from 1 at 4.5
	/// to 0 at 5 and is 0.5 at 4.75; sleeping gives 0 and the middle stretch 1.
	/// </summary>
	public void CalculateAlpha() {
		if( mySpecialFadeOutMax > 0f ) {
			// Fade kind of fast to 0.
			float maxContender = Mathf.Max( 1f, mySpecialFadeOutMax );
			myAlphaValue = Mathf.Lerp( 0f, 1f, (mySpecialFadeOutCountdown)/maxContender );
		} else {
			if( activityTime > beginFadeOutTime ) {
				// Fade Out
				myAlphaValue = 1f - ( activityTime - beginFadeOutTime ) / ( myMaxLife - beginFadeOutTime );
			} else if( activityTime >= activityStartTime && activityTime < activityEndFadeInTime ) {
				// Fade in
				myAlphaValue = ( activityTime - activityStartTime ) / ( activityEndFadeInTime - activityStartTime );
			} else if( activityTime <= 0f ) {
				myAlphaValue = 0.0f;
			} else {
				myAlphaValue = 1f;
			}
		}
	}
	
	/// <summary>
	/// Example: base 10 with starting modifier 3 and growth rate 1.5 is 30 while asleep and widens
	/// to 45 at the end of life.
	/// </summary>
	public void CalculateWidth() {
		if( activityTime <= 0f ) {
			myWidth = myCurModifiedBaseWidth;
		} else {
			// Grow Out
			float progress = activityTime / myMoveOutwardTime;
			myWidth = Mathf.Lerp( myCurModifiedBaseWidth, myCurModifiedBaseWidth*myGrowthRate, progress );
		}
	}
	
	public bool IsAsleep() {
		return activityTime < 0f;
	}
	
	/// <summary>
	/// The width multiplier passed in applies only on respawn, so palette width changes reach a
	/// point at its next life.
	/// </summary>
	public void UpdatePoint( Vector2 target, float deltaTime, float circleRadius, Color curColor, Color curColorAlternate, float widthMultiplier ) {
		activityTime += deltaTime;
		
		if( activityTime >= myMaxLife ) {
			// After death, pop at min sleep time, pick new properties and start up again.
			activityTime = -mySleepTime;
			PickRandomPos( circleRadius );
			PickRandomColor( curColor, curColorAlternate );
			
			myCurModifiedBaseWidth = myBaseWidth * widthMultiplier;
		} else if( activityTime >= 0f ) {
			currentPos += currentOutVel * deltaTime;
		}
		
		// Also cuts a staggered start age below -mySleepTime to a full sleep on the first update.
		activityTime = Mathf.Clamp( activityTime, -mySleepTime, myMaxLife );
		
		if( mySpecialFadeOutCountdown > 0f ) {
			// Counts down with Time.deltaTime, not the deltaTime passed in, so speed scaling does
			// not slow it.
			mySpecialFadeOutCountdown -= Time.deltaTime;
			mySpecialFadeOutCountdown = Mathf.Max( 0f, mySpecialFadeOutCountdown );
		}
		
		
		CalculateAlpha();
		CalculateWidth();
	}
}
