/*
 * Links one face state to its radio button and owning anim object.
 */
using UnityEngine;

public class LbFaceStateListReference : MonoBehaviour 
{
	[HideInInspector]
	public LbAnimStateFace reference;
	[HideInInspector]
	public UIRadioBtn radioBtn;
	[HideInInspector]
	public  LbAnimObject theParent;
}
