/*
 * An animatable character that shows or hides a listed set of renderers. An image state plays a
 * named animation clip, and a face state picks a cell from a texture atlas grid of facesAcross by
 * facesDown. The latest image and face states are kept, but DoUpdate does nothing, so changes
 * happen only when the setters are called.
 */
using UnityEngine;

public class LbAnimatableCharacter : LbAnimatableBase
{
	public Renderer[] renderers;
	public Renderer faceMaterialRenderer;
	
	[HideInInspector]
	private LbAnimStateImage currentStateImage;
	[HideInInspector]
	private LbAnimStateFace currentStateFace;
	
	public int facesAcross = 4;
	public int facesDown = 4;

	[HideInInspector]	
	private string currentCharacterAnim = string.Empty;
	
	public override void Hide( bool toHide )
	{
		bool showHide = !toHide;
		
		if(gameObject.renderer != null)
		{
			gameObject.renderer.enabled = showHide;
		}
		
		if(faceMaterialRenderer != null)
		{
			faceMaterialRenderer.enabled = showHide;
		}
		
		// The renderers array itself must be assigned; null entries inside it are skipped.
		for(int i = 0; i < renderers.Length; i++)
		{
			if(renderers[i] != null)
			{
				renderers[i].enabled = showHide;
			}
		}
	}
	
	public override void DoUpdate(float timeNew, float timeDelta, int oldTimeIndex, int curTimeIndex)
	{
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
		
		currentStateImage = newState;
		string newAnimType = currentStateImage.dataString1;
		if(gameObject.animation != null)
		{
			// Playback is stopped and restarted only when the clip name changes, so repeating the
			// same state does not rewind the clip.
			if(currentCharacterAnim != newAnimType)
			{
				gameObject.animation.Stop();
				gameObject.animation.Play(newAnimType);
				currentCharacterAnim = newAnimType;				
			}
		}
		else if(newAnimType != string.Empty)
		{
			Debug.LogError("Attempting to change to animation[" + newAnimType + "] on obj[" + name + "] - WITHOUT an animation object.");
		}
	}
	
	public override bool IsSupportsFaceState()
	{
		return true;
	}
	
	public override void SetStateFace(LbAnimStateFace newState)
	{
		if(newState == null)
		{
			return;
		}
		
		currentStateFace = newState;
		if(faceMaterialRenderer != null)
		{
			// Offsets step by one cell per index and are negative in y, which moves down the
			// atlas. For example, with a 4×4 grid, dataIntX 2 and dataIntY 1 give an offset of
			// (0.5, -0.25).
			float offX = currentStateFace.dataIntX * (1f / (float)facesAcross);
			float offY = (currentStateFace.dataIntY * (-1f / (float)facesDown));
			faceMaterialRenderer.material.mainTextureOffset = new Vector2(offX, offY);
		}
	}
}
