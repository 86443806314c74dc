/*
 * Base component for objects driven by the animation timeline. By default Hide toggles every child
 * renderer, and the update and state hooks do nothing. Image and face states are reported as
 * unsupported until a subclass overrides both the check and the setter.
 */
using UnityEngine;

public class LbAnimatableBase : MonoBehaviour
{
	[HideInInspector]
	public LbAnimObject myParent;

	public virtual void PostReloadSetup()
	{
	}
	
	public virtual void Hide(bool toHide)
	{
		bool foundRenderers = false;
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer aRenderer in renderers)
		{
			aRenderer.enabled = !toHide;
			foundRenderers = true;
		}		
		
		// An object with no renderers is hidden by deactivating its whole hierarchy instead.
		if(!foundRenderers)
		{
			transform.gameObject.SetActiveRecursively(!toHide);
		}
	}

	public virtual void DoUpdate(float timeNew, float timeDelta, int oldTimeIndex, int curTimeIndex)
	{
	}
	
	public virtual bool IsSupportsImageState()
	{
		return false;	
	}
	
	public virtual void SetStateImage(LbAnimStateImage newState, int timeIndex)
	{
	}
	
	public virtual bool IsSupportsFaceState()
	{
		return false;		
	}	
	
	public virtual void SetStateFace(LbAnimStateFace newState)
	{
	}
}
