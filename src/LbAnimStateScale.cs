/*
 * A scale state that blends linearly from startValue to endValue over its slice. Both vectors are
 * stored as six raw floats under sX..eZ beside the base timing keys. None of the screen conversion
 * that LbAnimStatePosition applies is done here, so a saved scale loads back unchanged.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStateScale : LbAnimStateBase
{
	public LbAnimStateScale()
	{
	}
	
	public LbAnimStateScale(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
	
	public Vector3 startValue;
	public Vector3 endValue;
	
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
		
		// The base timing keys are read after the vectors; lookups by key make the order
		// irrelevant.
		base.LoadSerializationData(info, ctxt);
	}
		
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);		
		info.AddValue("sX", startValue.x);
		info.AddValue("sY", startValue.y);
		info.AddValue("sZ", startValue.z);
		info.AddValue("eX", endValue.x);
		info.AddValue("eY", endValue.y);
		info.AddValue("eZ", endValue.z);
	}
	
	public Vector3 GetValueForTime(float time)
	{
		// Before the slice the start value is held, and after it the end value.
		if(time <= startTime)
		{
			return startValue;
		}
		else if(time >= endTime)
		{
			return endValue;
		}
		
		float t = GetNormalizedTimeWithinSlice(time);
		
		// For example, startValue (1,1,1) and endValue (3,3,3) at a slice fraction of 0.25 give
		// (1.5,1.5,1.5).
		Vector3 scaleFinal = Vector3.Lerp(startValue, endValue, t);
		
		return scaleFinal;
	}
}
