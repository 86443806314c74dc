/*
 * Adds a credits visual to a meditation and drives it alongside the base components. Each override
 * runs the base behaviour first, then applies the same pause, update, jump, resolution, reset or
 * activation step to creditsVisual when it is set.
 */
using UnityEngine;

public class MeditationCredits : MeditationBase {

	public MeVisualBase creditsVisual;

	protected override void SetPaused( bool newValue ) {

		base.SetPaused( newValue );
		
		if( creditsVisual != null ) {
			creditsVisual.isPaused = newValue;
		}
	}

	protected override void DoUpdate() {
		base.DoUpdate ();

		if( isActive && !isPaused ) {
			float scaledDeltaTime = Time.deltaTime*devPlaySpeed;

			if( creditsVisual != null ) {
				creditsVisual.DoUpdate(scaledDeltaTime);
			} 
		}
	} 

	public override void DoJumpToTime( float newTime ) {
		if( isActive && isPaused ) {
			
			// Taken before the base call, which moves timeCurrent to the clamped target.
			float timeDelta = timeCurrent - newTime;
			
			base.DoJumpToTime( newTime );
				
			if( creditsVisual != null ) {
				creditsVisual.DoJumpToTime(timeCurrent,timeDelta);
			}
		}
	} 

	public override void HandleResolutionChange() {
		base.HandleResolutionChange();
		if( creditsVisual != null ) {
			creditsVisual.HandleResolutionChange();
		}
	}


	public override void ResetEverything() {
		base.ResetEverything();

		if( creditsVisual != null ) {
			creditsVisual.SetDesiredLength(maxComputedLength);
			creditsVisual.ResetEverything();
		}
	} 

	public override void SetActive( bool newValue, float timeOffset) {
		bool oldValue = isActive;
		
		base.SetActive (newValue, timeOffset);
		// An unchanged activation returns before touching the credits visual, as in the base.
		if( isActive == oldValue ) {
			return;
		}
		
		if( creditsVisual != null ) {
			creditsVisual.SetActive(newValue,timeOffset);
			creditsVisual.isPaused = true;
		}
	}
}
