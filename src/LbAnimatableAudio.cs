/*
 * An animatable that plays its clip once through the manager's UI audio source each time it is
 * shown.
 */
using UnityEngine;

public class LbAnimatableAudio : LbAnimatableBase
{
	public AudioClip audioFile;
	
	/// <summary>
	/// Hiding does nothing, and the base renderer toggling is not used.
	/// </summary>
	public override void Hide(bool toHide)
	{
		MeditationManager aManager = MeditationManager.GetInstance();
		if(!toHide && audioFile != null && aManager != null)
		{
			aManager.uiAudioSource.PlayOneShot(audioFile);
		}
	}
}
