/*
 * Links one image state to its radio button and owning anim object.
 */
using UnityEngine;

public class LbImageStateListReference : MonoBehaviour 
{
	[HideInInspector]
	public LbAnimStateImage reference;
	[HideInInspector]
	public UIRadioBtn radioBtn;
	[HideInInspector]
	public  LbAnimObject theParent;
}
