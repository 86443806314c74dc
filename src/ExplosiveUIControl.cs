/*
 * Breaks a rectangular button image into a grid of small textured quads held in one mesh, then
 * animates the quads from their grid cells to scattered target points. Setup reads the size fields
 * and builds the vertex, UV and triangle arrays. It also picks each unit's target from a byte-pair
 * resource and creates the GameObject that renders the mesh. Update then advances timeSinceStart,
 * moves and resizes every quad from the stored start and target positions, writes the shared verts
 * array back into the mesh and raises the material's _ColorWeight. Cleanup destroys the mesh and
 * object, and Setup calls it first.
 */
using System;
using System.IO;
using UnityEngine;


public class ExplosiveUIControl
{
    //v's for controlling the overall size of the number of units used for the explosion
    public int numUnitsTotal = 1;
    public int numUnitsWide = 1;
    public int numUnitsHigh = 1;

    public float size = 1.0f;
    public float texelsPerUnit = 10.0f;
    public float width = 10;
    public float height = 10.0f;
    /// <summary>
    /// Scales the spread of the target positions relative to the larger of width and height.
    /// </summary>
    public float targetSizeMultiplier = 1.0f;

    public float lifeTime = 1.0f;
    public bool blendToColor = true;
    /// <summary>
    /// Fraction of lifeTime over which the quads travel to their targets; after that they stay in
    /// place while their size keeps changing.
    /// </summary>
    public float percentTimeUntilShapeFinished = 0.25f;
    /// <summary>
    /// Fraction of lifeTime needed to reach full _ColorWeight; a value of 0 turns the colour ramp
    /// off in Update.
    /// </summary>
    public float percentageTimeUntilColored = 0.25f;

    //gui object referencesd
    public GameObject explosionGO;
    public Mesh explosionMesh;
    /// <summary>
    /// verts, uvs and uvs2 hold four entries per unit and tris holds six, so unit n starts at n * 4
    /// and n * 6.
    /// </summary>
    public Vector3[] verts;
    public Vector2[] uvs;
    public Vector2[] uvs2;
    public ExplosiveUIUnit[] explosionUnits;
    public float xUVPerUnit;
    public float yUVPerUnit;
    public Vector3 xPosPerUnit;
    public Vector3 yPosPerUnit;
    public int[] tris;
    public int widthInPixels;
    public int heightInPixels;
    public float timeSinceStart;
    public MeditationBase medToChangeTo;
    public UIChapterSelectData selectedChapterData;
    /// <summary>
    /// Sub-rectangle of the button texture that the whole grid maps onto.
    /// </summary>
    public Rect btnUV;
    public Material btnMaterial;
    public Material renderMaterial;
    public Texture2D shapeTexture;

    public int layer;
    public Vector3 position;

    public string dataFileName;
    public Color particleColor;

    public ExplosiveUIControl()
    {
    }

    public void Cleanup() 
    {
        if(explosionMesh != null )
        {
            UnityEngine.Object.Destroy(explosionMesh);
        }
        explosionMesh= null;
        if(explosionGO != null )
        {
            UnityEngine.Object.Destroy(explosionGO);
        }
        explosionGO = null;
    }

