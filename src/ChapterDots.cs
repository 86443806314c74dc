using UnityEngine;

/// <summary>
/// This class just provides support for JuicyChapterDots.  Please read the labels and don't do anything that's not listed.
/// It should be obvious. 
/// 
/// So this is a helper for a test project for my JuicyChapterDots.png.
/// Since it's incomplete, it may change and have bugs.
/// Providing you stick to just the public interface, it should work without incident.
/// 
/// </summary>
public class ChapterDots : MonoBehaviour
{
    [HideInInspector]
    public GameObject dotsGO;
    [HideInInspector]
    public Mesh dotsMesh;
    [HideInInspector]
    public Vector3[] verts;
    [HideInInspector]
    public Vector2[] uvs;
    [HideInInspector]
    public int[] tris;
    [HideInInspector]
    public OneDot[] theDots;

    public enum MyOrientation
    {
        HORIZONTAL,
        VERTICAL
    };

    public enum AutoSizeAsPercentage
    {
        USE_CAMERA_SIZES,
        USE_PERCENTS_AND_SCREEN_SIZE
    }

    public int cameraLayer;
    public Material matForDots;
    public bool autoSetupOnStart;
    public int numDotsToShow;
    public int whichDotIsActiveZeroBased;
    public MyOrientation myOrientation = MyOrientation.HORIZONTAL;
    
    public float zInCameraSpace;
    public Vector3 offsetPosition;
    
    private bool isVisible = true;
    // These control the camera's size and placement
    public float cameraDotSize = 14.0f;
    public float cameraDistBetweenDotCenters = 32.0f;
    public float cameraXCenterPoint = 0.0f;
    public float cameraYCenterPoint = -250.0f;
    
    // these control the sizes and placements in the screen
    public float percentDotSizeRelToVertical = 2f / 100f;  // 2% of Screen.height
    public float percentDistBetweenDotCenters = 38f / 1000f;  // 3.8% of screen width or height
    public float percentXCenterZeroToOne = 0.5f; // center is half off the right edge
    public float percentYCenterZeroToOne = 0.15f;
    
    // How big the selected dot is compared to the other dots.
    public float selectedDotSizeMultiplier = 1.5f;    // which is (1-sizeFactor) bigger than others
    
    public float punchAdditionalSizeBoostForNewActiveDot = 0.5f;
    public float punchTimeForNewActiveDot = 0.4f;  // in seconds
    
    public AutoSizeAsPercentage autoSizeAsPercentage = AutoSizeAsPercentage.USE_CAMERA_SIZES;

    // These are computed if autoSizeAsPercentage == USE_PERCENTS_AND_SCREEN_SIZE
    private float actualDotSize;
    private float actualDistBetweenDotCenters;
    private float actualXCenter;
    private float actualYCenter;
    
    
    /// <summary>
    /// Frees the mesh data and destroys the generated object; called before each rebuild and on
    /// destroy.
    /// </summary>
    public void Cleanup()
    {
        isCurrentlyPunchingScale = false;
        if (dotsMesh != null)
        {
            Destroy(dotsMesh);
        }
        dotsMesh = null;
        verts = null;
        uvs = null;
        tris = null;
        theDots = null;
        if (dotsGO != null)
        {
            dotsGO.renderer.enabled = false;
            Destroy(dotsGO);
        }
        dotsGO = null;
    }
    
    void OnDestroy()
    {
        Cleanup();
    }

    void Start()
    {
        if (autoSetupOnStart)
        {
            Setup(false);
        }
    }
    
    public void SetVisible(bool newIsVisible)
    {
        if (dotsGO != null)
        {
            dotsGO.renderer.enabled = newIsVisible;
        }
        isVisible = newIsVisible;
    }
    
