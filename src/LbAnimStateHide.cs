/*
 * A state that marks its object as showing or hidden at a time slice. The value is stored as an
 * int under "hid" next to the base timing keys.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LbAnimStateHide : LbAnimStateBase
{
	public const LbHiddenValue DEFAULT_VALUE = LbHiddenValue.HIDDEN;
	
	/// <summary>
	/// Saves hold the numeric value, SHOWING as 0 and HIDDEN as 1. Reordering or inserting members
	/// changes how existing saves load.
	/// </summary>
	public enum LbHiddenValue
	{
		SHOWING,
		HIDDEN
	}
	
	public LbAnimStateHide()
	{
	}
	
	public LbAnimStateHide(SerializationInfo info, StreamingContext ctxt)
	{
		LoadSerializationData(info, ctxt);
	}
	
	/// <summary>
	/// Starts as HIDDEN, matching DEFAULT_VALUE.
	/// </summary>
	public LbHiddenValue hiddenValue = LbHiddenValue.HIDDEN;
	
	public override void LoadSerializationData(SerializationInfo info, StreamingContext ctxt)
	{
		base.LoadSerializationData(info, ctxt);
		int iHiddenValue = (int)info.GetValue("hid", typeof(int));
		hiddenValue = (LbHiddenValue)iHiddenValue;
	}
	
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);
		int iHiddenValue = (int)hiddenValue;
		info.AddValue("hid", iHiddenValue);
	}
	
}
