/*
 * Sets this object's legacy animation to loop once the object starts.
 */
using UnityEngine;

public class LbMeshAnim : MonoBehaviour
{
	private void Start ()
	{
		this.animation.wrapMode = WrapMode.Loop;
	}
	
	private void Update ()
	{
	
	}
}
