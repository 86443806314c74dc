/*
 * Draws a centred row or column of square dots as quads in one mesh on a child GameObject, with
 * one active dot drawn larger, in its own color and with its own UV band. Setup calls Cleanup,
 * then fills the vertex, UV, color and triangle arrays and builds the mesh, MeshFilter and
 * MeshRenderer. UpdateState and its wrappers clamp the count and the active index. They rebuild
 * through Setup when the count or mesh has changed, and otherwise resize quads and rewrite UVs in
 * place. Update rebuilds a missing mesh while visible and runs the grow-and-shrink punch animation
 * on the active dot.
 */
using UnityEngine;

public class GardavioLevelDots : MonoBehaviour {

	[HideInInspector]
	public  GameObject dotsGO;
	[HideInInspector]
	public  Mesh       dotsMesh;

	public int initialNumDotsToShow = 3;
	/// <summary>
	/// Set from initialNumDotsToShow in Awake; UpdateState clamps it to 1..200 before rebuilding.
	/// </summary>
	public int numDotsToShow { get; private set; }

	[HideInInspector]
	public  Vector3[]     verts;
	[HideInInspector]
	public  Vector2[]     uvs;
	[HideInInspector]
	public 	Color32[]	  colors;
	[HideInInspector]
	public  int[]         tris;
	[HideInInspector]
	public OneDot[] theDots;

	public Material matForDots;

	public float selectedDotSizeMultiplier = 1.5f;
	public bool autoSetupOnStart = false;

	public int initialWhichDotIsActiveZeroBased = 0;
	/// <summary>
	/// UpdateState clamps this to 0..numDotsToShow-1; Setup and Update compare each dot index
	/// against it directly.
	/// </summary>
	public int whichDotIsActiveZeroBased { get; private set; }

	bool isVisible = true;

	public float punchAdditionalSizeBoostForNewActiveDot = 0.5f;
	public float punchTimeForNewActiveDot = 0.4f;

	public enum MyOrientation 			{HORIZONTAL, VERTICAL}
	MyOrientation myOrientation;

	public float zOffsetInCameraSpace = 0.5f;

	/// <summary>
	/// While true, a visible Update animates the active dot's size; it is cleared when the timer
	/// reaches zero and also by Cleanup.
	/// </summary>
	bool isCurrentlyPunchingScale = false;

	void OnDestroy() {
		Cleanup();
	}

	/// <summary>
	/// colors is not nulled here, so Setup can reuse that array when its length still matches; the
	/// other arrays are reallocated.
	/// </summary>
	public void Cleanup() {
		isCurrentlyPunchingScale = false;
		if(dotsMesh != null) {
			GameObject.Destroy(dotsMesh);
		}
		dotsMesh = null;
		verts = null;
		uvs = null;
		tris = null;
		theDots = null;
		if(dotsGO != null) {
			// Destroy is deferred until later in the frame, so the renderer is hidden at once.
			dotsGO.renderer.enabled = false;
			GameObject.Destroy(dotsGO);
		}
		dotsGO = null;
	}

	void Awake() {
		// set defaults since while dev'g, we might muck with this.
		numDotsToShow = initialNumDotsToShow;
		whichDotIsActiveZeroBased = initialWhichDotIsActiveZeroBased;
	}

	// Use this for initialization
	void Start () {
		if(autoSetupOnStart) {
			// Passing false builds the dots without a punch on the first display.
			Setup(false);
		}
	}

	public void SetVisible(bool newIsVisible) {
		if(dotsGO != null) {
			dotsGO.renderer.enabled = newIsVisible;
		}
		// Stored so that a later Setup creates its renderer with this enabled state.
		isVisible = newIsVisible;
	}

	public enum AutoSizeAsPercentage {
		USE_CAMERA_SIZES,
		USE_PERCENTS_AND_SCREEN_SIZE
	}

	AutoSizeAsPercentage autoSizeAsPercentage = AutoSizeAsPercentage.USE_PERCENTS_AND_SCREEN_SIZE;

	// these values are used when the script scales to the screen size.
	public float percentDotSizeRelToVertical = 0.02f;
	public float percentDistBetweenDotCenters = 0.038f;	// Horizontal can use the horiz size, while vertical can use the vertical size
	public float percentXCenterZeroToOne = 0.5f;
	public float percentYCenterZeroToOne = .15f;

	// these values are used when the script is NOT scaling to the screesn size.  
	float cameraDotSize = 14f;
	float cameraDistBetweenDotCenters = 32f;
	float cameraXCenterPoint = 0.0f;
	float cameraYCenterPoint = -250.0f;

	float actualDotSize;
	float actualDistBetweenDotCenters;
	float actualXCenter;
	float actualYCenter;

