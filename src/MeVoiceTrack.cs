using UnityEngine;
using System;

/// <summary>
/// Me voice segment.  Actually a gap or a voice clip.
/// </summary>
[Serializable]
public class MeVoiceSegment
{
	/// <summary>
	/// Segment lifecycle: JUST_STARTED and WAITING_FOR_TIMER count down preDelayTime, PLAYING_CLIP
	/// runs until the voice source stops, POST_CLIP_BUFFER waits ENDCLIPBUFFER of silence, then
	/// FINISHED moves the track on.
	/// </summary>
	public enum MeSegmentState
	{
		NOT_ACTIVE,
		JUST_STARTED,
        WAITING_FOR_TIMER,
        PLAYING_CLIP,
        POST_CLIP_BUFFER,
        FINISHED
	}
	
	[HideInInspector]
	public MeSegmentState curState = MeSegmentState.NOT_ACTIVE;

	/// <summary>
	/// These things (me guided meditation script names) are in the Resources/ folder
	/// </summary>
	public AudioClip audioFile;

	public float preDelayTime = 0.05f;
	
	[HideInInspector]
	public float segmentDuration = 0.0f;
    
	/// <summary>
	/// Gets or sets the file name of the sound to play. In the editor it's converted to audioFile.  NOTE: Only load via Resources path.
	/// </summary>
    public string audioFileName = string.Empty;
    
	[HideInInspector]
	public float officialStartTime = 0;
	
	[HideInInspector]
	public float timeClipStartedPlaying = 0.0f;
	
	[HideInInspector]
	public float myCurTime = 0.0f;
	
	public override string ToString()
	{
		if (audioFile != null)
		{
			return audioFile.name;
		}
		return "(Unknown)";
	}
	
	public void MakeActive(float curParentTime, float startTimeWithinSegment)
	{
			officialStartTime = curParentTime;
			myCurTime = startTimeWithinSegment;
            timeClipStartedPlaying = 0.0f;
			
			MeditationManager meditationManager = MeditationManager.GetInstance();
			
			// Picks the state matching a position inside the segment so seeking lands mid-clip;
			// the layout is preDelayTime, then the clip, then ENDCLIPBUFFER.
			if (startTimeWithinSegment == 0.0f)
			{
				// Pre delay
				SetState(MeSegmentState.JUST_STARTED);	
			}
			else if (startTimeWithinSegment <= preDelayTime)
			{
				SetState(MeSegmentState.WAITING_FOR_TIMER);	// not there yet...
			}
			else if (audioFile == null)
			{
				SetState(MeSegmentState.FINISHED);				
			}
			else if (startTimeWithinSegment > preDelayTime && startTimeWithinSegment < preDelayTime + audioFile.length)
			{
				// We're right near, or in the middle of playing this clip.
				SetState(MeSegmentState.PLAYING_CLIP);
				
				// Resets to start so using startTimeWithinSegment as well
                timeClipStartedPlaying = preDelayTime;
				
				if (audioFile != meditationManager.voiceAudioSource.clip)
				{
					meditationManager.SetAudioClip(audioFile);
				}
				
				float startTimeWithinClip = startTimeWithinSegment - preDelayTime;
				
				meditationManager.voiceAudioSource.time = startTimeWithinClip;
				
				// The clip is positioned even while paused so that unpausing resumes from the
				// seeked spot.
				if (!meditationManager.IsPaused())
				{
					meditationManager.voiceAudioSource.Play();					
				}
			}
			else
			{
				// Past the end of the clip
				SetState(MeSegmentState.POST_CLIP_BUFFER);
			}
	}
		
	public void GotoTimeWithinSegment(float curParentTime, float startTimeWithinSegment)
	{
  	}
  	
