// Stands for the EZ GUI UI toolkit's UIBistateInteractivePanel: a panel that is either revealed or hidden.
// Only the state is kept; nothing moves.
using UnityEngine;

public class UIBistateInteractivePanel : MonoBehaviour {
	bool showing;

	public bool IsShowing { get { return showing; } }
	public void Reveal() { showing = true; }
	public void Hide() { showing = false; }
}
