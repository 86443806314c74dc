/*
 * Holds the timing shared by every animation state. A state occupies one time slice, identified by
 * an integer index, and derives its start and end times from that index. Derived states extend
 * LoadSerializationData, GetObjectData and CopyValues and call the base version, so the "inst" and
 * "time" keys are written alongside their own. Their GetValueForTime methods use
 * GetNormalizedTimeWithinSlice.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStateBase : ISerializable 
{
	public LbAnimStateBase()
	{
	}
	
	/// <summary>
	/// The virtual call reaches the most derived override. Derived deserialization constructors use
	/// the parameterless base constructor, so loading runs once per object.
	/// </summary>
	public LbAnimStateBase(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
		
	public static readonly float SECONDS_PER_SLICE = 1f / LbChapterAnim.ANIM_STATES_PER_SECOND;
	
	[HideInInspector]
	public int uniqueParentId = 0;
	
	public bool isInstant = true;
	
	private int m_timeIndex = 0;
	private float m_startTime = 0;
	private float m_endTime = 0;
	
	public override string ToString()
	{
		return string.Empty;
	}
	
	public int timeIndex{ get { return m_timeIndex; } }
	public float startTime{ get { return m_startTime; } }
	public float endTime{ get { return m_endTime; } }
	
	public virtual void LoadSerializationData(SerializationInfo info, StreamingContext ctxt)
	{
		isInstant = (bool)info.GetValue("inst", typeof(bool));
		int iNewTimeIndex = (int)info.GetValue("time", typeof(int));
		// Goes through SetTimeIndex so the cached start and end times are rebuilt from the loaded
		// index.
		SetTimeIndex(iNewTimeIndex);		
	}
		
	public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{		
		info.AddValue("inst", isInstant);
		info.AddValue("time", m_timeIndex);
	}
	
	public virtual void CopyValues(LbAnimStateBase copyFrom)
	{
		if(copyFrom != null)
		{
			isInstant = copyFrom.isInstant;
			SetTimeIndex(copyFrom.timeIndex);
		}
	}
	
	public static float GetStartTimeForIndex(int timeIndex)
	{		
		float startTime = 0f;
		// A negative index maps to time 0 rather than a negative time.
		if(timeIndex >= 0)
		{
			startTime = timeIndex * SECONDS_PER_SLICE;
		}
		
		return startTime;
	}
	
	public void SetTimeIndex(int newTimeIndex)
	{
		m_timeIndex = newTimeIndex;
		// The start is moved just after the slice boundary and the end just before it, so adjacent
		// slices never share an endpoint. For example, with four slices per second, index 3 gives
		// 0.75001 to 0.99999.
		m_startTime = GetStartTimeForIndex(timeIndex) + 0.00001f;
		m_endTime = GetStartTimeForIndex(timeIndex) + SECONDS_PER_SLICE - 0.00001f;
	}
		
	public float GetNormalizedTimeWithinSlice(float time)
	{
		if(time <= m_startTime)
		{
			return 0f;
		}
		else if(time >= m_endTime)
		{
			return 1f;
		}
			
		// Divides by the full slice length rather than by end minus start, so a time just inside
		// the end stays slightly below 1. Times before the slice give 0 and times after it give 1.
		return ((time - m_startTime) / SECONDS_PER_SLICE);
	}
}
