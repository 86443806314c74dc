/*
 * Spawns copies of the configured particle prefabs while the visual is active, and pauses them by
 * turning their emitters off. ResetInternals replaces any existing copies with new ones, but only
 * while active. SetActive spawns copies on activation and destroys them on deactivation, and
 * SetPaused passes the pause state on to every emitter in each copy's hierarchy.
 */
using UnityEngine;

public class MeVisualParticles : MeVisualBase {
	public Transform[] particleSystems;
	
	private Transform[] particleInstances;
	
	//--------------------------------------------------------
	override public void ResetEverything() {
		base.ResetEverything();
		ResetInternals();
	}
	//--------------------------------------------------------
	private void ResetInternals()
	{
		// The old copies are destroyed first, so repeated resets don't pile them up.
		DeleteAllParticleInstances();	
		
		if(isActive)
		{
			particleInstances = new Transform[particleSystems.Length];
			
			for(int i=0; i<particleSystems.Length; i++)
			{
				Transform particleObject = Instantiate(particleSystems[i]) as Transform;
				particleInstances[i] = particleObject;
			}
			
			// The new emitters take the current pause state.
			PauseAllParticles(isPaused);
		}
	}

	public override void DoJumpToTime(float newTime, float deltaTime) {
		timeCurrent = newTime;
	}

	//--------------------------------------------------------
	override public void  SetActive(bool newValue, float timeOffset) {
		bool oldValue = this.isActive;
		base.SetActive(newValue,timeOffset);
		
		if(this.isActive == oldValue) return; //no change
		if(newValue) {
			ResetInternals();
			// The base SetActive has already paused the visual, so the new copies start with their
			// emitters off.
			SetPaused(true);
		} else {
			DeleteAllParticleInstances();
		}
	}
	
	protected override void SetPaused(bool newValue) {
		base.SetPaused(newValue);
		PauseAllParticles(isPaused);
	}
	//--------------------------------------------------------
	private void PauseAllParticlesAndChildren(Transform particleObject, bool paused)
	{
		if(particleObject != null)
		{
			// This switches only the emitter on the given object itself, not those of its
			// children.
			ParticleEmitter emitter = particleObject.GetComponent<ParticleEmitter>();
			if(emitter != null)
			{
				emitter.enabled = !paused;
			}
		}
	}
	
	//--------------------------------------------------------
	private void PauseAllParticles(bool paused)
	{
		if(particleInstances != null)
		{
			for(int i=0; i<particleInstances.Length; i++)
			{
				// This also collects emitters on child objects, so nested systems pause as well.
				ParticleEmitter[] emitters = particleInstances[i].GetComponentsInChildren<ParticleEmitter>();
				foreach(ParticleEmitter emitter in emitters)
				{
					emitter.enabled = !paused;
				}
			}
		}
	}
	
	//--------------------------------------------------------
	private void DeleteAllParticleInstances()
	{
		if(particleInstances != null)
		{
			for(int i=0; i<particleInstances.Length; i++)
			{
				// Each copy's GameObject is destroyed and the array is cleared, so a second call
				// does nothing.
				GameObject.Destroy(particleInstances[i].gameObject);
				particleInstances[i] = null;
			}
			particleInstances = null;
		}
	}
}
