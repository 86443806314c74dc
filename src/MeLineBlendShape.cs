/*
 * Animates a spline, drawn through the vector-line library, that morphs between random shapes in a
 * repeating cycle: it fades in from a single point, blends to new shapes with holds in between,
 * then fades out to a point. RestartLine creates the line objects, a holder GameObject whose
 * position carries the shape's centre, and the first pair of shapes, and DoUpdate then runs the
 * state machine and redraws. Each state interpolates between start and end arrays of points,
 * widths, centre and colour. The Swap methods move the current shape into the start slot and build
 * a new end. RestartLine must run before DoUpdate, which uses the arrays and the holder it
 * creates.
 */
using UnityEngine;
using System;

//--------------------------------------------------------
[Serializable]
public class MeLineBlendShape
{
	/// <summary>
	/// NORMAL blends from the start shape to the end shape, HOLDING keeps the end shape, and the
	/// two fade states ramp alpha down and up.
	/// </summary>
	public enum MeLineState
	{
		NORMAL,
		HOLDING,
		FADING_OUT,
		FADING_IN,
	}
	
	/// <summary>
	/// Side length in pixels of the square box the points are placed in; the points run from 0 to
	/// this size inside the box.
	/// </summary>
	[HideInInspector] public int screenSizeStart = 200;
	[HideInInspector] public int screenSizeEnd   = 200;

	public float timeToBlend = 2f;
	public float timeToHoldShape = 1f;
	public float timeToFadeOut = 1.5f;
	public float timeToFadeIn = 1.5f;

	public int minNumPoints = 3;
	public int maxNumPoints = 10;

	public int numLineSegments = 100;

	public int screenSizeMin = 100;
	public int screenSizeMax = 300;
	
	public int lineWidthMin = 6;
	public int lineWidthMax = 12;

	private MeLineState currentState;

	/// <summary>
	/// Starts at 8 so that SetupBothShapes, which will not repeat the previous count, has a
	/// previous value on its first call.
	/// </summary>
	private int currentNumPoints = 8;
	
	[HideInInspector] public Vector2   [] pointsStart;	
	[HideInInspector] public Vector2   [] pointsCurrent;
	[HideInInspector] public Vector2   [] pointsEnd;
	/// <summary>
	/// Gets a copy of pointsCurrent on each redraw, and the spline is built from this array.
	/// </summary>
	[HideInInspector] public Vector2   [] pointsTemporary;

	[HideInInspector] public Vector2   centerStart;
	[HideInInspector] public Vector2   centerCurrent;
	[HideInInspector] public Vector2   centerEnd;

	[HideInInspector] public float     []widthsStart;
	[HideInInspector] public float     []widthsCurrent;
	[HideInInspector] public float     []widthsEnd;
	
	/// <summary>
	/// Index into colors of the colour being blended toward.
	/// </summary>
	[HideInInspector] public int colorEndIndex;
	
	[HideInInspector] public Color colorStart;
	[HideInInspector] public Color colorEnd;
	[HideInInspector] public Color colorCurrent;
	
	[HideInInspector] public float curTime;

	public Material mat;
	[HideInInspector] public VectorLine theLine;
	[HideInInspector] public VectorPoints thePoints;
	
	[HideInInspector] public bool forceRedraw;

	/// <summary>
	/// MakeRandomShape sets this to false on every call, so after RestartLine DoUpdate draws
	/// through thePoints.
	/// </summary>
	private bool isLine = true;
	public Color [] colors;
	/// <summary>
	/// Counts the holds finished since the last fade-out, so colors.Length holds pass between
	/// fade-outs.
	/// </summary>
	private int countTillSwap;
	
	/// <summary>
	/// Flips between 0 and 1, so shapes that are not first shapes alternate between scattered
	/// points and a ring of points.
	/// </summary>
	private int shapeCycle;

