/*
 * Draws a drifting cloud of dust particles as screen-space points. MeCirclesBlendShape owns an
 * array of MePointInsideCircle particles. RestartLine allocates the per-point position, width and
 * colour arrays, the point line and a transform, then SetupShapes seeds every particle with
 * randomised timings, width and speed. Each frame DoUpdate picks the current colour and width
 * multiplier from elapsed time and advances every particle. It then copies each particle's
 * position, colour, alpha and width into those arrays and draws them around a transform kept at
 * screen centre. RestartLine must run before DoUpdate, because the arrays, line and transform are
 * created there.
 */
using UnityEngine;


/// <summary>
/// One particle on a repeating cycle driven by activityTime. Negative values are sleep, at alpha 0.
/// From 0 to myMoveInwardTime it eases from spawnPoint to targetOffset. From there to myMaxLife it
/// drifts at a constant velocity, and then UpdatePoint sends it back to sleep with a fresh position
/// and colour.
/// </summary>
[System.Serializable]
public class MePointInsideCircle {
	public Vector2 targetOffset;
	public Vector2 currentPos;

	/// <summary>
	/// Start of the inward ease, and the constant per-second drift used after it; PickRandomPos
	/// recomputes both at every respawn.
	/// </summary>
	Vector2 spawnPoint;
	Vector2 currentOutVel;
	
	/// <summary>
	/// Seconds into the current cycle; below zero the particle sleeps, and UpdatePoint keeps it
	/// within minus mySleepTime to myMaxLife.
	/// </summary>
	public float activityTime;
	
	public float myMaxLife;
	public float mySleepTime;
	public float myMoveInwardTime;
	public float myMoveOutwardTime;
	public float myOutSpeed;
	
	public float myAlphaValue;
	
	public float myWidth;
	public float myBaseWidth;
	/// <summary>
	/// myBaseWidth scaled by the width multiplier in force when the particle last spawned; the
	/// animated myWidth runs between half of it and myGrowthRate times it.
	/// </summary>
	public float myCurModifiedBaseWidth;
	
	public float beginFadeOutTime;
	public float endFadeInTime;
	
	public Color myColor;
	public float myChanceForAltColor;
	
	public float myGrowthRate;

	public MeVisualBase.meIntensity myIntensity;

	public void PickRandomColor(Color color1, Color color2) {

		// Random.value can return exactly 0, so the greater-than-zero test keeps a chance of 0
		// from ever picking the alternate; with a chance of 0.25, color2 is picked when the roll
		// is 0.25 or less.
		float randChance = Random.value;

		if( myChanceForAltColor > 0f &&
		    randChance <= myChanceForAltColor ) {
			myColor = color2;
		} else {
			myColor = color1;
		}
	} 

	/// <summary>
	/// One random angle serves both the outer point and the spawn point. The drift velocity is the
	/// vector from targetOffset to the outer point times myOutSpeed, so with radius 100 and speed 3
	/// a particle moves about 300 units per second away from the centre.
	/// </summary>
	public void PickRandomPos(float circleRadius) {

		float randTheta = Random.Range(0f,1f)*MeUtils.TWOPI;

		// currentPos becomes the point at that angle on the full radius; it stays there,
		// invisible, through the sleep phase.
		MeUtils.CalcPointOnCircle(ref currentPos, randTheta, circleRadius);

		//For High intensity...have it spawn in a tight circle a 10th the size
		//For low intensity...have it spawn on the outer circle
		if( myIntensity == MeVisualBase.meIntensity.HIGH ) {
			MeUtils.CalcPointOnCircle(ref spawnPoint, randTheta, circleRadius/10f);
		} else {
			spawnPoint.x = currentPos.x;
			spawnPoint.y = currentPos.y;
		} 

		//For high intensity, have all particles move towards center point
		//for Low intensity, have all particles move to random point inside of center
		if( myIntensity == MeVisualBase.meIntensity.HIGH ) {
			targetOffset = new Vector2(0f,0f);
		} else { 
			// The target is a random point in a square of half-side radius/10 around the centre;
			// for radius 100 each coordinate falls in -10 to 10.
			float centerRandPos = circleRadius/10f;
			targetOffset.x = Random.Range(-centerRandPos,centerRandPos);
			targetOffset.y = Random.Range(-centerRandPos,centerRandPos);
		} 

		//NEGATIVE SPEED MAKES SENSE
		currentOutVel = (currentPos-targetOffset)*myOutSpeed;
	} 


