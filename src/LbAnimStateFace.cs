/*
 * A state that picks a face by a pair of integer cell coordinates, with uniqueName and displayName
 * to identify it. It adds four keys to the base serialization and copy, and it sorts against other
 * face states by display name.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStateFace : LbAnimStateBase, IComparable
{
	public LbAnimStateFace()
	{
	}
	
	public LbAnimStateFace(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
	
	public string uniqueName;
	public string displayName;	
	public int dataIntX = 0;
	public int dataIntY = 0;
	
	public override void LoadSerializationData(SerializationInfo info, StreamingContext ctxt)
	{
		// The base timing keys are loaded first, and the four face keys follow.
		base.LoadSerializationData(info, ctxt);
		uniqueName = (string)info.GetValue("uniqueName", typeof(string));
		displayName = (string)info.GetValue("displayName", typeof(string));
		dataIntX = (int)info.GetValue("dataIntX", typeof(int));		
		dataIntY = (int)info.GetValue("dataIntY", typeof(int));		
	}
		
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);
		info.AddValue("uniqueName", uniqueName);
		info.AddValue("displayName", displayName);
		info.AddValue("dataIntX", dataIntX);
		info.AddValue("dataIntY", dataIntY);
	}
	
	public override void CopyValues(LbAnimStateBase copyFrom)
	{
		base.CopyValues(copyFrom);
		// Only a face source copies the face fields. Any other state type leaves them unchanged
		// after the base timing copy.
		LbAnimStateFace copyFromFace = copyFrom as LbAnimStateFace;
		if(copyFromFace != null)
		{
			uniqueName = copyFromFace.uniqueName;
			displayName = copyFromFace.displayName;
			dataIntX = copyFromFace.dataIntX;
			dataIntY = copyFromFace.dataIntY;
		}
	}
	
	public override string ToString()
	{
		return displayName;
	}
	
	public int CompareTo(object obj)
	{
		LbAnimStateFace otherFace = obj as LbAnimStateFace;
		if(otherFace == null)
		{
			// A null or non-face argument makes this state sort after it.
			return 1;
		}
		
		// The other name is compared against this one, which reverses the usual order, so sorting
		// gives descending displayName.
		return otherFace.displayName.CompareTo(this.displayName);
	}
}
