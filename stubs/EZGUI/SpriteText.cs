// Stands for the EZ GUI UI toolkit's SpriteText: a text label; it holds the text it is given.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	string text = string.Empty;
	public string Text { get { return text; } set { text = value ?? string.Empty; } }
}
