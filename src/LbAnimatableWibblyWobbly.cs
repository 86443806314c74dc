/*
 * An animatable that makes its parent pulse in size by writing myParent.scaleAdditionalModifier on
 * each DoUpdate. It cycles x and y between wibbleScaleMin and wibbleScaleMax times curImageSize
 * with quadratic easing, and keeps z at 1. PostReloadSetup gives each instance a random phase, and
 * curImageSize eases between two sizes while imageSizeBlendCountDown runs down.
 */
using UnityEngine;

public class LbAnimatableWibblyWobbly : LbAnimatableBase
{
	public float imageSizeBlendTimeLength = 1f;
	
	public float wibbleScaleTimeToLoop = 0.75f;
	public float wibbleScaleMin = 0.66f;
	public float wibbleScaleMax = 1.33f;
	
	public float wobbleMovementTimeToLoopX = 2.5f;
	public float wobbleMovementTimeToLoopY = 2.9f;
	public float wobbleMovementMin = -15f;
	public float wobbleMovementMax = 15f;
	
	private float imageSizeBlendCountDown = 0f;

	private float randomOffset1 = 0f;
	
	private float curImageSizeFrom = 1f;
	private float curImageSizeTo = 1f;
	private float curImageSize = 1f;
	
	public override void Hide( bool toHide )
	{
		base.Hide(toHide);
	}
	
	public override void PostReloadSetup()
	{
		// Shifts this instance's pulse phase by a random amount of up to one loop length.
		randomOffset1 = Random.Range(0f, Mathf.Abs(wibbleScaleTimeToLoop));
	}
	
	public override void DoUpdate(float timeNew, float timeDelta, int oldTimeIndex, int curTimeIndex)
	{
		// Without a parent there is nothing to scale.
		if(myParent == null)
		{
			return;
		}
		
		if(imageSizeBlendCountDown > 0)
		{
			// Takes the absolute delta, so the size blend also advances when time runs backwards.
			float actualDelta = (timeDelta > 0) ? timeDelta : timeDelta * -1f;
			imageSizeBlendCountDown -= actualDelta;
			imageSizeBlendCountDown = Mathf.Max(0f, imageSizeBlendCountDown);
			
			// The blend runs from 1 to 0, so the size moves from curImageSizeFrom to
			// curImageSizeTo.
			float blendAmount = imageSizeBlendCountDown / imageSizeBlendTimeLength;
			blendAmount = MeEasing.EaseInOut(blendAmount, MeEasingType.Quadratic);
			curImageSize = Mathf.Lerp(curImageSizeTo, curImageSizeFrom, blendAmount);
		}	
		
		// wibble		
		float t = ((timeNew + randomOffset1) % wibbleScaleTimeToLoop) / wibbleScaleTimeToLoop;
		// The phase t above is the fraction of the current loop. For example, a loop of 0.75 with
		// timeNew plus offset of 0.9 gives t = 0.2.
		float wibbleValue = 0f;
		// The first half of the loop eases the scale up from the minimum using t·2. The second
		// half brings it back down using (1 − t)·2, so the cycle mirrors around t = 0.5.
		if(t >= 0.5f)
		{
			float t2 = MeEasing.EaseOut((1f - t) * 2f, MeEasingType.Quadratic);
			wibbleValue = Mathf.Lerp(curImageSize * wibbleScaleMin, curImageSize * wibbleScaleMax, t2);
		}
		else
		{
			float t2 = MeEasing.EaseIn(t*2f, MeEasingType.Quadratic);
			wibbleValue = Mathf.Lerp(curImageSize * wibbleScaleMin, curImageSize * wibbleScaleMax, t2);
		}
		
		myParent.scaleAdditionalModifier = new Vector3(wibbleValue, wibbleValue, 1f);				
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
	}
}
