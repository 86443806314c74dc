/*
 * A position state that moves from startValue to endValue across its slice, optionally curving to
 * follow neighbouring slices. Positions are saved in a screen-independent form: avatar positions
 * become viewport points of the manager's cameraGardavio, and others are divided by half the
 * screen size. Loading stores the saved numbers unchanged, and ToPixelSpace and
 * ToWorldSpaceAsAvatar are the matching conversions back. The divisors are static and shared by
 * every instance, so UpdateScreenDivisors must run before ToNormalized or ToPixelSpace give
 * screen-relative results.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStatePosition : LbAnimStateBase
{
	public LbAnimStatePosition()
	{
	}
	
	public LbAnimStatePosition(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
	
	/// <summary>
	/// These stay at 1 until UpdateScreenDivisors runs, so until then ToNormalized and ToPixelSpace
	/// return their input unchanged.
	/// </summary>
	public static float SCREEN_WIDTH_DIVISOR = 1f;
	public static float SCREEN_HEIGHT_DIVISOR = 1f;
	
	public Vector3 startValue;
	public Vector3 endValue;
	public bool isAvatarPosition = false;
	
	public override void LoadSerializationData(SerializationInfo info, StreamingContext ctxt)
	{
		float startX = (float)info.GetValue("sX", typeof(float));
		float startY = (float)info.GetValue("sY", typeof(float));
		float startZ = (float)info.GetValue("sZ", typeof(float));
		startValue = new Vector3(startX, startY, startZ);
		
		float endX = (float)info.GetValue("eX", typeof(float));
		float endY = (float)info.GetValue("eY", typeof(float));
		float endZ = (float)info.GetValue("eZ", typeof(float));
		endValue = new Vector3(endX, endY, endZ);
		
		// The base timing keys are read after the vectors. SerializationInfo looks values up by
		// key, so the order has no effect.
		base.LoadSerializationData(info, ctxt);
	}
		
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);
		
		Vector3 startValueSerialized;
		Vector3 endValueSerialized;
		if(isAvatarPosition)
		{
			// Avatar positions are converted to viewport coordinates of the manager's camera
			// instead of being divided by the screen divisors.
			startValueSerialized = MeditationManager.GetInstance().cameraGardavio.WorldToViewportPoint(startValue);
			endValueSerialized = MeditationManager.GetInstance().cameraGardavio.WorldToViewportPoint(endValue);
		}
		else
		{			
			startValueSerialized = ToNormalized(startValue);
			endValueSerialized = ToNormalized(endValue);
		}
		
		info.AddValue("sX", startValueSerialized.x);
		info.AddValue("sY", startValueSerialized.y);
		info.AddValue("sZ", startValueSerialized.z);
		info.AddValue("eX", endValueSerialized.x);
		info.AddValue("eY", endValueSerialized.y);
		info.AddValue("eZ", endValueSerialized.z);
	}
	
	public bool ShouldBeSaved()
	{
		return true;
	}
	
	public Vector3 GetValueForTime(float time, LbAnimStatePosition prevPos, LbAnimStatePosition nextPos)
	{
		if(time <= startTime)
		{
			return startValue;
		}
		else if(time >= endTime)
		{
			return endValue;
		}
		
		float t = GetNormalizedTimeWithinSlice(time);
		
		Vector3 posFinal;
		// With no neighbours, the slice is a plain linear blend.
		if(prevPos==null && nextPos ==null)
		{
			posFinal = Vector3.Lerp(startValue, endValue, t);
		}
		else
		{
			// A slice whose start and end are equal holds still even when its neighbours move.
			if(startValue == endValue)
			{
				posFinal = startValue;
				return posFinal;
			}
			
			Vector3 prevStartOffset;
			if(prevPos != null)
			{
				prevStartOffset = startValue - prevPos.startValue;
				prevStartOffset /= LbAnimStateBase.SECONDS_PER_SLICE;
			}
			else
			{
				// Without a previous state, this slice's own travel is used as the incoming
				// velocity.
				prevStartOffset = endValue - startValue;
				prevStartOffset /= LbAnimStateBase.SECONDS_PER_SLICE;
			}
			
			// Without a next state the end offset stays zero, so adjustedEnd equals endValue.
			Vector3 endStartOffset = new Vector3(0, 0, 0);
			if(nextPos != null)
			{
				endStartOffset = nextPos.endValue - endValue;
				endStartOffset /= LbAnimStateBase.SECONDS_PER_SLICE;
			}
			
			// Multiplying by SECONDS_PER_SLICE undoes the earlier division. This gives
			// adjustedStart = start + 0.25·t·(start − prevStart) and adjustedEnd = end − 0.25·(1 −
			// t)·(nextEnd − end). For example, in one axis with prevStart 0, start 10, end 20,
			// nextEnd 30 and t 0.5: adjustedStart is 11.25, adjustedEnd is 18.75 and the result is
			// 15.
			Vector3 adjustedStart = startValue + (prevStartOffset * 0.25f * t * LbAnimStateBase.SECONDS_PER_SLICE);
			Vector3 adjustedEnd = endValue - (endStartOffset * 0.25f * LbAnimStateBase.SECONDS_PER_SLICE) + (endStartOffset * 0.25f * t * LbAnimStateBase.SECONDS_PER_SLICE);
			
			posFinal = Vector3.Lerp(adjustedStart, adjustedEnd, t);
		}		
		
		return posFinal;
	}
		
	/// <summary>
	/// Divides x and y by half the screen size and passes z through. For example, on a 1920×1080
	/// screen a point at (960, 540, z) becomes (1, 1, z).
	/// </summary>
	public static Vector3 ToNormalized(Vector3 inValue)
	{
		return new Vector3(inValue.x / SCREEN_WIDTH_DIVISOR, inValue.y / SCREEN_HEIGHT_DIVISOR, inValue.z);
	}
	
	public static Vector3 ToPixelSpace(Vector3 inValue)
	{
		return new Vector3(inValue.x * SCREEN_WIDTH_DIVISOR, inValue.y * SCREEN_HEIGHT_DIVISOR, inValue.z);
	}
	
	public static Vector3 ToWorldSpaceAsAvatar(Vector3 inValue)
	{
		Vector3 plotPos = MeditationManager.GetInstance().cameraGardavio.ViewportToWorldPoint(inValue);		
		return plotPos;
	}
	
	public static void UpdateScreenDivisors()
	{
		// Halving means one normalized unit spans half the screen in each axis.
		SCREEN_WIDTH_DIVISOR = Screen.width / 2.0f;
		SCREEN_HEIGHT_DIVISOR = Screen.height / 2.0f;
	}
}
