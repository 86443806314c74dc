using UnityEngine;

/// <summary>
/// Drives a set of particle rings and, at high intensity, routes the Vectrosity camera into a
/// render texture shown on a tagged flat plane.
/// </summary>
public class MeCircles1 : MeVisualBase
{
	public MeCirclesBlendShape[] circles;
	
	public RenderTexture renderTexture;
	
	public RenderTexture renderTextureOffscreen;
	
	public Texture clearTexture;
	
	public Material planeMaterial;
	
	private bool accumulateInTexture = true;
	
	protected GameObject flatPlane;
	
	public override void HandleResolutionChange() {
		Vector.SetCamera();
		Camera cur = Vector.GetCamera();
		
		// Only an active visual drawing into the texture owns the camera target; paused output goes
		// to the offscreen texture so the plane keeps its last accumulated image.
		if( isActive && accumulateInTexture && cur != null ) {
			if( isPaused ) {
				cur.targetTexture = renderTextureOffscreen;
			} else {
				cur.targetTexture = renderTexture;
			}
		}
	}
	
	public override void ResetEverything() {
		base.ResetEverything();
		// Intensity is forced to HIGH before the reset, so a reset returns to texture accumulation
		// wherever a flat plane shows it.
		visualIntensity = meIntensity.HIGH;
		ResetInternals();
	}
	
	// Sets up or resets the essential internals of the visual when it first becomes active.
	private void ResetInternals()
	{
		// Set whether we're drawing the circle to a flat texture on a quad that's imposed onto the world, 
		// which is pretty memory/GPU intesnive, or to actual lines in the game which are way more flexible in terms of performance
		// but these pieces of art/geometery can be fond of it they do not fit IN the world.  They can look goofy.
		accumulateInTexture = ( visualIntensity == meIntensity.HIGH ) && flatPlane != null;
		
		// Start up our circles
		for( int nI = 0; nI < circles.Length; ++nI ) {
			// Note, we're resetting all the settings for the circle here
			circles[nI].RestartLine( "MeCircles1_" + (nI+1), visualIntensity );
		}
		
		// Circles are rebuilt even when inactive, but the plane and camera target are only touched
		// while active.
		if( isActive == false ) return;
		
		if( accumulateInTexture && flatPlane != null ) {
			// Clear the render texture - this is the texture that will be flattened in world when drawing the plane below
			if( renderTexture != null ) Graphics.Blit(clearTexture, renderTexture);
			
			// Show the plane that shows the image that says you have been collecting by drawing this way
			planeMaterial.mainTexture = renderTexture;
			// Setting the material here matters because deactivation clears it to null.
			flatPlane.renderer.material = planeMaterial;
			flatPlane.renderer.enabled = true;
		}else if( flatPlane != null ){
			flatPlane.renderer.enabled = false;
		}
		
		// The camera is fetched or created here because the plane step does not guarantee a camera
		// exists.
		if( accumulateInTexture && renderTexture != null ) {
			Camera cur = Vector.GetCamera();
			if( cur == null ) cur = Vector.SetCamera();
			cur.targetTexture = renderTexture;
		}
	}
	
	public override void SetActive( bool newValue, float timeOffset ) {
		bool wasActive = isActive;
		base.SetActive( newValue, timeOffset );
		
		// Comparing against the state before the base call skips repeated calls with the same
		// value, so circles are never rebuilt or deleted twice in a row.
		if( isActive == wasActive ) return;
		
		if( newValue == true ) {
			ResetInternals();
		} else {
			// Kill circles
			for( int nI = 0; nI < circles.Length; ++nI ) {
				circles[nI].CleanUpAndDelete();
			}
			
			// Kill plane image, unless another visual has put its own material on the plane since
			if( flatPlane != null && flatPlane.renderer.material == planeMaterial ) {
				flatPlane.renderer.enabled = false;
				flatPlane.renderer.material = null;
			}
			
			Camera cur = Vector.GetCamera();
			if( cur != null ) {
				// Releasing the target sends Vectrosity output back to the screen once this visual
				// stops.
				cur.targetTexture = null;
			}
		}
	}
	