    public void Setup()
    {
        // Calling Cleanup first lets Setup run again without leaving the previous mesh and object
        // behind.
        Cleanup();

        // The division truncates: a width of 25 with texelsPerUnit 10 gives 2 columns, and
        // xPosPerUnit then becomes 12.5 so the columns still span the full width.
        numUnitsWide = (int)(width / texelsPerUnit);
        numUnitsHigh = (int)(height / texelsPerUnit);
        numUnitsTotal = numUnitsHigh * numUnitsWide;
        timeSinceStart = 0.0f;
        
        explosionUnits = new ExplosiveUIUnit[numUnitsTotal];
        
        verts = new Vector3[numUnitsTotal * 4];
        uvs = new Vector2[numUnitsTotal * 4];
        uvs2 = new Vector2[numUnitsTotal * 4];
        tris  = new int[numUnitsTotal * 6];

        float halfWidth = width / 2;
        float halfHeight = height / 2;

        //sets up the position and uvs of the quad
        xUVPerUnit = btnUV.width / numUnitsWide;
        yUVPerUnit = btnUV.height / numUnitsHigh;
        
        xPosPerUnit = new Vector3 (width / (float) numUnitsWide, 0.0f, 0.0f);
        yPosPerUnit = new Vector3 (0.0f, height / (float) numUnitsHigh, 0.0f);

        // Columns start at x = -halfWidth, and each column starts at y = halfHeight and works
        // downward.
        Vector3 topLeftPos = new Vector3(-halfWidth, 0.0f, 0.0f);
        Vector3 topRightPos;
        Vector3 topPos;
        Vector3 bottomPos;

        float topLeftU = btnUV.xMin;
        float topRightU;
        float topLeftV;
        float bottomLeftV;
            

        /// load up the data file
        int numBlocks = 0;
        float xPixPos = 0.0f;
        float yPixPos = 0.0f;
        int randomInt = 0;

        byte[] blockData = null;
        string tfileName = MeUtils.PARTICLE_FILE_PREFIX+dataFileName;

        string fileName = tfileName+ ".bytes";
        string sysFileName = Application.dataPath + System.IO.Path.DirectorySeparatorChar +"Resources" + System.IO.Path.DirectorySeparatorChar + fileName;
        bool usePlugin = false;
        bool useFile = false;

        if ( ! usePlugin)
        {
            try
            {
                // Resources.Load takes the path without the .bytes extension; the bytes are read
                // as pairs, one pair per possible target.
                TextAsset block = Resources.Load(tfileName) as TextAsset;
                if(block != null)
                {
                 blockData = block.bytes;
                 numBlocks = blockData.Length /2;
                }
                else
                 numBlocks = 0;
            }
            catch (Exception E)
            {
                // After a failure numBlocks stays 0, so every target falls back to the origin.
                Debug.Log("FAILED to load particle file with error["+E.GetType()+"]. Skipping");
            }    
        }
    
        bool useBlocks = false;
        
        // Example: multiplier 1, width 100 and height 10 give a range of 100 and an offset of 50,
        // so a byte of 0 maps to -50 and a byte of 255 maps to +50.
        float scalarRange = targetSizeMultiplier * (height>width?height:width);
        float scalarOffset = scalarRange / 2.0f;
        
          int index =0;
          int vertIndex =0;
          int triIndex =0;

            // Columns form the outer loop and rows the inner loop, so a unit's index is i *
            // numUnitsHigh + j.
            for(int i=0; i<numUnitsWide; i++)
            {
                topRightPos = topLeftPos + xPosPerUnit;
                topPos = Vector3.up * halfHeight;
                topRightU = topLeftU + xUVPerUnit;
                topLeftV = btnUV.yMax;

                    for(int j=0; j<numUnitsHigh; j++)
                    {
                            bottomPos = topPos - yPosPerUnit;
                            bottomLeftV = topLeftV - yUVPerUnit;

                            vertIndex = index * 4;
                            triIndex = index * 6;

                            explosionUnits[index].topLeftIndex = vertIndex;
                            explosionUnits[index].index = index;

                            // Each quad is twice the cell size and extends half a cell past every
                            // edge, so neighbouring quads overlap.
                            verts[vertIndex] = topLeftPos + bottomPos - .5f * xPosPerUnit - .5f * yPosPerUnit;
                            verts[vertIndex+1] = topRightPos + bottomPos + 0.5f * xPosPerUnit - .5f * yPosPerUnit;
                            verts[vertIndex+2] = topLeftPos + topPos - .5f * xPosPerUnit + .5f * yPosPerUnit;
                            verts[vertIndex+3] = topRightPos + topPos + 0.5f * xPosPerUnit + .5f * yPosPerUnit;

                            // Update widens the quad from the cell's bottom left corner.
                            explosionUnits[index].startTopLeftPos = topLeftPos + bottomPos;

            
                            // The UVs are widened by half a unit as well, but clamped to btnUV so
                            // edge quads never sample outside the button's rectangle.
                            uvs[vertIndex] = new Vector2(Mathf.Max(btnUV.xMin,topLeftU - 0.5f * xUVPerUnit), Mathf.Max(btnUV.yMin, bottomLeftV - 0.5f * yUVPerUnit)); 
                            uvs[vertIndex+1] = new Vector2(Mathf.Min(btnUV.xMax, topRightU + 0.5f * xUVPerUnit), Mathf.Max(btnUV.yMin, bottomLeftV - 0.5f * yUVPerUnit));
                            uvs[vertIndex+2] = new Vector2(Mathf.Max(btnUV.xMin,topLeftU -0.5f * xUVPerUnit), Mathf.Min(btnUV.yMax, topLeftV + 0.5f * yUVPerUnit));
                            uvs[vertIndex+3] = new Vector2(Mathf.Min(btnUV.xMax, topRightU + 0.5f * xUVPerUnit) , Mathf.Min(btnUV.yMax, topLeftV + 0.5f * yUVPerUnit));
                        
                            // Every quad gets the same second UV set, covering 0 to 0.5 on both
                            // axes.
                            uvs2[vertIndex]   = new Vector2(0.0f, 0.5f); 
                            uvs2[vertIndex+1] = new Vector2(0.5f, 0.5f);
                            uvs2[vertIndex+2] = new Vector2(0.0f, 0.0f);
                            uvs2[vertIndex+3] = new Vector2(0.5f, 0.0f);

                            // Two triangles, (0,1,2) and (2,1,3), share the edge between vertices
                            // 1 and 2.
                            tris[triIndex] = vertIndex;
                            tris[triIndex+1] = vertIndex + 1;
                            tris[triIndex+2] = vertIndex + 2;
                            tris[triIndex+3] = vertIndex + 2;
                            tris[triIndex+4] = vertIndex + 1;
                            tris[triIndex+5] = vertIndex + 3;
                                
                            if( numBlocks > 0 && blockData != null)
                            {
                               // Each unit picks a pair at random, so several units may share a
                               // target.
                               randomInt  = UnityEngine.Random.Range(0, numBlocks);
                               xPixPos = blockData[randomInt * 2] * (scalarRange/255.0f) - scalarOffset;
                               yPixPos = blockData[randomInt * 2 + 1] * (scalarRange/255.0f) - scalarOffset; 
                               explosionUnits[index].targetTopLeftPos = new Vector3(xPixPos, yPixPos, 0.0f);
                                useBlocks = true;
                            }
                        
                            // Once one target comes from the data, useBlocks stays true; without
                            // data every target is the origin, the object's position.
                            if(!useBlocks)
                                explosionUnits[index].targetTopLeftPos = new Vector3(0.0f,0.0f,0.0f);
                          
                            topPos = bottomPos;
                            topLeftV = bottomLeftV;
                        index++;
                    }
                topLeftU = topRightU;
                topLeftPos = topRightPos;
            }


            explosionMesh = new Mesh();
            explosionMesh.vertices = verts;
            explosionMesh.triangles = tris;
            explosionMesh.uv = uvs;
            explosionMesh.uv2 = uvs2;
            explosionMesh.RecalculateNormals();

            explosionGO = new GameObject("ExplosionUIGO");
            explosionGO.layer = layer;
            explosionGO.transform.position = position;
            explosionGO.AddComponent<MeshFilter>().mesh = explosionMesh;
            MeshRenderer meshRenderer = explosionGO.AddComponent<MeshRenderer>();
            meshRenderer.material = renderMaterial;
            // The texture comes from btnMaterial so that the btnUV coordinates address the
            // button's own image.
            meshRenderer.material.mainTexture = btnMaterial.mainTexture;
            meshRenderer.material.SetColor("_Color", particleColor);
            meshRenderer.material.SetFloat("_FinalAlpha", 1.0f);
            // The colour weight starts at 0, and Update raises it.
            meshRenderer.material.SetFloat("_ColorWeight", 0.0f);
    }