	public Color colorForActiveDot = Color.white;
	public Color colorForNormalDots = Color.gray;

	/// <summary>
	/// Screen mode example: at 1280x720, dot size is 720*0.02=14.4, X centre is 1280*(0.5-0.5)=0, Y
	/// centre is 720*(0.15-0.5)=-252, and horizontal spacing is 1280*0.038=48.64.
	/// </summary>
	public void ComputeActualSizes() {
		if(autoSizeAsPercentage == AutoSizeAsPercentage.USE_PERCENTS_AND_SCREEN_SIZE) {
			actualDotSize = Screen.height * percentDotSizeRelToVertical;
			actualXCenter = Screen.width * (percentXCenterZeroToOne - 0.5f);
			actualYCenter = Screen.height * (percentYCenterZeroToOne - 0.5f);

			if(myOrientation == MyOrientation.HORIZONTAL) {
				actualDistBetweenDotCenters = Screen.width * percentDistBetweenDotCenters;
			} else {
				actualDistBetweenDotCenters = Screen.height * percentDistBetweenDotCenters;
			}
		} else {
			actualDotSize = cameraDotSize;
			actualXCenter = cameraXCenterPoint;
			actualYCenter = cameraYCenterPoint;
			actualDistBetweenDotCenters = cameraDistBetweenDotCenters;
		}
	}

	public void SelectNext() {
		// Past the last dot the index clamps back in UpdateState, but isChange was computed first,
		// so the last dot punches again.
		UpdateState(numDotsToShow, whichDotIsActiveZeroBased + 1, isVisible);
	}

	public void SelectPrevious() {
		UpdateState(numDotsToShow, whichDotIsActiveZeroBased - 1, isVisible);
	}

	public void SetNumDotsToShow(int newNumDotsToShow) {
		UpdateState(newNumDotsToShow, whichDotIsActiveZeroBased, isVisible);
	}

	public void SetActiveDotZeroBased(int newActiveDotZeroBased) {
		UpdateState(numDotsToShow, newActiveDotZeroBased, isVisible);
	}

	public void ForceUpdate(bool punchNow) {
		ComputeActualSizes();
		Setup(punchNow);
	}

	/// <summary>
	/// Either does a full rebuild through Setup or, when only the active index changed, rewrites
	/// vertex positions and UVs in the existing arrays.
	/// </summary>
	public void UpdateState(int newNumDotsToShow, int newActiveDotZeroBased, bool newIsVisible) {
		ComputeActualSizes();

		SetVisible(newIsVisible);

		bool isChange = (newActiveDotZeroBased != whichDotIsActiveZeroBased);
		// A mismatch between numDotsToShow*4 and verts.Length also forces a rebuild; an unchanged
		// count still enters this branch when the mesh or dots are missing.
		if(newNumDotsToShow != numDotsToShow || dotsMesh == null || theDots == null || (numDotsToShow * 4 != verts.Length)) {
			// Example: a request for 0 dots gives 1 and a request for 500 gives 200; the active
			// index is then clamped to the new count.
			numDotsToShow = Mathf.Clamp(newNumDotsToShow, 1, 200);
			whichDotIsActiveZeroBased = Mathf.Clamp(newActiveDotZeroBased, 0, numDotsToShow - 1);
			Setup(isChange);
		} else if(isChange) {

			whichDotIsActiveZeroBased = Mathf.Clamp(newActiveDotZeroBased, 0, newNumDotsToShow - 1);

			float halfDotSize = actualDotSize / 2;
			Vector3 ivector = Vector3.right * halfDotSize;
			Vector3 jvector = Vector3.up    * halfDotSize;

			for(int i = 0; i < numDotsToShow; ++i) {
				// make the verts have the desired size
				int v = theDots[i].myIndex * 4;
				// Only the active dot gets the enlarged quad and a restarted punch timer; every
				// other dot returns to its plain size.
				if(whichDotIsActiveZeroBased == i) {
					theDots[i].isActive = true;
					theDots[i].scaleCountDownTimer = punchTimeForNewActiveDot;
					isCurrentlyPunchingScale = true;
					verts[v  ] = theDots[i].centerOfDot - ivector * selectedDotSizeMultiplier + jvector * selectedDotSizeMultiplier;
					verts[v+1] = theDots[i].centerOfDot + ivector * selectedDotSizeMultiplier + jvector * selectedDotSizeMultiplier;
					verts[v+2] = theDots[i].centerOfDot - ivector * selectedDotSizeMultiplier - jvector * selectedDotSizeMultiplier;
					verts[v+3] = theDots[i].centerOfDot + ivector * selectedDotSizeMultiplier - jvector * selectedDotSizeMultiplier;
				} else {
					theDots[i].isActive = false;
					theDots[i].scaleCountDownTimer = 0.0f;
					verts[v  ] = theDots[i].centerOfDot - ivector + jvector;
					verts[v+1] = theDots[i].centerOfDot + ivector + jvector;
					verts[v+2] = theDots[i].centerOfDot - ivector - jvector;
					verts[v+3] = theDots[i].centerOfDot + ivector - jvector;
				}
				// Must follow the isActive assignment, because SetDotUVs picks the V band from it.
				SetDotUVs(i);
			}

			// notify the mesh that the verts and uvs changed setup it up.
			dotsMesh.vertices = verts;
			dotsMesh.uv = uvs;
		}
	}
		

