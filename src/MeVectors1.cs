/*
 * Runs a set of blend-shape lines as one visual. Each entry in lines is restarted on reset or
 * activation, cleaned up on deactivation and stepped on every update. Start scales the segment
 * counts and shape sizes down for the device types reported by MeUtils.
 */
using UnityEngine;

public class MeVectors1 : MeVisualBase {
	public MeLineBlendShape[] lines;
	//--------------------------------------------------------
	override public void HandleResolutionChange() {
		// The camera used for vector drawing is set again after the resolution changes.
		Vector.SetCamera();
	}
	//--------------------------------------------------------
	override public void ResetEverything() {
		base.ResetEverything();
		for(int i=0; i<lines.Length; i++) {
			// Line names are numbered from 1.
			lines[i].RestartLine("MeVector1_Line_" + (i+1)); 
		}
	}
	//--------------------------------------------------------
	override public void SetActive(bool newValue, float timeOffset) {
		bool oldValue = isActive;
		base.SetActive(newValue,timeOffset);
		
		if(isActive == oldValue) return; //no change
		
		if(newValue) {
			//initilase vectors
			for(int i=0; i<lines.Length; i++) {
				lines[i].RestartLine("MeVector1_Line_" + (i+1));
			}
		} else {

			//get rid of vectors
			for(int i=0; i<lines.Length; i++) {
				lines[i].CleanUpAndDelete();
			}
		}
		
	}
	//--------------------------------------------------------
	//private
	void	Start () {
		if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD) {
			// On IPHONE_OLD, 100 segments become 40, and sizes of 100 and 300 become 40 and 120.
			for(int i=0; i<lines.Length; i++) lines[i].numLineSegments = (int)(0.4f*lines[i].numLineSegments);
			for(int i=0; i<lines.Length; i++) lines[i].screenSizeMin   = (int)(0.4f*lines[i].screenSizeMin);
			for(int i=0; i<lines.Length; i++) lines[i].screenSizeMax   = (int)(0.4f*lines[i].screenSizeMax);
		} else if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_NEW) {
			for(int i=0; i<lines.Length; i++) lines[i].numLineSegments = (int)(0.7f*lines[i].numLineSegments);
			// On IPHONE_NEW, 100 segments become 70, and sizes of 100 and 300 become 75 and 225.
			for(int i=0; i<lines.Length; i++) lines[i].screenSizeMin   = (int)(0.75f*lines[i].screenSizeMin);
			for(int i=0; i<lines.Length; i++) lines[i].screenSizeMax   = (int)(0.75f*lines[i].screenSizeMax);
		} else {
		}
	}

	//--------------------------------------------------------
	override public void DoUpdate (float timeDelta) {
		base.DoUpdate(timeDelta);
		
		//keep update from being called then jump too far
		float desiredTimeDelta = 1f / 30f; //30fps
		// The step is capped at 1/30 s, so a 0.1 s frame moves the lines only 0.033 s and a long
		// stall can't carry them across several states at once.
		float thisTimeDelta = Mathf.Min(timeDelta,desiredTimeDelta);
		
		for(int i=0; i<lines.Length; i++) {
			lines[i].DoUpdate(thisTimeDelta);
		}
	}
	//--------------------------------------------------------
	override public void DoJumpToTime(float newTime, float deltaTime) {
		// Only the clock is set; the lines are not moved to match it.
		timeCurrent = newTime;
	}
	//--------------------------------------------------------
}//MeVectors1
