/*
 * Cuts one textured rectangle into a grid of overlapping quads that fly apart and reassemble as
 * another rectangle with another texture. Setup, which first calls Cleanup, sizes the grid and
 * records for each cell its start corner and size, its target corner and size, and a random detour
 * point. It then builds the mesh and its GameObject. Update must then be called each frame with
 * the elapsed time. It moves every quad along a curve from start to target, swaps in the target
 * UVs and texture at the halfway point, and feeds colour-weight and fade values to the material.
 */
using UnityEngine;
using System;

public class ExplodeAndReformControl {
	public GameObject explosionGO;

	public Mesh explosionMesh;
	
	public Vector3[] verts;
	public Vector2[] uvs;
	public Vector2[] uvs2;
	public Vector2[] uvsTarget;
	/// <summary>
	/// One entry per grid cell, filled column by column, each column from the top row down; an
	/// entry's topLeftIndex points at its four vertices in verts.
	/// </summary>
	public ExplodeAndReformUnit[] explosionUnits;

	public float xUVPerUnit;
	public float yUVPerUnit;
	
	public Vector3 xPosPerUnit;
	public Vector3 yPosPerUnit;
	
	public Vector3 xTargetPosPerUnit;
	public Vector3 yTargetPosPerUnit;
	
	public float xTargetUVPerUnit;
	public float yTargetUVPerUnit;
	
	/// <summary>
	/// Setup recomputes these from the larger of the source and target sizes, so both rectangles
	/// are cut into the same grid.
	/// </summary>
	public int numUnitsTotal = 1;
	public int numUnitsWide = 1;
	public int numUnitsHigh = 1;
	
	public int[] tris;
		
	public int widthInPixels;
	public int heightInPixels;
	
	public float size = 1.0f;
	
	public bool isUsingSourceUvs = true;
	
	public bool shrinkAtEnd = true;
	
	public float timeSinceStart;
	
	public float playfulzInCamera = -9.5f;
	
	/// <summary>
	/// Cell size in the units of width and height, used only to derive the grid counts: a width of
	/// 100 with 10 gives 10 columns.
	/// </summary>
	public float texelsPerUnit = 10f;
	
	public float width = 10f;
	public float height = 10f;
	
	public float lifeTime = 1.0f;
	public float lifeTimePercentToBeginFading = .85f;
	
	public float shineContribution = 1f;
	
	public UIChapterSelectData selectedChapterData;
	
	public Rect btnUV;
	public Material btnMaterial;
	public Material renderMaterial;
	
	public Material targetMaterial;
	public Rect targetBtnUV;
	
	public Texture2D shapeTexture;
	
	public int layer;
	public Vector3 position;
	
	public float targetWidth;
	public float targetHeight;
	
	public Vector3 targetCenter;
	
	public Color particleColor;
	
	public ExplodeAndReformControl() {
		
	}
	
	/// <summary>
	/// Clears both references after destroying, so Update returns early until Setup runs again.
	/// </summary>
	public void Cleanup() {
		if (explosionMesh != null) {
			GameObject.Destroy(explosionMesh);
		}
		explosionMesh = null;
		
		if (explosionGO != null) {
			GameObject.Destroy(explosionGO);
		}
		explosionGO = null;
	}
	
