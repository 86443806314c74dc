// Stands for the EZ GUI UI toolkit's UIRadioBtn: clicking sets it on; Value holds what is set.
using UnityEngine;

public class UIRadioBtn : EZControlBase {
	public bool Value { get; set; }

	protected override void Clicked() { Value = true; }
}
