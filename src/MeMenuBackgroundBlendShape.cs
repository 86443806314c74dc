/*
 * Animates a ring of particle points drawn as a single VectorPoints line. RestartLine replaces any
 * earlier line and helper GameObject, allocates the per-point position, width and colour arrays,
 * builds the line and calls SetupShapes to make one MeMenuBackgroundPointsInsideCircle per point.
 * Each DoUpdate advances curTime, lets ComputeCurrentColor pick the palette entry and width
 * multiplier, and steps every point. It then copies positions, widths and colours into the line
 * and draws it around a transform at the screen centre. CleanUpAndDelete drops the line, point
 * objects and transform, so RestartLine has to run again before the next DoUpdate.
 */
using UnityEngine;

using System;

[System.Serializable]
public class MeMenuBackgroundBlendShape {
	
	
	[HideInInspector]
	public int screenSizeCurrent = 200;
	
	/// <summary>
	/// Sizes every per-point array, which RestartLine allocates; a new value takes effect only at
	/// the next RestartLine, since DoUpdate indexes those arrays with it.
	/// </summary>
	public int numPointsInsideCircle = 50;
	
	public int screenSizeMin = 100;
	public int screenSizeMax = 300;
	
	public int pointWidthMin = 6;
	public int pointWidthMax = 12;
	
	[HideInInspector]
	public float currentWidth = 10f;
	
	public float minSleepTimeOnParticles = 2f;
	public float maxSleepTimeOnParticles = 2f;
	
	public float minMoveInTimeOfParticles = 1f;
	public float maxMoveInTimeOfParticles = 2f;
	
	public float minMoveOutTimeOfParticles = 4f;
	public float maxMoveOutTimeOfParticles = 6f;
	
	public float minOutVelOfParticles = 3f;
	public float maxOutVelOfParticles = 6f;
	
	[HideInInspector]
	public Vector2 targetCurrent;
	
	[HideInInspector]
	public float targetRotation;
	
	public float chanceForAltColor = 0.25f;
	
	public float particleGrowthRate = 1.5f;
	
	[HideInInspector]
	public Vector2 centerStart;
	
	[HideInInspector]
	public Vector2 centerCurrent;
	
	[HideInInspector]
	public Vector2 centerEnd;
	
	[HideInInspector]
	public int colorEndIndex;
	
	[HideInInspector]
	public Color colorStart;
	
	[HideInInspector]
	public Color colorEnd;
	
	[HideInInspector]
	public VectorPoints theInsidePoints;
	
	public Color[] colors;
	
	public Color[] alternateColors;
	
	[HideInInspector]
	public Color colorCurrent;
	
	[HideInInspector]
	public Color colorCurrentAlternate;
	
	[HideInInspector]
	public float curTime;
	
	public bool useVariableWidth = true;
	
	public Material mat;
	
	protected float[] insidePointsWidths;
	
	public MeMenuBackgroundPointsInsideCircle[] insidePointsCircles;
	
	protected Vector2[] insidePointsPoints;
	
	protected Color[] insidePointsColors;
	
	protected GameObject myTransform;
	
	protected float avgLifeTimeOfParts;
	
	protected float testTime;
	
	protected float maxVisDuration;
	
	protected MeVisualBase.meIntensity curIntensity;
	
	protected float widthMultiplier;
	
	protected int lastColorIndexWidthChange;
	
	
	public float colorLoopTime = 30f;
	
	public MeMainGUI.UI_BTN_TYPE whichChapterItAppliesTo = MeMainGUI.UI_BTN_TYPE.DEFAULT; // Mapped to the Arc TYPES via the Menu GUI
	
	public void SetMaxVisDuration( float newValue ) {
		maxVisDuration = newValue;
	}

