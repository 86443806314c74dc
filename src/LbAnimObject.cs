/*
 * Keeps the keyframed animation of one scene object as six lists of states (position, rotation,
 * scale, hide/show, image, face) and applies them as time moves. States are appended through the
 * Add...FromLoad methods between PrepForReload, which clears everything, and PostReloadCleanup,
 * which inserts missing start states at time index 0. DoUpdate and DoJumpToTime turn a time into
 * an index and pick the key at that index or hold the one before it. DoJumpInTimeWork then
 * interpolates the transform and redraws the selection circle and shadow trail. The Dev methods
 * edit the lists in place during a chapter drag, and every list must stay in ascending timeIndex
 * order because all searches and inserts rely on it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LbAnimObject : MonoBehaviour
{
    /// <summary>
    /// WOBBLIES has no explicit value, so it follows UI_CONTROL and takes 7.
    /// </summary>
    public enum ObjCategory { DEFAULT = 0, OBJECT = 1, PEOPLE = 2, TEXT = 3, SYMBOL = 4, AUDIO = 5, UI_CONTROL = 6, WOBBLIES };

    /// <summary>
    /// Shared by every instance; each Awake increments it before copying it into uniqueObjId, so
    /// the first object gets id 1, the second 2, and so on.
    /// </summary>
    static int staticUniqueCounter;

    public LbAnimObject.ObjCategory myCategory = LbAnimObject.ObjCategory.DEFAULT;

	public bool isAWebLink;
	
	public bool isAMenuUIControl;
	/// <summary>
	/// Used as an index into MeditationManager's isMenuActionReady and isMenuActionFinished arrays;
	/// DEFAULT means no menu action, and UpdateUIButtonState then only handles the web-link case.
	/// </summary>
	public MeMainGUI.UI_BTN_TYPE menuUIBtnType = MeMainGUI.UI_BTN_TYPE.DEFAULT;
	
	public bool isACheckMark;
	
	public bool isAvatar;

    public string uniqueName;
    /// <summary>
    /// Stamped as uniqueParentId on every state this object adds to its lists; DoJumpInTimeWork
    /// only applies a current position, rotation or scale state whose uniqueParentId matches it.
    /// </summary>
    int uniqueObjId;

    /// <summary>
    /// Reset to false by PrepForReload and raised by a SHOWING hide key from load, a dev show, or
    /// the color_01 name; while false, DoJumpToTime only re-reads keys at index 0 and
    /// DoJumpInTimeWork applies no transform.
    /// </summary>
    bool m_isUsedThisChapter; // whether the object was used anytime during this chapter whatsoever (show or not)
    public bool isUsedThisChapter { get { return m_isUsedThisChapter; } } 
				
	[HideInInspector]
	public float timeCurrent
	{ get; set; }
	
	[HideInInspector]
    public LbAnimListReference listRefPointingToMe;
	
	/// <summary>
	/// Integer key index for timeCurrent, from ComputeTimeIndex; keys are matched on this value,
	/// never on the float time.
	/// </summary>
	[HideInInspector]
    public int timeIndexCurrent;
    [HideInInspector]
    public Vector3 originalPosition;
    [HideInInspector]
    public Quaternion originalRotation;
    [HideInInspector]
    public Vector3 originalScale;
    /// <summary>
    /// Screen-fit factor, changed through scaleToScreen or SetScaleToScreen so the transform is
    /// rescaled at once; starts at (1,1,1) in Awake.
    /// </summary>
    Vector3 m_scaleToScreen;
    public bool rescaleObjToScreenSize = true;

    [HideInInspector]
    public Vector3 scaleToScreen {
        get {
            return m_scaleToScreen;
        }
        set {
            SetScaleToScreen(value);
        }
    }

    /// <summary>
    /// When set, position keys move this camera instead of the object, a drag moves the camera
    /// against the drag delta, and originalPosition comes from the camera.
    /// </summary>
    public Camera moveThisCameraInsteadOfMe;
    public bool rotateOnVerticalAxis;

    protected bool isActive;

    bool m_isSelected;
    [HideInInspector]
	public bool isSelected {
        get {
            return m_isSelected;
        }
        set {
            SetIsSelected(value);
        }
    }
	
    [HideInInspector]
    public LbChapterAnim activeChapter;
    [HideInInspector]
    public List<LbAnimatableBase> childAnimatables;
	
    [HideInInspector]
    public LbAnimStateImage currentStateImage;
    /// <summary>
    /// LoadedState looks up loaded image states here by uniqueName to fill colour, data string and
    /// display name.
    /// </summary>
    public LbAnimStateImage[] stateImages;
    public LbAnimStateFace[] stateFaces;

    [HideInInspector]
    public List<LbAnimStateBase> positions;   // type = LbAnimStatePosition;
    [HideInInspector]
    public LbAnimStatePosition positionCurrent;
    [HideInInspector]
    public LbAnimStatePosition positionNext;
    [HideInInspector]
    public LbAnimStatePosition positionPrev;
    /// <summary>
    /// Array position of the key last matched or created; -1 after PrepForReload means none.
    /// FindCurrentAnimState resumes its forward scan from it, and UpdateShadowLine centres the
    /// trail on it.
    /// </summary>
    [HideInInspector]
    public int positionLastKnownArrayIndex;
    /// <summary>
    /// Time index at which the current position key was found or created; IsAGap compares the
    /// current index against it.
    /// </summary>
    [HideInInspector]
    public int positionDragGapCheckTimeStart;
    /// <summary>
    /// Keyed position before positionAdditionalModifier is added; UpdateLocalPosition writes the
    /// sum out.
    /// </summary>
    [HideInInspector]
    public Vector3 positionCurrentLocal;

    [HideInInspector]
    public List<LbAnimStateBase> rotations;   // type = LbAnimStateRotation;
    [HideInInspector]
    public LbAnimStateRotation rotationCurrent;
    [HideInInspector]
    public int rotationLastKnownArrayIndex;
    [HideInInspector]
    public int rotationDragGapCheckTimeStart;

    [HideInInspector]
    public List<LbAnimStateBase> scales;   // type = LbAnimStateScale;
    [HideInInspector]
    public LbAnimStateScale scaleCurrentState;
    [HideInInspector]
    public int scaleLastKnownArrayIndex;
    [HideInInspector]
    public int scaleDragGapCheckTimeStart;
    [HideInInspector]
    public Vector3 scaleCurrentLocal;
    
    [HideInInspector]
    public List<LbAnimStateBase> hiddenStates;   // type = LbAnimStateHide;
    [HideInInspector]
    public LbAnimStateHide.LbHiddenValue hiddenStateCurrent = LbAnimStateHide.LbHiddenValue.HIDDEN;
    [HideInInspector]
    public int hiddenLastKnownArrayIndex;
    
    [HideInInspector]
    public List<LbAnimStateBase> imageStates;   // type = LbAnimStateImage;
    [HideInInspector]
    public int imageStateLastKnownArrayIndex;
    [HideInInspector]
    public LbAnimStateImage imageStateCurrent;

    [HideInInspector]
    public List<LbAnimStateBase> faceStates;   // type = LbAnimStateFace;
    [HideInInspector]
    public int faceStateLastKnownArrayIndex;
    [HideInInspector]
    public LbAnimStateFace faceStateCurrent;

    /// <summary>
    /// Extra factors outside the keys: the scale one multiplies into UpdateLocalScale and resets to
    /// (1,1,1), the position one adds into UpdateLocalPosition and resets to zero in PrepForReload.
    /// </summary>
    [HideInInspector]
    public Vector3 scaleAdditionalModifier;
    [HideInInspector]
    public Vector3 positionAdditionalModifier;

    /// <summary>
    /// When false, starting a drag deletes every later key in that channel, so the new key replaces
    /// the rest of the timeline instead of merging into it.
    /// </summary>
    [HideInInspector]
    public bool isOverwriteAMerge = true;


    /// <summary>
    /// The shadow trail of nearby keyed positions is drawn only while the object is both selected
    /// and has this flag on.
    /// </summary>
    protected bool m_isShowShadow;
    public bool isShowShadow {
        get {
            return m_isShowShadow;
        }
        set {
            SetIsShowShadow(value);
        }
    }
    [HideInInspector]
    public VectorLine shadowLine;
    /// <summary>
    /// Number of position keys the trail spans, centred on the current key; also the size of
    /// shadowLinePoints.
    /// </summary>
    public int shadowLineNumPoints = 10;
    public Material shadowLineMat;
    [HideInInspector]
    public Vector2[] shadowLinePoints;
    public Color shadowLineColor;
    
    [HideInInspector]
    public VectorLine selectionLine;
    public Material selectionLineMat;
    public int selectionLineTextureScale = 4;
    public int selectionLineWidth = 6;
    public Color selectionLineColor = Color.red;
    /// <summary>
    /// Radius of the selection circle as a share of screen height: 0.15 on a 768-pixel-high screen
    /// gives 115.2 pixels.
    /// </summary>
    public float selectionLinePercentOfScreen = 0.15f;
    public Camera vectorCamera;

    /// <summary>
    /// Added to a time before it is truncated to an index, so a float time a hair under a key
    /// boundary still lands on that key.
    /// </summary>
    public static float TIMEROUNDER = 0.0005f;

    public void Awake()
    {
        // The id is taken before any state is stamped with it.
        staticUniqueCounter++;
        uniqueObjId = staticUniqueCounter;

        // Created here, ahead of PrepForReload, which calls Clear on each and would throw on a
        // null list.
        positions = new List<LbAnimStateBase>();
        rotations = new List<LbAnimStateBase>();
        scales = new List<LbAnimStateBase>();
        hiddenStates = new List<LbAnimStateBase>();
        imageStates = new List<LbAnimStateBase>();
        faceStates = new List<LbAnimStateBase>();

        AddChildAnimatables<LbAnimatableBase>();

        // Orders the assigned images and faces with the elements' own comparison.
        Array.Sort(stateImages);
        Array.Sort(stateFaces);

        // The start point comes from the camera when it stands in for this object.
        Vector3 newPos = moveThisCameraInsteadOfMe != null ? moveThisCameraInsteadOfMe.transform.position : transform.position;
        originalPosition = newPos;
        originalScale = transform.localScale;

        m_scaleToScreen = new Vector3(1.0f, 1.0f, 1.0f);

        timeIndexCurrent = 0;

        // Clearing and then rebuilding leaves one start key at index 0 in the position, rotation,
        // scale and hidden lists, with the object hidden at its original depth, before any data is
        // loaded.
        PrepForReload();
        PostReloadCleanup();        
    }

    /// <summary>
    /// Stores the factor and reapplies the full scale product; the scaleToScreen setter routes
    /// here.
    /// </summary>
    public void SetScaleToScreen(Vector3 value)
    {
        m_scaleToScreen = value;
        UpdateLocalScale();
    }

    /// <summary>
    /// Adds positionAdditionalModifier to the keyed position and writes the world position of the
    /// camera or this transform: key (10,20,5) plus modifier (2,0,0) gives (12,20,5).
    /// </summary>
    public void UpdateLocalPosition()
    {
        Vector3 newPos = new Vector3(positionCurrentLocal.x + positionAdditionalModifier.x, positionCurrentLocal.y + positionAdditionalModifier.y, positionCurrentLocal.z + positionAdditionalModifier.z);

        if (moveThisCameraInsteadOfMe != null)
        {
            moveThisCameraInsteadOfMe.transform.position = newPos;
        }
        else
        {
            transform.position = newPos;
        }
    }

    /// <summary>
    /// Four factors multiply per axis: screen 0.5, original 2, keyed 1.5 and additional 1 give
    /// 0.5*2*1.5*1 = 1.5. A zero in any factor collapses that axis.
    /// </summary>
    public void UpdateLocalScale()
    {
        transform.localScale = new Vector3(m_scaleToScreen.x * originalScale.x * scaleCurrentLocal.x * scaleAdditionalModifier.x, m_scaleToScreen.y * originalScale.y * scaleCurrentLocal.y * scaleAdditionalModifier.y, m_scaleToScreen.z * originalScale.z * scaleCurrentLocal.z * scaleAdditionalModifier.z);
    }

    /// <summary>
    /// Accepts only image states and ignores anything else. The loaded state is matched by
    /// uniqueName against stateImages, takes that entry's colour, data string and display name, and
    /// is appended only when a match exists, so unknown image names are dropped.
    /// </summary>
    public void LoadedState(LbAnimStateBase newState)
    {
        LbAnimStateImage imageState = newState as LbAnimStateImage;
        if(imageState != null)
        {
            bool foundState = false;

            // The loop stops at the first match, so with duplicate names the earliest entry after
            // sorting wins.
            for(int i = 0; i < stateImages.Length && !foundState; i++)
            {
                if(imageState.uniqueName == stateImages[i].uniqueName)
                {
                    imageState.theColor = stateImages[i].theColor;
                    imageState.dataString1 = stateImages[i].dataString1;
                    imageState.displayName = stateImages[i].displayName;
                    foundState = true;
                }
            }

            if(foundState)
            {
                imageState.uniqueParentId = this.uniqueObjId;
                // Appended rather than inserted by time, so states must arrive in ascending
                // timeIndex for the searches to work.
                imageStates.Add(imageState);
            }
        }
    }

    /// <summary>
    /// Collects every T on this object and its children, links each back to this object and appends
    /// it to childAnimatables. Each T found must be an LbAnimatableBase, and a second call adds the
    /// same children again.
    /// </summary>
    public void AddChildAnimatables<T>() where T : MonoBehaviour
    {
        T[] animatableArr = GetComponentsInChildren<T>();
        for(int i = 0; i < animatableArr.Length; i++)
        {
            LbAnimatableBase childAnimatable = animatableArr[i] as LbAnimatableBase;
            childAnimatable.myParent = this;
            childAnimatables.Add(childAnimatable);
        }
    }

    // mark all animation data for reload
    public void PrepForReload()
    {
        // Each channel is emptied and its last-known index set to -1, so the next
        // FindCurrentAnimState scans from array position 0.
        positions.Clear(); positionLastKnownArrayIndex = -1; positionDragGapCheckTimeStart = -1; positionCurrent = null; positionNext = null; positionPrev = null;
        rotations.Clear(); rotationLastKnownArrayIndex = -1; rotationDragGapCheckTimeStart = -1; rotationCurrent = null;
        scales.Clear(); scaleLastKnownArrayIndex = -1; scaleDragGapCheckTimeStart = -1; scaleCurrentState = null;
        // The hidden value is forced to HIDDEN and pushed to the children at once, so a reloading
        // object stays hidden until its keys say otherwise.
        hiddenStates.Clear(); hiddenLastKnownArrayIndex = -1; hiddenStateCurrent = LbAnimStateHide.LbHiddenValue.HIDDEN; ShowOrHideAnimObject();
        imageStates.Clear(); imageStateLastKnownArrayIndex = -1; imageStateCurrent = null;
        faceStates.Clear(); faceStateLastKnownArrayIndex = -1; faceStateCurrent = null;

        positionAdditionalModifier = new Vector3(0.0f, 0.0f, 0.0f);

        if (moveThisCameraInsteadOfMe != null)
        {
            moveThisCameraInsteadOfMe.transform.position = new Vector3(0.0f, 0.0f, originalPosition.z);
        }
        else
        {
            positionCurrentLocal = new Vector3(0.0f, 0.0f, originalPosition.z);
            UpdateLocalPosition();
        }

        transform.localScale = originalScale;

        // Keyed and additional scale return to 1, leaving originalScale times the screen factor.
        scaleCurrentLocal = new Vector3(1.0f, 1.0f, 1.0f);

        scaleAdditionalModifier = new Vector3(1.0f, 1.0f, 1.0f);
        UpdateLocalScale();

        m_isUsedThisChapter = false; // false by default - if there's at least 1 anim state for this item it will automatically get set to true
    }

    /// <summary>
    /// Runs after loading: it refreshes the children, then makes sure the position, rotation, scale
    /// and hidden lists each have a key at index 0, so every lookup before the first loaded key has
    /// something to hold.
    /// </summary>
    public void PostReloadCleanup()
    {
        foreach (LbAnimatableBase animatableChild in childAnimatables)
        {
            animatableChild.PostReloadSetup();
        }

        // if we didn't find a start state (and we should have), create one explicitly
        //      position
        int startIndex = 0;
        // A start key is added only when none exists at index 0; startIndex only receives the
        // found index and is not read. The new key pins the origin at the original depth and is
        // applied at once.
        if (GetAnimObjectForTime(positions, 0, ref startIndex) == null && FindOrCreateNewPositionIfNeeded(false, 0))
        {
            positionCurrent.startValue = new Vector3(0.0f, 0.0f, originalPosition.z);
            positionCurrent.endValue = new Vector3(0.0f, 0.0f, originalPosition.z);
            positionCurrentLocal = positionCurrent.startValue;
            UpdateLocalPosition();
        }

        //      rotation
        if (GetAnimObjectForTime(rotations, 0, ref startIndex) == null && FindOrCreateNewRotationIfNeeded(false, 0))
        {
            // A missing start rotation becomes identity and is applied to the transform directly.
            rotationCurrent.startValue = Quaternion.identity;
            rotationCurrent.endValue = Quaternion.identity;
            transform.rotation = rotationCurrent.startValue;
        }

        //		scale
        if (GetAnimObjectForTime(scales, 0, ref startIndex) == null && FindOrCreateNewScaleIfNeeded(false, 0))
        {
            // A missing start scale becomes 1 on every axis, so the object shows at originalScale
            // times the screen factor.
            scaleCurrentState.startValue = new Vector3(1.0f, 1.0f, 1.0f);
            scaleCurrentState.endValue = new Vector3(1.0f, 1.0f, 1.0f);
            scaleCurrentLocal = scaleCurrentState.startValue;
            UpdateLocalScale();
        }

        //      hidden
        int unused = 0;
        // A missing hidden start key is built by CreateNewHideState and placed with
        // FindInsertArrayIndex, so it goes in front of any later keys.
        LbAnimStateHide curHideState = GetAnimObjectForTime(hiddenStates, 0, ref unused) as LbAnimStateHide;
        if (curHideState == null)
        {
            LbAnimStateHide inserted = CreateNewHideState(0, LbAnimStateHide.LbHiddenValue.HIDDEN);
            int insIndex = FindInsertArrayIndex(hiddenStates, 0);
            hiddenStates.Insert(insIndex, inserted);
            ShowOrHideAnimObject();
        }
		
		//		the background color object is always in use
		if(this.uniqueName == "color_01")
		{
			m_isUsedThisChapter = true;
		}
		
		// Buttons are refreshed last, once the hidden value is final.
		UpdateUIButtonState();
    }

    /// <summary>
    /// Drops all keys, rebuilds the start keys, then re-applies the current time so transform and
    /// visibility match the empty timeline.
    /// </summary>
    public void ResetToEmptyAnimStates()
    {
        PrepForReload();
        PostReloadCleanup();

        DoJumpToTime(timeCurrent);
    }

    /// <summary>
    /// Three exclusive cases. With a menu type set, a menu control is clickable and visible only
    /// when its action is ready and the object is SHOWING; a check mark is visible only when the
    /// action is ready and finished and the object is SHOWING, and its collider is always off.
    /// Without a menu type, a web link is clickable and visible whenever the object is SHOWING.
    /// </summary>
    protected void UpdateUIButtonState()
    {
        if(menuUIBtnType != MeMainGUI.UI_BTN_TYPE.DEFAULT)
		{
			// The enum value indexes both manager arrays directly, so each UI_BTN_TYPE needs a
			// slot in them.
			bool isBtnReady = MeditationManager.GetInstance().isMenuActionReady[(int)menuUIBtnType];
			bool isUnitOpenDisplayReady = MeditationManager.GetInstance().isMenuActionFinished[(int)menuUIBtnType];
			
			if(isAMenuUIControl)
			{
				UIButton button = GetComponentInChildren<UIButton>();
				if(button != null && button.methodToInvoke != string.Empty)
				{
					bool useMe = (isBtnReady && hiddenStateCurrent == LbAnimStateHide.LbHiddenValue.SHOWING);
					button.collider.enabled = useMe;
					button.Hide(!useMe);
				}
			}
			else if(isACheckMark)
			{
				UIButton button = GetComponentInChildren<UIButton>();
				if(button != null)
				{
					bool isCheckedOut = (isBtnReady && isUnitOpenDisplayReady && hiddenStateCurrent == LbAnimStateHide.LbHiddenValue.SHOWING);
					button.Hide(!isCheckedOut);
					button.collider.enabled = false;
				}
			}
		}
		else if(isAWebLink)
		{
			UIButton button = GetComponentInChildren<UIButton>();
			if(button != null)
			{
				bool useMe = (hiddenStateCurrent == LbAnimStateHide.LbHiddenValue.SHOWING);
				button.collider.enabled = useMe;
				button.Hide(!useMe);
			}
		}
    }

    /// <summary>
    /// Every loaded position keeps its x and y but takes originalPosition.z: a key at (40,-10,3) on
    /// an object at depth 7 becomes (40,-10,7).
    /// </summary>
    public void AddPosFromLoad(LbAnimStatePosition newState)
    {
        newState.uniqueParentId = this.uniqueObjId;
        newState.startValue = new Vector3(newState.startValue.x, newState.startValue.y, originalPosition.z); // force object to use original z value all the time
        newState.endValue = new Vector3(newState.endValue.x, newState.endValue.y, originalPosition.z);  // force object to use original z value all the time
        positions.Add(newState);
    }
    public void AddRotFromLoad(LbAnimStateRotation newState)
    {
        newState.uniqueParentId = this.uniqueObjId;
        rotations.Add(newState);
    }
    public void AddScaleFromLoad(LbAnimStateScale newState)
    {
        newState.uniqueParentId = this.uniqueObjId;
        scales.Add(newState);
    }
    /// <summary>
    /// Only a SHOWING key marks the object used; a list holding nothing but HIDDEN keys leaves it
    /// unused, so DoJumpToTime reads its keys only at index 0.
    /// </summary>
    public void AddHiddenFromLoad(LbAnimStateHide newState)
    {
		if(newState.hiddenValue == LbAnimStateHide.LbHiddenValue.SHOWING)
		{
			m_isUsedThisChapter = true;
		}
		
		
        newState.uniqueParentId = this.uniqueObjId;
        hiddenStates.Add(newState);
    }

    public void AddFaceFromLoad(LbAnimStateFace newState)
    {
        newState.uniqueParentId = this.uniqueObjId;
        faceStates.Add(newState);
    }
    public void AddImageFromLoad(LbAnimStateImage newState)
    {
        newState.uniqueParentId = this.uniqueObjId;
        imageStates.Add(newState);
    }
    /// <summary>
    /// Acts only on a real change. Selecting creates the selection circle line and deselecting
    /// destroys it. Shadow lines are rebuilt next because they also need selection, and then the
    /// circle is redrawn.
    /// </summary>
    public void SetIsSelected(bool newValue)
    {
        if(newValue != m_isSelected)
        {
            m_isSelected = newValue;

            if(m_isSelected)
            {
                // The 45-point array is filled by MakeCircleInLine when UpdateSelectionLine draws
                // the circle.
                selectionLine = new VectorLine("Selection " + base.name, new Vector2[45], selectionLineColor, selectionLineMat, selectionLineWidth, LineType.Continuous);
            }
            else
            {
                Vector.DestroyLine(ref selectionLine);
                selectionLine = null;
            }

            ShowOrHideShadowLines();
            UpdateSelectionLine();
        }
    }

    /// <summary>
    /// Builds a fresh point array and shadow line whenever both selection and shadow are on;
    /// otherwise it destroys any line and drops the array. Callers reach it only when either flag
    /// changes.
    /// </summary>
    public void ShowOrHideShadowLines()
    {
        if (m_isSelected && m_isShowShadow)
        {
            shadowLinePoints = new Vector2[shadowLineNumPoints];

            shadowLine = new VectorLine("Shadow " + base.name, shadowLinePoints, shadowLineColor, shadowLineMat, 10.0f, LineType.Continuous);
        }
        else
        {
            if(shadowLine != null)
            {
                Vector.DestroyLine(ref shadowLine);
            }

            shadowLinePoints = null;
        }
    }

    /// <summary>
    /// Object coordinates are treated as pixel offsets from screen centre: on a 1024x768 screen,
    /// position (100,-50) puts the circle centre at (612,334). The texture offset -Time.time*2 % 1
    /// repeats every half second, which animates the dashes.
    /// </summary>
    public void UpdateSelectionLine()
    {
        if (m_isSelected && selectionLine != null)
        {
            Vector3 newPos = moveThisCameraInsteadOfMe != null ? moveThisCameraInsteadOfMe.transform.position : transform.position;
            Vector2 vecPos = new Vector2(Screen.width / 2.0f + newPos.x, Screen.height / 2.0f + newPos.y);

            Vector.MakeCircleInLine(selectionLine, vecPos, Screen.height * selectionLinePercentOfScreen);
            Vector.DrawLine(selectionLine);

            Vector.SetCamera(vectorCamera);
            Vector.SetColor(selectionLine, selectionLineColor);
            Vector.SetTextureScale(selectionLine, selectionLineTextureScale, -Time.time * 2.0f % 1.0f);
        }
    }

    public void SetIsShowShadow(bool newValue)
    {
        if(newValue != m_isShowShadow)
        {
            m_isShowShadow = newValue;

            ShowOrHideShadowLines();
        }
    }

    /// <summary>
    /// Example at 10 states per second: time 1.9999 gives 19.999, which truncates to 19, but with
    /// the rounder it gives 20.004 and index 20. The int cast truncates toward zero.
    /// </summary>
    public static int ComputeTimeIndex(float time)
    {
        time += TIMEROUNDER;
        int timeIndex = (int)(time * LbChapterAnim.ANIM_STATES_PER_SECOND);
        return timeIndex;
    }

    /// <summary>
    /// Bounds-checked access: a null list, a negative index such as the -1 from
    /// FindInsertArrayIndex minus one, or an index past the end gives null instead of throwing.
    /// </summary>
    public static LbAnimStateBase GetSafeStateAtIndex(List<LbAnimStateBase> stateList, int index)
    {
        LbAnimStateBase returnState = null;
        if(stateList != null)
        {
            if(index >= 0 && index < stateList.Count)
            {
                returnState = stateList[index];
            }
        }
        return returnState;
    }

    /// <summary>
    /// Needs at least two keys. The window starts half the point count before the current key, and
    /// each clamped index feeds the next step. With 10 points, current index 3 and 20 keys it draws
    /// keys 0 to 9. With current index 18 it draws 13 to 19 and repeats 19 for the last three
    /// points.
    /// </summary>
    protected void UpdateShadowLine()
    {
        if (m_isSelected && m_isShowShadow && shadowLine != null && positions.Count > 1)
        {
            int centerWidth = Screen.width / 2;
            int centerHeight = Screen.height / 2;

            int positionIndex = positionLastKnownArrayIndex - shadowLineNumPoints / 2;
            for (int i = 0; i < shadowLineNumPoints; i++)
            {
                positionIndex = Mathf.Clamp(positionIndex, 0, positions.Count - 1);

                LbAnimStatePosition curPosState = positions[positionIndex] as LbAnimStatePosition;

                // Points go into the array the shadow line was built with, using each key's start
                // value offset to screen centre like the selection circle.
                shadowLinePoints[i] = new Vector2(curPosState.startValue.x + centerWidth, curPosState.startValue.y + centerHeight);

                positionIndex++;
            }

            Vector.DrawLine(shadowLine);
        }
    }

    /// <summary>
    /// Advances by timeDelta from timeCurrent; the same delta is forwarded to the children.
    /// </summary>
    public virtual void DoUpdate(float timeDelta)
    {
        float newTime = timeCurrent + timeDelta;
        DoJumpToTime(newTime, timeDelta);
    }

    /// <summary>
    /// Absolute jump with a derived delta, so a backward jump gives a negative delta.
    /// </summary>
    public void DoJumpToTime(float newTime)
    {
        float timeDelta = newTime - timeCurrent;
        DoJumpToTime(newTime, timeDelta);
    }

    /// <summary>
    /// Children are updated on every call with the previous and new index. The keyed channels are
    /// re-read only when the object is used and the index changed, or at index 0 so start keys
    /// apply even to unused objects. DoJumpInTimeWork then runs on every call.
    /// </summary>
    public virtual void DoJumpToTime(float newTime, float timeDelta)
    {
        int prevTimeIndex = timeIndexCurrent;

        timeIndexCurrent = ComputeTimeIndex(newTime);
        timeCurrent = newTime;

        foreach (LbAnimatableBase childAnimatable in childAnimatables)
        {
            childAnimatable.DoUpdate(newTime, timeDelta, prevTimeIndex, timeIndexCurrent);
        }

        if ((isUsedThisChapter && prevTimeIndex != timeIndexCurrent) || (timeIndexCurrent == 0))
        {
            LbAnimStateBase nextCurrentState = null;

            // Moving backwards discards the last-known array position, since a forward scan from
            // it cannot reach earlier keys.
            bool searchFromBeginning = (timeIndexCurrent < prevTimeIndex);

            // position          
            bool skipPositionDrag = activeChapter == null || 
                                       !activeChapter.isDevAnimDragInProgress ||
                                       activeChapter.devDragMode != LbChapterAnim.LbDevDragMode.DEV_DRAG_POSITION;
            // positionCurrent is cleared first, so FindCurrentAnimState cannot short-circuit and
            // always rescans the position list.
            if (skipPositionDrag) // prevent dragging on a frame from immediately being cleared out
            {
                positionNext = positionPrev = null;
                positionCurrent = null;

                // find animation state
                nextCurrentState = positionCurrent;
                if (FindCurrentAnimState(ref nextCurrentState, ref positionLastKnownArrayIndex, positions, searchFromBeginning, timeIndexCurrent))
                {
                    positionCurrent = nextCurrentState as LbAnimStatePosition;
                    if (positionCurrent == null) // no state found for this time - use state at prevTime
                    {
                        // The object holds the end value of the last key before this index: with
                        // keys at 0, 5 and 9 and index 7, FindInsertArrayIndex gives 2, so
                        // position 1, the key at 5, is used.
                        int arrayIndex = FindInsertArrayIndex(positions, timeIndexCurrent) - 1;
                        LbAnimStatePosition prevState = GetSafeStateAtIndex(positions, arrayIndex) as LbAnimStatePosition;
                        if (prevState != null)
                        {
                            positionCurrentLocal = prevState.endValue;
                            UpdateLocalPosition();
                        }
                    
                    }
                    else
                    {
                        // Neighbours are taken by array position around the found key and passed
                        // to GetValueForTime; a neighbour exactly one index away in time is set to
                        // null, so only a neighbour across a gap is kept.
                        positionNext = GetSafeStateAtIndex(positions, positionLastKnownArrayIndex + 1) as LbAnimStatePosition;
                        positionNext = positionNext != null && positionNext.timeIndex != (timeIndexCurrent + 1) ? positionNext : null;
                        positionPrev = GetSafeStateAtIndex(positions, positionLastKnownArrayIndex - 1) as LbAnimStatePosition;
                        positionPrev = positionPrev != null && positionPrev.timeIndex != (timeIndexCurrent - 1) ? positionPrev : null;
                    }
                }
            }

            // rotation
            bool skipRotateDrag = activeChapter == null || 
                                  !activeChapter.isDevAnimDragInProgress ||
                                  activeChapter.devDragMode != LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION;
            // Rotation and scale keep their current state, so the search returns false and changes
            // nothing when that state already sits at this index.
            if (skipRotateDrag)// prevent dragging on a frame from immediately being cleared out
            {
                // find animation state
                nextCurrentState = rotationCurrent;
                if (FindCurrentAnimState(ref nextCurrentState, ref rotationLastKnownArrayIndex, rotations, searchFromBeginning, timeIndexCurrent))
                {
                    rotationCurrent = nextCurrentState as LbAnimStateRotation;
                    if (rotationCurrent == null) // no state found for this time - use state at prevTime
                    {
                        int arrayIndex = FindInsertArrayIndex(rotations, timeIndexCurrent) - 1;
                        LbAnimStateRotation prevState = GetSafeStateAtIndex(rotations, arrayIndex) as LbAnimStateRotation;
                        if (prevState != null)
                        {
                            transform.rotation = prevState.endValue;
                        }
                    }
                }
            }

            // scale
            bool skipScaleDrag = activeChapter == null || 
                                 !activeChapter.isDevAnimDragInProgress ||
                                 activeChapter.devDragMode != LbChapterAnim.LbDevDragMode.DEV_DRAG_SCALE;
            if (skipScaleDrag)// prevent dragging on a frame from immediately being cleared out
            {
                // find animation state
                nextCurrentState = scaleCurrentState;
                if (FindCurrentAnimState(ref nextCurrentState, ref scaleLastKnownArrayIndex, scales, searchFromBeginning, timeIndexCurrent))
                {
                    scaleCurrentState = nextCurrentState as LbAnimStateScale;
                    if (scaleCurrentState == null) // no state found for this time - use state at prevTime
                    {
                        int arrayIndex = FindInsertArrayIndex(scales, timeIndexCurrent) - 1;
                        LbAnimStateScale prevState = GetSafeStateAtIndex(scales, arrayIndex) as LbAnimStateScale;
                        if (prevState != null)
                        {
                            scaleCurrentLocal = prevState.endValue;
                            UpdateLocalScale();
                        }
                    }
                }
            }

            // hide
            
            nextCurrentState = null;
            // With no key at or before this index, visibility falls back to HIDDEN.
            FindCurrentAnimState(ref nextCurrentState, ref hiddenLastKnownArrayIndex, hiddenStates, searchFromBeginning, timeIndexCurrent);
            LbAnimStateHide newHideState = nextCurrentState as LbAnimStateHide;
            LbAnimStateHide.LbHiddenValue newHiddenValue;
            if (newHideState == null) // no state found for this time - use state at prevTime
            {
                int arrayIndex = FindInsertArrayIndex(hiddenStates, timeIndexCurrent) - 1;
                LbAnimStateHide prevState = GetSafeStateAtIndex(hiddenStates, arrayIndex) as LbAnimStateHide;
                if (prevState != null)
                {
                    newHiddenValue = prevState.hiddenValue;
                }
                else
                {
                    newHiddenValue = LbAnimStateHide.LbHiddenValue.HIDDEN;
                }
            }
            else
            {
                newHiddenValue = newHideState.hiddenValue;
            }
            // Children and the list reference are notified only on an actual change.
            if (newHiddenValue != hiddenStateCurrent)
            {
                hiddenStateCurrent = newHiddenValue;
                ShowOrHideAnimObject();
                // notify list ref parent of selection change
                if (listRefPointingToMe != null)
                {
                    listRefPointingToMe.SyncSelectionState();
                }
            }

            // image state
            nextCurrentState = null;
            // Image and face also fall back to the previous key; a null result leaves the current
            // one in place, since SetNewImageState and SetNewFaceState ignore null.
            FindCurrentAnimState(ref nextCurrentState, ref imageStateLastKnownArrayIndex, imageStates, searchFromBeginning, timeIndexCurrent);
            LbAnimStateImage newImageState = nextCurrentState as LbAnimStateImage;
            if (newImageState == null) // no state found for this time - use state at prevTime
            {
                int arrayIndex = FindInsertArrayIndex(imageStates, timeIndexCurrent) - 1;
                newImageState = GetSafeStateAtIndex(imageStates, arrayIndex) as LbAnimStateImage;
            }
            SetNewImageState(newImageState);


            // face state
            nextCurrentState = null;
            FindCurrentAnimState(ref nextCurrentState, ref faceStateLastKnownArrayIndex, faceStates, searchFromBeginning, timeIndexCurrent);
            LbAnimStateFace newState = nextCurrentState as LbAnimStateFace;
            if (newState == null) // no state found for this time - use state at prevTime
            {
                int arrayIndex = FindInsertArrayIndex(faceStates, timeIndexCurrent) - 1;
                newState = GetSafeStateAtIndex(faceStates, arrayIndex) as LbAnimStateFace;
            }
            SetNewFaceState(newState);


        }

        

        DoJumpInTimeWork();
    }

    /// <summary>
    /// Runs on every time change, even within one index, so GetValueForTime can interpolate through
    /// the current key's slot. Each channel is skipped while it is being dragged, and a key is
    /// applied only when its uniqueParentId is this object's id.
    /// </summary>
    public virtual void DoJumpInTimeWork()
    {
        // works to be done after timeCurrent has been updated to newTime - like rotation, position... shadow line!
        bool skipPositionDrag = activeChapter == null || 
                                   !activeChapter.isDevAnimDragInProgress ||
                                   activeChapter.devDragMode != LbChapterAnim.LbDevDragMode.DEV_DRAG_POSITION;
        if (isUsedThisChapter && positionCurrent != null && skipPositionDrag) // prevent dragging on a frame from immediately being cleared out
        {
            if (positionCurrent.uniqueParentId == this.uniqueObjId)
            {
                positionCurrentLocal = positionCurrent.GetValueForTime(timeCurrent, positionPrev, positionNext);
                UpdateLocalPosition();
            }
        }

        bool skipRotateDrag = activeChapter == null ||
                              !activeChapter.isDevAnimDragInProgress ||
                              activeChapter.devDragMode != LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION;
        if (isUsedThisChapter && rotationCurrent != null && skipRotateDrag) // prevent dragging on a frame from immediately being cleared out
        {
            if (rotationCurrent.uniqueParentId == this.uniqueObjId)
            {
                transform.rotation = rotationCurrent.GetValueForTime(timeCurrent);
            }
        }

        bool skipScaleDrag = activeChapter == null || 
                             !activeChapter.isDevAnimDragInProgress ||
                             activeChapter.devDragMode != LbChapterAnim.LbDevDragMode.DEV_DRAG_SCALE;
        if (isUsedThisChapter && scaleCurrentState != null && skipScaleDrag) // prevent dragging on a frame from immediately being cleared out
        {
            if (scaleCurrentState.uniqueParentId == this.uniqueObjId)
            {
                scaleCurrentLocal = scaleCurrentState.GetValueForTime(timeCurrent);
                UpdateLocalScale();
            }
        }

        // show/hide done elsewhere

        UpdateShadowLine();
        UpdateSelectionLine();
    }

    /// <summary>
    /// Returns false and leaves everything untouched when currentState already matches the index or
    /// the list is null. Otherwise it clears currentState and scans forward from the last-known
    /// position, stopping at an exact match, which it returns and records, or at the first later
    /// key. True then means the result is final even when it is null.
    /// </summary>
    public bool FindCurrentAnimState(ref LbAnimStateBase currentState, ref int lastKnownStateArrayIndex, List<LbAnimStateBase> animObjects, bool searchFromBeginning, int newTimeIndex)
    {
        if ((currentState != null && currentState.timeIndex == newTimeIndex) || (animObjects == null))
        {
            return false;
        }

        currentState = null; // clear state until we've found the appropriate one

        if (searchFromBeginning)
        {
            lastKnownStateArrayIndex = -1;
        }

        // A -1 position starts the scan at 0. With keys [0,5,9], last position 1 and index 7, it
        // checks 5, stops at 9 with no match, and leaves the last-known position at 1.
        int startIndex = lastKnownStateArrayIndex;
        startIndex = Mathf.Max(startIndex, 0);
        for (int curStateIndex = startIndex; curStateIndex < animObjects.Count; curStateIndex++)
        {
            if (animObjects[curStateIndex].timeIndex == newTimeIndex)
            {
                lastKnownStateArrayIndex = curStateIndex;
                currentState = GetSafeStateAtIndex(animObjects, curStateIndex);

                break;
            }
            else if (animObjects[curStateIndex].timeIndex > newTimeIndex)
            {
                break; // no need to keep searching here, none of these are applicable
            }
        }

        return true;
    }

    /// <summary>
    /// Index 0 always triggers the key search, so this restores the start keys even for unused
    /// objects.
    /// </summary>
    public virtual void Reset()
    {
        DoJumpToTime(0.0f);
    }

    public virtual void ShowIfAppropriate()
    {
        // SetActiveRecursively toggles this object and every child.
        this.gameObject.SetActiveRecursively(true);
    }

    public virtual void HideIfAppropriate()
    {
        this.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Toggles activity, records it, and then jumps to timeOffset as an absolute time, but only
    /// when it differs from timeCurrent.
    /// </summary>
    public virtual void SetActive(bool newValue, float timeOffset)
    {
        if (newValue)
        {
            ShowIfAppropriate();
        }
        else
        {
            HideIfAppropriate();
        }

        isActive = newValue;

        if (timeOffset != timeCurrent)
        {
            DoJumpToTime(timeOffset);
        }
    }

    public virtual void DoDevDragEnd(LbChapterAnim.LbDevDragMode dragMode)
    {
    }


    ////////////////////////////////////////////
    ///   Sanity Dev checks for manual updating in-game - positionin, rotatoin, scaling
    ////////////////////////////////////////////

    public LbAnimStateBase GetAnimObjectForTime(List<LbAnimStateBase> objList, int timeToFind, ref int foundIndex)
    {
        // Linear search for the first key at exactly this index. foundIndex is written only on a
        // hit, so callers keep whatever they passed in when the result is null.
        LbAnimStateBase foundObj = null;

        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i].timeIndex == timeToFind)
            {
                foundObj = objList[i];
                foundIndex = i;
                break;
            }
        }

        return foundObj;
    }

    /// <summary>
    /// Returns the position just past the last key whose timeIndex is at or below the given one, so
    /// equal keys stay in front and order is kept. For keys [0,5,9], index 5 or 7 gives 2, -1 gives
    /// 0 and 12 gives 3.
    /// </summary>
    protected int FindInsertArrayIndex(List<LbAnimStateBase> animList, int timeIndex)
    {
        int insertIndex = 0;
        for (int i = 0; i < animList.Count; i++)
        {
            if (animList[i].timeIndex > timeIndex)
            {
                break;
            }
            insertIndex = i + 1;
        }
        return insertIndex;
    }

    /// <summary>
    /// Creates a key stamped with this object's id at the given index and inserts it in order; its
    /// array position comes back through insertArrayIndex.
    /// </summary>
    protected LbAnimStateBase CreateAndInsertAnimObject<T>(List<LbAnimStateBase> animList, int timeIndex, ref int insertArrayIndex) where T : LbAnimStateBase, new()
    {
        T createdObj = new T();
        createdObj.uniqueParentId = this.uniqueObjId;
        createdObj.SetTimeIndex(timeIndex);

        insertArrayIndex = FindInsertArrayIndex(animList, timeIndex);

        animList.Insert(insertArrayIndex, createdObj);

        return createdObj;
    }

    /// <summary>
    /// With isOverwriteAMerge false, removes every key from startingDeleteIndex onward: with 10
    /// keys and a start of 4 it removes 6, leaving positions 0 to 3.
    /// </summary>
    protected void DeleteExtraStatesIfAppropriate(List<LbAnimStateBase> animList, int startingDeleteIndex)
    {
        if(!isOverwriteAMerge && animList.Count > startingDeleteIndex)
        {
            int count = animList.Count - startingDeleteIndex;
            Debug.Log("    -- NOT MERGE - DELETING FROM index["+startingDeleteIndex+"], count [" + count + "]");
            animList.RemoveRange(startingDeleteIndex, count);
        }
    }

    /// <summary>
    /// True when the last-known position is inside the list and the current index is more than one
    /// past the drag start, for example start 12 and current 14.
    /// </summary>
    protected bool IsAGap(List<LbAnimStateBase> animList, int lastKnownIndex, int dragCheckStartTime)
    {
        bool isGap = (lastKnownIndex < animList.Count && lastKnownIndex >= 0 && timeIndexCurrent > dragCheckStartTime + 1);
        return isGap;
    }

    protected void ResolveAnyPositionDragGapsFromLag(bool inTheMiddleOfADrag)
    {
    }

    /// <summary>
    /// Returns false with no change when positionCurrent already sits at this index. Otherwise it
    /// adopts the key found there or creates one, and records its array position and the drag
    /// start. During a drag above index 0 it rewrites the end value of the key one index earlier to
    /// the current position at original depth, so that key ends where this one begins.
    /// </summary>
    protected bool FindOrCreateNewPositionIfNeeded(bool inTheMiddleOfADrag, int timeIndex)
    {
        ResolveAnyPositionDragGapsFromLag(inTheMiddleOfADrag);

        if (positionCurrent != null && positionCurrent.timeIndex == timeIndex)
        {
            return false; // we're already in the correct state - don't need to create a new one
        }

        int insertIndex = 0;
        // insertIndex receives the found position on a hit, or the insert position from
        // CreateAndInsertAnimObject.
        LbAnimStatePosition newPos = GetAnimObjectForTime(positions, timeIndex, ref insertIndex) as LbAnimStatePosition;
        if (newPos == null)
        {
            newPos = CreateAndInsertAnimObject<LbAnimStatePosition>(positions, timeIndex, ref insertIndex) as LbAnimStatePosition;
        }

        // state created or found - set as current
        positionCurrent = newPos;
        positionLastKnownArrayIndex = insertIndex;

        positionDragGapCheckTimeStart = timeIndex;

        // prev value should already be set - was set when the user called dev-scale-begin, but do it again just to be safe
        if (inTheMiddleOfADrag && timeIndex > 0)
        {
            int ignored = 0;
            LbAnimStatePosition prevPosState = GetAnimObjectForTime(positions, timeIndex - 1, ref ignored) as LbAnimStatePosition;
            if (prevPosState != null)
            {
                Vector3 pos = moveThisCameraInsteadOfMe != null ? moveThisCameraInsteadOfMe.transform.position : positionCurrentLocal;
                pos.z = this.originalPosition.z;
                prevPosState.endValue = pos;
            }
        }

        return true;
    }


    protected void ResolveAnyRotationDragGapsFromLag(bool inTheMiddleOfADrag)
    {
    }

    /// <summary>
    /// Same flow as the position version, with the transform's rotation closing the previous key.
    /// </summary>
    protected bool FindOrCreateNewRotationIfNeeded(bool inTheMiddleOfADrag, int timeIndex)
    {
        ResolveAnyRotationDragGapsFromLag(inTheMiddleOfADrag);

        if (rotationCurrent != null && rotationCurrent.timeIndex == timeIndex)
        {
            return false; // we're already in the correct state - don't need to create a new one
        }

        int insertIndex = 0;
        LbAnimStateRotation newRot = GetAnimObjectForTime(rotations, timeIndex, ref insertIndex) as LbAnimStateRotation;
        if (newRot == null)
        {
            newRot = CreateAndInsertAnimObject<LbAnimStateRotation>(rotations, timeIndex, ref insertIndex) as LbAnimStateRotation;
        }

        // state created or found - set as current
        rotationCurrent = newRot;
        rotationLastKnownArrayIndex = insertIndex;

        rotationDragGapCheckTimeStart = timeIndex;

        // prev value should already be set - was set when the user called dev-scale-begin, but do it again just to be safe
        if (inTheMiddleOfADrag && timeIndex > 0)
        {
            int ignored = 0;
            LbAnimStateRotation prevRotState = GetAnimObjectForTime(rotations, timeIndex - 1, ref ignored) as LbAnimStateRotation;
            if (prevRotState != null)
            {
                prevRotState.endValue = transform.rotation;
            }
        }

        return true;
    }

    protected void ResolveAnyScaleDragGapsFromLag(bool inTheMiddleOfADrag)
    {
    }

    /// <summary>
    /// Same flow for scale, with scaleCurrentLocal closing the previous key.
    /// </summary>
    protected bool FindOrCreateNewScaleIfNeeded(bool inTheMiddleOfADrag, int timeIndex)
    {
        ResolveAnyScaleDragGapsFromLag(inTheMiddleOfADrag);

        if (scaleCurrentState != null && scaleCurrentState.timeIndex == timeIndex)
        {
            return false; // we're already in the correct state - don't need to create a new one
        }

        int insertIndex = 0;
        LbAnimStateScale newScale = GetAnimObjectForTime(scales, timeIndex, ref insertIndex) as LbAnimStateScale;
        if (newScale == null)
        {
            newScale = CreateAndInsertAnimObject<LbAnimStateScale>(scales, timeIndex, ref insertIndex) as LbAnimStateScale;
        }

        // state created or found - set as current
        scaleCurrentState = newScale;
        scaleLastKnownArrayIndex = insertIndex;

        scaleDragGapCheckTimeStart = timeIndex;

        // prev value should already be set - was set when the user called dev-scale-begin, but do it again just to be safe
        if (inTheMiddleOfADrag && timeIndex > 0)
        {
            int ignored = 0;
            LbAnimStateScale prevScaleState = GetAnimObjectForTime(scales, timeIndex - 1, ref ignored) as LbAnimStateScale;
            if (prevScaleState != null)
            {
                prevScaleState.endValue = scaleCurrentLocal;
            }
        }

        return true;
    }







    /// <summary>
    /// Pins the channel being dragged. It finds or makes a key at the current index, sets the key's
    /// start and end to the present value so the drag begins where the object is, resets the drag
    /// start, and may truncate later keys. The X-only and Y-only modes take the full position path
    /// here, and fade does nothing.
    /// </summary>
    public virtual void DoDevDragBegin(LbChapterAnim.LbDevDragMode dragMode)
    {
        switch (dragMode)
        {
            case LbChapterAnim.LbDevDragMode.DEV_DRAG_POSITION:
            case LbChapterAnim.LbDevDragMode.DEV_DRAG_POS_X_ONLY:
            case LbChapterAnim.LbDevDragMode.DEV_DRAG_POS_Y_ONLY:
                // create position state if needed
                FindOrCreateNewPositionIfNeeded(false, timeIndexCurrent);

                Vector3 posEnd = moveThisCameraInsteadOfMe != null ? moveThisCameraInsteadOfMe.transform.position : new Vector3(positionCurrentLocal.x, positionCurrentLocal.y, originalPosition.z);
                positionCurrent.startValue = posEnd;
                positionCurrent.endValue = posEnd;
                positionDragGapCheckTimeStart = timeIndexCurrent;
                // Only keys after the current one are candidates for removal; the current key
                // stays.
                DeleteExtraStatesIfAppropriate(positions, positionLastKnownArrayIndex + 1);

                break;
            case LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION:
                // create rotation state if needed
                FindOrCreateNewRotationIfNeeded(false, timeIndexCurrent);

                rotationCurrent.startValue = transform.rotation;
                rotationCurrent.endValue = transform.rotation;
                rotationDragGapCheckTimeStart = timeIndexCurrent;
                DeleteExtraStatesIfAppropriate(rotations, rotationLastKnownArrayIndex + 1);

                break;
            case LbChapterAnim.LbDevDragMode.DEV_DRAG_SCALE:
                // create scale state if needed
                FindOrCreateNewScaleIfNeeded(false, timeIndexCurrent);

                scaleCurrentState.startValue = scaleCurrentLocal;
                scaleCurrentState.endValue = scaleCurrentState.startValue;
                scaleDragGapCheckTimeStart = timeIndexCurrent;
                DeleteExtraStatesIfAppropriate(scales, scaleLastKnownArrayIndex + 1);

                break;
            case LbChapterAnim.LbDevDragMode.DEV_DRAG_FADE:
                break;
        }
    }

    public virtual void DoDevDragPosition(Vector3 deltaDrag)
    {
        if (activeChapter == null || !activeChapter.isDevAnimDragInProgress)
        {
            return;
        }

        if (moveThisCameraInsteadOfMe != null)
        {
            positionCurrentLocal -= deltaDrag;
        }
        else
        {
            positionCurrentLocal += deltaDrag;
        }


        UpdateLocalPosition();


        // Read after UpdateLocalPosition so that in the camera case it captures where the camera
        // actually ended up.
        Vector3 newPos = moveThisCameraInsteadOfMe != null ? moveThisCameraInsteadOfMe.transform.position : new Vector3(positionCurrentLocal.x, positionCurrentLocal.y, originalPosition.z);

        bool didCreateNewState = FindOrCreateNewPositionIfNeeded(true, timeIndexCurrent);

        // start a new state and fix it - previous may have had existing animation states, and changing the start value of the new state will change "doodling" on a frame to actually persist into the future
        // effectively, allow for a frame delay of action. since we're trying to parent on time instead of frames this is acceptable
        if (activeChapter.isPaused || didCreateNewState)
        {
            // While paused, or on a fresh key, the key holds still at the drag point. During
            // playback on an existing key only the end value moves, so the key interpolates from
            // its start toward the drag.
            positionCurrent.startValue = newPos;
            positionCurrent.endValue = newPos;
        }
        else
        {
            positionCurrent.endValue = newPos;
        }


        // Redraws the circle and trail at once, so they follow the drag even when time is not
        // advancing.
        UpdateSelectionLine();
        UpdateShadowLine();
    }

    /// <summary>
    /// Turns the transform about the vertical axis or the z axis by angle, then records the result
    /// into the current key the same way a position drag does.
    /// </summary>
    public virtual void DoDevDragRotation(float angle)
    {
        if (activeChapter == null || !activeChapter.isDevAnimDragInProgress)
        {
            return;
        }

        if (rotateOnVerticalAxis)
        {
            transform.Rotate(Vector3.up, angle);
        }
        else
        {
            transform.Rotate(Vector3.forward, angle);
        }

        bool didCreateNewState = FindOrCreateNewRotationIfNeeded(true, timeIndexCurrent);

        // start a new state and fix it - previous may have had existing animation states, and changing the start value of the new state will change "doodling" on a frame to actually persist into the future
        // effectively, allow for a frame delay of action. since we're trying to parent on time instead of frames this is acceptable
        if (activeChapter.isPaused || didCreateNewState)
        {
            rotationCurrent.startValue = transform.rotation;
            rotationCurrent.endValue = transform.rotation;
        }
        else
        {
            rotationCurrent.endValue = transform.rotation;
        }
    }


    /// <summary>
    /// Adds the delta to x and y, clamps each to the range 0.1 to 10 and forces z to 1: x 9.8 with
    /// delta 0.5 becomes 10, and y 0.15 with delta -0.2 becomes 0.1.
    /// </summary>
    public virtual void DoDevDragScale(Vector3 deltaScale)
    {
        if (activeChapter == null || !activeChapter.isDevAnimDragInProgress)
        {
            return;
        }

        float newXScale = Mathf.Clamp(scaleCurrentLocal.x + deltaScale.x, 0.1f, 10.0f);
        float newYScale = Mathf.Clamp(scaleCurrentLocal.y + deltaScale.y, 0.1f, 10.0f);

        Vector3 newScale = new Vector3(newXScale, newYScale, 1.0f);

        scaleCurrentLocal = newScale;
        UpdateLocalScale();

        bool didCreateNewState = FindOrCreateNewScaleIfNeeded(true, timeIndexCurrent);

        // start a new state and fix it - previous may have had existing animation states, and changing the start value of the new state will change "doodling" on a frame to actually persist into the future
        // effectively, allow for a frame delay of action. since we're trying to parent on time instead of frames this is acceptable
        if (activeChapter.isPaused || didCreateNewState)
        {
            scaleCurrentState.startValue = newScale;
            scaleCurrentState.endValue = newScale;
        }
        else
        {
            scaleCurrentState.endValue = newScale;
        }
    }

    public void DoDevHideObject()
    {
        UpdateOrAddNewHiddenState(LbAnimStateHide.LbHiddenValue.HIDDEN);
    }

    public void DoDevShowObject()
    {
        UpdateOrAddNewHiddenState(LbAnimStateHide.LbHiddenValue.SHOWING);
    }

    /// <summary>
    /// Builds a detached hide key; the caller inserts it.
    /// </summary>
    LbAnimStateHide CreateNewHideState(int timeIndex, LbAnimStateHide.LbHiddenValue newValue)
    {
        LbAnimStateHide newState = new LbAnimStateHide();
        newState.uniqueParentId = this.uniqueObjId;
        newState.SetTimeIndex(timeIndex);
        newState.hiddenValue = newValue;

        return newState;
    }

    /// <summary>
    /// Acts only when the value changes. The object is shown or hidden at once. Then the key at the
    /// current index is overwritten or a new one is inserted in order, and the last-known position
    /// points at it so the next search starts there.
    /// </summary>
    public void UpdateOrAddNewHiddenState(LbAnimStateHide.LbHiddenValue newValue)
    {
        if (hiddenStateCurrent != newValue)
        {
            hiddenStateCurrent = newValue;
            ShowOrHideAnimObject();

			// A SHOWING key, new or flipped, marks the object used.
			if (newValue == LbAnimStateHide.LbHiddenValue.SHOWING)
			{
				m_isUsedThisChapter = true;
			}

            int foundIndex = 0;
            LbAnimStateHide existingState = GetAnimObjectForTime(hiddenStates, timeIndexCurrent, ref foundIndex) as LbAnimStateHide;
            if (existingState != null && existingState.timeIndex == timeIndexCurrent)
            {
                existingState.hiddenValue = newValue;
                hiddenLastKnownArrayIndex = foundIndex;
            }
            else
            {
                LbAnimStateHide newState = CreateNewHideState(timeIndexCurrent, newValue);

                int insertArrayIndex = FindInsertArrayIndex(hiddenStates, timeIndexCurrent);

                hiddenStates.Insert(insertArrayIndex, newState);

                hiddenLastKnownArrayIndex = insertArrayIndex;
            }
        }
    }

    /// <summary>
    /// Children are hidden for any value other than SHOWING, then the UI buttons are refreshed
    /// because their enabled state depends on visibility.
    /// </summary>
    public void ShowOrHideAnimObject()
    {
        foreach (LbAnimatableBase childAnimatable in childAnimatables)
        {
            childAnimatable.Hide(hiddenStateCurrent == LbAnimStateHide.LbHiddenValue.SHOWING ? false : true);
        }
		
		UpdateUIButtonState();
    }

    /// <summary>
    /// An existing key at this index takes the new values in place. Otherwise every key within
    /// timeClearOutRange on both sides is removed before the new key is inserted: range 5 at index
    /// 20 clears 15 through 25, then adds a key at 20.
    /// </summary>
    public T UpdateOrAddNewStateTemplated<T>(ref List<LbAnimStateBase> states, ref int lastKnownArrayIndex, T copyFromState, int curTimeIndex, int timeClearOutRange, string debugLabel) where T : LbAnimStateBase, new()
    {
        int foundIndex = 0;
        T existingState = GetAnimObjectForTime(states, curTimeIndex, ref foundIndex) as T;

        if (existingState != null && existingState.timeIndex == curTimeIndex)
        {
            existingState.CopyValues(copyFromState);
            existingState.SetTimeIndex(curTimeIndex);

            lastKnownArrayIndex = foundIndex;

            return existingState;
        }

        DeleteStatesWithinTimeRange(states, curTimeIndex, timeClearOutRange, debugLabel);

        T newState = new T();
        newState.uniqueParentId = this.uniqueObjId;
        newState.CopyValues(copyFromState);
        newState.SetTimeIndex(curTimeIndex);

        // Recomputed after the deletions, so it is the new key's true array position.
        lastKnownArrayIndex = FindInsertArrayIndex(states, curTimeIndex);

        states.Insert(lastKnownArrayIndex, newState);

        return newState;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift keys that are not yet checked. A range of 0
    /// removes only keys at exactly curTimeIndex.
    /// </summary>
    protected void DeleteStatesWithinTimeRange(List<LbAnimStateBase> states, int curTimeIndex, int timeClearOutRange, string debugLabel)
    {
        for (int i = states.Count - 1; i >= 0; i--)
        {
            LbAnimStateBase state = states[i];
            if (state.timeIndex >= curTimeIndex - timeClearOutRange && state.timeIndex <= curTimeIndex + timeClearOutRange)
            {
                states.RemoveAt(i);
                Debug.Log("   -- " + base.name + " - DELETING nearby " + debugLabel + " STATE - timeIndex[" + state.timeIndex + "] at arrayIndex[" + i + "] ");
            }
        }
    }

    public void UpdateOrAddNewImageState(LbAnimStateImage newValue)
    {
        // Writes a key at the current index, clearing 5 indices on either side, and then applies
        // it to the children.
        if (imageStateCurrent != newValue)
        {
            LbAnimStateImage newState = UpdateOrAddNewStateTemplated<LbAnimStateImage>(ref imageStates, ref imageStateLastKnownArrayIndex, newValue, timeIndexCurrent, 5, "IMAGE");
            SetNewImageState(newState);
        }
    }

    public void UpdateOrAddNewFaceState(LbAnimStateFace newValue)
    {
        if (faceStateCurrent != newValue)
        {
            LbAnimStateFace newState = UpdateOrAddNewStateTemplated<LbAnimStateFace>(ref faceStates, ref faceStateLastKnownArrayIndex, newValue, timeIndexCurrent, 5, "FACE");
            SetNewFaceState(newState);
        }
    }

    private void SetNewImageState(LbAnimStateImage newImageState)
    {
        if (newImageState == null)
        {
            return;
        }

        imageStateCurrent = newImageState;


        foreach (LbAnimatableBase childAnimatable in childAnimatables)
        {
            childAnimatable.SetStateImage(imageStateCurrent, timeIndexCurrent);
        }
    }

    private void SetNewFaceState(LbAnimStateFace newState)
    {
        if (newState == null)
        {
            return;
        }

        faceStateCurrent = newState;


        foreach (LbAnimatableBase childAnimatable in childAnimatables)
        {
            childAnimatable.SetStateFace(newState);
        }
    }

    /// <summary>
    /// The clear radius is clamped to 0 through 30 and applied around the current index in all six
    /// channels.
    /// </summary>
    public void DevClearNearbyStates(int numStatesToClear)
    {
        numStatesToClear = Mathf.Clamp(numStatesToClear, 0, 30);

        DeleteStatesWithinTimeRange(positions, timeIndexCurrent, numStatesToClear, "POSITION");
        DeleteStatesWithinTimeRange(rotations, timeIndexCurrent, numStatesToClear, "ROTATION");
        DeleteStatesWithinTimeRange(scales, timeIndexCurrent, numStatesToClear, "SCALE");
        DeleteStatesWithinTimeRange(hiddenStates, timeIndexCurrent, numStatesToClear, "HIDDEN");
        DeleteStatesWithinTimeRange(imageStates, timeIndexCurrent, numStatesToClear, "IMAGE");
        DeleteStatesWithinTimeRange(faceStates, timeIndexCurrent, numStatesToClear, "FACE");
    }

    /// <summary>
    /// Finds or makes a key at the current index and puts the object back at the origin at its
    /// original depth.
    /// </summary>
    public void DevPositionDefault()
    {
        Debug.Log("Recentering Object[" + base.name + "]");

        FindOrCreateNewPositionIfNeeded(false, timeIndexCurrent);

        positionCurrent.startValue = new Vector3(0.0f, 0.0f, originalPosition.z);
        positionCurrent.endValue = positionCurrent.startValue;
        positionCurrentLocal = positionCurrent.startValue;
        UpdateLocalPosition();
    }

    public void DevRotationDefault()
    {
        Debug.Log("Reset Rotation Object[" + base.name + "] to 0.");

        FindOrCreateNewRotationIfNeeded(false, timeIndexCurrent);

        rotationCurrent.startValue = Quaternion.identity;
        rotationCurrent.endValue = Quaternion.identity;
        transform.rotation = rotationCurrent.startValue;
    }

    public void DevScaleDefault()
    {
        Debug.Log("Rescaling Object[" + base.name + "] to 1:1 ratio.");

        FindOrCreateNewScaleIfNeeded(false, timeIndexCurrent);

        scaleCurrentState.startValue = new Vector3(1.0f, 1.0f, 1.0f);
        scaleCurrentState.endValue = scaleCurrentState.startValue;
        scaleCurrentLocal = scaleCurrentState.startValue;
        UpdateLocalScale();
    }

    /// <summary>
    /// Shifts every key at or after startingTimeIndex one index later while a key at 0 stays fixed.
    /// Keys [0,4,5,9] shifted from 5 become [0,4,6,10], and shifted from 0 they become [0,5,6,10].
    /// Every moved key shifts by the same step, so order is kept.
    /// </summary>
    protected void SlideStatesForwardOneFrame(List<LbAnimStateBase> states, int startingTimeIndex, int amountToSlide, string debugLabel)
    {
        for (int i = 0; i < states.Count; i++)
        {
            LbAnimStateBase state = states[i];

            // hard-lock first time index at 0
            if (state.timeIndex >= startingTimeIndex && state.timeIndex != 0)
            {
                state.SetTimeIndex(state.timeIndex + 1);
            }
        }
    }

    /// <summary>
    /// Opens an empty frame at the current index in all six channels.
    /// </summary>
    public void DevFrameInsert()
    {
        SlideStatesForwardOneFrame(positions, timeIndexCurrent, 1, "POSITION");
        SlideStatesForwardOneFrame(rotations, timeIndexCurrent, 1, "ROTATION");
        SlideStatesForwardOneFrame(scales, timeIndexCurrent, 1, "SCALE");
        SlideStatesForwardOneFrame(hiddenStates, timeIndexCurrent, 1, "HIDDEN");
        SlideStatesForwardOneFrame(imageStates, timeIndexCurrent, 1, "IMAGE");
        SlideStatesForwardOneFrame(faceStates, timeIndexCurrent, 1, "FACE");
    }

    /// <summary>
    /// Moves a key one index earlier only when the key before it is at least two below, so keys
    /// never collide. The loop runs forward, so each check sees its predecessor already moved:
    /// [0,3,4,8] from 3 becomes [0,2,3,7], while [0,1,2] from 1 stays as it is.
    /// </summary>
    protected void SlideStatesBackwardOneFrame(List<LbAnimStateBase> states, int startingTimeIndex, int amountToSlide, string debugLabel)
    {
        for (int i = 0; i < states.Count; i++)
        {
            LbAnimStateBase state = states[i];

            // hard-lock first time index at 0 - and don't allow time to drop below 0
            if (state.timeIndex >= startingTimeIndex && state.timeIndex > 0)
            {
                LbAnimStateBase prevState = i > 0 ? states[i - 1] : null;
                if (prevState == null || prevState.timeIndex < state.timeIndex - 1)
                {
                    state.SetTimeIndex(state.timeIndex - 1);
                }
            }
        }
    }

    /// <summary>
    /// Removes one frame at the current index: keys exactly there are deleted, then the later keys
    /// close the gap in each channel.
    /// </summary>
    public void DevFrameSubtract()
    {
        DeleteStatesWithinTimeRange(positions, timeIndexCurrent, 0, "POSITION");
        SlideStatesBackwardOneFrame(positions, timeIndexCurrent, 1, "POSITION");


        DeleteStatesWithinTimeRange(rotations, timeIndexCurrent, 0, "ROTATION");
        SlideStatesBackwardOneFrame(rotations, timeIndexCurrent, 1, "ROTATION");


        DeleteStatesWithinTimeRange(scales, timeIndexCurrent, 0, "SCALE");
        SlideStatesBackwardOneFrame(scales, timeIndexCurrent, 1, "SCALE");


        DeleteStatesWithinTimeRange(hiddenStates, timeIndexCurrent, 0, "HIDDEN");
        SlideStatesBackwardOneFrame(hiddenStates, timeIndexCurrent, 1, "HIDDEN");


        DeleteStatesWithinTimeRange(imageStates, timeIndexCurrent, 0, "IMAGE");
        SlideStatesBackwardOneFrame(imageStates, timeIndexCurrent, 1, "IMAGE");


        DeleteStatesWithinTimeRange(faceStates, timeIndexCurrent, 0, "FACE");
        SlideStatesBackwardOneFrame(faceStates, timeIndexCurrent, 1, "FACE");
    }
}
