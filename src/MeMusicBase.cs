using UnityEngine;

public class MeMusicBase : MeScriptBase
{
	public float delayTime;
	
	/// <summary>
	/// The audio file last loaded by DoPostActivate, DoJumpToTime, etc. for background music
	/// </summary> 
    public AudioClip audioFile;

	/// <summary>
	/// Gets or sets the duration in seconds of this background music clip.
	/// </summary>
	[HideInInspector]
    public float audioFileLength = 0.0f;

	/// <summary>
	/// Gets or sets the file name of the sound to play. In the editor it's converted to audioFile.  NOTE: Only load via Resources path.
	/// </summary>
	public string audioFileName = string.Empty;

	/// <summary>
	/// The maximum duration of the background music.
	/// </summary>
	public float musicMaxDuration = 300.0f;
    
	/// <summary>
	/// Gets a value indicating whether this background music object is completely finished playing.
	/// </summary>
	[HideInInspector]
    public bool isFinishedPlayingSong = false;
    
    /// <summary>
    /// The volume of our music.  Prefer to use this over myAudioSource.volume.
    /// </summary>
    private float m_volume = 1.0f;

	/// <summary>
	/// The volume meditation modifier.
	/// </summary>
	private float m_volumeMeditationModifier = 1.0f;
    
	public float timeCurrent
	{
		get;
		set;
	}
	
	private bool isApplicationPaused = false;
	
	/// <summary>
	/// Our internal value for isPaused.
	/// </summary>
	private bool m_isPaused = false;

	/// <summary>
	/// Pauses the music.
	/// </summary>
	public bool isPaused
	{
		get
		{
			return m_isPaused;
		}
		set
		{
			SetPaused(value);
		}
	}

	/// <summary>
	/// Meditation sets this modifier to the user's music volume preference.
	/// </summary>
	public float volume
	{
		get
		{
			return m_volume;
		}
		set
		{
			if (m_volume != value)
			{
                m_volume = value;
				InternalSetVolume();
			}
		}
	}

	/// <summary>
	/// Gets or sets the volume meditation modifier.
	/// </summary>
	[HideInInspector]
	public float volumeMeditationModifier
	{
		get
		{
			return m_volumeMeditationModifier;
		}
		set
		{
			if (m_volumeMeditationModifier != value)
			{
				m_volumeMeditationModifier = value;
                InternalSetVolume();
			}
		}
	}

	/// <summary>
	/// Override for Unity's override, which returns the name.
	/// </summary>
	public override string ToString()
	{
		return name;
	}
	
	void Start()
	{
		isApplicationPaused = false;
		ResetEverything();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		timeCurrent += timeDelta;
		MeditationManager meditationManager = MeditationManager.GetInstance();
		// The music source stopping while the app is backgrounded is not treated as the end of the
		// song; only a stop while the app is in the foreground sets the finished flag.
		if (meditationManager.musicAudioSource.isPlaying == false && isApplicationPaused == false)
		{
            isFinishedPlayingSong = true;
		}
	}

    public virtual void DoJumpToTime(float newTime, float deltaTime)
    {
		timeCurrent = newTime;
		MeditationManager meditationManager = MeditationManager.GetInstance();
		// Force the time of audio
		meditationManager.musicAudioSource.time = timeCurrent;
    }
	
	public virtual void ResetEverything()
	{
		// Pausing first stops the shared source before the time and finished flag are cleared.
		isPaused = true;
		timeCurrent = 0.0f;
		isFinishedPlayingSong = false;
		m_volumeMeditationModifier = 1.0f;
	}
    
	protected virtual void SetPaused(bool newValue)
	{
		MeditationManager meditationManager = MeditationManager.GetInstance();
		// Unpausing is refused while inactive; pausing is always accepted so a deactivated track
		// can still silence the shared source.
		if (!isActive && !newValue)
		{
			Debug.Log("Music[" + gameObject.name + "] tried to SetPaused(false) when not active.");
		}
		else
		{
			m_isPaused = newValue;
			
			if (m_isPaused)
			{
				// Pause and Play are skipped once the song has finished or no clip is assigned, so
				// a finished song is never restarted here.
				if (!isFinishedPlayingSong && meditationManager.musicAudioSource.clip != null)
				{
					meditationManager.musicAudioSource.Pause();
				}
			}
			else
			{
				if (!isFinishedPlayingSong && meditationManager.musicAudioSource.clip != null)
				{
					meditationManager.musicAudioSource.Play();
				}
			}
		}
	}

	/// <summary>
	/// Internals the set volume. Meditation sets us.
	/// </summary>
	public virtual void InternalSetVolume()
	{
		// Effective volume is the user volume times the modifier, e.g. 0.8 * 0.5 = 0.4; it is only
		// pushed to the source while this object is active.
		float soundVolume = volume * m_volumeMeditationModifier;
		MeditationManager meditationManager = MeditationManager.GetInstance();
		if (isActive && meditationManager.musicAudioSource != null)
		{
			meditationManager.musicAudioSource.volume = soundVolume;
		}
	}

   public override void SetActive(bool newValue, float timeOffset)
    {
		bool oldValue = isActive;
		base.SetActive(newValue, timeOffset);
		// Repeated calls with the same active state return early, so clips are not reloaded or
		// unloaded twice.
		if (isActive == oldValue)
		{
			return;
		}
    
		MeditationManager meditationManager = MeditationManager.GetInstance();
		
       if (newValue)
       {
            // Active
            if (audioFileName != string.Empty && audioFile == null)
            {
                // Each one may have its own length.  Set them to what we find.
                audioFile = Resources.Load(audioFileName) as AudioClip;
                
                meditationManager.musicAudioSource.clip = audioFile;
                meditationManager.musicAudioSource.time = 0.0f;
				// The clip is only loaded when none is cached, so the length comes from the fresh
				// load; Resources.Load returns null for a bad name, which would throw here.
				audioFileLength = audioFile.length;
				InternalSetVolume();
            }
       }
       else
       {
  			// Not active
			audioFileLength = 0.0f;

			if (audioFile == meditationManager.musicAudioSource.clip)
			{
				meditationManager.musicAudioSource.Stop();
				meditationManager.musicAudioSource.clip = null;
			}
 
 			// Only clips loaded by name are dropped and unloaded; a clip assigned directly in the
 			// inspector is kept.
 			if (audioFileName != string.Empty && audioFile != null)
            {
				audioFile = null;
				Resources.UnloadUnusedAssets();
            }
		}
		
		// Every real activation change ends paused, unfinished and at the given offset, whichever
		// direction it went.
		isFinishedPlayingSong = false;
        isPaused = true;
		timeCurrent = timeOffset;
    }
	
	public void OnApplicationPause(bool pause)
	{
		isApplicationPaused = pause;
	}

	public float GetMusicLength()
	{
		if (audioFile != null)
		{
			return audioFile.length;
		}
		return 0.0f;
	}
}