	public void MakeNotActive()
	{
		MeditationManager meditationManager = MeditationManager.GetInstance();
		
		// Only stops the shared voice source if it still holds this segment's clip, so another
		// segment's playback is left alone.
		if (meditationManager.voiceAudioSource.clip == audioFile)
		{
			meditationManager.voiceAudioSource.Stop();
			meditationManager.SetAudioClip(null);
		}

		curState = MeSegmentState.NOT_ACTIVE;
	}
	
	public void SetState(MeSegmentState newState)
	{
		curState = newState;
	}

	public void DoUpdate(float timeDelta)
	{

		MeditationManager meditationManager = MeditationManager.GetInstance();
				
		myCurTime += timeDelta;
		
        if (curState == MeSegmentState.NOT_ACTIVE)
        {
            Debug.Log("Error: Trying to DoUpdate() on NOT_ACTIVE segment[" + ToString() + "]");
        }
        else if (curState == MeSegmentState.JUST_STARTED ||
                 curState == MeSegmentState.WAITING_FOR_TIMER)
        {
			// A segment without a clip is a pure gap; it finishes straight after the pre-delay
			// instead of the full duration.
			if (myCurTime > preDelayTime)
			{
				if (audioFile != null)
				{
					SetState(MeSegmentState.PLAYING_CLIP);
					
					timeClipStartedPlaying = myCurTime;
					
					meditationManager.SetAudioClip(audioFile);
					meditationManager.voiceAudioSource.Play();
					
				}
				else
				{
					SetState(MeSegmentState.FINISHED);
				}
			}
			else if (curState == MeSegmentState.JUST_STARTED)
			{
				SetState(MeSegmentState.WAITING_FOR_TIMER);
			}
		}
		else if (curState == MeSegmentState.PLAYING_CLIP)
		{
			// End of playback is detected from the source stopping, not from the clock, so pausing
			// the source does not end the clip early only while isPlaying stays true.
			if (meditationManager.voiceAudioSource.isPlaying == false)
			{
				meditationManager.SetAudioClip(null);
				SetState(MeSegmentState.POST_CLIP_BUFFER);
			}
		}
		else if (curState == MeSegmentState.POST_CLIP_BUFFER)
        {
        	// Uses the clip length, so this state must only be reached by segments with a clip.
        	if (myCurTime > timeClipStartedPlaying + audioFile.length + MeUtils.ENDCLIPBUFFER)
        	{
				SetState(MeSegmentState.FINISHED);
        	}
	    }
		else if (curState == MeSegmentState.FINISHED)
		{
			// Nothing
		}
		else
		{
			Debug.Log("Error.  Unknown curState in MeVoiceTrack - " + curState + ", " + ToString());
		}
	}

    // Called when JumpToTime
	public void Reset()
	{
		curState = MeSegmentState.NOT_ACTIVE;
		myCurTime = 0.0f;
        timeClipStartedPlaying = 0.0f;
		
		RecomputeDuration();
	}
	
	/// <summary>
	/// Duration is preDelayTime alone for a gap, else preDelayTime + clip length + ENDCLIPBUFFER;
	/// seeking relies on these sums.
	/// </summary>
	public void RecomputeDuration()
	{
		segmentDuration = preDelayTime;
		
		if (audioFile != null)
		{
			segmentDuration += audioFile.length;
			segmentDuration += MeUtils.ENDCLIPBUFFER;   // silence at the end
        }
	}
}

public class MeVoiceTrack : MeScriptBase
{
	/// <summary>
	///  used for both the editor ui and at runtime for Play()
	/// </summary>
    public Texture trackIcon;
    
	/// <summary>
	/// The voice segments.
	/// </summary>
    public MeVoiceSegment[] segments;
	
	/// <summary>
	/// The current segment we're in
	/// </summary>
	protected MeVoiceSegment curSegment = null;
	
	protected int curSegmentIndex = 0;

	/// <summary>
	/// Returns length in seconds of ALL voice segments.  Total duration of this voice track.  HideInInspector
	/// </summary>
	[HideInInspector]
	public float totalDuration = 0.0f;
	
