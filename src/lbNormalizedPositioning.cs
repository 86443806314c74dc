/*
 * On a resolution change, moves this object to three quarters across and up its camera's view.
 */
using UnityEngine;

public class lbNormalizedPositioning : MonoBehaviour 
{
	public Camera myCamera;

	private Vector3 viewportPos;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void OnResolutionChange()
	{
		viewportPos.x = 0.75f;
		viewportPos.y = 0.75f;
		// The object's z offset from the camera serves as the viewport depth, so that offset is
		// kept.
		viewportPos.z = transform.position.z - myCamera.transform.position.z;

		Debug.Log ("viewport pos = " + viewportPos);

		Vector3 worldPos = myCamera.ViewportToWorldPoint(viewportPos);

		Debug.Log ("world pos = " + worldPos.ToString());

		this.transform.position = worldPos;
	}
}
