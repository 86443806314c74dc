/*
 * Runs one meditation by driving its voice track, music, visual and chapter animation from a
 * shared clock. While active and not paused, each Update advances timeCurrent by the frame time
 * times devPlaySpeed and ducks the music while a voice plays. It passes the same delta to every
 * present component and decides from myEndMode whether the session is done. Completion starts a
 * 0.6 s audio fade, after which MeditationManager is told. Pausing, jumping, resolution changes
 * and activation are passed on to the same components, and jumps are only accepted while paused.
 */
using UnityEngine;

public class MeditationBase : MeScriptBase {

	public MeVoiceTrack[] voiceTracks;
	public MeVoiceTrack voiceTrackDefault;
	[HideInInspector]
	public MeVoiceTrack voiceTrackCurrent;

	public MeVisualBase visualDefault;
	[HideInInspector]
	public MeVisualBase visualCurrent = null;

	public MeMusicBase musicDefault;
	[HideInInspector]
	public MeMusicBase musicCurrent = null;

	public LbChapterAnim animCurrent = null;

	float m_userVolumeVoice = 1.0f;
	public float userVolumeVoice {
		get { return m_userVolumeVoice; }
		set { SetUserVolumeVoice(value); }
	}
	public float defaultUserVolumeVoice = 1.0f;

	float m_userVolumeMusic = 1.0f;
	public float userVolumeMusic {
		get { return m_userVolumeMusic; }
		set { SetUserVolumeMusic(value); }
	}
	public float defaultUserVolumeMusic = 1.0f;

	/// <summary>
	/// Music ducking factor, kept between 0.35 and 1. It falls by 1.3/3 per second while a voice
	/// plays and rises by 0.65/4 per second otherwise, so a full dip takes 1.5 s and the recovery 4
	/// s.
	/// </summary>
	float curMusicVoiceModifier;

	public enum MedEndMode {
		DEFAULT,
		WHEN_VOICES_DONE,
		FIXED_DURATION
	};

	public MedEndMode myEndMode = MedEndMode.DEFAULT;

	bool isFadingOut = false;
	float fadeOutCountDownTimer = 0.6f;
	float fadeOutCountDownDuration = 0.6f;

	float maxVoiceDuration = 0f;

	/// <summary>
	/// Used as the end time only in FIXED_DURATION; the other modes take their length from the
	/// music and voice.
	/// </summary>
	public float maxMeditationLength = 300f;
	[HideInInspector]
	public float maxComputedLength = 0f;

	//this is to be used ONLY BY DEVELOPERS for fast-forwarding meditation
    [HideInInspector]
    public float devPlaySpeed = 1f;


	//Used so that we know the max length of a voice track...
	public float GetMaxVoiceDuration() {
		return maxVoiceDuration;
	} 



	public float timeCurrent { get; set; }

	bool m_isPaused = false;
	/// <summary>
	/// Unpausing is refused while inactive, but pausing is always accepted. Every accepted set
	/// pushes the state to all components, even if it did not change.
	/// </summary>
	public bool isPaused {
		get { return m_isPaused; } 
		set { 
			if( !isActive && value == false ) {
				Debug.Log("Meditation["+name+"] tried to set isPaused to false when not active.");
				return;
			}
			m_isPaused = value;
			SetPaused(m_isPaused);
		}
	} 
	
	// Use this for initialization
	void Start() {
		timeCurrent = 0f;
		musicCurrent = musicDefault;
		visualCurrent = visualDefault;
		voiceTrackCurrent = voiceTrackDefault;
		
		curMusicVoiceModifier = 1.0f;

		userVolumeMusic = defaultUserVolumeMusic;
		userVolumeVoice = defaultUserVolumeVoice;

		ResetEverything();
		
	} 

	void Update() {
		DoUpdate();
	} 