	protected override void SetPaused( bool newValue ) {
		bool wasPaused = isPaused;
		
		base.SetPaused( newValue );
		
		Camera cur = Vector.GetCamera();
		
		// Swapping targets only on a real pause change avoids redirecting a camera this visual
		// does not own.
		if( isActive && accumulateInTexture && wasPaused != isPaused && cur != null ) {
			if( isPaused ) {
				cur.targetTexture = renderTextureOffscreen;
			} else {
				cur.targetTexture = renderTexture;
			}
		}
	}
	
	
	// Use this for initialization
	private void Start()
	{
		// A missing plane is logged rather than thrown; later code checks flatPlane for null and
		// falls back to line drawing.
		flatPlane = GameObject.FindGameObjectWithTag("FlatPlane");
		
		if( flatPlane == null ) {
			Debug.Log( "ERROR - No flat plane was found for rendering in visual: " + nameDisplay );
		} else {
			flatPlane.renderer.enabled = false;
		}
		
		// These multipliers run once in Start and compound on the inspector values, so calling
		// this again would shrink or grow settings further.
		if( MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD ) {
			// Perf? Adjust some settings to make them run a bit slower and with less particles
			for( int nI = 0; nI < circles.Length; ++nI ) {
				circles[nI].minSleepTimeOnParticles *= 0.4f;
				circles[nI].maxSleepTimeOnParticles *= 0.4f;
				circles[nI].minMoveInTimeOfParticles = 0.2f;
				circles[nI].maxMoveInTimeOfParticles = 0.4f;
				// Truncating to int can reach 0 points, e.g. 3 * 0.25 = 0.75 becomes 0.
				circles[nI].numPointsInsideCircle = (int)( 0.25f * circles[nI].numPointsInsideCircle );
				circles[nI].minOutVelOfParticles = 0.5f * circles[nI].minOutVelOfParticles;
				circles[nI].maxOutVelOfParticles = 0.5f * circles[nI].maxOutVelOfParticles;
			}
		} else if( MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_NEW ) {
			
			// Perf? Adjust some settings to make them run a bit slower and with less particles
			for( int nI = 0; nI < circles.Length; ++nI ) {
				circles[nI].minSleepTimeOnParticles *= 0.6f;
				circles[nI].maxSleepTimeOnParticles *= 0.6f;
				circles[nI].minMoveInTimeOfParticles = 0.2f;
				circles[nI].maxMoveInTimeOfParticles = 0.4f;
				circles[nI].pointWidthMax += 2;
				circles[nI].pointWidthMin += 2;
				circles[nI].numPointsInsideCircle = (int)( 0.65f * circles[nI].numPointsInsideCircle );
			}
		
		} else if( MeUtils.currentDeviceType == MeUtils.DeviceType.IPAD3 ) {
			
			// Perf? Adjust some settings to make them run a bit slower and with less particles
			for( int nI = 0; nI < circles.Length; ++nI ) {
				circles[nI].pointWidthMax = (int)( 2f * circles[nI].pointWidthMax );
				circles[nI].pointWidthMin = (int)( 2f * circles[nI].pointWidthMin );
				circles[nI].numPointsInsideCircle = (int)( 1.5f * circles[nI].numPointsInsideCircle );
				// The move-out times are truncated to whole seconds, e.g. 4 * 1.3 = 5.2 becomes 5.
				circles[nI].minMoveOutTimeOfParticles = (int)( 1.3f * circles[nI].minMoveOutTimeOfParticles );
				circles[nI].maxMoveOutTimeOfParticles = (int)( 1.3f * circles[nI].maxMoveOutTimeOfParticles );
				circles[nI].minOutVelOfParticles = 1.8f * circles[nI].minOutVelOfParticles;
				circles[nI].maxOutVelOfParticles = 1.8f * circles[nI].maxOutVelOfParticles;
			}
			
		} else {
			// Nothing needed right now?
			// We currently just use all the hardcoded defaults.
		}
	}
	
	public override void SetDesiredLength( float newValue ) {
		base.SetDesiredLength( newValue );
		for( int nI = 0; nI < circles.Length; ++nI ) {
			circles[nI].SetMaxVisDuration( maxDesiredLength );
		}
	}
	
	public override void DoUpdate( float timeDelta ) {
		base.DoUpdate( timeDelta );
		
		float realTimeDelta = timeDelta;
		// Movement uses the clamped step so a long frame, e.g. 0.2 s, moves particles only 1/30 s,
		// while colour timing still gets the real delta.
		float clampedTimeDelta = Mathf.Min( timeDelta, ( 1f / 30f ) ); // Time Clamped at max to 30 fps
		
		
		// Update our circles
		for( int nI = 0; nI < circles.Length; ++nI ) {
			circles[nI].DoUpdate( clampedTimeDelta, realTimeDelta );
		}
	}
	
}
