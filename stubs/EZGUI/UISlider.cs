// Stands for the EZ GUI UI toolkit's UISlider: a value from 0 to 1; each change of the value, by code or
// by the host, calls the value-changed delegate.
using UnityEngine;

public class UISlider : EZControlBase {
	float val;
	EZValueChangedDelegate changed;

	public float Value {
		get { return val; }
		set {
			float v = Mathf.Clamp01(value);
			if (v == val) return;
			val = v;
			if (changed != null) changed(this);
		}
	}
	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changed = del; }
}