	/// <summary>
	/// Durations are raised to at least 0.5 s and the speed to at least 0.1, so the divisors in
	/// CalculateAlpha and CalculateWidth are never zero.
	/// </summary>
	public void ResetPointValues(	float circleRadius, float startingWidth, float pointSleepTime,
									float pointMoveInwardTime, float pointMoveOutwardTime,
									float pointOutSpeed, Color curColor, Color curColorAlternate,
									float chanceForAltColor, MeVisualBase.meIntensity intensity,
									float particleGrowthRate, float initialWidthModifier ) {
		myIntensity = intensity;
		myChanceForAltColor = chanceForAltColor;
		myGrowthRate = particleGrowthRate;
		
		myMoveInwardTime = Mathf.Max(pointMoveInwardTime, 0.5f);
		myMoveOutwardTime = Mathf.Max(pointMoveOutwardTime, 0.5f);
		mySleepTime = Mathf.Max(pointSleepTime, 0.5f);
		myOutSpeed = Mathf.Max(0.1f, pointOutSpeed);


		myMaxLife = myMoveInwardTime + myMoveOutwardTime;

		// Half the starting width holds only until the first UpdatePoint, which calls
		// CalculateWidth.
		myWidth = startingWidth/2f;
		myBaseWidth = startingWidth;
		myCurModifiedBaseWidth = myBaseWidth*initialWidthModifier;

		// A random negative start staggers the particles, so each first wakes between 0.2 s and
		// one full sleep-plus-life after creation rather than all together.
		activityTime = Random.Range( -(mySleepTime+myMoveInwardTime+myMoveOutwardTime), -0.2f);

		PickRandomPos( circleRadius );
		PickRandomColor( curColor, curColorAlternate );

		//for fading in and out
		endFadeInTime = myMoveInwardTime*1f;
		// Example: a move-in of 1.5 s and a move-out of 5 s give myMaxLife 6.5, full alpha from
		// 1.5 s, and a fade-out from 5.5 s over the last 1 s.
		beginFadeOutTime = myMoveOutwardTime*0.8f + myMoveInwardTime;

		CalculateAlpha();
	} 

	/// <summary>
	/// Alpha ramps from 0 to 1 over the move-in and back to 0 over the final fifth of the move-out;
	/// with the numbers above, activityTime 0.75 gives 0.5 and 6.0 gives 1 - 0.5/1 = 0.5.
	/// </summary>
	public void CalculateAlpha() {

		if( activityTime > beginFadeOutTime ) {

			myAlphaValue = 1f - (activityTime - beginFadeOutTime)/
								(myMaxLife - beginFadeOutTime);

		} else if( activityTime > 0f &&
				 activityTime < endFadeInTime ) {

			myAlphaValue = activityTime/endFadeInTime;

		} else if( activityTime <= 0f ) {
			myAlphaValue = 0f;
		} else {
			myAlphaValue = 1f;
		}
	} 

	/// <summary>
	/// Width stays at the modified base while asleep, grows from half to full during the move-in,
	/// then lerps toward myGrowthRate times the base; base 8, modifier 3 and growth 1.5 give 12 to
	/// 24, then 24 to 36.
	/// </summary>
	public void CalculateWidth() {

		if( activityTime <= 0f ) {

			myWidth = myCurModifiedBaseWidth;

		} else if( activityTime > 0 &&
				 activityTime < myMoveInwardTime ) {

			float calcTime = activityTime/myMoveInwardTime;
			myWidth = Mathf.Lerp(myCurModifiedBaseWidth/2f, myCurModifiedBaseWidth, calcTime);

		} else if( activityTime > myMoveInwardTime ) {
			float calcTime = (activityTime - myMoveInwardTime)/myMoveOutwardTime;
			myWidth = Mathf.Lerp(myCurModifiedBaseWidth, myCurModifiedBaseWidth*myGrowthRate, calcTime);
		} else {
			//UNDEFINED!
			myWidth = 100f;
		}
	} 

	public bool IsAsleep() {
		return activityTime < 0f;
	} 