	/// <summary>
	/// Each call replaces the previous line and helper GameObject, then resets palette position,
	/// timers and width multiplier; SetupShapes runs after the arrays exist because it fills
	/// insidePointsColors.
	/// </summary>
	public void RestartLine( string lineName, MeVisualBase.meIntensity intensity ) {
		curIntensity = intensity;
		
		if( theInsidePoints != null ) Vector.DestroyLine( ref theInsidePoints );
		
		currentWidth = UnityEngine.Random.Range( pointWidthMin, pointWidthMax );
		
		insidePointsPoints = new Vector2[numPointsInsideCircle];
		insidePointsWidths = new float[numPointsInsideCircle];
		insidePointsColors = new Color[numPointsInsideCircle];
		theInsidePoints = new VectorPoints(lineName + "InnerPoints", insidePointsPoints, mat, currentWidth);
		
		if( myTransform != null ) UnityEngine.Object.Destroy( myTransform );
		myTransform = new GameObject();
		
		// colors[0] and the modulo below need a non-empty palette, so an empty one gets two
		// defaults and alternate colours are turned off.
		if( colors.Length == 0 ) {
			Debug.Log( "No colors defined. Using 2 defaults." );
			colors = new Color[2];
			colors[0] = Color.white;
			colors[1] = Color.green;
			chanceForAltColor = 0f;
		}
		
		colorStart = colors[0];
		colorEnd = colors[1 % colors.Length];
		colorCurrent = colors[0];
		// Without an alternate for each colour, the colours stand in as their own alternates.
		if( alternateColors.Length < colors.Length ) alternateColors = colors;
		colorCurrentAlternate = alternateColors[0];
		
		colorEndIndex = 1;
		
		float timeA = maxMoveOutTimeOfParticles + maxMoveInTimeOfParticles + maxSleepTimeOnParticles;
		float timeB = minMoveOutTimeOfParticles + minMoveInTimeOfParticles + minSleepTimeOnParticles;
		avgLifeTimeOfParts = ( timeB + timeA ) / 1.5f;
		
		SetupShapes();
		
		curTime = 0f;
		testTime = 0f;
		
		widthMultiplier = 1f;
		
		lastColorIndexWidthChange = 0;
	}
	
	public void CleanUpAndDelete() {
		if( theInsidePoints != null ) Vector.DestroyLine( ref theInsidePoints );
		
		insidePointsWidths = null;
		insidePointsCircles = null;
		insidePointsColors = null;
		
		UnityEngine.Object.Destroy( myTransform );
		myTransform = null;
		
		curTime = 0f;
	}
	
	/// <summary>
	/// Can be called on its own, but only while insidePointsColors holds numPointsInsideCircle
	/// entries; CleanUpAndDelete nulls it, so RestartLine must come first.
	/// </summary>
	public void SetupShapes() {
		screenSizeCurrent = UnityEngine.Random.Range( screenSizeMin, screenSizeMax );
		
		float circleRadius = screenSizeCurrent/2f;
		
		targetRotation = UnityEngine.Random.Range( 0f, 36 ) * MeUtils.TWOPI;
		MeUtils.CalcPointOnCircle( ref targetCurrent, targetRotation, circleRadius );
		
		insidePointsWidths = new float[numPointsInsideCircle];
		insidePointsCircles = new MeMenuBackgroundPointsInsideCircle[numPointsInsideCircle];
		
		for( int nI = 0; nI < numPointsInsideCircle; ++nI ) {
			insidePointsColors[nI] = new Color( colorCurrent.r, colorCurrent.g, colorCurrent.b, 0f );
			
			float curWidth = UnityEngine.Random.Range( pointWidthMin, pointWidthMax );
			float curSleepTime = UnityEngine.Random.Range( minSleepTimeOnParticles, maxSleepTimeOnParticles );
			float curMoveInTime = UnityEngine.Random.Range( minMoveInTimeOfParticles, maxMoveInTimeOfParticles );
			float curMoveOutTime = UnityEngine.Random.Range( minMoveOutTimeOfParticles, maxMoveOutTimeOfParticles );
			float curOutSpeed = UnityEngine.Random.Range( minOutVelOfParticles, maxOutVelOfParticles );
			// With variable width a point's first life is drawn from three times its base width;
			// from its first respawn on, the widthMultiplier from ComputeCurrentColor takes over.
			float startingWidthModifier = ( useVariableWidth ) ? 3f : 1f;
			insidePointsCircles[nI] = new MeMenuBackgroundPointsInsideCircle();
			insidePointsCircles[nI].ResetPointValues( circleRadius, curWidth, curSleepTime, curMoveInTime, curMoveOutTime, curOutSpeed, colorCurrent, colorCurrentAlternate, chanceForAltColor, curIntensity, particleGrowthRate, startingWidthModifier );
			
			insidePointsWidths[nI] = curWidth;
		}
	}
	
