/*
 * Shows a visual by putting its own shader material on a shared scene plane tagged "FlatPlane" and
 * feeding time values into that material. ResetEverything creates the material once and finds the
 * plane, SetActive shows or hides the plane, and DoUpdate and DoJumpToTime both push the same two
 * time parameters.
 */
using UnityEngine;

public class MePlaneShader : MeVisualBase {
	public Shader myShader;
	Material _myMaterial;
	[HideInInspector] public float curTime;
	
	protected GameObject flatPlane;

//--------------------------------------------------------
override public void ResetEverything() {
	base.ResetEverything();
	// The material is created only when it is missing, so later resets reuse it.
	if(_myMaterial == null) {
		_myMaterial = MeUtils.CheckShaderAndCreateMaterial(myShader, _myMaterial, nameDisplay);
	}

	//find flatplane
	flatPlane = GameObject.FindGameObjectWithTag("FlatPlane");

	if(flatPlane == null) {
		Debug.Log("ERROR - No flat plane was found for rendering in visual: " + nameDisplay);
	} else {
		// At reset the plane is shown only if this visual is active.
		flatPlane.renderer.enabled = isActive;
		flatPlane.renderer.material = _myMaterial;
	}
}
//--------------------------------------------------------
override public void SetActive(bool newValue, float timeOffset) {
	bool oldValue = isActive;
	base.SetActive(newValue,timeOffset);

	// Nothing more happens unless the active state really changed.
	if(isActive == oldValue) return;

	if(newValue) {
		//turn on visibility
		if(flatPlane != null) {
			flatPlane.renderer.material = _myMaterial;
			flatPlane.renderer.enabled = true;
		}
	} else {
		//turn off visibility
		// The shared plane is left alone once another visual has put its own material on it.
		if(flatPlane != null && flatPlane.renderer.material == _myMaterial) {
			flatPlane.renderer.material = null;
			flatPlane.renderer.enabled = false;
		}
	}
}
//--------------------------------------------------------
//private 
	void Start () {
	}

//--------------------------------------------------------
override public void DoUpdate (float timeDelta) {
	base.DoUpdate(timeDelta);
	if(_myMaterial == null) return;

	// With timeCurrent at 40, _ElapsedTime is 2 and _ElapsedSinTime is sin(5).
	_myMaterial.SetFloat("_ElapsedTime",timeCurrent / 20f);
	_myMaterial.SetFloat("_ElapsedSinTime", Mathf.Sin(timeCurrent / 8.0f));
}
//--------------------------------------------------------
override public void DoJumpToTime(float newTime, float deltaTime) {
	// The time is set directly and the base is not called, so a jump sets the shader values
	// without stepping through deltas.
	timeCurrent = newTime;
	if(_myMaterial == null) return;
	_myMaterial.SetFloat("_ElapsedTime",timeCurrent / 20f);
	_myMaterial.SetFloat("_ElapsedSinTime",Mathf.Sin(timeCurrent / 8.0f));
}
//--------------------------------------------------------
}//MePlaneShader
