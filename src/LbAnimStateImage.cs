/*
 * A state carrying a named image choice, a colour, a free string and a float for an animatable to
 * interpret. The background reads theColor, and the character plays dataString1 as an animation
 * clip. Only uniqueName, dataString1 and dataFloat1 are written beyond the base keys; displayName
 * and theColor are copied by CopyValues but not serialized. Uses IComparable to sort by
 * uniqueName.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStateImage : LbAnimStateBase, IComparable
{
	public LbAnimStateImage()
	{
	}
	
	public LbAnimStateImage(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
		
	public string uniqueName;
	public string displayName;
	public Color theColor = Color.white;	
	public string dataString1;
	public float dataFloat1 = 0;
	
	public override void LoadSerializationData(SerializationInfo info, StreamingContext ctxt)
	{
		base.LoadSerializationData(info, ctxt);
		// Reads stop at the first missing or mistyped key and the exception is logged. Fields not
		// yet read keep their initial values, and the base timing has already been loaded by this
		// point.
		try
		{
			uniqueName = (string)info.GetValue("name", typeof(string));
			dataString1 = (string)info.GetValue("dataString1", typeof(string));
			dataFloat1 = (float)info.GetValue("dataFloat1", typeof(float));			
		}
		catch(Exception e)
		{
			Debug.Log("Exception loading data for StateImage[" + uniqueName + "]. Just ignore it and do the best you can: " + e.Message);
		}
	}
	
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);
		info.AddValue("name", uniqueName);
		info.AddValue("dataString1", dataString1);
		info.AddValue("dataFloat1", dataFloat1);		
	}
	
	public override void CopyValues(LbAnimStateBase copyFrom)
	{
		base.CopyValues(copyFrom);
		// Image fields are copied only from another image state; the timing is copied for any
		// state.
		LbAnimStateImage copyFromImage = copyFrom as LbAnimStateImage;
		if(copyFromImage != null)
		{
			uniqueName = copyFromImage.uniqueName;
			displayName = copyFromImage.displayName;
			dataString1 = copyFromImage.dataString1;
			dataFloat1 = copyFromImage.dataFloat1;
			theColor = copyFromImage.theColor;
		}
	}
	
	public override string ToString()
	{
		return displayName;
	}
	
	public int CompareTo(object obj)
	{
		LbAnimStateImage otherImage = obj as LbAnimStateImage;
		if(otherImage == null)
		{
			return 1;
		}
		
		// Compares the other's uniqueName with this one's, which gives descending order by
		// uniqueName. A non-image argument makes this state sort after it.
		return otherImage.uniqueName.CompareTo(this.uniqueName);
	}
}
