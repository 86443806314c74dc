using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

/// <summary>
/// Written first in every chapter file; numAnimObjects tells the loader how many ObjInfo records
/// follow.
/// </summary>
[System.Serializable]
public class LbChapterAnimHeaderInfo : ISerializable
{
	public int numAnimObjects;

	public static readonly float VERSION_0_1 = 0.1f;
	public static readonly float VERSION_0_2 = 0.2f;
	public static readonly float VERSION_0_3 = 0.3f;
	public static readonly float VERSION_0_4 = 0.4f;
	/// <summary>
	/// New headers always carry the newest version; the loader picks a position conversion from
	/// this value.
	/// </summary>
	public float dataVersionNumber = VERSION_0_4;

	// PLACEHOLDERS FOR COMPATIBILITY with future data variables
	public string stringPh1 = string.Empty;
	public string stringPh2 = string.Empty;
	public float floatPh1;
	public float floatPh2;

	public LbChapterAnimHeaderInfo() {}

	/// <summary>
	/// Every key is read unconditionally, so a file missing any key throws; keys must match
	/// GetObjectData exactly.
	/// </summary>
	public LbChapterAnimHeaderInfo(SerializationInfo info, StreamingContext ctxt)
	{ 
		numAnimObjects = (int)info.GetValue("#obs", typeof(int)); 
		dataVersionNumber = (float)info.GetValue("vers", typeof(float)); 
		stringPh1 = (string)info.GetValue("str1", typeof(string)); 
		stringPh2 = (string)info.GetValue("str2", typeof(string));
		floatPh1 = (float)info.GetValue("flot1", typeof(float));
		floatPh2 = (float)info.GetValue("flot2", typeof(float));
	}
	public void GetObjectData (SerializationInfo info, StreamingContext ctxt) 
	{ 
		info.AddValue("#obs", numAnimObjects); 
		info.AddValue("vers", dataVersionNumber); 
		info.AddValue("str1", stringPh1);
		info.AddValue("str2", stringPh2);
		info.AddValue("flot1", floatPh1);
		info.AddValue("flot2", floatPh2);
	}
}
/// <summary>
/// Written before each object's states; the six counts say how many records of each kind follow, in
/// this order.
/// </summary>
[System.Serializable]
public class ObjInfo : ISerializable
{
	public string uniqueObjName = string.Empty;

	public int numPositions;
	public int numRotations;
	public int numScales;
	public int numHideStates;
	public int numImageStates;
	public int numFaceStates;

	// PLACEHOLDERS FOR COMPATIBILITY with future data variables
	public string stringPh1;
	public int intPh1;
	public float floatPh1;

	public ObjInfo() {}

	/// <summary>
	/// Keys must stay identical to GetObjectData, and no key may be dropped without breaking older
	/// files.
	/// </summary>
	public ObjInfo(SerializationInfo info, StreamingContext ctxt)
	{ 
		uniqueObjName = (string)info.GetValue("name", typeof(string));

		numPositions = (int)info.GetValue("#pos", typeof(int)); 
		numRotations = (int)info.GetValue("#rot", typeof(int)); 
		numScales = (int)info.GetValue("#scale", typeof(int)); 
		numHideStates = (int)info.GetValue("#hid", typeof(int)); 
		numImageStates = (int)info.GetValue("#img", typeof(int)); 
		numFaceStates = (int)info.GetValue("#face", typeof(int)); 
		stringPh1 = (string)info.GetValue("str1", typeof(string)); 
		intPh1 = (int)info.GetValue("int1", typeof(int));
		floatPh1 = (float)info.GetValue("flt1", typeof(float));
	} 

	public void GetObjectData (SerializationInfo info, StreamingContext ctxt) 
	{ 
		info.AddValue("name", uniqueObjName);

		info.AddValue("#pos", numPositions); 
		info.AddValue("#rot", numRotations); 
		info.AddValue("#scale", numScales); 
		info.AddValue("#hid", numHideStates); 
		info.AddValue("#img", numImageStates); 
		info.AddValue("#face", numFaceStates); 
		info.AddValue("str1", stringPh1);
		info.AddValue("int1", intPh1);
		info.AddValue("flt1", floatPh1);
	}
}



