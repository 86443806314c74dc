/*
 * Base class for visuals that keeps a pause flag, a visibility value, a camera type, an intensity
 * and a running clock, with hooks that subclasses override. On a real change, SetActive pauses the
 * visual and sets the clock to the given offset, while ResetEverything pauses it and zeroes the
 * clock. isPaused goes through SetPaused and visualIntensity goes through SetVisualIntensity, so
 * subclasses can react to each.
 */
using UnityEngine;

public class MeVisualBase : MeScriptBase {
	public enum meCameraType {
		CAMERA_PERSPECTIVE,
		CAMERA_ORTHOGRAPHIC
	}
	
	public enum meIntensity {
		OFF  = 0,
		LOW  = 1,
		HIGH = 2
	}
	
	private bool m_isPaused = false;
	private float m_visibility = 1;
	[HideInInspector] public float maxDesiredLength;
	
	public meCameraType m_cameraType;
	
	public meIntensity m_visualIntensity = meIntensity.HIGH;
	
	public UIButton visualButtonToShowHD;
	public UIButton visualButtonToShowLowRes;
	
	public float timeCurrent { get; set;}
	
	public bool isPaused {
		get { return m_isPaused;}
		set { SetPaused(value);}
	}
	
	public float visibility {
		get { return m_visibility; }
		set { SetVisibility(value); }
	}
	
	public meCameraType cameraType {
		get { return m_cameraType; }
		set { m_cameraType = value; }
	}
	
	public meIntensity visualIntensity {
		get { return m_visualIntensity; }
		set { 
			// SetVisualIntensity runs only when the value really changes.
			if(m_visualIntensity != value) {
				m_visualIntensity = value; 
				SetVisualIntensity(m_visualIntensity);
			}
		}
	}
	
	//--------------------------------------------------------
	public override string ToString() {
		// The display name serves as the text form.
		return nameDisplay;
	}
	//--------------------------------------------------------
	//private
	void	Start () {
		ResetEverything();
	}
	
	//--------------------------------------------------------
	public override void DoUpdate (float timeDelta) {
		base.DoUpdate(timeDelta);
		// The clock advances by the engine's frame delta, not by the timeDelta argument.
		timeCurrent += Time.deltaTime;
	}
	//--------------------------------------------------------
	public virtual void DoJumpToTime(float newTime, float deltaTime) {
		//subclasses can override this to do their stuff without lots of calls to ReactTo()
	}
	//--------------------------------------------------------
	public virtual void ResetEverything() {
		// This goes through SetPaused, which always accepts pausing even when the visual is
		// inactive.
		isPaused = true; 
		timeCurrent = 0;
	}

	protected virtual void SetPaused(bool newValue) 
	{
		// Unpausing is refused and logged while the visual is inactive, but pausing is always
		// allowed.
		if(!isActive && newValue == false)
		{
			Debug.Log("Visual["+ name +"] tried to SetPaused(false) when not active.");
			return;
		}
		m_isPaused = newValue;
	}

	protected virtual void SetVisualIntensity(meIntensity newIntensity) {
		
	}
	
	public virtual void SetVisibility(float newValue) {
		m_visibility = newValue;
	}
	
	public virtual void SetDesiredLength(float newValue) {
		maxDesiredLength = newValue;
	}
	//--------------------------------------------------------
	public override void SetActive(bool newValue, float timeOffset) {
		bool oldValue = this.isActive;
		base.SetActive(newValue,timeOffset);
		
		if(this.isActive == oldValue) return; //no change
		if(this.isActive) { }//turning on, enable effect...
		
		// After any real change the visual is paused with its clock at timeOffset, so the caller
		// must unpause it to run.
		isPaused = true;
		timeCurrent = timeOffset;
	}
	
	//--------------------------------------------------------
	public virtual void HandleResolutionChange() {	
	}
}
//-----------------------------------------------------------------
