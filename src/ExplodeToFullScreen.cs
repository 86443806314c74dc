/*
 * Spreads a grid of quads from a small cluster to a layout covering slightly more than the screen.
 * ComputeCenterValues can set the region near the local origin where quads start. Setup, which
 * first calls Cleanup, derives square cells from the screen size and grid counts, optionally
 * builds a background quad, and creates the grid mesh with every quad collapsed at a random start
 * point. DoUpdate then moves each quad toward its cell and grows it, all driven by one shared
 * eased progress value.
 */
using UnityEngine;
using System;

public class ExplodeToFullScreen : MonoBehaviour {
	[HideInInspector]
	public GameObject explosionGO;

	[HideInInspector]
	public Mesh explosionMesh;
	
	[HideInInspector]
	public Vector3[] verts;
	[HideInInspector]
	public Vector2[] uvs;
	[HideInInspector]
	public int[] tris;
	
	[HideInInspector]
	public ExplodeUnit[] explosionUnits;
	
	[HideInInspector]
	public float pixelsPerUnit;
	
	[HideInInspector]
	public Vector3 xPosPerUnit;
	[HideInInspector]
	public Vector3 yPosPerUnit;
	
	public float timeToFinish;
	
	[HideInInspector]
	public int numUnitsTotal = 1;
	public int numUnitsWide = 1;
	public int numUnitsHigh = 1;
	
	/// <summary>
	/// Final quad size as a multiple of the cell size; above 1, neighbouring quads overlap once
	/// spread.
	/// </summary>
	public float overScaleAmt = 1.5f;
	
	[HideInInspector]
	public float timeSinceStart;
	
	[HideInInspector]
	public GameObject backgroundGO;
	
	[HideInInspector]
	public Mesh backgroundMesh;
	
	[HideInInspector]
	public Vector3[] backgroundVerts;
	[HideInInspector]
	public Vector2[] backgroundUvs;
	[HideInInspector]
	public int[] backgroundTris;
	
	public Material renderMaterial;
	
	public bool fillBackground = true;
	public Material fillBackgroundMaterial;
	public float backgroundZ = 2f;
	
	public int layer;
	public Vector3 position;
	
	public Color drawColor;
	
	public float zInCameraSpace;
	
	public Vector3 startFromLocation;
	public float startHalfWidth;
	public float startHalfHeight;
	
	public void Cleanup() {
		if (explosionMesh != null) {
			GameObject.Destroy(explosionMesh);
		}
		explosionMesh = null;
		
		if (explosionGO != null) {
			GameObject.Destroy(explosionGO);
		}
		explosionGO = null;
		
		if (backgroundMesh != null) {
			GameObject.Destroy(backgroundMesh);
		}
		backgroundMesh = null;
		
		if (backgroundGO != null) {
			GameObject.Destroy(backgroundGO);
		}
		backgroundGO = null;
	}
	
	/// <summary>
	/// The start region is centred on the local origin with half-sizes of 1/18 of the screen; a
	/// 1920-wide screen gives ±106.7.
	/// </summary>
	public void ComputeCenterValues() {
		startFromLocation = new Vector3(0f, 0f, 0f);
		startHalfWidth = Screen.width/18f;
		startHalfHeight = Screen.height/18f;
	}
	