// these need to have the actual full .NET names (not with mono version numbers on them)
// so we have to use a binder to re-write the deserialization names.
public sealed class VersionDeserializationBinder : SerializationBinder {
	public VersionDeserializationBinder() {}

	/// <summary>
	/// Assembly names in the stream are ignored and the type is resolved in the running assembly,
	/// so files load regardless of the assembly version they were written with.
	/// </summary>
	public override System.Type BindToType( string assemblyName, string typeName ) 
	{ 
		if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
		{ 
			System.Type typeToDeserialize = null;
			System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			assemblyName = executingAssembly.FullName;
			typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

			// only the game's own serializable data types may be read back from chapter files
			if (typeToDeserialize != null
			    && typeToDeserialize.Assembly == executingAssembly
			    && typeToDeserialize.IsSerializable)
			{
				return typeToDeserialize;
			}
		}
		// Empty names, unknown types and types from other assemblies all end here rather than
		// returning null.
		throw new SerializationException("Unexpected type in chapter data: " + typeName);
	}
}

/// <summary>
/// Holds one shared static list of all tagged anim objects; every chapter instance plays, edits,
/// saves and loads against that same list.
/// </summary>
public class LbChapterAnim : MeScriptBase
{
	public string uniqueFileName;
	public float timeCurrent{ get; set; }
	private bool m_isPaused;
	public bool isPaused
	{
		get { return m_isPaused; }
		set { SetPaused(value); }
	}
	private float m_visibility = 1.0f;
	public float visibility
	{
		get { return m_visibility; }
		set { SetVisibility(value); }
	}

	[HideInInspector]
	public float maxDesiredLength;

	public enum meCameraType
	{
		CAMERA_PERSPECTIVE,
		CAMERA_ORTHOGRAPHIC,
	}
	public meCameraType m_cameraType = meCameraType.CAMERA_ORTHOGRAPHIC;
	public meCameraType cameraType
	{
		get { return m_cameraType; }
		set { m_cameraType = value; }
	}

	public enum LbDevDragMode 
	{
		DEV_DRAG_NONE,
		DEV_DRAG_POSITION,
		DEV_DRAG_POS_X_ONLY,
		DEV_DRAG_POS_Y_ONLY,
		DEV_DRAG_ROTATION,
		DEV_DRAG_SCALE,
		DEV_DRAG_FADE,
		DEV_DRAG_FADE_SHOW,
		DEV_DRAG_FADE_HIDE,
		DEV_PICK_IMAGE,
	}
	protected LbDevDragMode m_devDragMode = LbDevDragMode.DEV_DRAG_POSITION;
	public LbDevDragMode devDragMode
	{
		get { return m_devDragMode; }
		set { m_devDragMode = value; }
	}
	
	[HideInInspector]
	public static List<LbAnimObject> animObjects;
	private static List<string> animObjectNamesNotInUse;
	
	// ACTUAL GUI DRAG INFO
	public bool isDevAnimDragInProgress;
	protected Vector3 devLastDragLocation;
	protected Vector3 devStartDragLocation;
	protected Vector3 devRotCenterPoint;
	public float devLastDragRotation;
	protected Vector3 devScaleStartDragLoc;
	protected Vector3 devScalePivotDragLoc;
	public Vector3 devLastDragScale;

	public static readonly int ANIM_STATES_PER_SECOND = 10;
	public bool m_isShowShadow;
	public bool isShowShadow
	{
		get { return m_isShowShadow; }
		set { SetIsShowShadow(value); }
	}

	public bool m_isOverwriteAMerge = true;
	public bool isOverwriteAMerge
	{
		get { return m_isOverwriteAMerge; }
		set { SetIsOverwriteAMerge(value); }
	}

	public bool isNOOP = false;
	
	//////////////////////////////////////////

	public LbAnimObject FindAnimObjectByUniqueName(string uniqueName)
	{
		LbAnimObject foundObject = null;

		// Linear scan; returns the first match, so duplicate unique names resolve to the earliest
		// in sorted order, and null when none match.
		for (int i = 0; i < animObjects.Count; ++i)
		{
			if (animObjects[i].uniqueName == uniqueName)
			{
				foundObject = animObjects[i];
				break;
			}
		}

		return foundObject;
	}

