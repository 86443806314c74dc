/*
 * An animatable that tints a camera's background from image states. The colour snaps at time index
 * 0; at any other index it cross-fades over colorBlendTimeLength seconds as DoUpdate is called.
 */
using UnityEngine;

public class LbAnimatableBackground : LbAnimatableBase
{
	public Camera backgroundCamera;
	
	public float colorBlendTimeLength = 0.5f;
	
	/// <summary>
	/// Seconds left in the current fade; zero means no fade is running.
	/// </summary>
	private float colorBlendCountDown = 0f;
	
	[HideInInspector]
	public Color colorCurrent = Color.white;
	private Color colorFrom = Color.white;
	private Color colorTo = Color.white;
	
	/// <summary>
	/// Left empty so the background is never hidden.
	/// </summary>
	public override void Hide( bool toHide )
	{
	}
	
	public override void DoUpdate(float timeNew, float timeDelta, int oldTimeIndex, int curTimeIndex)
	{
		if(colorBlendCountDown > 0)
		{
			// Uses the absolute delta, so the fade also advances when time runs backwards.
			float actualDelta = (timeDelta > 0) ? timeDelta : timeDelta * -1f;
			colorBlendCountDown -= actualDelta;
			colorBlendCountDown = Mathf.Max(0f, colorBlendCountDown);
			
			// Runs from 1 down to 0, and colorTo and colorFrom are swapped in the Lerp, so the
			// colour moves from colorFrom to colorTo. For example, a length of 0.5 with 0.3 left
			// gives 0.6, a mix that is 60% colorFrom.
			float blendAmount = colorBlendCountDown / colorBlendTimeLength;
			colorCurrent = Color.Lerp(colorTo, colorFrom, blendAmount);
			UpdateCamera();
		}
		else if(curTimeIndex == 0 || oldTimeIndex == 0)
		{
			UpdateCamera();
		}
	}
			
	private void UpdateCamera()
	{
		if(backgroundCamera != null)
		{
			backgroundCamera.backgroundColor = colorCurrent;
		}
	}

	public override bool IsSupportsImageState()
	{
		return true;
	}
	
	public override void SetStateImage(LbAnimStateImage newState, int timeIndex)
	{
		if(newState == null)
		{
			return;
		}
		
		// A state with the same colour as the current one starts no fade.
		if(newState.theColor != colorCurrent)
		{
			if(timeIndex == 0)
			{
				colorFrom = newState.theColor;
				colorTo = newState.theColor;
				colorCurrent = newState.theColor;
				UpdateCamera();
			}
			else
			{
				colorFrom = colorCurrent;
				colorTo = newState.theColor;
				colorBlendCountDown = colorBlendTimeLength;
			}
		}
	}
}
