// Stands for the EZ GUI UI toolkit's UIButton: a sprite button that sends its method when clicked. Its
// size and the UV rectangle of its sprite are kept here for the code that reads them.
using UnityEngine;

public class UIButton : EZControlBase {
	public float width = 1f;
	public float height = 1f;
	Rect uvs = new Rect(0f, 0f, 1f, 1f);

	public Rect GetUVs() { return uvs; }
	public void SetUVs(Rect r) { uvs = r; }
}