	public static int AnimSorter(LbAnimObject first, LbAnimObject second)
	{
		if (first == null || second == null)
			return 0;

		// Arguments are swapped, so the list sorts by name descending, ignoring case.
		return string.Compare(second.name, first.name, true);
	}

	override public string ToString()
	{
		return this.nameDisplay;
	}

	////////////////////////////////////////////

	public static void SetMainGUIPointer(MeMainGUI mainGUI)
	{
		foreach(LbAnimObject przAnimObject in animObjects)
		{
			UIButton anButton = przAnimObject.GetComponentInChildren<UIButton>();
			if (anButton != null)
			{
				// Only buttons that already name a method get their target redirected to the main
				// GUI.
				if (anButton.methodToInvoke != string.Empty)
				{
					anButton.scriptWithMethodToInvoke = mainGUI;
				}
			}
		}
	}
	
	/// <summary>
	/// Built once per run; later calls return at once even if the scene's tagged objects changed.
	/// </summary>
	public static void BuildChapterAnimObjectArray()
	{
		if (animObjects != null)
		{ // already built!
			return;
		}

		GameObject[] objArray = GameObject.FindGameObjectsWithTag("AnimObject");
		animObjects = new List<LbAnimObject>();
		animObjectNamesNotInUse = new List<string>();

		// manually place all objects tagged as "AnimObject" into 
		// the array so we can go through it linearly for most things
		foreach (GameObject anObj in objArray)
		{
			LbAnimObject przAnimObj = anObj.GetComponent<LbAnimObject>();
			if (przAnimObj != null)
			{
				animObjects.Add(przAnimObj);
				// Every name starts as not in use; loading removes names whose objects are used
				// this chapter.
				animObjectNamesNotInUse.Add(przAnimObj.uniqueName);
			}
		} // END FOR

		// sort by name
		animObjects.Sort(AnimSorter);
	}

	
	////////////////////////////////
	
	// Use this for initialization
	void Start ()
	{
		ResetEverything();

		this.isActive = true;
		this.SetActive(false, 0);
	}
	
	public override void DoUpdate(float timeDelta)
	{
		if (!isActive)
			return;
		
		base.DoUpdate(timeDelta);

		// Advances by Time.deltaTime, not the timeDelta passed in, so the clock ignores any
		// scaling the caller applies.
		timeCurrent += Time.deltaTime;


		// cycle thorugh anim objects
		for(int z = 0; z < animObjects.Count; ++z)
		{
			animObjects[z].DoUpdate(timeDelta);
		} // END FOR

	}

	public virtual void DoJumpToTime(float newTime, float deltaTime)
	{
		// cycle thorugh anim objects
		for(int z = 0; z < animObjects.Count; ++z)
		{
			animObjects[z].DoJumpToTime(newTime, deltaTime);
		} // END FOR
	}

	public virtual void ResetEverything()
	{ // on chapter chagne, reset everything
		// Pausing also ends any developer drag in progress.
		this.isPaused = true;
		timeCurrent = 0.0f;

		// tell all objects to reset themselves
		if (animObjects != null)
		{
			for(int z = 0; z < animObjects.Count; ++z)
			{
				animObjects[z].Reset();
			} // END FOR
		}

		this.DevEndAnimDrag();
	}

	protected virtual void SetPaused(bool newValue)
	{
		// An inactive chapter can be paused but never unpaused.
		if (!this.isActive && newValue == false)
		{ // can't un-pause stuff that's not active
			return;
		}

		m_isPaused = newValue;
		
		this.DevEndAnimDrag();
	}
	
	public virtual void SetVisibility(float newValue)
	{
		m_visibility = newValue;
	}
	
	public virtual void SetDesiredLength(float newValue)
	{
		maxDesiredLength = newValue;
	}