	//To be called by MeInteractive when d/e-activating, reseting started, etc.
	public void ResetDefaults() {
		timeCurrent = 0f;
		musicCurrent = musicDefault;
		visualCurrent = visualDefault;
		voiceTrackCurrent = voiceTrackDefault;

		userVolumeMusic = defaultUserVolumeMusic;
		userVolumeVoice = defaultUserVolumeVoice;
	} 

	/// <summary>
	/// Applies m_isPaused, already stored by the isPaused setter, to the shared voice audio source
	/// and each present component; resuming plays the source only when it has a clip.
	/// </summary>
	protected virtual void SetPaused(bool newValue) {
		MeditationManager med = MeditationManager.GetInstance();
		if( m_isPaused ) {
			med.voiceAudioSource.Pause();
		} else {
			if( med.voiceAudioSource.clip != null ) {
				med.voiceAudioSource.Play();
			}
		}
		
		if( voiceTrackCurrent != null ) {
			voiceTrackCurrent.isPaused = m_isPaused;
		}
		if( visualCurrent != null ) {
			visualCurrent.isPaused = m_isPaused;
		}
		if( musicCurrent != null ) {
			musicCurrent.isPaused = m_isPaused;
		}
		if( animCurrent != null) {
			animCurrent.isPaused = m_isPaused;
		}
	} 

	public void SetUserVolumeMusic(float newValue) {
		m_userVolumeMusic = newValue;
	} 
	public void SetUserVolumeVoice(float newValue) {
		m_userVolumeVoice = newValue;
	} 

	protected virtual void DoUpdate() {

		if( isActive && !isPaused ) {
			float scaledDeltaTime = Time.deltaTime*devPlaySpeed;

			timeCurrent += scaledDeltaTime;

			// At a voice volume of 0.05 or less the music is not ducked at all.
			const float ENFORCED_VOICE_MAX = 0.05f;

			float fadeOutAudioScalar = 1f;
			// The fade scalar falls linearly from 1 to 0; with 0.3 s left of 0.6 s it is 0.5.
			if( isFadingOut ) {
				fadeOutCountDownTimer -= scaledDeltaTime;
				fadeOutAudioScalar = fadeOutCountDownTimer/fadeOutCountDownDuration;
				fadeOutAudioScalar = Mathf.Clamp(fadeOutAudioScalar, 0.0f, 1.0f);
			}

			if( voiceTrackCurrent != null ) {
				
				//VOICE VOLUME
				if( userVolumeVoice <= ENFORCED_VOICE_MAX ) {
					curMusicVoiceModifier = 1.0f;
				} else if( !isFadingOut &&
						  voiceTrackCurrent.IsCurrentlyPlayingVoice() ) {
					curMusicVoiceModifier -= scaledDeltaTime * (1.3f/3f);
				} else if( !isFadingOut ) {
					curMusicVoiceModifier += scaledDeltaTime * (0.65f/4f);
				}
				// While fading out only the low-volume branch can change the factor, so the fade
				// scales the music from a held duck level.
				curMusicVoiceModifier = Mathf.Clamp(curMusicVoiceModifier,0.35f,1.0f);
				voiceTrackCurrent.userVolume = userVolumeVoice;
				
				voiceTrackCurrent.DoUpdate(scaledDeltaTime);

			} 

			if( visualCurrent != null ) {
				visualCurrent.DoUpdate( scaledDeltaTime );
			} 

			if( musicCurrent != null ) {
				// Example: music volume 0.8, halfway through the fade and fully ducked, gives 0.8
				// × 0.5 × 0.35 = 0.14.
				musicCurrent.volumeMeditationModifier = (userVolumeMusic*fadeOutAudioScalar)*curMusicVoiceModifier;
				musicCurrent.DoUpdate(scaledDeltaTime);
			}

			if( animCurrent != null ) {
				animCurrent.DoUpdate( scaledDeltaTime);
			}


			//Determine if we're done or not, count down when we are done...
			bool didFinishVoice = true;
			if( voiceTrackCurrent != null ) {
				// Without a voice track the voice counts as finished, but a track with no segments
				// never does.
				didFinishVoice = ( voiceTrackCurrent.segments.Length > 0 ) &&
								 voiceTrackCurrent.isCompletelyFinished;
			}
			bool didFinishMusic = true;
			if( musicCurrent != null ) {
				didFinishMusic = musicCurrent.isFinishedPlayingSong;
			}
			bool timeOver = timeCurrent > maxMeditationLength;
			
			bool didFinish = false;
			if( myEndMode == MedEndMode.DEFAULT ) {
				didFinish = didFinishMusic && didFinishVoice;
			} else if( myEndMode == MedEndMode.FIXED_DURATION ) {
				didFinish = timeOver;
			} else if( myEndMode == MedEndMode.WHEN_VOICES_DONE ) {
				didFinish = didFinishVoice;
			}


			// Once fading, the finish test is no longer consulted; the manager is notified when
			// the countdown reaches zero.
			if( isFadingOut ) {
				if( fadeOutCountDownTimer <= 0.0f ) {
					MeditationManager medMan = MeditationManager.GetInstance();
					medMan.HandleFinishedMeditation( this );
				}
			} 
			//If we're done, or past the meditation end point...
			else if( didFinish ) {
				isFadingOut = true;
				fadeOutCountDownTimer = fadeOutCountDownDuration;
			} 
		}
	} 