	/// <summary>
	/// Splits colorLoopTime into colors.Length + 1 equal slots and wraps the slot number by palette
	/// size, so index 0 gets two slots per loop; e.g. 30 s and three colours give 7.5 s slots in
	/// the order 0, 1, 2, 0.
	/// </summary>
	public void ComputeCurrentColor() {
		bool colorBlend = false;
		
		float barrierTime = colorLoopTime / colors.Length;
		barrierTime = colorLoopTime / ( colors.Length + 1 );
		int currentIndex = ( int )( curTime % colorLoopTime / barrierTime );
		int nextIndex = currentIndex + 1;
		
		currentIndex %= colors.Length;
		nextIndex %= colors.Length;
		
		if( colorBlend ) {
			float progress = ( curTime % barrierTime ) / barrierTime;
			progress = Mathf.Clamp( progress, 0f, 1f );
			
			colorCurrent.r = Mathf.SmoothStep( colors[currentIndex].r, colors[nextIndex].r, progress );
			colorCurrent.g = Mathf.SmoothStep( colors[currentIndex].g, colors[nextIndex].g, progress );
			colorCurrent.b = Mathf.SmoothStep( colors[currentIndex].b, colors[nextIndex].b, progress );
			
			colorCurrentAlternate.r = Mathf.SmoothStep( alternateColors[currentIndex].r, alternateColors[nextIndex].r, progress );
			colorCurrentAlternate.g = Mathf.SmoothStep( alternateColors[currentIndex].g, alternateColors[nextIndex].g, progress );
			colorCurrentAlternate.b = Mathf.SmoothStep( alternateColors[currentIndex].b, alternateColors[nextIndex].b, progress );
		} else {
			colorCurrent = colors[currentIndex];
			colorCurrentAlternate = alternateColors[currentIndex];
		}
		
		if( useVariableWidth == false ) {
			widthMultiplier = 1.0f;
		} else{
			// The first colour doubles widths and the last gives 4.75; a middle index draws one
			// random multiplier between 1 and 1.7 when it is entered and keeps it for that slot.
			if( currentIndex == 0 ) {
				widthMultiplier = 2f;
				lastColorIndexWidthChange = currentIndex;
			} else if( currentIndex >= colors.Length-1 ) {
				widthMultiplier = 4.75f;
				lastColorIndexWidthChange = currentIndex;
			} else if( lastColorIndexWidthChange != currentIndex ) {
				lastColorIndexWidthChange = currentIndex;
				widthMultiplier = UnityEngine.Random.Range( 1f, 1.7f );
			}
		}
	}
	
	/// <summary>
	/// curTime runs on realTimeDelta, so colour timing keeps real pace, while orbit and point
	/// movement use clampedTimeDelta; newRotation both turns the drawing and, by its size, slows
	/// points and widens them.
	/// </summary>
	public void DoUpdate( float clampedTimeDelta, float realTimeDelta, float newRotation ) {
		curTime += realTimeDelta;
		
		ComputeCurrentColor();
		
		// Controlled rotation and rotation update
		
		targetRotation -= ( clampedTimeDelta / 6 ) * MeUtils.TWOPI;
		// The target turns one full TWOPI every 6 seconds of clamped time, on a circle an eighth
		// of the chosen size.
		float rotationRadius = screenSizeCurrent/8f;
		MeUtils.CalcPointOnCircle( ref targetCurrent, targetRotation, rotationRadius );
		
		float pointsRadius = screenSizeCurrent/2f;
		
		// Example: newRotation -0.5 gives absRota 0.5, widths times 1.25 and speed times Lerp(1,
		// 0.15, 0.6) = 0.49; from about 0.83 up the speed stays at 0.15.
		float absRota = Mathf.Abs( newRotation );
		float indivWidthM = 1f + ( absRota * 0.5f );
		float speedMod = Mathf.Lerp( 1f, 0.15f, Mathf.Clamp( absRota * 1.2f, 0f, 1f ) );

		for( int nI = 0; nI < numPointsInsideCircle; ++nI ) {
			insidePointsCircles[nI].UpdatePoint( targetCurrent, clampedTimeDelta*speedMod, pointsRadius, colorCurrent, colorCurrentAlternate, widthMultiplier );
			insidePointsPoints[nI] = insidePointsCircles[nI].currentPos;
			
			// A point takes its new colour only while asleep, where CalculateAlpha gives 0 outside
			// a special fade, so the switch is not seen mid-flight.
			if( insidePointsCircles[nI].IsAsleep() ) {
				insidePointsColors[nI] = insidePointsCircles[nI].myColor;
			}
		
			insidePointsColors[nI].a = insidePointsCircles[nI].myAlphaValue;
			
			insidePointsWidths[nI] = insidePointsCircles[nI].myWidth * indivWidthM;
		}
		
		Vector3 tempPos = new Vector3( Screen.width/2f, Screen.height/2f, 0 );
		myTransform.transform.position = tempPos;
		// Rotate adds to the existing rotation, so newRotation acts as a per-frame turn that
		// accumulates rather than an absolute angle.
		myTransform.transform.Rotate( 0f, 0f, newRotation );
		
		Vector.SetWidths( theInsidePoints, insidePointsWidths );
		Vector.SetColors( theInsidePoints, insidePointsColors );
		Vector.DrawPoints( theInsidePoints, myTransform.transform );
	}
}
