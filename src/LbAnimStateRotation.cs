/*
 * A rotation state that turns from startValue to endValue across its slice. The two quaternions
 * are saved as eight raw floats under sX..sW and eX..eW, with no conversion, next to the base
 * timing keys. GetValueForTime holds the start or end rotation outside the slice and blends inside
 * it.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStateRotation : LbAnimStateBase
{
	public LbAnimStateRotation()
	{
	}
	
	public LbAnimStateRotation(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
	
	public Quaternion startValue;
	public Quaternion endValue;
	
	public Quaternion GetValueForTime(float time)
	{
		if(time <= startTime)
		{
			return startValue;
		}
		else if(time >= endTime)
		{
			return endValue;
		}
		
		// Inside the slice, Unity's Quaternion.Lerp blends by the slice fraction and normalizes
		// the result. It does not keep a constant angular speed the way Slerp does.
		float t = GetNormalizedTimeWithinSlice(time);
		Quaternion valueFinal = Quaternion.Lerp(startValue, endValue, t);		
		return valueFinal;
	}
	
	public override void LoadSerializationData(SerializationInfo info, StreamingContext ctxt)
	{
		// Unlike position and scale, the base keys are read first here. The order has no effect
		// because lookups are by key.
		base.LoadSerializationData(info, ctxt);
		
		float startX = (float)info.GetValue("sX", typeof(float));
		float startY = (float)info.GetValue("sY", typeof(float));
		float startZ = (float)info.GetValue("sZ", typeof(float));
		float startW = (float)info.GetValue("sW", typeof(float));
		startValue = new Quaternion(startX, startY, startZ, startW);
		
		float endX = (float)info.GetValue("eX", typeof(float));
		float endY = (float)info.GetValue("eY", typeof(float));
		float endZ = (float)info.GetValue("eZ", typeof(float));
		float endW = (float)info.GetValue("eW", typeof(float));
		endValue = new Quaternion(endX, endY, endZ, endW);
	}
		
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);		
		info.AddValue("sX", startValue.x);
		info.AddValue("sY", startValue.y);
		info.AddValue("sZ", startValue.z);
		info.AddValue("sW", startValue.w);
		info.AddValue("eX", endValue.x);
		info.AddValue("eY", endValue.y);
		info.AddValue("eZ", endValue.z);
		info.AddValue("eW", endValue.w);
	}
	
}