    // Used by Setup, SetDotsToState - computes the actualXXX sizes based on automatic or manual settings.
    public void ComputeActualSizes()
    {
        // Percent mode derives sizes from the screen; e.g. on a 1080-high screen the 2% default
        // gives 21.6 units. Centre percents are shifted by 0.5 so 0.5 lands on the middle.
        if (autoSizeAsPercentage == AutoSizeAsPercentage.USE_PERCENTS_AND_SCREEN_SIZE)
        {
            actualDotSize = Screen.height * percentDotSizeRelToVertical;
            
            actualXCenter = Screen.width * (percentXCenterZeroToOne - 0.5f);
            actualYCenter = Screen.height * (percentYCenterZeroToOne - 0.5f);
            
            if (myOrientation == MyOrientation.HORIZONTAL)
            {
                actualDistBetweenDotCenters = Screen.width * percentDistBetweenDotCenters;
            }
            else
            {
                actualDistBetweenDotCenters = Screen.height * percentDistBetweenDotCenters;
            }
        }
        else
        {
            actualDotSize = cameraDotSize;
            actualXCenter = cameraXCenterPoint;
            actualYCenter = cameraYCenterPoint;
            actualDistBetweenDotCenters = cameraDistBetweenDotCenters;
        }
    }
    
    /// This is your main function most likely.  This is to update the state of it at runtime.
    /// It will try to take the shortcut if just the newActiveDot changed, not the layout (.e. numdots or orientation)
    /// This doesn't work as I'm used to - the slide in/out takes numdots into account.

    public void UpdateState(int newNumDotsToShow, int newActiveDotZeroBased, bool newIsVisible)
    {
        ComputeActualSizes();
        
        SetVisible(newIsVisible);
        
        bool activeDotChanged = (newActiveDotZeroBased != whichDotIsActiveZeroBased);
        
		// A changed count or a missing mesh needs a full rebuild; otherwise only the vertices and
		// UVs are edited.
		if (newNumDotsToShow != numDotsToShow || dotsMesh == null)
        {
            // Has to do a real Setup since # is different
            // first store the values
            numDotsToShow = newNumDotsToShow;
		    // The active index is clamped into 0..count-1, so it is never out of range in the
		    // arrays.
		    whichDotIsActiveZeroBased = Mathf.Clamp(newActiveDotZeroBased, 0, newNumDotsToShow - 1);
			
			// then let setupo do the rest so it's the same as initialize
            Setup(activeDotChanged);
        }
        else if (activeDotChanged)
        {
            // Editing a few verts is a lot faster than recreating *all* this data (amazingly enough).
            whichDotIsActiveZeroBased = Mathf.Clamp(newActiveDotZeroBased, 0, newNumDotsToShow - 1);
            
            // Sizes are recomputed on each call so the quads follow the current screen or camera
            // settings.
            float halfActualSize = actualDotSize / 2f;
            Vector3 localRight = Vector3.right * halfActualSize;
            Vector3 localUp = Vector3.up * halfActualSize;
            
            // Each dot is a quad of four vertices: top-left, top-right, bottom-left, bottom-right.
            for (int i = 0; i < numDotsToShow; i++)
            {
                int vertNum = theDots[i].myIndex * 4;
                if (whichDotIsActiveZeroBased == i)
                {
                    theDots[i].isActive = true;
                    theDots[i].scaleCountDownTimer = punchTimeForNewActiveDot;
                    isCurrentlyPunchingScale = true;
                    // So much logic in SetVerts or RecalculateDot...
                    verts[vertNum] = theDots[i].centerOfDot - localRight * selectedDotSizeMultiplier + localUp * selectedDotSizeMultiplier;
                    verts[vertNum + 1] = theDots[i].centerOfDot + localRight * selectedDotSizeMultiplier + localUp * selectedDotSizeMultiplier;
                    verts[vertNum + 2] = theDots[i].centerOfDot - localRight * selectedDotSizeMultiplier - localUp * selectedDotSizeMultiplier;
                    verts[vertNum + 3] = theDots[i].centerOfDot + localRight * selectedDotSizeMultiplier - localUp * selectedDotSizeMultiplier;

                }
                else
                {
                    theDots[i].isActive = false;
                    theDots[i].scaleCountDownTimer = 0f;
                    verts[vertNum] = theDots[i].centerOfDot - localRight + localUp;
                    verts[vertNum + 1] = theDots[i].centerOfDot + localRight + localUp;
                    verts[vertNum + 2] = theDots[i].centerOfDot - localRight - localUp;
                    verts[vertNum + 3] = theDots[i].centerOfDot + localRight - localUp;
                }
                SetDotUVs(i);
            }
            
            dotsMesh.vertices = verts;
            dotsMesh.uv = uvs;
        }    
    }