	/// <summary>
	/// Gets a value indicating whether this voice track is completely finished
	/// </summary>
	[HideInInspector]
	public bool isCompletelyFinished = false;
	
    // Current position in audio we're playing in seconds
	public float timeCurrent
	{
		get;
		set;
	}
	
	/// <summary>
	/// Our internal value for isPaused.
	/// </summary>
	private bool m_isPaused = false;
	
	/// <summary>
	/// Pauses the voice track.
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
	/// Returns true if its currently voicing a voice file.
	/// </summary>
	public bool IsCurrentlyPlayingVoice()
	{
		bool result = false;
		if (curSegment != null && curSegment.curState == MeVoiceSegment.MeSegmentState.PLAYING_CLIP)
		{
			result = true;
		}
		return result;
	}

	[HideInInspector]
	public float userVolume = 1.0f;

    public override void DoUpdate(float timeDelta)
    {
		base.DoUpdate(timeDelta);
		timeCurrent += timeDelta;
		
		MeditationManager meditationManager = MeditationManager.GetInstance();
		// The user volume is reapplied every update, so any other volume set on the voice source
		// is overwritten.
		meditationManager.voiceAudioSource.volume = userVolume;
		
		if (isCompletelyFinished == false)
		{
			// A null segment after a loop back is resolved from the current time before updating.
			if (curSegment == null)
			{
				// JumpToTime is usually called first as timeCurrent = 0.0f is passed in.
				// This check is here for when we loop back to beginning
				// because nextscript doesn't call Reset on all targets any more.
				JumpToCorrectSegment(timeCurrent);			
			}
			
			if (curSegment != null)
			{
				curSegment.DoUpdate(timeDelta);

				if (curSegment.curState == MeVoiceSegment.MeSegmentState.FINISHED)
				{
					GotoNextSegment();
				}
			}
		}
    }

    public virtual void DoJumpToTime(float newTime, float deltaTime)
    {
        timeCurrent = newTime;
        JumpToCorrectSegment(newTime);
    }

    public void MakeActiveSegment(MeVoiceSegment segment, float startTimeWithinSegment)
    {
		if (curSegment != null && curSegment != segment)
		{
			curSegment.MakeNotActive();
		}
		
		curSegment = segment;
		if (curSegment != null)
		{
			curSegment.MakeActive(timeCurrent, startTimeWithinSegment);
		}
    }

    public void GotoNextSegment()
	{
		MeditationManager meditationManager = MeditationManager.GetInstance();
		
        // Past the last segment the track is marked finished and the shared voice source is
        // stopped and cleared.
        if (segments.Length > 0)
        {
            int newSegmentIndex = curSegmentIndex + 1;

            if (newSegmentIndex >= segments.Length)
            {
				isCompletelyFinished = true;
				
				meditationManager.voiceAudioSource.Stop();
				meditationManager.SetAudioClip(null);
			}
			else
			{
				curSegmentIndex = newSegmentIndex;
				MakeActiveSegment(segments[curSegmentIndex], 0.0f);
			}
		}
		else
		{
			MakeActiveSegment(null, 0.0f);
			isCompletelyFinished = true;
		}
	}

	/// <summary>
	/// Walks cumulative durations to find the segment containing the offset; e.g. durations 2, 5, 3
	/// and offset 6 select segment 1 at 4 s within it.
	/// </summary>
	public void JumpToCorrectSegment(float timeOffset)
	{
		timeCurrent = timeOffset;
		
		if (segments.Length > 0)
		{
			bool foundCorrectSegment = false;
			float prevTime = 0;
			float endOfPrev = 0;					
			for (int i = 0; i < segments.Length && foundCorrectSegment == false; i++)
			{
				prevTime = endOfPrev;
				endOfPrev += segments[i].segmentDuration;
				if (timeOffset < endOfPrev)
				{
					// The timeOffset is within the segment[i]!
					foundCorrectSegment = true;
					isCompletelyFinished = false;
					curSegmentIndex = i;
					
					float startTimeWithinSegment = timeOffset - prevTime;
					MakeActiveSegment(segments[i], startTimeWithinSegment);
				}
			}
			
			// An offset at or past the total duration activates the last segment from its start.
			if (foundCorrectSegment == false)
			{
				// If we skip past the end...
				curSegmentIndex = segments.Length - 1;
				MakeActiveSegment(segments[segments.Length - 1], 0.0f);
			}
		}
		else
		{
			MakeActiveSegment(null, 0.0f);
			isCompletelyFinished = true;
		}

	}