	public void Setup() {
		Cleanup ();
		
		const float extraAmtOutside = 1.15f;
		
		// The grid area is 1.15 times the screen, so tiles reach past its edges.
		float extraW = Screen.width * extraAmtOutside; 
		float extraH = Screen.height * extraAmtOutside;
		
		float pixelsPerUnitWidth = extraW/numUnitsWide;
		float pixelsPerUnitHeight = extraH/numUnitsHigh;
		
		// Cells are square and take the larger of the two sizes so both dimensions are covered. On
		// 1920x1080 with 10x10 cells that is 220.8 over 124.2, so the grid is 2208 tall. Rows are
		// laid from the top, so the excess hangs below the 1242-high area.
		this.pixelsPerUnit = Mathf.Max (pixelsPerUnitWidth, pixelsPerUnitHeight);
		
		numUnitsTotal = numUnitsHigh*numUnitsWide;
		timeSinceStart = 0f;
		
		if (fillBackground && fillBackgroundMaterial != null) {
			backgroundVerts = new Vector3[4];
			backgroundUvs = new Vector2[4];
			backgroundTris = new int[6];
			
			// The background is 1.06 times the screen, sits at backgroundZ and shows the whole
			// texture.
			float ow = Screen.width * (extraAmtOutside-.09f); 
			float oh = Screen.height * (extraAmtOutside-.09f);
			
			backgroundVerts[0] = new Vector3(-ow/2f, oh/2f, backgroundZ);
			backgroundVerts[1] = new Vector3(ow/2f, oh/2f, backgroundZ);
			backgroundVerts[2] = new Vector3(-ow/2f, -oh/2f, backgroundZ);
			backgroundVerts[3] = new Vector3(ow/2f, -oh/2f, backgroundZ);
			
			backgroundUvs[0] = new Vector2(0f, 1f);
			backgroundUvs[1] = new Vector2(1f, 1f);
			backgroundUvs[2] = new Vector2(0f, 0f);
			backgroundUvs[3] = new Vector2(1f, 0f);
			
			backgroundTris[0] = 0;
			backgroundTris[1] = 1;
			backgroundTris[2] = 2;
			backgroundTris[3] = 2;
			backgroundTris[4] = 1;
			backgroundTris[5] = 3;
			
			backgroundMesh = new Mesh();
			backgroundMesh.vertices = backgroundVerts;
			backgroundMesh.triangles = backgroundTris;
			backgroundMesh.uv = backgroundUvs;
			backgroundMesh.RecalculateNormals();
			
			backgroundGO = new GameObject("ExplodeToFullScreenFillBackgroundGO");
			
			backgroundGO.layer = layer;
			backgroundGO.transform.position = position;
			
			backgroundGO.AddComponent<MeshFilter>().mesh = backgroundMesh;
			
			MeshRenderer backgroundGORenderer = backgroundGO.AddComponent<MeshRenderer>();
			
			backgroundGORenderer.material = fillBackgroundMaterial;
		}
		
		explosionUnits = new ExplodeUnit[numUnitsTotal];
		
		verts = new Vector3[4*numUnitsTotal]; 
		uvs = new Vector2[4*numUnitsTotal]; 
		tris = new int[6*numUnitsTotal];
		
		xPosPerUnit = new Vector3(pixelsPerUnit, 0f, 0f);
		yPosPerUnit = new Vector3(0f, pixelsPerUnit, 0f);
		
		int unitI = 0;
		int vertI = 0;
		int triI = 0;
		
		Vector3 horizontalStartPosition = -Vector3.right * (extraW/2f);	
		
		for (int widthI = 0; widthI < numUnitsWide; widthI ++) {
			
			horizontalStartPosition = -Vector3.right * (extraW/2f) + xPosPerUnit * widthI;
			
			for (int heightI = 0; heightI < numUnitsHigh; heightI ++) {			
				// The bottom edge of row heightI, counted down from the top of the area. The
				// target is the cell's lower-left corner; vertices 1 and 2 add x and y to it.
				Vector3 verticalStartPosition = Vector3.up * (extraH/2f) - yPosPerUnit * (heightI+1);
				
				vertI = unitI*4;
				triI = unitI*6;
				
				explosionUnits[unitI].topLeftIndex = vertI;
				
				explosionUnits[unitI].index = unitI;
				
				// Start z is zInCameraSpace while target z is 0, so the lerp in DoUpdate also
				// moves the quads in depth.
				Vector3 startTopLeftPos = new Vector3(UnityEngine.Random.Range(-startHalfWidth, startHalfWidth) + startFromLocation.x, 
				                                      UnityEngine.Random.Range(-startHalfHeight, startHalfHeight) + startFromLocation.y, 
				                                      zInCameraSpace);
				
				Vector3 targetTopLeftPos = horizontalStartPosition + verticalStartPosition;
				
				explosionUnits[unitI].startTopLeftPos = startTopLeftPos;
				explosionUnits[unitI].targetTopLeftPos = targetTopLeftPos;
				
				
				// All four corners coincide, giving zero-area quads that stay invisible until
				// DoUpdate grows them.
				verts[vertI] = startTopLeftPos;
				verts[vertI+1] = startTopLeftPos;
				verts[vertI+2] = startTopLeftPos;
				verts[vertI+3] = startTopLeftPos;
				
				uvs[vertI] = new Vector2(0f, 1f);
				uvs[vertI+1] = new Vector2(1f, 1f);
				uvs[vertI+2] = new Vector2(0f, 0f);
				uvs[vertI+3] = new Vector2(1f, 0f);
				
				tris[triI] = vertI;
				tris[triI+1] = vertI+1;
				tris[triI+2] = vertI+2;
				tris[triI+3] = vertI+2;
				tris[triI+4] = vertI+1;
				tris[triI+5] = vertI+3;
				
				Vector3 delta = targetTopLeftPos - startTopLeftPos;
				
				explosionUnits[unitI].velocity = new Vector3(delta.y/timeToFinish, delta.x/timeToFinish, 0);
				
				unitI ++;
			}
		}
		
		explosionMesh = new Mesh ();
		explosionMesh.vertices = verts;
		explosionMesh.triangles = tris;
		explosionMesh.uv = uvs;
		explosionMesh.RecalculateNormals();
		
		explosionGO = new GameObject("ExplodeToFullScreenGO");
		
		explosionGO.layer = layer;
		explosionGO.transform.position = position;
		
		explosionGO.AddComponent<MeshFilter>().mesh = explosionMesh;
		
		MeshRenderer renderer = explosionGO.AddComponent<MeshRenderer>();
		
		renderer.material = renderMaterial;
		renderer.material.SetColor("_MainColor", drawColor);
	}
	
	
	/// <summary>
	/// The owner must call this each frame, since Unity does not call DoUpdate itself; it returns
	/// early before Setup or after Cleanup.
	/// </summary>
	public void DoUpdate(float deltaTime) {
		if (explosionMesh == null || explosionGO == null) {
			return;
		}
		
		timeSinceStart += deltaTime;
		
		// Clamped, so quads hold their final layout once timeToFinish has passed.
		float percent = Mathf.Clamp(timeSinceStart/timeToFinish, 0f, 1f);
		
		percent = MeEasing.EaseInOut(percent, MeEasingType.Quadratic);
		
		Vector3 current;
		// Every quad grows by the same amount: with eased progress 0.5 and a 138-unit cell, a quad
		// is 138*0.5*1.5 = 103.5 wide, and 207 at the end.
		Vector3 xTranslationAmt = xPosPerUnit*percent*overScaleAmt;
		Vector3 yTranslationAmt = yPosPerUnit*percent*overScaleAmt;
		
		int vertI = 0;
		
		for (int vertInfoI = 0; vertInfoI < numUnitsTotal; vertInfoI ++) {
			vertI = explosionUnits[vertInfoI].topLeftIndex;
			
			current = Vector3.Lerp(explosionUnits[vertInfoI].startTopLeftPos, explosionUnits[vertInfoI].targetTopLeftPos, percent);
			
			verts[vertI] = current;
			verts[vertI+1] = current + xTranslationAmt;
			verts[vertI+2] = current + yTranslationAmt;
			verts[vertI+3] = current + xTranslationAmt + yTranslationAmt;
		}
		
		explosionMesh.vertices = verts;
	}
}