    public void Update(float deltaTime)
    {
        // Does nothing before Setup or after Cleanup, because both fields are null then.
        if( explosionMesh == null || explosionGO == null)
        return;

        timeSinceStart += deltaTime;

        //v's for updating the particle structures
         Vector3 currentPos;
         float t = 0.0f;
         float tGrey = 0.0f;
         int index;


        Vector3 currentXPos;
        Vector3 currentYPos;
        float t2 = 0.0f;


        float overallT = timeSinceStart/lifeTime; // 0 is far, 1 is close
        // Example: with lifeTime 1 and percentTimeUntilShapeFinished 0.25, a time of 0.125 gives
        // 0.5 before easing, and the value is clamped to 1 from 0.25 onward.
        t = Mathf.Clamp(timeSinceStart/(lifeTime*percentTimeUntilShapeFinished), 0.0f, 1.0f); // 0 is far, 1 is close

        t= MeEasing.EaseInOut(t, MeEasingType.Quadratic);
      
        // The eased remaining fraction of lifeTime scales the per-unit offsets, so the size of
        // each quad follows how much of the lifetime is left.
        t2 = MeEasing.EaseInOut(1.0f - overallT, MeEasingType.Quadratic);

        currentXPos = xPosPerUnit * (t2 );
        currentYPos = yPosPerUnit * (t2 );

         for(int i=0; i<numUnitsTotal; i++)
         {
                index = explosionUnits[i].topLeftIndex;

                // These are the same corner formulas Setup uses, with scaled offsets; when
                // currentXPos equals xPosPerUnit and t is 0, they rebuild Setup's vertices
                // exactly.
                currentPos = Vector3.Lerp(explosionUnits[i].startTopLeftPos, explosionUnits[i].targetTopLeftPos, t); 
                verts[index] = currentPos - 0.5f * currentXPos - .5f * currentYPos;
                verts[index+1] = currentPos + currentXPos + .5f * currentXPos - 0.5f * currentYPos;
                verts[index+2] = currentPos + currentYPos - .5f * currentXPos + 0.5f * currentYPos;
                verts[index+3] = currentPos+ currentXPos + currentYPos + 0.5f * currentXPos + 0.5f * currentYPos;
            }
         // The array is assigned back because edits to verts do not reach the mesh until this
         // assignment.
         explosionMesh.vertices = verts;
        
        if(blendToColor && percentageTimeUntilColored != 0.0f)
        {
            // Example: with a percentage of 0.25 and lifeTime 1, the weight reaches 1 at 0.25
            // seconds and stays there.
            tGrey = Mathf.Clamp(overallT/(percentageTimeUntilColored), 0.0f, 1.0f); // 0 is far, 1 is close
            explosionGO.renderer.material.SetFloat("_ColorWeight", tGrey);
        }
    }
}
