/*
 * Scrolls a credits panel upward from just below the screen while the visual runs. Start picks the
 * low-res panel for IPHONE_OLD and the HD one otherwise, and records the start position.
 * Activation, deactivation and reset move the panel back there; DoUpdate moves it up at a fixed
 * speed, and DoJumpToTime places it as if it had scrolled for newTime seconds.
 */
using UnityEngine;

public class MeVisualCredits : MeVisualBase {
	public UIBistateInteractivePanel uiCreditsPanelHD;
	public UIBistateInteractivePanel uiCreditsPanelLowRes;

	UIBistateInteractivePanel uiCreditsPanel;

    public Vector3 startingPosition;
	//--------------------------------------------------------
	//private
    void Start() 
    {
        //setup object
		if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD) {
			uiCreditsPanel = uiCreditsPanelLowRes;
		} else {
			uiCreditsPanel = uiCreditsPanelHD;
		}

		if(uiCreditsPanel == null) {
			Debug.Log("ERROR - No credits panel set in the MeVisualCredits instance: " + name);
			return;
		}
		// The start height is half a screen plus 100 below the origin: with a screen height of
		// 768, y is -484.
		startingPosition = new Vector3(uiCreditsPanel.transform.position.x,-Screen.height/2f - 100f,0);
    }
	//--------------------------------------------------------
	override public void ResetEverything() {
		base.ResetEverything();
		// The height is worked out again on reset in case the screen size changed, while x and z
		// are kept.
		startingPosition = new Vector3(startingPosition.x,-Screen.height/2f - 100f,startingPosition.z);
		MovePanelBackToStartingLocation();
	}
	//--------------------------------------------------------
	public void MovePanelBackToStartingLocation()
	{
		// This uses the panel chosen in Start.
		uiCreditsPanel.transform.position = startingPosition;
	}
	//--------------------------------------------------------
	override public void SetActive(bool newValue, float timeOffset)
	{
		bool oldValue = this.isActive;
		base.SetActive(newValue,timeOffset);
		
		if(this.isActive == oldValue) return; //no change

		if(newValue) {
			//turn on thingy
			MovePanelBackToStartingLocation();
			// The panel is moved back to the start before it is revealed, so each showing scrolls
			// from the bottom.
			uiCreditsPanel.Reveal();
		} else {
			//turn off thingy
			MovePanelBackToStartingLocation();
			uiCreditsPanel.Hide();
		}
	}

	//--------------------------------------------------------
	public override void DoUpdate (float timeDelta) {
		base.DoUpdate(timeDelta);
		
		if(uiCreditsPanel != null)
		{
			if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD) {
				// The panel moves up 80 units per second on IPHONE_OLD and 90 on other devices.
				uiCreditsPanel.transform.position += Vector3.up * 80 * timeDelta;
			} else {
				uiCreditsPanel.transform.position += Vector3.up * 90 * timeDelta;
			}
		}
	}
	//--------------------------------------------------------
	override public void DoJumpToTime(float newTime, float deltaTime) {
		timeCurrent = newTime;
		Debug.Log("In DoJumpToTime - deltaTime is: " + deltaTime);
		
		// The position is the start plus speed times newTime: at 10 seconds on a device other than
		// IPHONE_OLD, the panel is 900 units up.
		uiCreditsPanel.transform.position = startingPosition;
		
		if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD) {
			uiCreditsPanel.transform.position += Vector3.up * 80 * newTime;
		} else {
			uiCreditsPanel.transform.position += Vector3.up * 90 * newTime;
		}
	}
	//--------------------------------------------------------
    protected override void SetPaused(bool newValue) 
    {
		base.SetPaused(newValue);
	}
	//--------------------------------------------------------
}