    /// <summary>
    /// This is used by both Start() and UpdateState() if it needs to rebuild this.  You should call UpdateState instead of this
    /// unless you have a strong reason to not, since it gives you control over your own flashing of the currently selected dot
    /// as well.
    /// </summary>
    /// <param name="activeDotChanged">
    /// A <see cref="System.Boolean"/>
    /// </param>

    public void Setup(bool activeDotChanged)
    {
        Cleanup();
        
        if (matForDots == null)
        {
            Debug.Log("Critical Error - Cannot setup JuicyChapterDots. MatForDots is null.");
            return;
        }

		ComputeActualSizes();
		            
      	theDots = new OneDot[numDotsToShow];

        verts = new Vector3[numDotsToShow * 4];
        uvs = new Vector2[numDotsToShow * 4];
        tris = new int[numDotsToShow * 6];
        
        // V = Vector
        // Figure out where the top left is
        float firstDotXV = 0.0f;
        float firstDotYV = 0.0f;

        // The first dot is offset by half the span; e.g. 5 dots 32 apart start at centre - 64,
        // centring the row.
        if (myOrientation == MyOrientation.HORIZONTAL)
        {
            firstDotXV = actualXCenter - ((numDotsToShow - 1) / 2.0f) * actualDistBetweenDotCenters;
            firstDotYV = actualYCenter;
        }
        else
        {
            firstDotXV = actualXCenter;
            firstDotYV = actualYCenter - ((numDotsToShow - 1) / 2.0f) * actualDistBetweenDotCenters;
        }

        float halfActualSizeV = actualDotSize / 2.0f;
        
		Vector3 localRight = Vector3.right * halfActualSizeV;
		Vector3 localUp = Vector3.up * halfActualSizeV;

        
		Vector3 centerOfDot = new Vector3(firstDotXV, firstDotYV, zInCameraSpace);
		
		Vector3 offsetFromCenterToNextDot = new Vector3(actualDistBetweenDotCenters, 0, 0);
		if (myOrientation == MyOrientation.VERTICAL)
		{
			offsetFromCenterToNextDot = new Vector3(0, actualDistBetweenDotCenters, 0);
		}

		int vertexNum = 0;
		int triangleNum = 0;
		for (int j = 0; j < numDotsToShow; j++)
		{
			bool isThisDotActive = (whichDotIsActiveZeroBased == j);
			
			// What verts index we use based on loop counter j
			vertexNum = j * 4;
			triangleNum = j * 6;
			

			theDots[j].topLeftIndex = vertexNum;
			theDots[j].myIndex = j;
			theDots[j].centerOfDot = centerOfDot;
            theDots[j].isActive = isThisDotActive;
            if (theDots[j].isActive)
            {
                // Only the active dot decides whether the punch animation runs.
                isCurrentlyPunchingScale = activeDotChanged;

                if (activeDotChanged)
                {
                    theDots[j].scaleCountDownTimer = punchTimeForNewActiveDot;
                }
                else
                {
                    theDots[j].scaleCountDownTimer = 0.0f;  // must disable if activeDotChanged was true earlier             
                }
				
				// if active make it bigger (and we are uniform shaped so this is OK to do against both x and y).
				verts[vertexNum] = centerOfDot - localRight * selectedDotSizeMultiplier + localUp * selectedDotSizeMultiplier;
				verts[vertexNum + 1] = centerOfDot + localRight * selectedDotSizeMultiplier + localUp * selectedDotSizeMultiplier;
				verts[vertexNum + 2] = centerOfDot - localRight * selectedDotSizeMultiplier - localUp * selectedDotSizeMultiplier;
				verts[vertexNum + 3] = centerOfDot + localRight * selectedDotSizeMultiplier - localUp * selectedDotSizeMultiplier;

			}
			else
			{
			    theDots[j].scaleCountDownTimer = 0.0f;  // must disable if activeDotChanged was true earlier             
				// not highlighted
				verts[vertexNum] = centerOfDot - localRight + localUp;
				verts[vertexNum + 1] = centerOfDot + localRight + localUp;
				verts[vertexNum + 2] = centerOfDot - localRight - localUp;
				verts[vertexNum + 3] = centerOfDot + localRight - localUp;

			}
			SetDotUVs(j);
			// Two triangles per quad, (0,1,2) and (2,1,3), sharing the diagonal between vertices 1
			// and 2.
			tris[triangleNum] = vertexNum;
			tris[triangleNum + 1] = vertexNum + 1;
			tris[triangleNum + 2] = vertexNum + 2;
			tris[triangleNum + 3] = vertexNum + 2;
			tris[triangleNum + 4] = vertexNum + 1;
			tris[triangleNum + 5] = vertexNum + 3;
            
            centerOfDot += offsetFromCenterToNextDot;
        }

        // Now create the mesh.
        dotsMesh = new Mesh();
        dotsMesh.vertices = verts;
        dotsMesh.triangles = tris;
        dotsMesh.uv = uvs;
        dotsMesh.RecalculateNormals();

        // Visibility is taken from isVisible so a hide before setup still applies.
        dotsGO = new GameObject("ClientJuicyChapterDots");

        dotsGO.layer = cameraLayer;
        dotsGO.transform.position = offsetPosition;
        MeshFilter dotsMeshFilter = dotsGO.AddComponent<MeshFilter>();
        dotsMeshFilter.mesh = dotsMesh;
        
        var dotsMeshRenderer = dotsGO.AddComponent<MeshRenderer>();
        dotsMeshRenderer.material = matForDots;
        dotsMeshRenderer.enabled = isVisible;
    }
    