	public void Setup(bool activeDotChanged) {

		// This destroys the previous mesh and child object, so nothing is lost if Setup returns
		// early below.
		Cleanup();

		if(matForDots == null) {
			Debug.Log("Critical Error - Cannot setup GardavioLevelDots. MatForDots is null.");
			return;
		}

		ComputeActualSizes();

		// Each dot is one quad: 4 vertices and two triangles, which take 6 indices.
		int vertCount = 4 * numDotsToShow;
		int triCount  = 6 * numDotsToShow;

		theDots = new OneDot[numDotsToShow];

		if(verts == null || verts.Length != vertCount) {
			verts = new Vector3[vertCount];
		}

		if(uvs == null || uvs.Length != vertCount) {
			uvs = new Vector2[vertCount];
		}

		if(colors == null || colors.Length != vertCount) {
			colors = new Color32[vertCount];
		}

		if(tris == null || tris.Length != triCount) {
			tris  = new int[triCount];
		}

		float dotXCenter = 0;
		float dotYCenter = 0;

		if(myOrientation == MyOrientation.HORIZONTAL) {
			// This shifts the first centre back by half the row length so the row is centred. For
			// example, 3 dots with a spacing of 48.64 give centres at -48.64, 0 and 48.64.
			dotXCenter = actualXCenter
				- ((float)(numDotsToShow - 1) / 2.0f) * actualDistBetweenDotCenters;
			dotYCenter = actualYCenter;
		} else {
			dotXCenter = actualXCenter;
			dotYCenter = actualYCenter
				- ((float)(numDotsToShow - 1) / 2.0f) * actualDistBetweenDotCenters;
		}


		float halfDotSize = actualDotSize / 2;
		Vector3 ivector = Vector3.right * halfDotSize;
		Vector3 jvector = Vector3.up    * halfDotSize;
		// translate everything to the middle to center the dots.

		Vector3 vOffsetCenter = new Vector3(dotXCenter, dotYCenter, zOffsetInCameraSpace);
		Vector3 vOffsetInd = new Vector3(actualDistBetweenDotCenters, 0, 0);
		if(myOrientation == MyOrientation.VERTICAL) {
			vOffsetInd = new Vector3(0f, actualDistBetweenDotCenters, 0);
		}

		int v = 0;
		int t = 0;

		Color myColor;
		for(int i = 0; i < numDotsToShow; ++i) {
			bool isActive = (whichDotIsActiveZeroBased == i);
			v = i * 4;
			t = i * 6;
			theDots[i].topLeftIndex = v;
			theDots[i].myIndex = i;
			theDots[i].centerOfDot = vOffsetCenter;
			theDots[i].isActive = isActive;
			if(theDots[i].isActive) {
				// Only the active dot's iteration writes the flag, so a punch runs only when
				// activeDotChanged was true.
				isCurrentlyPunchingScale = activeDotChanged;
				if(activeDotChanged) {
					theDots[i].scaleCountDownTimer = punchTimeForNewActiveDot;
				} else {
					theDots[i].scaleCountDownTimer = 0.0f;
				}
				verts[v  ] = vOffsetCenter - ivector * selectedDotSizeMultiplier + jvector * selectedDotSizeMultiplier;
				verts[v+1] = vOffsetCenter + ivector * selectedDotSizeMultiplier + jvector * selectedDotSizeMultiplier;
				verts[v+2] = vOffsetCenter - ivector * selectedDotSizeMultiplier - jvector * selectedDotSizeMultiplier;
				verts[v+3] = vOffsetCenter + ivector * selectedDotSizeMultiplier - jvector * selectedDotSizeMultiplier;
				myColor = colorForActiveDot;
			} else {
				theDots[i].scaleCountDownTimer = 0.0f;
				verts[v  ] = vOffsetCenter - ivector + jvector;
				verts[v+1] = vOffsetCenter + ivector + jvector;
				verts[v+2] = vOffsetCenter - ivector - jvector;
				verts[v+3] = vOffsetCenter + ivector - jvector;
				myColor = colorForNormalDots;
			}

			// All four corners get the same color, so each dot is a flat tint of the texture.
			for(int j = v; j < v+4; ++j) {
				colors[j] = myColor;
			}


			// order is TL, TR, BL, BR
			SetDotUVs(i);

			// Set tris
			tris[t  ] = v;
			tris[t+1] = v+1;
			tris[t+2] = v+2;
			tris[t+3] = v+2;
			tris[t+4] = v+1;
			tris[t+5] = v+3;

			vOffsetCenter += vOffsetInd;
		}

		// A fresh mesh is built on every Setup; the previous one was destroyed in Cleanup.
		dotsMesh = new Mesh();
		dotsMesh.vertices = verts;
		dotsMesh.triangles = tris;
		dotsMesh.uv = uvs;
		dotsMesh.colors32 = colors;
		dotsMesh.RecalculateNormals();

		dotsGO = new GameObject("GigisLevelDots");
		// The child uses this object's layer and is parented to this transform, so it moves with
		// it.
		dotsGO.layer = gameObject.layer;
		dotsGO.transform.parent = transform;
		
		
		dotsGO.AddComponent<MeshFilter>().mesh = dotsMesh;
		MeshRenderer localMeshRenderer = dotsGO.AddComponent<MeshRenderer>();
		localMeshRenderer.material = matForDots;
		localMeshRenderer.enabled = isVisible;

	}
		

