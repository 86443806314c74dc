/*
 * A component that only tags its GameObject with a uniqueName string.
 */
using UnityEngine;

public class LbAnimStateImageType : MonoBehaviour
{
	public string uniqueName;
	
	
}