	/// <summary>
	/// The target is clamped to 0 through maxComputedLength. Components receive the new time plus
	/// old minus new, so jumping back from 120 to 90 passes 90 and 30.
	/// </summary>
	public virtual void DoJumpToTime( float newTime ) {
		if( isActive && isPaused ) {
			
			newTime = Mathf.Clamp(newTime,0f,maxComputedLength);
			
			float timeDelta = timeCurrent - newTime;
			timeCurrent = newTime;

			if( voiceTrackCurrent != null ) {
				voiceTrackCurrent.DoJumpToTime(timeCurrent,timeDelta);
			}
			if( visualCurrent != null ) {
				visualCurrent.DoJumpToTime(timeCurrent,timeDelta);
			}
			if( musicCurrent != null ) {
				musicCurrent.DoJumpToTime(timeCurrent,timeDelta);
			}
			if( animCurrent != null ){ 
				animCurrent.DoJumpToTime( timeCurrent, timeDelta );
			}
		}

	} 

	public virtual void HandleResolutionChange() {
		if( visualCurrent != null ) {
			visualCurrent.HandleResolutionChange();
		}
		if( animCurrent != null ) {
			animCurrent.HandleResolutionChange();
		}
	}

	public MeVisualBase GetCurVisual() {
		return visualCurrent;
	}

	public MeMusicBase GetCurMusic() {
		return musicCurrent;
	}

	public LbChapterAnim GetCurAnim() {
		return animCurrent;
	}

	/// <summary>
	/// Null is ignored; the outgoing track is paused and deactivated, and the new one is activated
	/// at timeCurrent and given the current pause state.
	/// </summary>
	public void ChangeCurMusic(MeMusicBase newMusic) {
		if( newMusic == null ) {
			return;
		}
		if( musicCurrent != null ) {
			musicCurrent.isPaused = true;
			musicCurrent.SetActive(false,0.0f);
		}

		musicCurrent = newMusic;
		musicCurrent.SetActive(isActive,timeCurrent);
		musicCurrent.isPaused =isPaused;
	}

	/// <summary>
	/// Null is ignored. The length is recomputed while the old visual is still current, so the new
	/// visual is given maxComputedLength explicitly before it is activated.
	/// </summary>
	public void ChangeCurVisual(MeVisualBase newVisual) {
		if( newVisual == null ) {
			return;
		}

		if( visualCurrent != null ) {
			visualCurrent.isPaused = true;
			visualCurrent.SetActive( false, 0f);
		}

		RecomputeMaxComputedLength();
		newVisual.SetDesiredLength(maxComputedLength);

		visualCurrent = newVisual;
		visualCurrent.SetActive(isActive,timeCurrent);
		visualCurrent.isPaused = isPaused;
	} 