	/// <summary>
	/// The width multiplier is only read at respawn, so a change in it reaches each particle at its
	/// next cycle rather than mid-flight.
	/// </summary>
	public void UpdatePoint( Vector2 target, float deltaTime, float circleRadius,
							Color curColor, Color curColorAlternate, float widthMultiplier ) {

		activityTime += deltaTime;

		// Position and colour are re-rolled at the start of sleep, while alpha is 0, so the jump
		// is not seen.
		if( activityTime >= myMaxLife ) {

			//Reset!
			activityTime = -mySleepTime;
			PickRandomPos( circleRadius );
			PickRandomColor( curColor, curColorAlternate );

			myCurModifiedBaseWidth = myBaseWidth*widthMultiplier;

		} else if( 	activityTime >= 0f &&
				 	activityTime < myMoveInwardTime ) {

			// The ratio runs from 0 to just under 1, easing in and out between spawn and target.
			currentPos.x = Mathf.SmoothStep( spawnPoint.x, targetOffset.x, 
												activityTime/myMoveInwardTime);
			currentPos.y = Mathf.SmoothStep( spawnPoint.y, targetOffset.y, 
												activityTime/myMoveInwardTime);

		} else if( activityTime >= 0f ) {
			// After the move-in the particle drifts at a constant velocity, scaled by this frame's
			// delta.
			currentPos += currentOutVel*deltaTime;
		}

		activityTime = Mathf.Clamp( activityTime, -mySleepTime, myMaxLife);


		CalculateAlpha();
		CalculateWidth();
	} 
} 


/// <summary>
/// Public fields set the particle count and the ranges each particle draws from; the hidden ones
/// carry state between RestartLine, SetupShapes and DoUpdate.
/// </summary>
[System.Serializable]
public class MeCirclesBlendShape {
	
	[HideInInspector]
	public int screenSizeCurrent = 200;

	[HideInInspector]
	public Vector2 targetCurrent;
	[HideInInspector]
	public float targetRotation;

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
	public Color colorCurrent;
	[HideInInspector]
	public Color colorCurrentAlternate;
	[HideInInspector]
	public float curTime;

	[HideInInspector]
	public float currentWidth = 10f;

	public Material mat;

	[HideInInspector]
	public VectorPoints theInsidePoints;

	public Color[] colors;
	public Color[] alternateColors;

	public int numPointsOnCircle = 20;
	public int numPointsInsideCircle = 50;

	public int screenSizeMin = 100;
	public int screenSizeMax = 300;

	public int pointWidthMin = 6;
	public int pointWidthMax = 12;

	public float minSleepTimeOnParticles = 2f;
	public float maxSleepTimeOnParticles = 2f;
	public float minMoveInTimeOfParticles = 1f;
	public float maxMoveInTimeOfParticles = 2f;
	public float minMoveOutTimeOfParticles = 4f;
	public float maxMoveOutTimeOfParticles = 6f;

	public float minOutVelOfParticles = 3f;
	public float maxOutVelOfParticles = 6f;

	public float chanceForAltColor = 0.25f;

	public float particleGrowthRate = 1.5f;

	public bool useVariableWidth = true;

	/// <summary>
	/// Per-particle arrays, all indexed alike and sized numPointsInsideCircle; after changing that
	/// count, RestartLine must run again before the next DoUpdate.
	/// </summary>
	protected float[] insidePointsWidths;
	protected MePointInsideCircle[] insidePointsCircles;
	protected Vector2[] insidePointsPoints;
	protected Color[] insidePointsColors;
	/// <summary>
	/// Its transform positions and rotates the drawn points; it is replaced on each RestartLine.
	/// </summary>
	protected GameObject myTransform;

	protected float avgLifeTimeOfParts;
	protected float testTime;
	
	protected float maxVisDuration;
	
	//Determines visual circumstances
	protected MeVisualBase.meIntensity curIntensity;
	
	/// <summary>
	/// Handed to particles at respawn and set by ComputeCurrentColor; lastColorIndexWidthChange
	/// records the colour index it was last picked for.
	/// </summary>
	protected float widthMultiplier;
	protected int lastColorIndexWidthChange;

