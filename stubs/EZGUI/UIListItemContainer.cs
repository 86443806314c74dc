// Stands for the EZ GUI UI toolkit's UIListItemContainer: the root of one scroll list item (it may hold
// other controls); it knows its index in its list.
using UnityEngine;

public class UIListItemContainer : EZControlBase, IUIListObject {
	int index;
	public int Index { get { return index; } set { index = value; } }
}