	/// <summary>
	/// Pausing first lets the setter propagate the pause. Visual and animation receive the previous
	/// computed length here and the fresh one from the final RecomputeMaxComputedLength.
	/// </summary>
	public virtual void ResetEverything() {
		isPaused = true;
		timeCurrent = 0f;
		isFadingOut = false;
		
		if( voiceTrackCurrent != null ) {
			voiceTrackCurrent.ResetEverything();
		}
		if( musicCurrent != null ) {
			musicCurrent.ResetEverything();
		}
		if( visualCurrent != null ) {
			visualCurrent.SetDesiredLength(maxComputedLength);
			visualCurrent.ResetEverything();
		}
		if( animCurrent != null ) {
			animCurrent.SetDesiredLength(maxComputedLength);
			animCurrent.ResetEverything();
		}

		RecomputeMaxComputedLength();
	} 

	/// <summary>
	/// Example: music 240 s and voice 300 s give 300 in both DEFAULT and WHEN_VOICES_DONE, and
	/// maxMeditationLength in FIXED_DURATION; the result is also pushed to the visual and
	/// animation.
	/// </summary>
	public float RecomputeMaxComputedLength() {
		maxComputedLength = 0f;
		float musicLength = musicCurrent != null ? musicCurrent.GetMusicLength() : 0.0f;
		float voiceLength = voiceTrackCurrent != null ? voiceTrackCurrent.totalDuration : 0.0f;
		
		if( myEndMode == MedEndMode.DEFAULT ) {
			maxComputedLength = Mathf.Max(musicLength,voiceLength);
		} else if( myEndMode == MedEndMode.FIXED_DURATION ) {
			maxComputedLength = maxMeditationLength;
		} else if( myEndMode == MedEndMode.WHEN_VOICES_DONE ) {
			maxComputedLength = voiceLength;
		}
		
		if( visualCurrent != null ) {
			visualCurrent.SetDesiredLength(maxComputedLength);
		}
		if( animCurrent != null ) {
			animCurrent.SetDesiredLength(maxComputedLength);
		}
		
		return maxComputedLength;
	} 

	/// <summary>
	/// Nothing past the base call happens unless isActive actually changed. Then everything is
	/// reset and paused, and the clock is set to timeOffset after the reset has zeroed it. Duck and
	/// play speed return to 1, and each component is switched the same way and left paused.
	/// </summary>
	public override void SetActive( bool newValue, float timeOffset) {
		bool oldValue = isActive;
		
		base.SetActive (newValue, timeOffset);
		if( isActive == oldValue ) {
			return;
		}
		
		ResetEverything();
		isPaused = true;
		
		this.timeCurrent = timeOffset;
		this.curMusicVoiceModifier = 1f;
		
		this.devPlaySpeed = 1.0f;
		
		if( voiceTrackCurrent != null ) {
			voiceTrackCurrent.SetActive( newValue, timeOffset);
			voiceTrackCurrent.isPaused = true;
		}

		if( visualCurrent != null ) {
			visualCurrent.SetActive(newValue,timeOffset);
			visualCurrent.isPaused = true;
		}

		if( musicCurrent != null ) {
			musicCurrent.SetActive(newValue,timeOffset);
			// Music starts at the plain user volume, without duck or fade.
			musicCurrent.volumeMeditationModifier = m_userVolumeMusic;
			musicCurrent.isPaused = true;
		}

		if( animCurrent != null ) {
			animCurrent.SetActive(newValue,timeOffset);
			animCurrent.isPaused = true;
		}
		
		RecomputeMaxComputedLength();
	}

}
