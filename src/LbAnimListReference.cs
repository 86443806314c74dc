using UnityEngine;

public class LbAnimListReference : MonoBehaviour 
{
	private LbAnimObject m_reference;
	public LbAnimObject reference 
	{
		get { return m_reference; }
		set { SetReference(value); }
	}
	
	[HideInInspector]
	public UIStateToggleBtn toggleBtn;
	[HideInInspector]		
	public MeMainGUI mainGUI;
	
	private UIButton animObjButton;
	private bool delegateActive = false;
	
	/// <summary>
	/// Keeps the back-pointer two-way. The old object is released before the new one points back at
	/// this entry.
	/// </summary>
	public void SetReference(LbAnimObject newReference)
	{
		if (m_reference != null)
		{
			m_reference.listRefPointingToMe = null;
		}
		
		m_reference = newReference;
		
		if (m_reference != null)
		{
			m_reference.listRefPointingToMe = this;
		}
	}
	
	/// <summary>
	/// Takes this entry's input delegate off the scene object's button and clears the back-pointer,
	/// so the scene object does not keep pointing at a destroyed entry.
	/// </summary>
	public void OnDestroy()
	{
		if (delegateActive)
		{
			ClearInputDelegate();
		}
		if (m_reference != null)
		{
			m_reference.listRefPointingToMe = null;
		}
	}
	
	public void UnselectToggleButton()
	{
		bool isSelected = (toggleBtn != null && toggleBtn.StateNum == 1);
		
		if (isSelected)
		{
			toggleBtn.ToggleState();
			// Pushes the new toggle state to the scene object and drops drag input if it is now
			// neither selected nor showing.
			SyncSelectionState();
		}
	}
	
	// returns whether this object ref's togglebtn and the lbanimobject in the scene
	// are in sync with regard to their selection states
	public bool SyncSelectionState()
	{
		if (toggleBtn == null)
		{
			// if no toggle button, then the objectref is a dir.  Dont sync
			return false;
		}
		
		bool isSelected = (toggleBtn != null && toggleBtn.StateNum == 1);
		
		// Once a toggle button exists, reference must be set, or this throws.
		if(reference.isSelected != isSelected)
		{
			reference.isSelected = isSelected;	
		}
		
		// for this, consider it in sync if *either* it's visible or selected.  A file
		// can be both (in which case it gets treated as selected) but should not be hide-able
		// while also still selected (for example, if we're unselect a file and then hiding the 
		// file, we want the first unselect operation to take effect, and then the hide)
		bool isInFileSystem = (isSelected || reference.hiddenStateCurrent == LbAnimStateHide.LbHiddenValue.SHOWING);
		// delegateActive guards against registering the same input delegate twice.
		if(isInFileSystem && !delegateActive)
		{
			SetInputDelegate();
		}
		else if(!isInFileSystem)
		{
			ClearInputDelegate();	
		}
		else
		{
			// nop	
		}
		
		return isSelected;
	}
	
	public void SetInputDelegate()
	{
		// The button is looked up again after ClearInputDelegate nulls it, so a changed reference
		// is picked up.
		if (animObjButton == null && reference != null)
		{
			animObjButton = reference.GetComponentInChildren<UIButton>();
		}
	
		if (animObjButton != null)
		{
			IUIObject button = (IUIObject)animObjButton.GetComponent(typeof(IUIObject));		
			button.SetInputDelegate(new EZInputDelegate(AnimControlDelegate));
			// The collider is turned on only while the delegate is set and off again when it is
			// cleared.
			Collider c = (Collider)(animObjButton.GetComponent(typeof(Collider)));
			if (c != null)
				c.enabled = true;
		
			delegateActive = true;
		}
	}
	
	public void ClearInputDelegate()
	{
		if (animObjButton == null && reference != null)
		{
			animObjButton = reference.GetComponentInChildren<UIButton>();
		}
		
		if (animObjButton != null)
		{
			IUIObject button = (IUIObject)animObjButton.GetComponent(typeof(IUIObject));		
			button.RemoveInputDelegate(new EZInputDelegate(AnimControlDelegate));
			Collider c = (Collider)(animObjButton.GetComponent(typeof(Collider)));
			if (c != null)
				c.enabled = false;
			
			animObjButton = null;
		}
		
		// This is reset even when no button was found, so a later SetInputDelegate tries again.
		delegateActive = false;
	}
	
	public void AnimControlDelegate(ref POINTER_INFO ptr)
	{
		// Hover events are ignored, and so is everything once the delegate has been cleared.
		if (!delegateActive || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || 
			 ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
			return;
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			if (mainGUI != null)
			{
				mainGUI.HandleDevContinueDragMode(ptr.devicePos);
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			// an obj has been selected.  If there's a toggle btn, mark it as selected as well
			bool selectionStateSyncedWithLibrary = false;
			// Pressing an unselected entry selects it and notifies mainGUI. That press then does
			// not start a drag.
			if(toggleBtn != null && toggleBtn.StateNum == 0)
			{
				toggleBtn.ToggleState();
				if (mainGUI != null)
				{
					// tell this anim object we selected it
					selectionStateSyncedWithLibrary = true;
					mainGUI.DoDevObjListItemSelected2();
				}
			}
			
			if (toggleBtn == null && mainGUI != null)
			{
				// if the reference for this objectref isn't set, then we're in the middle
				// of creating the objectref.  This is just an artifact of how we're using filesystem
				// to update the treeview.
				mainGUI.DoFailedSelection(m_reference.name);
				return;
			}
			else
			{
				// even if its a dir, start the drag mode so we can drag down to a
				// stat obj
				if (!selectionStateSyncedWithLibrary && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && mainGUI != null)
				{
					// Drag starts only when this press did not just select the entry, for example
					// on an entry that was already selected.
					mainGUI.HandleDevStartDragMode(ptr.devicePos);
				}
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			if (mainGUI != null)
			{
				// RELEASE and RELEASE_OFF both end any drag in progress.
				mainGUI.DevEndDragOperations();
			}
		}
		// cancel drag op and clear tracking info only
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			if (mainGUI != null)
			{
				mainGUI.DevEndDragOperations();
			}
		}
	}
}