	override public void SetActive(bool newValue, float timeOffset)
	{
		// Captured before the base call so a call that leaves the state unchanged does no reset or
		// reload.
		bool wasActive = this.isActive;

		base.SetActive(newValue, timeOffset);

		// our state didn't change, so ignore
		if (isActive == wasActive)
		{
			return;
		}

		// clear out anim objects first
		ClearAllObjectStates();

		SetAllObjectParents();

		// cycle thorugh anim objects
		for(int z = 0; z < animObjects.Count; ++z)
		{
			animObjects[z].SetActive(newValue, timeOffset);
		} // END FOR


		isPaused = true;
		timeCurrent = timeOffset;

		DevEndAnimDrag();

		if (isActive == true)
		{ // load our chapter file at load time

			LoadChapterFromFile(true);

			// Scale factor relative to the base height, e.g. a 1536 px screen against a base of
			// 768 gives (2, 2, 1).
			Vector3 scaleFromScreenHeight = new Vector3(
				Screen.height / MeUtils.BASE_SCREEN_HEIGHT,
				Screen.height / MeUtils.BASE_SCREEN_HEIGHT,
				1.0f);

			foreach (LbAnimObject anAnimObject in LbChapterAnim.animObjects)
			{
				if (anAnimObject.rescaleObjToScreenSize == true)
				{
					anAnimObject.scaleToScreen = scaleFromScreenHeight;
				}
			}


		}

		
	}

	public virtual void HandleResolutionChange()
	{
		Vector.SetCamera();
	}
	

	public void SetIsShowShadow(bool newValue)
	{
		m_isShowShadow = newValue;
		
		for(int i = 0; i < animObjects.Count; ++i)
		{
			animObjects[i].isShowShadow = m_isShowShadow;
		}
	}

	public void SetIsOverwriteAMerge(bool newValue)
	{
		m_isOverwriteAMerge = newValue;
		
		for(int i = 0; i < animObjects.Count; ++i)
		{
			animObjects[i].isOverwriteAMerge = m_isOverwriteAMerge;
		}
	}


	////////////////////////////////

	public virtual void DevBeginAnimDrag(Vector3 newPoint, Vector3 rotationCenterPoint, 
	                                     Vector3 scaleCenterPoint)
	{
		// A second begin while dragging is ignored, so start points are never overwritten
		// mid-drag.
		if (isDevAnimDragInProgress == false)
		{
			isDevAnimDragInProgress = true;

			devLastDragLocation = newPoint;

			devStartDragLocation = newPoint;

			devRotCenterPoint = rotationCenterPoint;

			devLastDragRotation = 0.0f;

			devScalePivotDragLoc = scaleCenterPoint;
			devScaleStartDragLoc = newPoint;
			// Drag scale starts at 1 so the first continue yields a delta relative to identity.
			devLastDragScale = new Vector3(1.0f, 1.0f, 1.0f);

			// only the selected objects begin a drag
			for(int i = 0; i < animObjects.Count; ++i)
			{
				if (animObjects[i].isSelected)
				{ 
					animObjects[i].DoDevDragBegin(devDragMode);
				}
			}
		}
	}

	public virtual void DevAnimOneShotTrigger(LbDevDragMode oneShotType)
	{ // this is a one-shot response to the dragMenu mode, for example, fade show
		
		for(int i = 0; i < animObjects.Count; ++i)
		{
			if (animObjects[i].isSelected)
			{ 
				switch(oneShotType)
				{
				case LbDevDragMode.DEV_DRAG_FADE_SHOW:
					animObjects[i].DoDevShowObject();
					break;
					
				case LbDevDragMode.DEV_DRAG_FADE_HIDE:
					animObjects[i].DoDevHideObject();
					break;

				case LbDevDragMode.DEV_PICK_IMAGE:
					// non-event
					break;
					
				default: // don't need OOP events on 'NONE','POSITION', 'ROTATE', 'SCALE'
					break;
				}
			}
		}
	}