	/// <summary>
	/// Only its position is set, to the current centre, and both line objects are drawn relative to
	/// its transform.
	/// </summary>
	protected GameObject myTransform;

//--------------------------------------------------------
public void RestartLine(String lineName) {
	// The old line objects are destroyed before new ones are made, so repeated restarts don't
	// leave lines behind.
	if(theLine != null) {
		Vector.DestroyLine(ref theLine);
	}
	if(thePoints != null) {
		Vector.DestroyLine(ref thePoints);
	}
	// The line gets one more point than the segment count, while thePoints gets exactly
	// numLineSegments points.
	theLine =  new VectorLine(lineName,new Vector2[numLineSegments+1],mat,lineWidthMin);
	theLine.smoothWidth = true;
	thePoints = new VectorPoints(lineName + "Points",new Vector2[numLineSegments],mat,lineWidthMin);
	
	if(myTransform != null) { 
		GameObject.Destroy(myTransform);
	}
	
	myTransform = new GameObject(); //we want this line tied to another coordinate system with no rotation or scaling, so we only affect translation
		
	//generate centerStart
	int size = UnityEngine.Random.Range(screenSizeMin,screenSizeMax);
	// This is integer division: with a width of 1024 and a size of 201 it gives 823/2 = 411, which
	// centres the box on screen.
	float x = (Screen.width -size)/2;
	float y = (Screen.height-size)/2;
	centerStart = new Vector2(x,y);
	centerEnd   = new Vector2(x,y);
	centerCurrent = new Vector2(x,y);
	// The start shape is built at the stored end size, so it takes the size centred here.
	screenSizeEnd = size;

	//generate colors
	if(colors.Length == 0) {
		colors = new Color[2];
		colors[0] = Color.white;
		colors[1] = Color.green;
	}

	//generate points
	SetupBothShapes();
	
	// With one colour this is 1 % 1 = 0, so the start and end colours match; with two or more
	// colours it is 1.
	colorEndIndex = 1 % colors.Length;
	colorStart   = colors[0];
	colorEnd     = colors[colorEndIndex];
	colorCurrent = colors[0];
	
	//cycle in/hold/fade,repeat
	currentState = MeLineState.FADING_IN;
	curTime = 0;	
	
	forceRedraw = true;
}
//--------------------------------------------------------
public void CleanUpAndDelete() {
	if(theLine != null) {
		Vector.DestroyLine(ref theLine);
	}
	if(thePoints != null) {
		Vector.DestroyLine(ref thePoints);
	}
		
	// These arrays are dropped, so RestartLine must run again before the next DoUpdate.
	pointsCurrent = null;
	pointsTemporary = null;
	widthsCurrent = null;
	curTime = 0;
	currentState = MeLineState.NORMAL;
	
	GameObject.Destroy(myTransform);
	myTransform = null;
}
//--------------------------------------------------------

//--------------------------------------------------------
//talking about the start/current/end 
public void SetupBothShapes() {
	//generate points
	int previousNumPoints = currentNumPoints;
	// The integer overload of Random.Range excludes its upper bound, so the +1 lets maxNumPoints
	// be chosen.
	currentNumPoints = UnityEngine.Random.Range(minNumPoints,maxNumPoints + 1);

	// A repeated count is raised by one and wraps: with min 3 and max 10, a previous 10 rolled
	// again becomes 11 and then 3.
	if(currentNumPoints == previousNumPoints) {
		currentNumPoints ++;
		if(currentNumPoints > maxNumPoints) {
			currentNumPoints = minNumPoints;
		}
	}

	// These arrays take the new count, and the start and end shapes below are rebuilt with the
	// same count, so DoUpdate can blend them index by index.
	pointsCurrent   = new Vector2[currentNumPoints];
	pointsTemporary = new Vector2[currentNumPoints];
	widthsCurrent   = new float[numLineSegments];

	// The new start shape begins where the line currently is.
	centerStart.x = centerCurrent.x;
	centerStart.y = centerCurrent.y;

	// The start shape is built as a first shape, with every point at the centre of its box, so the
	// line grows out of one point.
	screenSizeStart = screenSizeEnd;
	MakeRandomShape(ref pointsStart,ref centerStart,ref screenSizeStart,ref widthsStart,true);
	centerCurrent.x = centerStart.x;
	centerCurrent.y = centerStart.y;

	//only one should be first shape...the start
	MakeRandomShape(ref pointsEnd,  ref centerEnd,  ref screenSizeEnd,  ref widthsEnd,  false);

	// The colours restart with the first entry for the start and the next entry for the end.
	colorStart = colors[0];
	colorEndIndex = 1 % colors.Length;
	colorEnd   = colors[colorEndIndex];
	
	// This reset comes after the end shape is built, so the next shape made after it is a
	// scattered one.
	shapeCycle = 0;
}
//--------------------------------------------------------
public void MakeRandomShape(ref Vector2[] points, ref Vector2 center, ref int size,ref float[] widths,bool firstShape) {
	//generate center
	if(!firstShape) {
		//generate screenSize
		size = UnityEngine.Random.Range(screenSizeMin,screenSizeMax);
		// The box stays 35 pixels inside each edge: on a 1024-wide screen with a size of 200, x
		// falls between 35 and 789.
		center.x = UnityEngine.Random.Range(35f,((float)Screen.width -size-35f));
		center.y = UnityEngine.Random.Range(35f,((float)Screen.height-size-35f));
	}
	
	bool screenSpace = true;
	isLine = false;
	
	points = new Vector2[currentNumPoints];
	
	// A first shape keeps the size and centre it is given and puts every point at the centre of
	// its box.
	if(firstShape) {
		for(int i=0; i<currentNumPoints; i++) {
			points[i].x = size/2;
			points[i].y = size/2;
		}
	} else if(shapeCycle == 0) {
		shapeCycle = 1;
		for(int i=0; i<currentNumPoints; i++) {
			// These use the integer Range, so the coordinates are whole numbers from 0 to size-1.
			points[i].x = UnityEngine.Random.Range(0,size);
			points[i].y = UnityEngine.Random.Range(0,size);
		}
	} else if(shapeCycle == 1) {
		shapeCycle = 0;
		// The points are spaced evenly around a full turn from a random start angle, each at a
		// random radius of 30% to 60% of the size; with 5 points each step is 72 degrees.
		float fullAngle = MeUtils.TWOPI;
		float startAngle = UnityEngine.Random.Range(0f,fullAngle); 
		
		for(int i=0; i<currentNumPoints; i++) {
			float randomLength = UnityEngine.Random.Range(0.3f*size,0.6f*size);
			points[i].x = (size/2.0f) + randomLength*Mathf.Cos(startAngle + (i*fullAngle/currentNumPoints));
			points[i].y = (size/2.0f) + randomLength*Mathf.Sin(startAngle + (i*fullAngle/currentNumPoints));
		}
	}
	
	//generate widths
	widths = new float[numLineSegments];
	
	if(screenSpace) {
		float incrementer = 1.0f;
		float currentWidth = lineWidthMin;
		
		// The widths climb by 1 per segment and reverse at lineWidthMax and lineWidthMin: with 6
		// and 12 they run 6, 7 up to 12, then 11 down to 6, and repeat.
		for(int i=0; i<numLineSegments; i++) {
			int numPointsForZeroSweep = 10;
			
			if(i >= (numLineSegments - numPointsForZeroSweep)) {
				// The last 10 widths taper from the last width reached down to lineWidthMin: with
				// 100 segments, i = 90 gives 1 and i = 99 gives 0.
				float percentageSweep = (numLineSegments - i - 1)/((float)(numPointsForZeroSweep - 1));
				widths[i] = Mathf.Lerp(lineWidthMin,currentWidth,percentageSweep);
			} else {
				widths[i] = currentWidth;
				currentWidth += incrementer;
				if(currentWidth >= lineWidthMax || currentWidth <= lineWidthMin) incrementer *= -1;
			}
		}
	} else { //word space size
		float singleWidth = UnityEngine.Random.Range(lineWidthMin,lineWidthMax);
		for(int i=0; i<numLineSegments; i++) {
			widths[i] = singleWidth;
		}
	}
}
//--------------------------------------------------------
private void SwapCurrentToStart() {
	// The start slot takes the current arrays themselves, and new current arrays are made below so
	// that the next blend doesn't write into the new start.
	pointsStart     = pointsCurrent;
	widthsStart     = widthsCurrent;
	
	screenSizeStart = screenSizeEnd; //points are already scaled in current and end, screenSizeCurrent not used, so don't touch
	
	centerStart.x = centerCurrent.x;
	centerStart.y = centerCurrent.y;

	widthsCurrent = new float[numLineSegments];
	pointsCurrent = new Vector2[currentNumPoints];
}
//--------------------------------------------------------
private void SwapToNextLine(bool advanceColor) {
	SwapCurrentToStart();
	
	MakeRandomShape(ref pointsEnd,  ref centerEnd, ref screenSizeEnd,  ref widthsEnd,   false);
	
	// The start colour is the colour now showing, so the colour carries on without a jump.
	colorStart = colorCurrent;

	if(advanceColor) {
		// Past the last colour the index wraps back to the first.
		colorEndIndex ++;
		if(colorEndIndex >= colors.Length) {
			colorEndIndex = 0;	
		}
	}

	colorEnd = colors[colorEndIndex];
}
//--------------------------------------------------------
private void SwapToFadeOut() {
	SwapCurrentToStart();
	
	//screenSize for current -> delta between screenSize and 1 pixel
	for(int i=0; i<currentNumPoints; i++) {
		// Every end point moves to the centre of the end box, so the fade-out shrinks the shape to
		// a point at the same centre.
		pointsEnd[i].x = (screenSizeEnd/2);
		pointsEnd[i].y = (screenSizeEnd/2);
	}
}
//--------------------------------------------------------
public void DoUpdate(float timeDelta) {
	// Each state branch below overwrites this value.
	bool forcedRedraw = forceRedraw;
	
	// cycle in/hold/fade,repeat
	bool swapped = false;
	
	float percentageCompleted = 0f; //0 - only start, 1 - only end
	float desiredCurrentAlpha = 1f;
	
	curTime += timeDelta;
	if(currentState == MeLineState.NORMAL) {
		forcedRedraw = true; //animating
		// Clamping makes the last blend frame land exactly on the end shape, and curTime goes back
		// to 0 at the end of the call.
		if(curTime >= timeToBlend) {
			curTime = timeToBlend;
			swapped = true;
			currentState = MeLineState.HOLDING;
		}
		percentageCompleted = curTime/timeToBlend;
	} else if(currentState == MeLineState.HOLDING) {
		percentageCompleted = 1f;
		// Nothing is redrawn while holding, so the line stays as it was last drawn.
		forcedRedraw = false; //holding
		
		if(curTime >= timeToHoldShape) {
			curTime = timeToHoldShape;
			swapped = true;
			
			countTillSwap ++;
			if(countTillSwap >= colors.Length) {
				currentState = MeLineState.FADING_OUT;
				countTillSwap = 0;
				
				SwapToFadeOut();
			} else {
				// This frame is not drawn because HOLDING left forcedRedraw false, so the blend to
				// the new shape is first drawn on the next frame.
				SwapToNextLine(true);
				
				percentageCompleted = 0;
				currentState = MeLineState.NORMAL;
			}
		}
	} else if(currentState == MeLineState.FADING_OUT) {
		forcedRedraw = true; //fading
		
		if(curTime >= timeToFadeOut) {
			curTime = timeToFadeOut;
			swapped = true;
			currentState = MeLineState.FADING_IN;
			centerStart.x = centerCurrent.x; 
			centerStart.y = centerCurrent.y; //swapping over to make sure we start in the right place
			SetupBothShapes();
			
			percentageCompleted = 0;
		}
		
		// Alpha falls from 1 to 0 while the shape shrinks, and at half of timeToFadeOut both
		// values are 0.5.
		desiredCurrentAlpha = 1 - (curTime/timeToFadeOut);
		percentageCompleted = (curTime/timeToFadeOut);
	} else if(currentState == MeLineState.FADING_IN) {
		forcedRedraw = true; //fading
		// Alpha and the blend share one ratio: with timeToFadeIn at 1.5 and curTime at 0.75, both
		// are 0.5.
		desiredCurrentAlpha = (curTime/timeToFadeIn);
		percentageCompleted = desiredCurrentAlpha;
		if(curTime >= timeToFadeIn) {
			curTime = timeToFadeIn;
			swapped = true;
			currentState = MeLineState.NORMAL;
		
			SwapToNextLine(true);
			
			percentageCompleted = 0;
		}
	}
	
	if(forcedRedraw) {
		// SmoothStep eases in and out, so each move starts and ends slowly.
		centerCurrent.x = Mathf.SmoothStep(centerStart.x,centerEnd.x,percentageCompleted);
		centerCurrent.y = Mathf.SmoothStep(centerStart.y,centerEnd.y,percentageCompleted);
		
		for(int i=0; i<currentNumPoints; i++) {
			pointsCurrent[i].x = Mathf.SmoothStep(pointsStart[i].x,pointsEnd[i].x,percentageCompleted);
			pointsCurrent[i].y = Mathf.SmoothStep(pointsStart[i].y,pointsEnd[i].y,percentageCompleted);
			pointsTemporary[i].x = pointsCurrent[i].x;
			pointsTemporary[i].y = pointsCurrent[i].y;
		}

		for(int i=0; i<numLineSegments; i++) {
			widthsCurrent[i] = Mathf.SmoothStep(widthsStart[i],widthsEnd[i],percentageCompleted);
		}
		
		colorCurrent = Color.Lerp(colorStart,colorEnd,percentageCompleted);
		// Alpha comes from the state and not from the two colours.
		colorCurrent.a = desiredCurrentAlpha;
		
		Vector3 newPos = new Vector3(centerCurrent.x,centerCurrent.y,0);
		// The points are placed relative to their box, so moving the holder moves the whole shape.
		myTransform.transform.position = newPos;
		
		if(isLine) {
			Vector.MakeSplineInLine(theLine,pointsTemporary,numLineSegments,0,true);
			Vector.SetWidths(theLine,widthsCurrent);
			Vector.SetColor(theLine,colorCurrent);
			Vector.DrawLine(theLine,myTransform.transform);
		} else {
			// This uses one segment fewer than the line, to match the numLineSegments points of
			// thePoints.
			Vector.MakeSplineInLine(thePoints,pointsTemporary,numLineSegments-1,0,true);
			Vector.SetWidths(thePoints,widthsCurrent);
			Vector.SetColor(thePoints,colorCurrent);
			
			Vector.DrawPoints(thePoints,myTransform.transform);
		}
	} //else nothing to do since forcedRedraw is false
		
	// curTime is reset only after drawing, so the last frame of a state still draws at its end
	// values.
	if(swapped) curTime = 0;
	
	forceRedraw = false;
}
//--------------------------------------------------------
public MeLineBlendShape() {
}
}//MeLineBlendShape