	public void SetMaxVisDuration( float newValue) {
		maxVisDuration = newValue;
	}
	
	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so with 6 and 12 the line width is 6 to
	/// 11.
	/// </summary>
	public void RestartLine( string lineName,  MeVisualBase.meIntensity intensity) {
		
		curIntensity = intensity;
		
		if( theInsidePoints != null ) {
			Vector.DestroyLine(ref theInsidePoints);
		}

		currentWidth = Random.Range(pointWidthMin, pointWidthMax);
		insidePointsPoints = new Vector2[numPointsInsideCircle];
		insidePointsWidths = new float[numPointsInsideCircle];
		insidePointsColors = new Color[numPointsInsideCircle];

		// The positions array given here is the one DoUpdate fills each frame before drawing.
		theInsidePoints = new VectorPoints("MedDustInnerPoints",insidePointsPoints, mat, currentWidth);

		if( myTransform != null ) {
			GameObject.Destroy(myTransform);
		}

		myTransform = new GameObject();

		
		// With an empty array, two default colours are used.
		if( colors.Length == 0 ) {
			Debug.Log ("No colors defined. Using 2 defaults.");
			colors = new Color[2];
			colors[0] = Color.white;
			colors[1] = Color.green;
			chanceForAltColor = 0f;
		} 
		colorStart = colors[0];
		// With a single colour, 1 % 1 is 0, so the end colour is the first one.
		colorEnd = colors[1 % colors.Length];
		colorCurrent = colors[0];
		// Without an alternate for each colour, the colours stand in as their own alternates.
		if( alternateColors.Length < colors.Length ) alternateColors = colors;
		// From here on alternateColors has at least as many entries as colors, which
		// ComputeCurrentColor relies on when it indexes both with one index.
		colorCurrentAlternate = alternateColors[0];
		colorEndIndex = 1;
		
		
		float timeU = maxMoveOutTimeOfParticles + maxMoveInTimeOfParticles + maxSleepTimeOnParticles;
		float timeL = minMoveOutTimeOfParticles + minMoveInTimeOfParticles + minSleepTimeOnParticles;
		avgLifeTimeOfParts = (timeL+timeU)/1.5f;
		
		// SetupShapes writes into insidePointsColors, so it must come after that array is
		// allocated above.
		SetupShapes();
		curTime = 0f;
		testTime = 0f;
		
		
		widthMultiplier = 1f;
		lastColorIndexWidthChange = 0;
			
	}

	public void CleanUpAndDelete() {

		if( theInsidePoints != null ) {
			Vector.DestroyLine(ref theInsidePoints);
		}

		insidePointsWidths = null;
		insidePointsCircles = null;
		insidePointsColors = null;

		GameObject.Destroy(myTransform);
		myTransform = null;

		curTime = 0f;


	}

	/// <summary>
	/// Each particle draws its values independently from the min-max ranges; with useVariableWidth
	/// it starts at three times its rolled width until its first respawn applies widthMultiplier.
	/// </summary>
	public void SetupShapes() {

		screenSizeCurrent = Random.Range( screenSizeMin, screenSizeMax);
		float circleRadius = screenSizeCurrent/2f;

		targetRotation = Random.Range(0f,36f)*MeUtils.TWOPI;
		MeUtils.CalcPointOnCircle(ref targetCurrent, targetRotation, circleRadius);

		insidePointsWidths = new float[numPointsInsideCircle];
		insidePointsCircles = new MePointInsideCircle[numPointsInsideCircle];

		for( int i = 0; i < numPointsInsideCircle; i++) {

			// Colours start at alpha 0; DoUpdate overwrites them from the particles each frame.
			insidePointsColors[i] = new Color(colorCurrent.r, colorCurrent.g, colorCurrent.b, 0f);

			float roundWidth = Random.Range( pointWidthMin, pointWidthMax);
			
			float roundSleep = Random.Range( minSleepTimeOnParticles, maxSleepTimeOnParticles);
			float roundMoveIn = Random.Range( minMoveInTimeOfParticles, maxMoveInTimeOfParticles);
			float roundMoveOut = Random.Range( minMoveOutTimeOfParticles, maxMoveOutTimeOfParticles);
			float roundMoveOutSpeed = Random.Range( minOutVelOfParticles, maxOutVelOfParticles);
			float initWidthModifier = useVariableWidth ? 3.0f : 1.0f;

			insidePointsCircles[i] = new MePointInsideCircle();
			insidePointsCircles[i].ResetPointValues( circleRadius, roundWidth, roundSleep, roundMoveIn,
													roundMoveOut, roundMoveOutSpeed,
													colorCurrent, colorCurrentAlternate, chanceForAltColor,
													curIntensity, particleGrowthRate, initWidthModifier);

			insidePointsWidths[i] = roundWidth;
		}
	}

