// Stands for the EZ GUI UI toolkit's POINTER_INFO, the pointer event a control hands to its input
// delegates, and the toolkit's two delegate types (input and value-changed).
using UnityEngine;

public struct POINTER_INFO {
	public enum INPUT_EVENT { NO_CHANGE, MOVE, MOVE_OFF, PRESS, DRAG, RELEASE, RELEASE_OFF }

	public INPUT_EVENT evt;
	public Vector3 devicePos;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);