	public bool maskTextureIncludesShine = false;

	// TL, TR, BL, BR
	public void SetDotUVs(int index) {
		float maxU = 1.0f;
		if(maskTextureIncludesShine) {
			maxU = 0.5f;
		}
		float dotV = 0.0f;
		float shineV = 0.0f;
		if(theDots[index].isActive) {
			dotV = 1.0f;
			shineV = 0.5f;
		} else {
			dotV = 0.5f;
			shineV = 0.0f;
		}
		
		float topU = maxU;
		float botU = 0.0f;
		int v = index * 4;
		uvs[v  ] = new Vector2(botU, dotV);
		uvs[v+1] = new Vector2(topU, dotV);
		uvs[v+2] = new Vector2(botU, shineV);
		uvs[v+3] = new Vector2(topU, shineV);
	}

	// Update is called once per frame
	public void Update () {
	

		if(isVisible && theDots == null) {
			// This rebuilds after Cleanup or a failed Setup; while matForDots is null it retries
			// every frame.
			Setup(isCurrentlyPunchingScale);
		} else
			if(isVisible && isCurrentlyPunchingScale) {
			// update scaling of the dots
			
			float halfDotSize = actualDotSize / 2;
			Vector3 ivector = Vector3.right * halfDotSize;
			Vector3 jvector = Vector3.up    * halfDotSize;

			for(int i = 0; i < numDotsToShow; ++i) {
				// make the verts have the desired size
				int v = theDots[i].myIndex * 4;
				if(whichDotIsActiveZeroBased == i) {
					// Only the active dot's timer counts down; the other dots are left at their
					// resting size.
					theDots[i].scaleCountDownTimer -= Time.deltaTime;
					if(theDots[i].scaleCountDownTimer <= 0.0f) {
						// The flag clears here, but this frame still writes the final size, so the
						// dot settles at selectedDotSizeMultiplier.
						isCurrentlyPunchingScale = false;
						theDots[i].scaleCountDownTimer = 0.0f;
					}
					// With punchTime 0.4: a timer of 0.3 gives pop 0.75, popSize 0.5 and mult
					// 1.5+0.25=1.75. At 0.2 the peak is mult 2.0, and at 0 the dot is back at mult
					// 1.5.
					float pop = theDots[i].scaleCountDownTimer / punchTimeForNewActiveDot;
					float popSize = 1.0f - Mathf.Abs(pop - 0.5f) * 2;
					float mult = selectedDotSizeMultiplier + popSize * punchAdditionalSizeBoostForNewActiveDot;
					verts[v  ] = theDots[i].centerOfDot - ivector * mult + jvector * mult;
					verts[v+1] = theDots[i].centerOfDot + ivector * mult + jvector * mult;
					verts[v+2] = theDots[i].centerOfDot - ivector * mult - jvector * mult;
					verts[v+3] = theDots[i].centerOfDot + ivector * mult - jvector * mult;
					SetDotUVs(i);
				}
			}
			// notify the mesh that the verts and uvs changed setup it up.
			dotsMesh.vertices = verts;
			dotsMesh.uv = uvs;
		}
	}
}