	/// <summary>
	/// Steps through colors in equal slots of maxVisDuration/(colors.Length+1). Example: 300 s and
	/// 4 colours give 60 s slots, and curTime 130 selects index 2. From 180 s the clamp holds the
	/// last colour for the remaining two slots.
	/// </summary>
	public void ComputeCurrentColor() {

		bool doContinuousLerp = false;
		float colorChangeSpeed = maxVisDuration/(colors.Length);

		if( !doContinuousLerp ) {
			colorChangeSpeed = maxVisDuration/(colors.Length+1);
		}

		int colorIndex = (int)(curTime/colorChangeSpeed);
		int colorToIndex = colorIndex + 1;

		colorIndex = Mathf.Clamp (colorIndex, 0, colors.Length - 1);
		colorToIndex = Mathf.Clamp (colorToIndex, 0, colors.Length - 1);

		if( doContinuousLerp ) {
			float colorRemainder = (curTime%colorChangeSpeed)/colorChangeSpeed;
			colorRemainder = Mathf.Clamp(colorRemainder, 0f, 1.0f);

			colorCurrent.r = Mathf.SmoothStep( colors[colorIndex].r, colors[colorToIndex].r, colorRemainder);
			colorCurrent.g = Mathf.SmoothStep( colors[colorIndex].g, colors[colorToIndex].g, colorRemainder);
			colorCurrent.b = Mathf.SmoothStep( colors[colorIndex].b, colors[colorToIndex].b, colorRemainder);

			colorCurrentAlternate.r = Mathf.SmoothStep( alternateColors[colorIndex].r, 
												   alternateColors[colorToIndex].r, colorRemainder);
			colorCurrentAlternate.g = Mathf.SmoothStep( alternateColors[colorIndex].g, 
												   alternateColors[colorToIndex].g, colorRemainder);
			colorCurrentAlternate.b = Mathf.SmoothStep( alternateColors[colorIndex].b, 
												   alternateColors[colorToIndex].b, colorRemainder);
		} else {
			colorCurrent = colors[colorIndex];
			colorCurrentAlternate = alternateColors[colorIndex];
		}
		
		
		// The width multiplier is 2 on the first colour and 4.75 on the last. On a middle colour
		// it takes a fresh random 1.0 to 1.7 once each time a new index is entered.
		if( !useVariableWidth ) {
			widthMultiplier = 1f;
		} else if( colorIndex == 0 ) {
			widthMultiplier = 2f;
			lastColorIndexWidthChange = colorIndex;
		} else if( colorIndex >= colors.Length-1 ) {
			widthMultiplier = 4.75f;
			lastColorIndexWidthChange = colorIndex;
		} else if( lastColorIndexWidthChange != colorIndex ) {
			lastColorIndexWidthChange = colorIndex;
			widthMultiplier = Random.Range( 1.0f, 1.7f );
		}

	} 

	/// <summary>
	/// Colour is computed first, so particles that respawn this frame take the new colour and
	/// multiplier; realTimeDelta drives the colour clock, and clampedTimeDelta drives motion and
	/// rotation.
	/// </summary>
	public void DoUpdate( float clampedTimeDelta, float realTimeDelta) {

		curTime += realTimeDelta;

		ComputeCurrentColor();

		// One full turn every 6 seconds of clamped time, on a radius of an eighth of the circle
		// size.
		targetRotation -= (clampedTimeDelta/6f)*MeUtils.TWOPI;
		float rotationRadius = screenSizeCurrent/8f;

		MeUtils.CalcPointOnCircle(ref targetCurrent, targetRotation, rotationRadius);

		float pointsRadius = screenSizeCurrent/2f;

		//for each inside point
		for( int i=0; i < numPointsInsideCircle; i++) {

			insidePointsCircles[i].UpdatePoint( targetCurrent, clampedTimeDelta, pointsRadius, colorCurrent,
												colorCurrentAlternate, widthMultiplier );

			insidePointsPoints[i] = insidePointsCircles[i].currentPos;

			// Only sleeping particles take up a new colour, so a visible particle keeps its colour
			// for its whole life; alpha is refreshed for all of them.
			if( insidePointsCircles[i].IsAsleep() ) {
				insidePointsColors[i] = insidePointsCircles[i].myColor;
			}
			insidePointsColors[i].a = insidePointsCircles[i].myAlphaValue;

			insidePointsWidths[i] = insidePointsCircles[i].myWidth;
		}

		// Re-centred every frame so the cloud follows screen-size changes, and turned about the
		// view axis at 10 degrees per second.
		Vector3 screenCenter = new Vector3(Screen.width/2f, Screen.height/2f, 0);
		myTransform.transform.position = screenCenter;
		myTransform.transform.Rotate(0,0,-10f*clampedTimeDelta);

		Vector.SetWidths( theInsidePoints, insidePointsWidths );
		Vector.SetColors( theInsidePoints, insidePointsColors );
		Vector.DrawPoints( theInsidePoints, myTransform.transform );
	} 
}