	public override void SetActive(bool newValue, float timeOffset)
    {
		base.SetActive(newValue, timeOffset);

		// Clips are loaded on activation before durations are recomputed below, since durations
		// need clip lengths.
		foreach (MeVoiceSegment segment in segments)
		{
		if (newValue)
        {
			if (segment.audioFileName != string.Empty && segment.audioFile == null)
			{
				segment.audioFile = Resources.Load(segment.audioFileName) as AudioClip;
			}
        }
 		else
		{
			MeditationManager meditationManager = MeditationManager.GetInstance();
			if (segment.audioFile == meditationManager.voiceAudioSource.clip)
			{
				meditationManager.voiceAudioSource.Stop();
				meditationManager.SetAudioClip(null);
			}

			if (segment.audioFileName != string.Empty && segment.audioFile != null)
			{
				segment.audioFile = null;
				Resources.UnloadUnusedAssets();
			}
		}
		}
		
        if (newValue)
        {
			ResetAndRecomputeSegmentDurations();
		}

		isCompletelyFinished = false;
        isPaused = true;
		// Index -1 plus a null segment clears state so the following jump starts from a clean
		// slate.
		curSegmentIndex = -1;
        MakeActiveSegment(null, 0.0f);
        JumpToCorrectSegment(timeOffset);
    }

	protected virtual void SetPaused(bool newValue)
	{
		MeditationManager meditationManager = MeditationManager.GetInstance();
		
		// Repeated pause requests with the same value are ignored, unlike the music's SetPaused.
		if (newValue == m_isPaused)
		{
			// no change, return.
			return;
		}
		
		if (!isActive && !newValue)
		{
			Debug.Log("Music[" + gameObject.name + "] tried to SetPaused(false) when not active.");
		}
		else
		{
			m_isPaused = newValue;
			
		if (m_isPaused)
		{
				meditationManager.voiceAudioSource.Pause();									
			}
			else
			{
				if (meditationManager.voiceAudioSource.clip != null)
				{
					meditationManager.voiceAudioSource.Play();
				}
			}
		}
    }
    
	/// <summary>
	/// Resets the segment durations.  Made public so the editor can do this after playing with the editor.
	/// </summary>
	public void ResetAndRecomputeSegmentDurations()
	{
		// Also stamps each segment's start time and resets its state; run again whenever clips
		// change.
		float endOfPrev = 0.0f;
		totalDuration = 0.0f;
		for (int i = 0; i < segments.Length; i++)
		{
			MeVoiceSegment segment = segments[i];
			segment.officialStartTime = endOfPrev;				
			segment.Reset();
			totalDuration += segment.segmentDuration;	
			endOfPrev += segment.segmentDuration;
		}
	}

	void Start()
	{
		ResetEverything();
	}

    public virtual void ResetEverything()
    {
		isPaused = true;
		timeCurrent = 0.0f;
        curSegmentIndex = -1;
		MakeActiveSegment(null, 0.0f);
        isCompletelyFinished = false;
		ResetAndRecomputeSegmentDurations();
		// Only an active track seeks to a segment; inactive tracks may not have clips loaded.
		if (isActive)
		{
			JumpToCorrectSegment(timeCurrent);
		}
	}	
}