	public void Setup() {
		Cleanup ();
		
		isUsingSourceUvs = true;
		
		float widthCompare = Mathf.Max(width, targetWidth);
		float heightCompare = Mathf.Max(height, targetHeight);
		
		// The cast truncates: a size of 95 with texelsPerUnit 10 gives 9 cells, and a size below
		// texelsPerUnit gives 0, so no quads are built.
		this.numUnitsWide = (int) (widthCompare/texelsPerUnit);
		this.numUnitsHigh = (int) (heightCompare/texelsPerUnit);
		numUnitsTotal = numUnitsHigh*numUnitsWide;
		timeSinceStart = 0f;
		explosionUnits = new ExplodeAndReformUnit[numUnitsTotal];
		
		verts = new Vector3[4*numUnitsTotal]; 
		uvs = new Vector2[4*numUnitsTotal]; 
		uvs2 = new Vector2[4*numUnitsTotal]; 
		uvsTarget = new Vector2[4*numUnitsTotal]; 
		tris = new int[6*numUnitsTotal];
		
		float halfWidth = width/2f;
		float halfHeight = height/2f;
		
		this.xUVPerUnit = btnUV.width/numUnitsWide;
		this.yUVPerUnit = btnUV.height/numUnitsHigh;
		
		this.xTargetUVPerUnit = targetBtnUV.width/numUnitsWide;
		this.yTargetUVPerUnit = targetBtnUV.height/numUnitsHigh;
		
		this.xPosPerUnit = new Vector3(width/numUnitsWide, 0f, 0f);
		this.yPosPerUnit = new Vector3(0f, height/numUnitsHigh, 0f);
		
		int unitI = 0;
		int vertI = 0;
		int triI = 0;
		
		float minUvXForRow, maxUvXForRow, minUvYForCol, maxUvYForCol, minTargetUvXForRow, maxTargetUvXForRow, minTargetUvYForCol, maxTargetUvYForCol;
		
		Vector3 topLeftVertForRow = -Vector3.right * halfWidth;
		
		Vector3 topRightVertForRow, botLeftVertInCol, topLeftVertInCol;
		
		Vector3 forwardZVector = new Vector3(0f, 0f, playfulzInCamera);
		
		float targetHalfWidth = targetWidth/2f;
		float targetHalfHeight = targetHeight/2f;
		
		Vector3 topLeftTargetVertForRow = -Vector3.right * targetHalfWidth + targetCenter;
		
		xTargetPosPerUnit = new Vector3(targetWidth/numUnitsWide, 0f, 0f);
		yTargetPosPerUnit = new Vector3(0f, targetHeight/numUnitsHigh, 0f);
		
		Vector3 topRightTargetVertForRow, botLeftTargetVertInCol, topLeftTargetVertInCol;
		Vector3 botLeftVertPos, botRightVertPos;
		
		int colMod = 0;
		
		minUvXForRow = btnUV.xMin;
		minTargetUvXForRow = targetBtnUV.xMin;
		
		for (int widthI = 0; widthI < numUnitsWide; widthI ++) {
			topRightVertForRow = topLeftVertForRow + xPosPerUnit;
			topLeftVertInCol = Vector3.up * halfHeight;
			
			topRightTargetVertForRow = topLeftTargetVertForRow + xTargetPosPerUnit;
			topLeftTargetVertInCol = Vector3.up * (targetHalfHeight);
			
			maxUvXForRow = minUvXForRow + xUVPerUnit;
			maxUvYForCol = btnUV.yMax;
			maxTargetUvXForRow = minTargetUvXForRow + xTargetUVPerUnit;
			maxTargetUvYForCol = targetBtnUV.yMax;
			
			for (int heightI = 0; heightI < numUnitsHigh; heightI ++) {			
				botLeftVertInCol = topLeftVertInCol - yPosPerUnit;
					
				botLeftTargetVertInCol = topLeftTargetVertInCol - yTargetPosPerUnit;
				
				minUvYForCol = maxUvYForCol - yUVPerUnit;
				
				minTargetUvYForCol = maxTargetUvYForCol - yTargetUVPerUnit;
				
				vertI = unitI*4;
				triI = unitI*6;
				
				explosionUnits[unitI].topLeftIndex = vertI;
				explosionUnits[unitI].index = unitI;
				
				// Each flag is 0 on an outer edge and 1 otherwise: unitModWidthY for the left edge
				// (first column), unitModWidthX for the right (last column), unitModHeightY for
				// the bottom (last row), unitModHeightX for the top (first row). Interior edges
				// are pushed out by half a cell, so neighbouring quads overlap while the outline
				// stays put. With 3 columns of 10 in a width of 30, the columns span x -15..0,
				// -10..10 and 0..15.
				float unitModWidthY = widthI == 0 ? 0 : 1;
				float unitModWidthX = widthI == (numUnitsWide - 1) ? 0 : 1;
				float unitModHeightY = heightI == (numUnitsHigh - 1) ? 0 : 1;
				float unitModHeightX = heightI == 0 ? 0 : 1;
				
				verts[vertI] = forwardZVector + topLeftVertForRow + botLeftVertInCol
					- .5f * xPosPerUnit * unitModWidthY
					- .5f * yPosPerUnit * unitModHeightY;
				verts[vertI+1] = forwardZVector + topRightVertForRow + botLeftVertInCol
					+ .5f * xPosPerUnit * unitModWidthX
					- .5f * yPosPerUnit * unitModHeightY;
				verts[vertI+2] = forwardZVector + topLeftVertForRow + topLeftVertInCol
					- .5f * xPosPerUnit * unitModWidthY
					+ .5f * yPosPerUnit * unitModHeightX;
				verts[vertI+3] = forwardZVector + topRightVertForRow + topLeftVertInCol
					+ .5f * xPosPerUnit * unitModWidthX
					+ .5f * yPosPerUnit * unitModHeightX;
				
				// The first vertex is the lower-left corner and the delta runs to the upper-right
				// one, so it is the quad's width and height; Update rebuilds all four corners from
				// these two values.
				explosionUnits[unitI].startTopLeftPos = verts[vertI];
				explosionUnits[unitI].startBotRightDeltaPos = verts[vertI+3] - verts[vertI];
				
				// UVs are widened by half a cell like the positions and clamped to btnUV, so edge
				// quads never sample outside the source rectangle and the texture stays aligned
				// with the overlapping geometry.
				uvs[vertI] = new Vector2(Mathf.Max(btnUV.xMin, minUvXForRow - .5f*xUVPerUnit), Mathf.Max(btnUV.yMin, minUvYForCol - .5f*yUVPerUnit));
				uvs[vertI+1] = new Vector2(Mathf.Min(btnUV.xMax, maxUvXForRow + .5f*xUVPerUnit), Mathf.Max(btnUV.yMin, minUvYForCol - .5f*yUVPerUnit));
				uvs[vertI+2] = new Vector2(Mathf.Max(btnUV.xMin, minUvXForRow - .5f*xUVPerUnit), Mathf.Min(btnUV.yMax, maxUvYForCol + .5f*yUVPerUnit));
				uvs[vertI+3] = new Vector2(Mathf.Min(btnUV.xMax, maxUvXForRow + .5f*xUVPerUnit), Mathf.Min(btnUV.yMax, maxUvYForCol + .5f*yUVPerUnit));
				
				uvs2[vertI] = new Vector2(0f, .5f);
				uvs2[vertI+1] = new Vector2(.5f, .5f);
				uvs2[vertI+2] = new Vector2(0f, 0f);
				uvs2[vertI+3] = new Vector2(.5f, 0f);
				
				tris[triI] = vertI;
				tris[triI+1] = vertI+1;
				tris[triI+2] = vertI+2;
				tris[triI+3] = vertI+2;
				tris[triI+4] = vertI+1;
				tris[triI+5] = vertI+3;
				
				//vary the types of random target positions
				explosionUnits[unitI].playAnimationMode = colMod;
				colMod = (colMod+1)%3;
				
				// Built like the source UVs but clamped to targetBtnUV; they reach the mesh only
				// when Update swaps them in.
				uvsTarget[vertI] = new Vector2(Mathf.Max(targetBtnUV.xMin, minTargetUvXForRow - .5f*xTargetUVPerUnit), Mathf.Max(targetBtnUV.yMin, minTargetUvYForCol - .5f*yTargetUVPerUnit));
				uvsTarget[vertI+1] = new Vector2(Mathf.Min(targetBtnUV.xMax, maxTargetUvXForRow + .5f*xTargetUVPerUnit), Mathf.Max(targetBtnUV.yMin, minTargetUvYForCol - .5f*yTargetUVPerUnit));
				uvsTarget[vertI+2] = new Vector2(Mathf.Max(targetBtnUV.xMin, minTargetUvXForRow - .5f*xTargetUVPerUnit), Mathf.Min(targetBtnUV.yMax, maxTargetUvYForCol + .5f*yTargetUVPerUnit));
				uvsTarget[vertI+3] = new Vector2(Mathf.Min(targetBtnUV.xMax, maxTargetUvXForRow + .5f*xTargetUVPerUnit), Mathf.Min(targetBtnUV.yMax, maxTargetUvYForCol + .5f*yTargetUVPerUnit));
				
				botLeftVertPos = forwardZVector + topLeftTargetVertForRow + botLeftTargetVertInCol
					- .5f * xTargetPosPerUnit * unitModWidthY
					- .5f * yTargetPosPerUnit * unitModHeightY;
				botRightVertPos = forwardZVector + topRightTargetVertForRow + topLeftTargetVertInCol
					+ .5f * xTargetPosPerUnit * unitModWidthX
					+ .5f * yTargetPosPerUnit * unitModHeightX;
				
				explosionUnits[unitI].targetTopLeftPos = botLeftVertPos;
				explosionUnits[unitI].targetBotRightDeltaPos = botRightVertPos - botLeftVertPos;
				
				// Fraction of the eased timeline by which this cell arrives; with 0.5 it reaches
				// its target at eased progress 0.5 and stays there.
				explosionUnits[unitI].targetPercentTravelTime = UnityEngine.Random.Range(.3f, .9f);
				
				Vector3 startToTargetDelta = botLeftVertPos - explosionUnits[unitI].startTopLeftPos;
				
				// The detour offset from the target is scaled by the start-to-target distance:
				// mode 0 spreads x by ±delta.x and y by ±delta.y/2; mode 1 spreads x by up to
				// twice the source width and shifts y by between -delta.y/2 and -delta.y/4; other
				// modes spread ±delta on both axes.
				switch (explosionUnits[unitI].playAnimationMode) {
				case 0:
					explosionUnits[unitI].randTargetTopLeftPos = new Vector3(botLeftVertPos.x + UnityEngine.Random.Range(-startToTargetDelta.x, startToTargetDelta.x),
					                                                       botLeftVertPos.y + UnityEngine.Random.Range(-startToTargetDelta.y/2f, startToTargetDelta.y/2f),
					                                                       playfulzInCamera);
					break;
				case 1:
					explosionUnits[unitI].randTargetTopLeftPos = new Vector3(botLeftVertPos.x + UnityEngine.Random.Range(-width*2f, width*2f),
					                                                       botLeftVertPos.y + UnityEngine.Random.Range(-startToTargetDelta.y/2f, -startToTargetDelta.y/4f),
					                                                       playfulzInCamera);
					break;
				default:
					explosionUnits[unitI].randTargetTopLeftPos = new Vector3(botLeftVertPos.x + UnityEngine.Random.Range(-startToTargetDelta.x, startToTargetDelta.x),
					                                                       botLeftVertPos.y + UnityEngine.Random.Range(-startToTargetDelta.y, startToTargetDelta.y),
					                                                       playfulzInCamera);
					break;
				}
				
				topLeftVertInCol = botLeftVertInCol;
				topLeftTargetVertInCol = botLeftTargetVertInCol;
				
				maxUvYForCol = minUvYForCol;
				maxTargetUvYForCol = minTargetUvYForCol;
				
				unitI ++;
			}
			
			minUvXForRow = maxUvXForRow;
			
			minTargetUvXForRow = maxTargetUvXForRow;
			
			topLeftVertForRow = topRightVertForRow;
			topLeftTargetVertForRow = topRightTargetVertForRow;
		}
		
		explosionMesh = new Mesh ();
		explosionMesh.vertices = verts;
		explosionMesh.triangles = tris;
		explosionMesh.uv = uvs;
		explosionMesh.uv2 = uvs2;
		explosionMesh.RecalculateNormals();
		
		explosionGO = new GameObject("ExplodeAndReformControl");
		explosionGO.layer = layer;
		explosionGO.transform.position = position;
		
		explosionGO.AddComponent<MeshFilter>().mesh = explosionMesh;
		
		MeshRenderer renderer = explosionGO.AddComponent<MeshRenderer>();
		
		// Reading renderer.material gives this renderer its own material copy, so these settings
		// leave renderMaterial itself unchanged.
		renderer.material = renderMaterial;
		renderer.material.mainTexture = btnMaterial.mainTexture;
		renderer.material.SetColor("_Color", particleColor);
		renderer.material.SetFloat("_FinalAlpha", 1f);
		renderer.material.SetFloat("_ColorWeight", 0f);
		renderer.material.SetFloat("_ShineWeight", shineContribution);
	}
	
