using UnityEngine;
using System.Collections;

/// <summary>
/// Developer preview: space steps through face cells of a texture atlas, arrows change the outline
/// width, return cycles animation clips.
/// </summary>
public class lbTestGardavioFaces : MonoBehaviour
{
	/// <summary>
	/// The gardavio_root.
	/// </summary>
	public GameObject gardavio_root;

	/// <summary>
	/// The facesAcross.
	/// </summary>
	public int facesAcross = 4;

	/// <summary>
	/// The faces down.
	/// </summary>
	public int facesDown = 1;

	public float outlineWidth = 0.01f;

	public float outlineStep = 0.0005f;

	/// <summary>
	/// The x.
	/// </summary>
	private int x;
	
	/// <summary>
	/// The y.
	/// </summary>
	private int y;

	private int poseNum;

	/// <summary>
	/// The anim name list.
	/// </summary>
	private ArrayList animNameList;

	// Use this for initialization
	void Start ()
	{
		animNameList = new ArrayList();
		
		foreach (AnimationState state in gardavio_root.animation)
		{
			animNameList.Add(state.name);
		}
		
		UpdateMaterial();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("space")) {
			// When the column wraps the row advances too, e.g. 4 across, x 3 goes to x 0 and the
			// next row.
			if (x+1 == facesAcross) 
			{
				y = (y+1)%facesDown;
			}
			x = (x+1)%facesAcross;
			UpdateMaterial();
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			outlineWidth -= outlineStep;
			UpdateMaterial();
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			outlineWidth += outlineStep;
			UpdateMaterial();
		}
		else if (Input.GetKeyDown(KeyCode.Return)) {
			// Throws a divide-by-zero when the root has no animation clips.
			poseNum = (poseNum+1) % animNameList.Count;
			UpdateMaterial();
		}
	}

	private void UpdateMaterial()
	{
		float u = x*(1.0f/facesAcross);
		// V offset is negative so rows step downward in the atlas, e.g. y 1 of 2 rows gives -0.5.
		float v = y*(-1.0f/facesDown);

		renderer.material.mainTextureOffset = new Vector2(u,v);

		if (gardavio_root != null) {
			Debug.Log("Playing "+ animNameList[poseNum]);
			gardavio_root.animation.Stop();
			gardavio_root.animation.Play((string)animNameList[poseNum]);
		}

		// Only outline shaders expose this property; other materials are left alone.
		if (renderer.material.HasProperty("_Outline")) {
			renderer.material.SetFloat("_Outline", outlineWidth);	
		}
	}
}
