// Stands for the EZ GUI UI toolkit's UIRadioBtn: clicking sets it on; setting one on turns off the others
// of its radioGroup that share its scope (the scroll list it sits in, else its root object).
using UnityEngine;

public class UIRadioBtn : EZControlBase {
	public int radioGroup;
	bool on;

	public bool Value {
		get { return on; }
		set {
			on = value;
			if (!value) return;
			foreach (UIRadioBtn other in Scope().GetComponentsInChildren<UIRadioBtn>(true))
				if (other != this && other.radioGroup == radioGroup) other.on = false;
		}
	}

	Transform Scope() {
		for (Transform t = transform.parent; t != null; t = t.parent)
			if (t.GetComponent<UIScrollList>() != null) return t;
		return transform.root;
	}

	protected override void Clicked() { Value = true; }
}