    public void SetDotUVs(int index)
    {
		float topV = 0.0f;
		float bottomV = 0.0f;
        // The texture holds two states: top half for the active dot, bottom half for the others.
        if (theDots[index].isActive)
        {
            topV = 1f;  bottomV = 0.5f;
        }
        else
        {
            topV = 0.5f;  bottomV = 0.0f;
        }
        int theVertIndexForFirstVert = index * 4;
        uvs[theVertIndexForFirstVert] = new Vector2(0f, topV);
        uvs[theVertIndexForFirstVert + 1] = new Vector2(1f, topV);
        uvs[theVertIndexForFirstVert + 2] = new Vector2(0f, bottomV);
        uvs[theVertIndexForFirstVert + 3] = new Vector2(1f, bottomV);
        
    }
    

    // These vars for the animation :)
    private bool isCurrentlyPunchingScale = false;
    public void Update()
    {
        if (isVisible && isCurrentlyPunchingScale)
        {
            float halfActualSize = actualDotSize / 2f;
            Vector3 localRight = Vector3.right * halfActualSize;
            Vector3 localUp = Vector3.up * halfActualSize;
            for (int i = 0; i < numDotsToShow; i++)
            {
                int vertNum = theDots[i].myIndex * 4;
                if (whichDotIsActiveZeroBased == i)
                {
                    theDots[i].scaleCountDownTimer -= Time.deltaTime;
                    if (theDots[i].scaleCountDownTimer <= 0.0f)
                    {
                        isCurrentlyPunchingScale = false;
                        theDots[i].scaleCountDownTimer = 0.0f;
                    }
                    
                    // t runs from 1 to 0 over punchTimeForNewActiveDot; the easing peaks at t =
                    // 0.5, so the dot grows by punchAdditionalSizeBoostForNewActiveDot halfway and
                    // ends at selectedDotSizeMultiplier.
                    float t = theDots[i].scaleCountDownTimer / punchTimeForNewActiveDot;
                    float easing = (1.0f - Mathf.Abs((t - 0.5f)) * 2.0f);
                    float sizeMultiplier = selectedDotSizeMultiplier + (easing) * punchAdditionalSizeBoostForNewActiveDot;
                    verts[vertNum] = theDots[i].centerOfDot - localRight * sizeMultiplier + localUp * sizeMultiplier;
                    verts[vertNum + 1] = theDots[i].centerOfDot + localRight * sizeMultiplier + localUp * sizeMultiplier;
                    verts[vertNum + 2] = theDots[i].centerOfDot - localRight * sizeMultiplier - localUp * sizeMultiplier;
                    verts[vertNum + 3] = theDots[i].centerOfDot + localRight * sizeMultiplier - localUp * sizeMultiplier;
                    SetDotUVs(i);
                }
            }
            dotsMesh.vertices = verts;
            dotsMesh.uv = uvs;
        }
    }
}
