// Stands for the EZ GUI UI toolkit's UIStateToggleBtn: a button with two states (0 and 1) that steps to
// its next state when clicked, before its method is sent.
using UnityEngine;

public class UIStateToggleBtn : EZControlBase {
	const int stateCount = 2;
	int state;

	public int StateNum { get { return state; } }
	public void ToggleState() { state = (state + 1) % stateCount; }
	public void SetToggleState(int s) { if (s >= 0 && s < stateCount) state = s; }

	protected override void Clicked() { ToggleState(); }
}
