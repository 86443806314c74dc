// Stands for the part the EZ GUI UI toolkit's controls share: hidden and enabled flags, text, input
// delegates, and the message a click sends (methodToInvoke to scriptWithMethodToInvoke, with the click
// sound). Tap and Drag are not toolkit API: the host calls them to hand a control pointer events the way
// the toolkit's input handling does.
using UnityEngine;

public abstract class EZControlBase : MonoBehaviour, IUIObject {
	public bool controlIsEnabled = true;
	public string methodToInvoke = string.Empty;
	public MonoBehaviour scriptWithMethodToInvoke;
	public AudioSource soundOnClick;
	bool hidden;
	string text = string.Empty;
	EZInputDelegate inputDelegate;

	public string Text { get { return text; } set { text = value; } }
	public void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void RemoveInputDelegate(EZInputDelegate del) { inputDelegate -= del; }

	/// <summary>A tap at the control's place on screen.</summary>
	public void Tap() { Tap(ScreenPoint()); }

	/// <summary>A tap at a screen point: PRESS then RELEASE to the input delegates, then the click (sound,
	/// state change, methodToInvoke) if the control is enabled and showing.</summary>
	public void Tap(Vector3 at) {
		if (!Reachable("tap")) return;
		Send(POINTER_INFO.INPUT_EVENT.PRESS, at);
		Send(POINTER_INFO.INPUT_EVENT.RELEASE, at);
		if (!controlIsEnabled || hidden || !gameObject.activeInHierarchy) return;
		if (soundOnClick != null && soundOnClick.clip != null) soundOnClick.PlayOneShot(soundOnClick.clip);
		Clicked();
		if (string.IsNullOrEmpty(methodToInvoke)) return;
		if (scriptWithMethodToInvoke == null || !Engine.Call(scriptWithMethodToInvoke, methodToInvoke, null))
			Debug.LogError("[EZGUI] " + name + ": no receiver for " + methodToInvoke + (scriptWithMethodToInvoke == null ? " (no script set)" : " on " + scriptWithMethodToInvoke.GetType().Name));
	}

	/// <summary>A drag between screen points: PRESS at from, DRAG in four steps to to, a frame after each, RELEASE at to.</summary>
	public void Drag(Vector3 from, Vector3 to) {
		if (!Reachable("drag")) return;
		Send(POINTER_INFO.INPUT_EVENT.PRESS, from);
		for (int i = 1; i <= 4; i++) {
			Send(POINTER_INFO.INPUT_EVENT.DRAG, Vector3.Lerp(from, to, i / 4f));
			Engine.Frame(1f / 60f);
		}
		Send(POINTER_INFO.INPUT_EVENT.RELEASE, to);
		if (controlIsEnabled && !hidden && gameObject.activeInHierarchy) Dragged(from, to);
	}

	/// <summary>What a click does to the control itself, before its method is sent.</summary>
	protected virtual void Clicked() { }
	/// <summary>What a finished drag does to the control itself.</summary>
	protected virtual void Dragged(Vector3 from, Vector3 to) { }

	// A pointer reaches only what it can hit: an active, enabled control whose collider, if any, is on.
	bool Reachable(string what) {
		Collider c = collider;
		string why = !gameObject.activeInHierarchy ? "inactive" : !enabled ? "disabled" : c != null && !c.enabled ? "collider off" : null;
		if (why == null) return true;
		System.Console.WriteLine("[EZGUI] " + what + " on " + name + " does not reach it (" + why + ")");
		return false;
	}

	void Send(POINTER_INFO.INPUT_EVENT evt, Vector3 pos) {
		if (inputDelegate == null) return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.devicePos = pos;
		ptr.targetObj = this;
		inputDelegate(ref ptr);
	}

	// The control's position seen by a camera that draws its layer (else the main camera); the screen
	// center when there is none.
	Vector3 ScreenPoint() {
		Camera cam = null;
		foreach (Object o in FindObjectsOfType(typeof(Camera))) {
			Camera c = (Camera)o;
			if (c.enabled && (c.cullingMask & (1 << gameObject.layer)) != 0) { cam = c; break; }
		}
		if (cam == null) cam = Camera.main;
		if (cam == null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 p = cam.WorldToScreenPoint(transform.position);
		return new Vector3(p.x, p.y, 0f);
	}
}
