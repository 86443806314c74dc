// Stands for the EZ GUI UI toolkit's UIScrollList: keeps its items (copies of a prefab, parented under the
// list) in order, and the item it is snapped to. Scrolling to an item snaps at once and calls the
// item-snapped delegates; so does a finished drag, one item on in the drag's direction (left or up: the
// next item; right or down: the previous one).
using UnityEngine;
using System.Collections.Generic;

public class UIScrollList : EZControlBase {
	public delegate void ItemSnappedDelegate(IUIListObject item);

	List<IUIListObject> items = new List<IUIListObject>();
	IUIListObject snapped;
	ItemSnappedDelegate itemSnapped;

	public int Count { get { return items.Count; } }
	public IUIListObject GetItem(int index) { return index >= 0 && index < items.Count ? items[index] : null; }

	public IUIListObject CreateItem(GameObject prefab, int index) { return CreateItem(prefab, index, null); }
	public IUIListObject CreateItem(GameObject prefab, int index, string text) {
		if (prefab == null) { Debug.LogError("[EZGUI] " + name + ": CreateItem with no prefab"); return null; }
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		go.SetActive(true);
		IUIListObject item = go.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (item == null) {
			Debug.LogError("[EZGUI] " + name + ": prefab " + prefab.name + " has no list item component");
			Destroy(go);
			return null;
		}
		if (text != null) item.Text = text;
		items.Insert(Mathf.Clamp(index, 0, items.Count), item);
		Renumber();
		return item;
	}

	public void ClearList(bool destroy) {
		foreach (IUIListObject item in items) {
			if (destroy) Destroy(item.gameObject);
		}
		items.Clear();
		snapped = null;
	}

	public void ScrollToItem(IUIListObject item, float scrollTime) {
		if (item == null || !items.Contains(item)) {
			Debug.LogError("[EZGUI] " + name + ": ScrollToItem with an item not in the list");
			return;
		}
		snapped = item;
		if (itemSnapped != null) itemSnapped(item);
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { itemSnapped += del; }
	public void RemoveItemSnappedDelegate(ItemSnappedDelegate del) { itemSnapped -= del; }

	protected override void Dragged(Vector3 from, Vector3 to) {
		if (items.Count == 0) return;
		Vector3 d = to - from;
		float along = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? -d.x : d.y;
		int at = snapped == null ? 0 : items.IndexOf(snapped);
		if (along > 0f) at++;
		else if (along < 0f) at--;
		ScrollToItem(items[Mathf.Clamp(at, 0, items.Count - 1)], 1f);
	}

	void Renumber() { for (int i = 0; i < items.Count; i++) items[i].Index = i; }
}