	public void Update(float deltaTime) {
		if (explosionMesh == null || explosionGO == null) {
			return;
		}
		
		timeSinceStart += deltaTime;
		
		float percent = timeSinceStart/lifeTime;
		
		float quadraticPercentForWholeTime = MeEasing.EaseInOut(percent, MeEasingType.Quadratic);
		
		float colorWeight = 0.0f;
		
		// The eased input of colorWeight rises from 0 to 1 by the midpoint and falls back to 0 at
		// the end; percent 0.25 and 0.75 both ease from 0.5. The first frame past the midpoint
		// also swaps UVs and texture, once per Setup.
		if (percent > .5f && isUsingSourceUvs) {
			isUsingSourceUvs = false;
			
			colorWeight = MeEasing.EaseInOut(1.0f - (percent - .5f)*2f, MeEasingType.Quadratic);
			
			explosionMesh.uv = uvsTarget;
			
			explosionGO.renderer.material.mainTexture = targetMaterial.mainTexture;
			
		} else if (percent <= .5f) {
			colorWeight = MeEasing.EaseInOut(percent*2f, MeEasingType.Quadratic);
		} else {
			colorWeight = MeEasing.EaseInOut(1.0f - (percent - .5f)*2f, MeEasingType.Quadratic);
		}
		
		explosionGO.renderer.material.SetFloat("_ColorWeight", colorWeight);
		
		// Maps percent from lifeTimePercentToBeginFading..1 onto 1..0 before easing; with 0.85,
		// percent 0.925 gives 1 - 0.075/0.15 = 0.5.
		if (percent > lifeTimePercentToBeginFading) {
			float fadePercentage = 1f - (percent - lifeTimePercentToBeginFading)/(1f - lifeTimePercentToBeginFading);
			
			fadePercentage = MeEasing.EaseInOut(fadePercentage, MeEasingType.Quadratic);
			
			explosionGO.renderer.material.SetFloat("_FinalAlpha", fadePercentage);
		}
		
		Vector3 resultTopLeftPos;
		
		int vertI = 0;
		float travelPercent = 0f;
		
		for (int unitI = 0; unitI < numUnitsTotal; unitI ++) {
			vertI = explosionUnits[unitI].topLeftIndex;
			
			// Each cell runs ahead of the whole: eased 0.25 with targetPercentTravelTime 0.5 gives
			// 0.5, and anything from 0.5 on gives 1.
			travelPercent = Mathf.Clamp(quadraticPercentForWholeTime/explosionUnits[unitI].targetPercentTravelTime, 0f, 1f);
			
			// Size follows the whole lifetime, not the cell's own travel time.
			Vector3 botRightPos = Vector3.Lerp(explosionUnits[unitI].startBotRightDeltaPos, explosionUnits[unitI].targetBotRightDeltaPos, quadraticPercentForWholeTime);
			
			// The three branches differ only in easing curve. Lerping between two lerps with the
			// same t traces a quadratic Bézier from start to target whose control point lies
			// midway between start and detour; at t 0.5 the point is half the start plus a quarter
			// each of detour and target.
			if (explosionUnits[unitI].playAnimationMode == 0) {
				travelPercent = MeEasing.EaseInOut(travelPercent, MeEasingType.Quadratic);
				
				Vector3 hopingPos = Vector3.Lerp (explosionUnits[unitI].startTopLeftPos, explosionUnits[unitI].randTargetTopLeftPos, travelPercent);
				Vector3 realTargetPos = Vector3.Lerp (explosionUnits[unitI].startTopLeftPos, explosionUnits[unitI].targetTopLeftPos, travelPercent);
				
				resultTopLeftPos = Vector3.Lerp (hopingPos, realTargetPos, travelPercent);
			} else if (explosionUnits[unitI].playAnimationMode == 1) {
				travelPercent = MeEasing.EaseInOut(travelPercent, MeEasingType.Quintic);
				
				Vector3 hopingPos = Vector3.Lerp (explosionUnits[unitI].startTopLeftPos, explosionUnits[unitI].randTargetTopLeftPos, travelPercent);
				Vector3 realTargetPos = Vector3.Lerp (explosionUnits[unitI].startTopLeftPos, explosionUnits[unitI].targetTopLeftPos, travelPercent);
				
				resultTopLeftPos = Vector3.Lerp (hopingPos, realTargetPos, travelPercent);
			} else {
				travelPercent = MeEasing.EaseInOut(travelPercent, MeEasingType.Quartic);
				
				Vector3 hopingPos = Vector3.Lerp (explosionUnits[unitI].startTopLeftPos, explosionUnits[unitI].randTargetTopLeftPos, travelPercent);
				Vector3 realTargetPos = Vector3.Lerp (explosionUnits[unitI].startTopLeftPos, explosionUnits[unitI].targetTopLeftPos, travelPercent);
				
				resultTopLeftPos = Vector3.Lerp (hopingPos, realTargetPos, travelPercent);
			}
		
			// Corners are rebuilt in the same order Setup used, so the triangle indices stay
			// valid.
			verts[vertI] = resultTopLeftPos;
			verts[vertI+1] = resultTopLeftPos + new Vector3(botRightPos.x, 0f, 0f);
			verts[vertI+2] = resultTopLeftPos + new Vector3(0f, botRightPos.y, 0f);
			verts[vertI+3] = resultTopLeftPos + botRightPos;
		}
		
		explosionMesh.vertices = verts;
	}
}
