// Stands for the EZ GUI UI toolkit's IUIObject and IUIListObject interfaces: what every control offers
// (input delegates), and what a scroll list item offers (its place in the list).
using UnityEngine;

public interface IUIObject {
	GameObject gameObject { get; }
	Transform transform { get; }
	void AddInputDelegate(EZInputDelegate del);
	void SetInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
}

public interface IUIListObject : IUIObject {
	int Index { get; set; }
	string Text { get; set; }
}