	public virtual void DevContinueAnimDrag(Vector3 newPoint)
	{
		if (isDevAnimDragInProgress)
		{
			// Positions move by the per-call delta; rotation and scale are measured from the drag
			// start and converted to deltas.
			Vector3 dragDelta = newPoint - devLastDragLocation;
			devLastDragLocation = newPoint;

			Vector3 vecStartToCenter = devStartDragLocation - devRotCenterPoint;
			Vector3 vecNowToCenter = newPoint - devRotCenterPoint;
			float magStartToCenter = vecStartToCenter.magnitude;
			float magNowToCenter = vecNowToCenter.magnitude;

			float dot = Vector3.Dot(vecStartToCenter, vecNowToCenter);

			float angle = 0.0f;
			if ( (magStartToCenter > 0.0f) && (magNowToCenter > 0.0f) )
				angle = Mathf.Acos( dot / (magStartToCenter * magNowToCenter) );
			angle = angle * 180.0f / Mathf.PI;

			// Acos gives only 0 to 180 degrees; the sign comes from whether the pointer is right
			// or left of the start.
			angle = angle * Mathf.Sign(newPoint.x - devStartDragLocation.x);
	
			float deltaAngle = angle - devLastDragRotation;
			devLastDragRotation = angle;

			// scale
			float scaleX = (newPoint.x - devScalePivotDragLoc.x) / (devScaleStartDragLoc.x - devScalePivotDragLoc.x);
			float scaleY = (newPoint.y - devScalePivotDragLoc.y) / (devScaleStartDragLoc.y - devScalePivotDragLoc.y);

			bool constrainUniform = true;
			if (constrainUniform)
			{
				// Both axes take the larger factor so scaling stays uniform.
				if (scaleX > scaleY)
					scaleY = scaleX;
				else if (scaleY > scaleX)
					scaleX = scaleY;
			}

			float scaleDeltaX = scaleX - devLastDragScale.x;
			float scaleDeltaY = scaleY - devLastDragScale.y;
			Vector3 scaleDelta = new Vector3(scaleDeltaX, scaleDeltaY, 0.0f);

			devLastDragScale = new Vector3(scaleX, scaleY, 1.0f);
			
			// update anims
			if (( dragDelta.x != 0.0f ) || ( dragDelta.y != 0.0f ))
			{
				for(int i = 0; i < animObjects.Count; ++i)
				{
					if (animObjects[i].isSelected)
					{ 
						switch(devDragMode)
						{
						case LbDevDragMode.DEV_DRAG_ROTATION:
							animObjects[i].DoDevDragRotation(deltaAngle);
							break;
							
						case LbDevDragMode.DEV_DRAG_POSITION:
							animObjects[i].DoDevDragPosition(dragDelta);
							break;
							
						case LbDevDragMode.DEV_DRAG_POS_X_ONLY:
							break;
							
						case LbDevDragMode.DEV_DRAG_POS_Y_ONLY:
							break;
							
						case LbDevDragMode.DEV_DRAG_SCALE:
							animObjects[i].DoDevDragScale(scaleDelta);
							break;
							
						case LbDevDragMode.DEV_DRAG_FADE:
							break;
							
						case LbDevDragMode.DEV_DRAG_FADE_SHOW:
							break;
							
						case LbDevDragMode.DEV_DRAG_FADE_HIDE:
							break;

						case LbDevDragMode.DEV_PICK_IMAGE:
							// non-event
							break;
							
						default: // don't need OOP events on 'NONE'
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only selected objects receive the end, using the current drag mode, which should match the
	/// one used at begin.
	/// </summary>
	public virtual void DevEndAnimDrag()
	{
		if (isDevAnimDragInProgress)
		{
			isDevAnimDragInProgress = false;

			// end updating anims
			for(int i = 0; i < animObjects.Count; ++i)
			{
				if (animObjects[i].isSelected)
				{ 
					animObjects[i].DoDevDragEnd(devDragMode);
				}
			}
		}
	}

	public void DoDebugPrintout()
	{
		for(int i = 0; i < animObjects.Count; ++i)
		{
			if (animObjects[i].isSelected)
			{
				Debug.Log("DEBUGPRINT - anim[" + animObjects[i].name + "] with [" + animObjects[i].scales.Count + "] scales.");

				for (int z = 0; z < animObjects[i].scales.Count; ++z)
				{
					LbAnimStateScale anAnimState = animObjects[i].scales[z] as LbAnimStateScale;
					Debug.Log("    index[" + z + "," + animObjects[i].scales[z].timeIndex + "], start[" + anAnimState.startValue + "], end[" + anAnimState.endValue + "]");
				}
			}
		}
	}

	////////////////////

	// File IO time
	public void SaveChapterToFile()
	{
		string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
			+ MeUtils.RESOURCE_SAVE_FOLDER;

		if (Directory.Exists(path) == false)
		{
			Directory.CreateDirectory(path);
		}

		path += Path.DirectorySeparatorChar + uniqueFileName + ".bytes";

		Stream stream = File.Create(path);

		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new VersionDeserializationBinder();


		// determine how many anim objects we'll save in this file.
		// (only objects used in this chapter get saved.)

		int numObjsSaving = 0;
		foreach(LbAnimObject anAnimObject in LbChapterAnim.animObjects)
		{
			if (anAnimObject.isUsedThisChapter == false)
				continue;

			numObjsSaving += 1;
		}

		// 1. save header
		LbChapterAnimHeaderInfo headerInfo = new LbChapterAnimHeaderInfo();
		headerInfo.numAnimObjects = numObjsSaving;
		formatter.Serialize(stream, headerInfo);

		// write out the animation data
		int numObjectsNotSaved = 0;
		int numPositionsSaved = 0;
		int numRotationsSaved = 0;
		int numScalesSaved = 0;
		int numHidesSaved = 0;
		int numImagesSaved = 0;
		int numFacesSaved = 0;

		// write all anims, loop through all game objects
		foreach(LbAnimObject anAnimObject in LbChapterAnim.animObjects)
		{
			if (anAnimObject.isUsedThisChapter == false)
			{
				numObjectsNotSaved += 1;
				continue;
			}

			ObjInfo thisObjInfo = new ObjInfo();
			thisObjInfo.uniqueObjName = anAnimObject.uniqueName;
			thisObjInfo.numPositions = anAnimObject.positions.Count;
			thisObjInfo.numRotations = anAnimObject.rotations.Count;
			thisObjInfo.numScales = anAnimObject.scales.Count;
			thisObjInfo.numHideStates = anAnimObject.hiddenStates.Count;
			thisObjInfo.numImageStates = anAnimObject.imageStates.Count;
			thisObjInfo.numFaceStates = anAnimObject.faceStates.Count;
			formatter.Serialize(stream, thisObjInfo);

			// State groups are written in the fixed order position, rotation, scale, hide, image,
			// face; the loader reads in the same order.
			foreach(LbAnimStatePosition aState in anAnimObject.positions)
			{
				// Stamped on save so each position record carries whether its object is an avatar.
				aState.isAvatarPosition = anAnimObject.isAvatar;
				formatter.Serialize(stream, aState);
				numPositionsSaved += 1;
			}
			foreach(LbAnimStateRotation aState in anAnimObject.rotations)
			{
				formatter.Serialize(stream, aState);
				numRotationsSaved += 1;
			}
			foreach(LbAnimStateScale aState in anAnimObject.scales)
			{
				formatter.Serialize(stream, aState);
				numScalesSaved += 1;
			}
			foreach(LbAnimStateHide aState in anAnimObject.hiddenStates)
			{
				formatter.Serialize(stream, aState);
				numHidesSaved += 1;
			}
			foreach(LbAnimStateImage aState in anAnimObject.imageStates)
			{
				formatter.Serialize(stream, aState);
				numImagesSaved += 1;
			}
			foreach(LbAnimStateFace aState in anAnimObject.faceStates)
			{
				formatter.Serialize(stream, aState);
				numFacesSaved += 1;
			}
		}

		// The stream is closed only here, so an exception while serializing leaves the file open.
		stream.Close();

		Debug.Log("  -- SAVE COMPLETE. Saved [" + numObjsSaving + "] objects with [" + 
		          numPositionsSaved + "] positions, [" + numRotationsSaved + "] rotations, [" +
		          numHidesSaved + "] hides, [" + 
		          numImagesSaved + "] images, [" + numFacesSaved + "] faces. Skipped [" + numObjectsNotSaved +
		          "] objects. In file [" + path + "]");
	}

	public void ClearAllObjectStates()
	{ // reset everything so we only have overwrite data
		
		// for our full master list of all anim objects, make sure they
		// don't have any leftover data from previous versions
		for(int z = 0; z < animObjects.Count; ++z)
		{
			LbAnimObject thisObject = animObjects[z];
			
			thisObject.PrepForReload();
		} // END FOR
	}
	
	private void SetAllObjectParents()
	{
		foreach(LbAnimObject anAnimObject in animObjects)
		{
			if (isActive == true)
			{
				anAnimObject.activeChapter = this;
			}
			else
			{
				anAnimObject.activeChapter = null;
			}
		}
	}

	public void LoadChapterFromFile(bool useDefaultLocation)
	{
		Stream stream = null;
		TextAsset loadedTextAsset = null; // only in resources folder, iphone compatible

		// An empty file name or a NOOP chapter skips loading, but cleanup and jump-to-time below
		// still run.
		bool isNOOPOrIsEmpty = (uniqueFileName == string.Empty || isNOOP);

		if ((useDefaultLocation == true) && !isNOOPOrIsEmpty)
		{ // versus memory card path
			// The resources folder is tried first; the documents folder is only a fallback.
			loadedTextAsset = Resources.Load(uniqueFileName) as TextAsset;
			if (loadedTextAsset != null)
			{
				stream = new MemoryStream(loadedTextAsset.bytes);
			}
		}

		if (stream == null && !isNOOPOrIsEmpty)
		{ // failed to load from textAsset in resources

			//2. default
			// get the path
			string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
				+ MeUtils.RESOURCE_SAVE_FOLDER;

			// If the save folder is missing, the path stays the folder itself, so opening it fails
			// and the load aborts.
			if (Directory.Exists(path) == true)
			{
				path += Path.DirectorySeparatorChar + uniqueFileName + ".bytes";
			}
			else
			{
				// 3. web, leave it empty!
			}

			// filestream it.
			try
			{
				// Open the file written above and read values from it.
				stream = File.Open(path, FileMode.Open);
			}
			catch (IOException e)
			{
				Debug.Log("Failed to open file: " + path + " with error: " + e.Message);
				stream = null;
			}
		}

		if (isNOOPOrIsEmpty)
		{
			Debug.Log("SKIPPING LOAD FOR CHAPTER [" + this.name + "]. Is NOOP or UniqueFileName is empty.");
		}
		else if (stream == null)
		{
			Debug.Log("FAILED TO LOAD FILE. Aborting Load.");
		}
		else 
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new VersionDeserializationBinder();

			int numObjectsRead = 0;
			int numNamedObjectsRead = 0;
			int numPositionsRead = 0;
			int numRotationsRead = 0;
			int numScalesRead = 0;
			int numHidesRead = 0;
			int numImagesRead = 0;
			int numFacesRead = 0;

			// A file that breaks off mid-read keeps what was read; the stream is closed and the
			// cleanup below still runs.
			try
			{
			LbChapterAnimHeaderInfo headerInfo = (LbChapterAnimHeaderInfo)formatter.Deserialize(stream);
			for (int z = 0; z < headerInfo.numAnimObjects; z++)
			{
				ObjInfo thisObjInfo = (ObjInfo)formatter.Deserialize(stream);
				
				LbAnimObject theAnimObject = FindAnimObjectByUniqueName(thisObjInfo.uniqueObjName);
				// Records for unknown names are still deserialized and discarded so the stream
				// stays aligned for the next object.
				if (theAnimObject != null)
				{
					// this will call Clear() to remove anything that exists from the initial load
					// which is what we want, because then we'll just read in the new ones from the file
					theAnimObject.PrepForReload();
					numNamedObjectsRead += 1;
				}
				
				numObjectsRead += 1;
				
				
				for(int p = 0; p < thisObjInfo.numPositions; ++p)
				{
					LbAnimStatePosition stateFromSerial = (LbAnimStatePosition)formatter.Deserialize(stream);

					if (theAnimObject != null)
					{
						// Exact float compare against the stored constant; version 0.1 files and
						// any other value are added unconverted.
						if (headerInfo.dataVersionNumber == LbChapterAnimHeaderInfo.VERSION_0_2)
						{ // OLD DATA FILES:transform normalized raw positions into pixel positional information so we can render it
							stateFromSerial.startValue = LbAnimStatePosition.ToPixelSpace(stateFromSerial.startValue);
							stateFromSerial.endValue = LbAnimStatePosition.ToPixelSpace(stateFromSerial.endValue);
						}
						else if (headerInfo.dataVersionNumber >= LbChapterAnimHeaderInfo.VERSION_0_3)
						{
							// all 0.3+ data is pixel following assumptions above, but we need
							// to check if it's an avatar or not, and if it is, we need to rescale it to the proper normalized avatar space from pixel

							if (theAnimObject.isAvatar == true)
							{
								stateFromSerial.startValue = LbAnimStatePosition.ToWorldSpaceAsAvatar(stateFromSerial.startValue);
								stateFromSerial.endValue = LbAnimStatePosition.ToWorldSpaceAsAvatar(stateFromSerial.endValue);
							}
							else
							{ // pixel
								stateFromSerial.startValue = LbAnimStatePosition.ToPixelSpace(stateFromSerial.startValue);
								stateFromSerial.endValue = LbAnimStatePosition.ToPixelSpace(stateFromSerial.endValue);
							}
						}
						
						theAnimObject.AddPosFromLoad(stateFromSerial);
					}
					
					numPositionsRead += 1;
				}
				
				for(int p = 0; p < thisObjInfo.numRotations; ++p)
				{
					LbAnimStateRotation stateFromSerial = (LbAnimStateRotation)formatter.Deserialize(stream);
					if (theAnimObject != null)
					{
						theAnimObject.AddRotFromLoad(stateFromSerial);
					}
					
					numRotationsRead += 1;
				}
				
				for(int p = 0; p < thisObjInfo.numScales; ++p)
				{
					LbAnimStateScale stateFromSerial = (LbAnimStateScale)formatter.Deserialize(stream);
					if (theAnimObject != null)
					{
						theAnimObject.AddScaleFromLoad(stateFromSerial);
					}
					
					numScalesRead += 1;
				}
				
				for(int p = 0; p < thisObjInfo.numHideStates; ++p)
				{
					LbAnimStateHide stateFromSerial = (LbAnimStateHide)formatter.Deserialize(stream);
					if (theAnimObject != null)
					{
						theAnimObject.AddHiddenFromLoad(stateFromSerial);
					}

					numHidesRead += 1;
				}
				
				for(int p = 0; p < thisObjInfo.numImageStates; ++p)
				{
					LbAnimStateImage stateFromSerial = (LbAnimStateImage)formatter.Deserialize(stream);
					if (theAnimObject != null)
					{
						// Image states go through LoadedState, unlike the other Add...FromLoad
						// calls.
						theAnimObject.LoadedState(stateFromSerial);
					}
					
					numImagesRead += 1;
				}
			
				for(int p = 0; p < thisObjInfo.numFaceStates; ++p)
				{
					LbAnimStateFace stateFromSerial = (LbAnimStateFace)formatter.Deserialize(stream);
					if (theAnimObject != null)
					{
						theAnimObject.AddFaceFromLoad(stateFromSerial);
					}
					
					numFacesRead += 1;
				}
			}
			}
			catch (Exception e)
			{
				Debug.Log("FAILED TO READ FILE with error[" + e.GetType() + "]. Keeping what was read.");
			}
			finally
			{
				stream.Close();
			}
		}

		// cleanup (post load) stuff - this makes sure that objects that don't have any 
		// reloaded data still have something loaded in, since we clear all the data
		// during the Clear() function call.
		foreach(LbAnimObject thisObject in animObjects)
		{
			thisObject.PostReloadCleanup();

			// after we've re-loaded the new position data, we need to reset the object
			// to show the object's new state.
			thisObject.DoJumpToTime(timeCurrent);

			if (thisObject.isUsedThisChapter == true)
			{
				// Remove on a missing name is harmless, so repeated loads do not fail here.
				animObjectNamesNotInUse.Remove(thisObject.uniqueName);
			}
		}
	}

	/// <summary>
	/// Same reset as a load with an empty file, without reading anything.
	/// </summary>
	public void ClearAllAnimStates()
	{
		// clear out everything and reset all the objects
		for(int z = 0; z < animObjects.Count; ++z)
		{
			LbAnimObject thisObject = animObjects[z];
			thisObject.PrepForReload();
			thisObject.PostReloadCleanup();
			// after we've re-loaded the new position data, we need to reset the object
			// to show the object's new state.
			thisObject.DoJumpToTime(timeCurrent);
		} // END FOR
	}

}
