/*
 * Acts as the central controller of a Unity meditation app: it holds the current chapter, switches
 * between chapters and the main-menu chapter, and works out which menu buttons are unlocked or
 * completed. Progress flags live in private fields. SavePlayerPrefs writes them to PlayerPrefs and
 * LoadAllPreferences reads them back. UpdateStatusOfAllChapters rebuilds the isMenuActionReady and
 * isMenuActionFinished arrays from PlayerPrefs rather than from the fields, so a flag change
 * reaches the menu only after it has been saved. GetInstance allocates those arrays, so it must
 * run before they are touched; Start calls it, and the first Update then switches to the main-menu
 * chapter. In dev mode the class also draws a scrolling waveform of the voice clip from a
 * precomputed byte file, which RecreateAudioViewDataFile can generate from the clip's samples.
 */
using UnityEngine;

using System.Linq;
using System.IO;
using System;

public class MeditationManager : MonoBehaviour {
	public enum MainMenuState { MAIN_MENU, NEVER }

	//
	//
	// ===============================================================================
	// Mandatory and optional values to modify per app
	// ===============================================================================
	[HideInInspector] public string lastVersionExecuted = "0.1";
	/// <summary>
	/// Compared as a plain string against the version stored in PlayerPrefs by LoadAllPreferences,
	/// so any difference, not only a higher value, counts as a version change.
	/// </summary>
	public string currentAppVersion = "0.2";
	/// <summary>
	/// Set only when a stored version exists and differs from currentAppVersion; it stays false on
	/// the very first run, when nothing is stored yet.
	/// </summary>
	[HideInInspector] public bool versionWasChangedSinceLastRun = false;

	//
	//
	// ===============================================================================
	// Public values for the Audio View
	// ===============================================================================
	public Material	_audioViewLineMaterial;
	/// <summary>
	/// Together with _audioViewNumSecondsVisible this sets the horizontal scale of the waveform:
	/// with the defaults, 512 / 5 gives 102.4 pixels per second of voice audio.
	/// </summary>
	public int _audioViewNumPixelsVisible = 512;
	public float _audioViewNumSecondsVisible = 5.0f;
	public Color _audioViewLineColor = Color.green;
	public Color _audioViewTimeIndicatorLineColor = Color.white;
	/// <summary>
	/// Holds one byte per pixel column of the whole clip, loaded from the .bytes file; 127 is the
	/// zero line, and 0 and 255 are the negative and positive extremes.
	/// </summary>
	private byte[] _audioViewCompressedData = null;
	/// <summary>
	/// Recomputed from the two visible-range settings by ResetAudioVisualization and
	/// RecreateAudioViewDataFile before RenderAudioView reads it.
	/// </summary>
	private float _audioViewPixelsPerSecond = 1.0f;
	/// <summary>
	/// Number of pixel columns the whole clip spans, derived from the clip's length rather than
	/// from the loaded file's length; RenderAudioView only reads data indexes below this value.
	/// </summary>
	private int _audioViewCompressedSize = 1;
	private float[] _outputArrayCompressed;
	/// <summary>
	/// Sized _audioViewNumPixelsVisible + 1, the extra last point pinned to y = 0;
	/// _audioViewTheLine is created with this array, so RenderAudioView refills it in place each
	/// frame rather than allocating a new one.
	/// </summary>
	private Vector2[] _audioViewPointsCurrent = null;
	/// <summary>
	/// The two end points of the vertical marker that shows the chapter's current playback time
	/// inside the waveform window.
	/// </summary>
	private Vector2[] _audioViewTimeIndicatorLinePoints = null;
	private VectorLine _audioViewTheLine;
	private VectorLine _audioViewTimeIndicatorLine;
	/// <summary>
	/// Parent transform for both lines; RenderAudioView moves it each frame, and
	/// ResetAudioVisualization destroys it and builds a new one.
	/// </summary>
	private GameObject _audioViewObject = null;

	//
	//
	// ===============================================================================
	// Public values for the Explosion Effect display
	// ===============================================================================
	public Material	explosionParticleRenderMaterial;
	public Color playfulParticleColor;
	public float playfulTimeWhenMainMenuDisappears = 24f;
	public float playful1stExplosionMaxDuration = 3f;
	public float playful2ndExplosionMaxDuration = 1f;
	public float playfulPercentWhenToShowEndButton = 0.75f;
	public float playfulzInCamera = -9.3f;
	public float explosionCountDownToSwitchChapterMaxTime = 2.5f;
	public float explodeToFullMaxTime = 2.0f;
	public float explodePercentToBeginFading = 0.75f;

	public Material	explodePlayButtonInRenderMaterial;
	public float explodePlayButtonInMaxTime = 1.0f;
	public Color explodePlayButtonInParticleColor = Color.white;
	public float explodePlayButtonInPercentToShowPlayButton = 0.85f;

	public Texture2D	explodePlayToPauseShapeTexture;
	public Material	explodePlayToPauseRenderMaterial;
	public float pauseAfterShowingLoadingTextMaxTime = 0.4f;
	public float pauseBeforeLoadingNewChapterMaxTime = 0.3f;
	public float explodePlayToPauseMaxTime = 1.5f;
	public Color explodePlayToPauseColor = Color.white;
	public float explodePlayToPausePercentTillParticlesMoved = 0.5f;
	
	public ExplodeToFullScreen fillScreenFromMainMenuControl;
	public ExplodeToFullScreen fillScreenFromBackBtnControl;
	public float fillScreenFromBackBtnMaxTime = 1.0f;
	
	public ParticleSystem selectionParticleSystem;
	public float selectionParticleSystemzDepth = -9.8f;
	public UIChapterSelectData[] uiChapterSelections; // information about the UI Elements displayed on the MainMenu and Meditation Page
	private UIChapterSelectData m_curUIChapterSelection;
	/// <summary>
	/// Plain pass-through property; Start clears it, and DoSecretResetChapters clears it when its
	/// chapter type is no longer ready after a reset.
	/// </summary>
	[HideInInspector]
	public UIChapterSelectData curUIChapterSelection {
		get {
			return m_curUIChapterSelection;
		}
		set {
			m_curUIChapterSelection = value;
		}
	}


	//
	//
	// ===============================================================================
	// Public values for button actions
	// ===============================================================================
	[HideInInspector]
	public MainMenuState	mainMenuState = MainMenuState.MAIN_MENU;
	
	/// <summary>
	/// Both arrays are indexed by (int)MeMainGUI.UI_BTN_TYPE and sized MeMainGUI.NUM_UI_BTN_TYPES;
	/// they are allocated only in GetInstance and filled only by UpdateStatusOfAllChapters.
	/// </summary>
	[HideInInspector]
	public bool[]	isMenuActionReady;
	[HideInInspector]
	public bool[]	isMenuActionFinished;

	/// <summary>
	/// LogFinished ignores all four menu chapters, but IsCurrentlyMainMenu counts only
	/// menuReadyMeditation, menuReadyFastChapter and menuBonusMenuChapter; menuReadyFastChapter is
	/// the chapter ChangeToMainMenuMeditation always activates, so it must be assigned.
	/// </summary>
	public MeditationBase	menuReadyMeditation;
	public MeditationBase	menuWaitingMeditation;
	public MeditationBase	menuReadyFastChapter;
	public MeditationBase	menuBonusMenuChapter;
	public MeditationBase	chapterPart1;
	public MeditationBase	chapterPart2;
	public MeditationBase	chapterPart3;
	public MeditationBase	chapterCredits;
	public MeditationBase	chapterBonus1;
	public MeditationBase	chapterBonus2;
	public MeditationBase	chapterBonus3;
	public MeditationBase	chapterBonus4;
	public MeditationBase	chapterBonus5;
	public MeditationBase	chapterBonus6;

	public AudioClip		mainMenuButtonJingle;
	public AudioClip		mainMenuCreditsPushed;

	/// <summary>
	/// The finishedX flags are set by Play the first time a chapter is played, not when it ends,
	/// and are saved under the *_DONE keys that UpdateStatusOfAllChapters reads to unlock later
	/// buttons.
	/// </summary>
	private bool	finishedPart1;
	private bool	finishedPart2;
	[HideInInspector]
	public bool	finishedPart3;
	private bool	finishedCredits;

	/// <summary>
	/// The firstTimeX flags are set by LogFinished when a chapter reaches, or nearly reaches, its
	/// end for the first time; they gate the one-off "1st Finish" analytics event and the review
	/// popup for chapterBonus3.
	/// </summary>
	private bool	firstTimeStartedAppDone;
	private bool 	firstTimePart1Done;
	private bool 	firstTimePart2Done;
	private bool 	firstTimePart3Done;
    private bool 	firstTimeBonus1Done;
	private bool 	firstTimeBonus2Done;
	private bool 	firstTimeBonus3Done;
	private bool 	firstTimeBonus4Done;
	private bool 	firstTimeBonus5Done;
	private bool 	firstTimeBonus6Done;

	private bool 	finishedBonus1;
	[HideInInspector]
	public bool 	finishedBonus2;
	private bool 	finishedBonus3;
	private bool 	finishedBonus4;
	private bool 	finishedBonus5;
	private bool 	finishedBonus6;

	private bool m_isDevModeOn;
	/// <summary>
	/// The setter runs DevModeChanged on every assignment, even when the value does not change, and
	/// that path indexes isMenuActionReady, so GetInstance must have run first.
	/// </summary>
	public bool isDevModeOn {
		get {
			return m_isDevModeOn;
		}
		set {
			m_isDevModeOn = value;
			DevModeChanged();
		}
	}

	private bool m_yayPurchasedBonus;
	/// <summary>
	/// Each of the three yay setters rewrites every preference through SavePlayerPrefs, not just
	/// its own key; LoadAllPreferences and DoSecretResetChapters assign the backing fields
	/// directly, so those assignments trigger no save.
	/// </summary>
	public bool yayPurchasedBonus {
		get {
			return m_yayPurchasedBonus;
		}
		set {
			m_yayPurchasedBonus = value;
			SavePlayerPrefs();
		}
	}
	
	private bool m_yayReview;
	public bool yayReview {
		get {
			return m_yayReview;
		}
		set {
			m_yayReview = value;
			SavePlayerPrefs();
		}
	}

	private bool m_yayMore;
	public bool yayMore {
		get {
			return m_yayMore;
		}
		set {
			m_yayMore = value;
			SavePlayerPrefs();
		}
	}

	/// <summary>
	/// ChangeToMeditation clears it and Play sets it, so the "Started" analytics event fires at
	/// most once per chapter switch.
	/// </summary>
	private bool alreadyGoogleLoggedThisMeditation = false;
	[HideInInspector]
	public bool displayedHeadphonesSuggestion = false;
	[HideInInspector]
	public MeditationBase curChapter;
	/// <summary>
	/// Stays true until the first Update, which then runs ResetEverything once.
	/// </summary>
	private bool waitingToDoSetup = true;
	/// <summary>
	/// Cached by GetInstance; the chapter lookup methods read their list through this reference
	/// rather than through this.
	/// </summary>
	private static MeditationManager instance = null;
	
	//These are assigned in the Unity Editor
	public AudioSource 			musicAudioSource;
	public AudioSource 			voiceAudioSource;
	public AudioSource			uiAudioSource;
	public AudioSource			uiAudioSourceButtonClick;
	private GameObject			musicAudioGameObject;
	
	public Camera 				cameraGUI;
	public Camera 				cameraMain;
	public Camera 				cameraGardavio;

	public GameObject lowresMainMenuPanel;
	public GameObject lowresMeditationMenuPanel;
	public GameObject lowresMainMenuDragControl;
	public GameObject highresMainMenuPanel;
	public GameObject highresMeditationMenuPanel;
	public GameObject highresMainMenuDragControl;
	public GameObject twoXresMainMenuPanel;
	public GameObject twoXresMeditationMenuPanel;
	public GameObject twoXresMainMenuDragControl;

	/// <summary>
	/// Lazily looks up the GameObject named "Main Script Holder", caches its MeditationManager, and
	/// allocates both status arrays with every entry false. Later calls return the cached
	/// component, so the arrays are allocated only once and later reallocation cannot wipe the
	/// status that UpdateStatusOfAllChapters has written.
	/// </summary>
	public static MeditationManager GetInstance() {
		if ( instance == null ) {
			GameObject mainScriptHolder = GameObject.Find("Main Script Holder");
			instance = mainScriptHolder.GetComponent<MeditationManager>();
			
			instance.isMenuActionReady = new bool[MeMainGUI.NUM_UI_BTN_TYPES];
			for( int i = 0; i < MeMainGUI.NUM_UI_BTN_TYPES; ++i) {
				instance.isMenuActionReady[i] = false;
			}

			instance.isMenuActionFinished = new bool[MeMainGUI.NUM_UI_BTN_TYPES];
			for( int i = 0; i < MeMainGUI.NUM_UI_BTN_TYPES; ++i) {
				instance.isMenuActionFinished[i] = false;
			}

		}
		return instance;	
	}

	/// <summary>
	/// Makes sure the status arrays exist before anything reads them, and arms waitingToDoSetup so
	/// the first Update switches to the main menu.
	/// </summary>
	void Start() {
		GetInstance();
		waitingToDoSetup = true;
		m_curUIChapterSelection = null;
	}
	
	/// <summary>
	/// Scans the list in order and returns the first entry whose chapterType matches. If nothing
	/// matches, it logs a warning and returns null, so callers must handle null.
	/// </summary>
	public UIChapterSelectData GetChapterItemFromChapterType( MeMainGUI.UI_BTN_TYPE type ) 
	{
		UIChapterSelectData result = null;
		foreach ( UIChapterSelectData data in GetInstance().uiChapterSelections ) { 
			if ( data.chapterType == type ) {
				result = data;
				break;
			}
		}
		if ( result == null) {
			Debug.Log ("Warning - No Chapter Data found for type [" + type + "]");
		}
		return result;
	}
	
	/// <summary>
	/// Same scan as above, matched by exact, case-sensitive string comparison on methodToInvoke; it
	/// returns null after a warning when no entry matches.
	/// </summary>
	public UIChapterSelectData GetChapterItemFromMethodName( string methodName ) 
	{
		UIChapterSelectData result = null;
		foreach ( UIChapterSelectData data in GetInstance().uiChapterSelections ) { 
			if ( data.methodToInvoke == methodName ) {
				result = data;
				break;
			}
		}
		if ( result == null) {
			Debug.Log ("Warning - No Chapter Data found for method [" + methodName + "]");
		}
		return result;
	}

	/// <summary>
	/// Vector.SetCamera runs first, then the current chapter, if there is one, reacts to the new
	/// resolution.
	/// </summary>
	public void HandleResolutionChange() {
		Vector.SetCamera();
		MeditationBase	chapter = GetCurrentChapter();
		if ( chapter != null ) {
			chapter.HandleResolutionChange();
		}
	}
	
	/// <summary>
	/// Dev mode unlocks every button except PURCHASE1 in UpdateStatusOfAllChapters, so the status
	/// is rebuilt first. The audio view is then torn down and, in dev mode with a voice clip,
	/// loaded again and drawn.
	/// </summary>
	private void DevModeChanged() {
		Debug.Log ("In MM -- DEV MODE CHANGED to [" + isDevModeOn + "]");
		UpdateStatusOfAllChapters();
		ResetAudioVisualization();
		if ( isDevModeOn && curChapter != null && voiceAudioSource.clip != null ) {
			RenderAudioView();
		}
	}
	/// <summary>
	/// Draws a window of _audioViewNumPixelsVisible byte columns that starts one second before the
	/// chapter's current time, plus a fixed vertical marker at that current time. It does nothing
	/// unless dev mode is on, a chapter and a voice clip exist, and ResetAudioVisualization has
	/// loaded data and built the point arrays.
	/// </summary>
	private void RenderAudioView()
	{
		if ( !isDevModeOn || curChapter == null || voiceAudioSource.clip == null
		    || _audioViewPointsCurrent == null || _audioViewCompressedData == null) {
		   return;
	    }
		
		float numSecondsShowBefore = 1.0f;
		float yScale = 50.0f;
		
		// Example with 102.4 pixels per second: at timeCurrent 3.0 the offset is (3.0 - 1.0) *
		// 102.4 = 204.8, truncated to 204, so data columns 204 to 715 are shown. At 0.5 the offset
		// is -51, so the first columns fall before the clip starts.
		int pixelOffset = (int)((curChapter.timeCurrent - numSecondsShowBefore) * _audioViewPixelsPerSecond);
		for (int i = 0; i < _audioViewNumPixelsVisible; i++)
		{
			// Columns outside the data draw flat on the axis; because the test is <= 0, data
			// column 0 of the clip is also drawn flat.
			if (pixelOffset + i <= 0 || pixelOffset + i >= _audioViewCompressedSize) {
				_audioViewPointsCurrent[i] = new Vector2(i, 0.0f);
				continue;
			}
				
			float pos = _audioViewCompressedData[pixelOffset + i];
			// Decodes the byte back to about -1..1, the inverse of the encoding in
			// RecreateAudioViewDataFile: byte 191 gives (191 - 127) / 128 = 0.5, which becomes 25
			// after scaling by 50.
			pos = (pos - 127.0f) / 128.0f;
			float ypos = yScale * pos;
			// Values within 2 pixels of the axis are drawn flat; with yScale 50 this covers bytes
			// 122 to 132, so near-silence shows as a straight line.
			if ( ypos >=-2f && ypos <= 2f ) {
				ypos = 0.0f;
			}
			
			_audioViewPointsCurrent[i] = new Vector2(i, ypos);
		}
		// The array has one more slot than there are visible columns, and this last point closes
		// the line on the axis at the right edge.
		_audioViewPointsCurrent[_audioViewNumPixelsVisible] = new Vector2((float)_audioViewNumPixelsVisible, 0.0f);
		
		// The line object sits 40 pixels left of the horizontal centre and 50 pixels below the top
		// of the screen, and every point is an offset from there.
		Vector3 center = new Vector3(Screen.width / 2f - 40f, Screen.height - 50f, 0.0f);
		_audioViewObject.transform.position = center;
		Vector.SetColor(_audioViewTheLine, _audioViewLineColor);
		Vector.DrawLine(_audioViewTheLine, _audioViewObject.transform);
		
		
		float y = yScale/2;
		// The marker sits at x = 1 s * pixels per second, which is 102.4 with the defaults; that
		// is exactly where the current time falls, because the window starts one second earlier.
		// It reaches half the waveform scale above and below the axis.
		_audioViewTimeIndicatorLinePoints[0] = new Vector2(numSecondsShowBefore * _audioViewPixelsPerSecond, y);
		_audioViewTimeIndicatorLinePoints[1] = new Vector2(numSecondsShowBefore * _audioViewPixelsPerSecond, -y);
		Vector.SetColor(_audioViewTimeIndicatorLine, _audioViewTimeIndicatorLineColor);
		Vector.DrawLine(_audioViewTimeIndicatorLine, _audioViewObject.transform);
	}
	/// <summary>
	/// Tears down the existing view. Then, in dev mode with a voice clip, it recomputes the scale
	/// and tries to load that clip's precomputed byte file. The lines and point arrays are rebuilt
	/// only when the load succeeds, so after a failure RenderAudioView finds a null point array and
	/// draws nothing.
	/// </summary>
	public void ResetAudioVisualization()
	{
		_outputArrayCompressed = null;
		_audioViewPointsCurrent = null;
		if ( _audioViewTheLine != null ) {
			Vector.DestroyLine(ref _audioViewTheLine);
		}
		if ( _audioViewTimeIndicatorLine != null ) {
			Vector.DestroyLine(ref _audioViewTimeIndicatorLine);
		}
		if ( _audioViewObject != null) {
			GameObject.Destroy(this._audioViewObject);
		}
		_audioViewObject = null;
		_audioViewTimeIndicatorLinePoints = null;
		_audioViewPointsCurrent = null;
		
		if ( isDevModeOn && voiceAudioSource.clip != null) {
			Debug.Log ("Clip has [" + voiceAudioSource.clip.samples + "] samples, [" + voiceAudioSource.clip.channels + "] channels, [" + voiceAudioSource.clip.frequency + "] frequency.");
			// Samples are interleaved per channel, so the total number of values is samples *
			// channels.
			int numDataPoints = voiceAudioSource.clip.samples * voiceAudioSource.clip.channels;
			
			_audioViewPixelsPerSecond = _audioViewNumPixelsVisible/ _audioViewNumSecondsVisible;
			// Example: a 44100 Hz stereo clip at 102.4 pixels per second gives 44100 * 2 / 102.4 =
			// 861.33 values per pixel column; a 10 second clip has 882000 values and so spans 1024
			// columns.
			float numPointsPerPixel = (float)voiceAudioSource.clip.frequency * (float)voiceAudioSource.clip.channels / _audioViewPixelsPerSecond;
			_audioViewCompressedSize = (int)(numDataPoints / numPointsPerPixel);
			bool foundValidData = false;
			
			// Do we want to save a graph for each channel separately, or combined? For now combined.
			string folderName = Application.dataPath + "/Resources/";
			// The file name is built exactly the same way in RecreateAudioViewDataFile, and the
			// two must stay in step or generated files will not be found.
			folderName = folderName + Path.DirectorySeparatorChar + MeUtils.AUDIO_VIEW_FILE_PREFIX + voiceAudioSource.clip.name + ".bytes";
			
			Debug.Log ("LOADING AUDIO_VIEW data, [" + _audioViewCompressedSize + "] bytes, to file :" + folderName) ;
			// ReadAllBytes throws if the file is missing or unreadable; the catch only logs the
			// exception type, leaving foundValidData false so no lines are built.
			try {
				_audioViewCompressedData = File.ReadAllBytes(folderName);
				Debug.Log ("Loaded Audio_View Data, [" + _audioViewCompressedData.Length + "] bytes, from file: " + folderName );
				foundValidData = true;
			}
			catch (System.Exception e) { 
				Debug.Log ("FAILED to load data file with error[" + e.GetType() + "]. Skipping file [" + folderName + "]");
			}

			if ( foundValidData ) {
				_audioViewObject = new GameObject();
				// Sized one larger than the visible column count to make room for the closing
				// point that RenderAudioView writes at the end.
				_audioViewPointsCurrent = new Vector2[_audioViewNumPixelsVisible+1];
				_audioViewTheLine = new VectorLine("_audioViewTheLine",
				                                   _audioViewPointsCurrent, 
				                                   _audioViewLineMaterial,
				                                   1.5f, LineType.Continuous, Joins.Weld);
				_audioViewTimeIndicatorLinePoints = new Vector2[2];
				_audioViewTimeIndicatorLine = new VectorLine("_audioViewTimeIndicatorLine",
				                                   _audioViewTimeIndicatorLinePoints, 
				                                   _audioViewLineMaterial,
				                                   2f, LineType.Continuous, Joins.Weld);
				RenderAudioView();	
			}
		}
	}
	/// <summary>
	/// Builds the byte file that ResetAudioVisualization loads. It reads every sample of the voice
	/// clip, reduces each pixel column's worth of samples to one signed value, and writes one byte
	/// per column into the Resources folder. It runs only in dev mode with a voice clip set, and
	/// nothing is written when every reduced value comes out zero.
	/// </summary>
	public void RecreateAudioViewDataFile () {
		
		Debug.Log ("Recreating Audio View Data File. Load Type should be Decompress on Load!");
		
		// Re engage if issues with Load Type - too lazy to turn off debug code.
		bool yesItsDataFileMakingTime = true;
		if ( isDevModeOn && voiceAudioSource.clip != null && yesItsDataFileMakingTime ) {
			Debug.Log ("Clip has [" + voiceAudioSource.clip.samples + "] samples, [" + voiceAudioSource.clip.channels + "] channels, [" + voiceAudioSource.clip.frequency + "] frequency.");
			// Interleaved samples again: every channel's value counts, so the columns cover the
			// combined channels rather than a separate graph per channel.
			int numDataPoints = voiceAudioSource.clip.samples * voiceAudioSource.clip.channels;
			float[] output = new float[numDataPoints];
			// GetData fills the array from sample offset 0; the log messages here and below tie
			// usable data to the clip's Decompress on Load setting, and an all-zero result is
			// caught by the foundAudio check.
			voiceAudioSource.clip.GetData(output, 0);
			Debug.Log ("Found Data. To get here, ensure the Load Type is Decompress on Load!");
			
			_audioViewPixelsPerSecond = _audioViewNumPixelsVisible/ _audioViewNumSecondsVisible;
			float numPointsPerPixel = (float)voiceAudioSource.clip.frequency * (float)voiceAudioSource.clip.channels / _audioViewPixelsPerSecond;
			_audioViewCompressedSize = (int)(numDataPoints / numPointsPerPixel);
			Debug.Log ("CREATING COMPRESSED Clip [" 
			           + _audioViewPixelsPerSecond + "] pixels per sec, ["
			           + _audioViewCompressedSize + "] _audioViewCompressedSize, [" 
			           + numPointsPerPixel + "] full points per compressed point.");
			         
			// One byte per column for the file, with the same values kept as floats in
			// _outputArrayCompressed.
			_audioViewCompressedData = new byte[_audioViewCompressedSize];
			_outputArrayCompressed = new float[_audioViewCompressedSize];
			
			// We can assume our audio clip will be much smaller than the int limit. So, we can use the space here without continuous shifting
			// of results away from zero, as the data will be put back to the right place near the end. Yeah, I made these up.
			float lastValue = 0f;
			// Starts true and is cleared whenever any sample is kept as a column's value, so it
			// stays true only if every column came out zero.
			bool foundAudio = true;
			// Each column keeps one extreme, chosen by the sign of the previous column's value.
			// After zero it keeps the sample with the largest magnitude, after a negative value
			// the largest positive sample, and after a positive value the most negative one. The
			// output therefore alternates sign and draws as a zig-zag envelope. A column with no
			// sample on the wanted side stays 0, and the column after it takes the largest
			// magnitude again.
			for ( int output_i = 0; output_i < _audioViewCompressedSize; output_i++ )
			{
				float nextSignificantValue = 0;
				// The stride is fractional and truncated per column: with 861.33 values per
				// column, column 1 starts at index 861 and column 2 at 1722.
				int start_i = (int)(numPointsPerPixel * output_i);
				// Can we skip early if the first data point is the same sign as the previous?		
				
				// We start at zero, get the biggest magnitude in either DIRECTION of the zero to string together sound.
				for (int temp_i = 0; temp_i < (int)numPointsPerPixel-1; temp_i++) {
					
					// Reads the first (int)numPointsPerPixel - 1 values of the column, 860 in the
					// stereo example. The comparisons start from 0, so after a negative column
					// only samples above 0 can be kept. Example: with a previous value of 0.3 and
					// samples 0.5, -0.2, -0.4, the column keeps -0.4.
					float currentVal = output[start_i+temp_i];
					if ( lastValue == 0 && Mathf.Abs(currentVal) > Mathf.Abs(nextSignificantValue)) {
						// Start at zero
						nextSignificantValue = currentVal;
						foundAudio = false;
					}
					else if ( lastValue < 0 && currentVal > nextSignificantValue) {
						// Save positive
						nextSignificantValue = currentVal;
						foundAudio = false;
					}
					else if ( lastValue > 0 && currentVal < nextSignificantValue) {
						// Save negative
						nextSignificantValue = currentVal;
						foundAudio = false;
					}
				}
				
				// The kept value sets the sign rule for the next column.
				lastValue = nextSignificantValue;
				_outputArrayCompressed[output_i] = nextSignificantValue;					
					
				// Encodes v * 128 + 127, clamped to 0..255: 0 becomes 127, 0.5 becomes 191, 1
				// becomes 255, and -1 clamps to 0. RenderAudioView reverses this with (b - 127) /
				// 128.
				_audioViewCompressedData[output_i] = (byte)Mathf.Clamp(nextSignificantValue * 128f + 127f, 0, 255);
			}
			if ( foundAudio ) {
				Debug.Log ("All data was 0.0, make sure your Load Type is Decompress on Load!");
			} else {
				// Do we want to save a graph for each channel separately, or combined? For now combined.
				string folderName = Application.dataPath + "/Resources/";
				// Same path as the loader in ResetAudioVisualization: the Resources folder under
				// Application.dataPath, the prefix, the clip name and .bytes.
				folderName = folderName + Path.DirectorySeparatorChar + MeUtils.AUDIO_VIEW_FILE_PREFIX + voiceAudioSource.clip.name + ".bytes";
				
				Debug.Log ("SAVING AUDIO_VIEW data, [" + _audioViewCompressedSize + "] bytes, to file :" + folderName) ;
				// WriteAllBytes replaces any existing file of that name.
				File.WriteAllBytes(folderName, _audioViewCompressedData);
			}
			// Let it be re-allocated next time around. At least I think that will happen. Since it's a lot of data
			// I was thinking about doing this every frame to optimize memory usage.
			output = null;
		}		
	}
	/// <summary>
	/// Clips are compared by name, so assigning a different clip object with the same name keeps
	/// the current clip and its audio view. A null argument always goes through, clearing the clip
	/// and rebuilding the view, which then stays empty.
	/// </summary>
	public void SetAudioClip(AudioClip audioFile) {
		
		// only change the clip if it's different or not set. This is different than the
		// 	versions of this file that do not have the concept of the audio vizualization.
		if ( audioFile == null || voiceAudioSource.clip == null || voiceAudioSource.clip.name != audioFile.name ) {
			voiceAudioSource.clip = audioFile;	
			ResetAudioVisualization();
		}
	}
	
	void OnGUI() {
	}
	
	// Update is called once per frame
	void Update () {
		// The deferred setup runs on the first frame only, because ResetEverything clears
		// waitingToDoSetup before switching to the main menu.
		if ( waitingToDoSetup )
		{
			ResetEverything();
		}
		// Called every frame; RenderAudioView returns at once unless dev mode is on and view data
		// is loaded.
		RenderAudioView();
	}
	
	
	/// <summary>
	/// Logs the first-ever start once. The flag is persisted, so once LoadAllPreferences has
	/// restored it, later launches skip the event.
	/// </summary>
	public void AppStarted() {
		if ( !firstTimeStartedAppDone ) {
			firstTimeStartedAppDone = true;
			SavePlayerPrefs();
			MeUtils.AnalyticsLog ("1st Start of App");
		}
	}
	/// <summary>
	/// The property setter saves all preferences before the analytics event is sent; the same holds
	/// for the two methods below.
	/// </summary>
	public void YayPurchasedProduct() {
		yayPurchasedBonus = true;
		MeUtils.AnalyticsLog ("Yay - Purchased Bonus");
	}
	public void YaySubmittedReview() {
		yayReview = true;
		MeUtils.AnalyticsLog ("Yay - Reviewed");
	}
	public void YayPressedMore() {
		yayMore = true;
		MeUtils.AnalyticsLog ("Yay - More");
	}
	

	/// <summary>
	/// Clears the flag first, so this runs once even if the switch below leads to further calls.
	/// </summary>
	private void ResetEverything () {
		waitingToDoSetup = false;
		ChangeToMainMenuMeditation();
	}
	/// <summary>
	/// The review-popup check must run before LogFinished, because LogFinished sets
	/// firstTimeBonus3Done and the check needs it still false on the first finish of chapterBonus3.
	/// After the return to the main menu, every finished chapter except the credits also broadcasts
	/// DoRightChapterPressed to this object and its children.
	/// </summary>
	public void HandleFinishedMeditation( MeditationBase finishedChapter ) {
		if ( !m_yayReview && finishedChapter == chapterBonus3 && !firstTimeBonus3Done ) {
			BroadcastMessage("ShowReviewPopupWhenReady");
		}
		LogFinished( finishedChapter );
		ChangeToMainMenuMeditation();
		if ( finishedChapter != chapterCredits ) {
			BroadcastMessage ("DoRightChapterPressed");
		} 
	}
	/// <summary>
	/// Example: for a chapter with maxComputedLength 600, timeCurrent 591 gives 601 &gt; 600 and
	/// logs a finish, while 590 gives exactly 600 and does not.
	/// </summary>
	public void LogFinishedIfCloseEnough()
	{
		if ( curChapter != null && curChapter.timeCurrent + 10f > curChapter.maxComputedLength) {
			LogFinished ( curChapter );
		} 
	}
	/// <summary>
	/// Menu chapters are ignored. Any other chapter logs two analytics events every time, and adds
	/// a "1st Finish" event and a save only when its first-time flag was still false.
	/// chapterCredits has no first-time flag in this chain, so it never produces the "1st Finish"
	/// event.
	/// </summary>
	public void LogFinished( MeditationBase finishedChapter ) 
	{
		if (finishedChapter == menuReadyMeditation 
		    || finishedChapter == menuReadyFastChapter 
		    || finishedChapter == menuWaitingMeditation 
		    || finishedChapter == menuBonusMenuChapter )
		    return;

		MeUtils.AnalyticsLog ("Finished " + finishedChapter.nameDisplay );
		MeUtils.AnalyticsLog ("Finished *Any Chapter*");
		
		// Nine different first time switches. I think this is more maintenable that making a simple array for each of them
		//		due to their potential reversed ordering at the ends of the chapters.
		bool firstTimeThisFinished = false;
		if ( finishedChapter == chapterPart1 && !firstTimePart1Done )
		{
			firstTimePart1Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterPart2 && !firstTimePart2Done )
		{
			firstTimePart2Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterPart3 && !firstTimePart3Done )
		{
			firstTimePart3Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterBonus1 && !firstTimeBonus1Done )
		{
			firstTimeBonus1Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterBonus2 && !firstTimeBonus2Done )
		{
			firstTimeBonus2Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterBonus3 && !firstTimeBonus3Done )
		{
			firstTimeBonus3Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterBonus4 && !firstTimeBonus4Done )
		{
			firstTimeBonus4Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterBonus5 && !firstTimeBonus5Done )
		{
			firstTimeBonus5Done = true;
			firstTimeThisFinished = true;
		}
		else if ( finishedChapter == chapterBonus6 && !firstTimeBonus6Done )
		{
			firstTimeBonus6Done = true;
			firstTimeThisFinished = true;
		}

		if( firstTimeThisFinished ) {
			MeUtils.AnalyticsLog ("1st Finish " + finishedChapter.nameDisplay );

			SavePlayerPrefs();
		}
	}
	/// <summary>
	/// Reads the saved preferences, not the in-memory flags, so flags must be saved before calling
	/// for a change to show. CHAPTER_ONE is always ready and PURCHASE1 never is. The rest unlock in
	/// a chain: CHAPTER_TWO needs part 1, CHAPTER_THREE needs part 2, and credits, review, more
	/// apps and bonuses one to six need part 3; dev mode lifts every other lock. Example: with only
	/// PART1_DONE saved, just CHAPTER_ONE and CHAPTER_TWO are ready.
	/// </summary>
	private void UpdateStatusOfAllChapters() {
		bool part1Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0) == 1) ? true : false;
		bool part2Done =  (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART2_DONE, 0) == 1) ? true : false;
		bool part3Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART3_DONE, 0) == 1) ? true : false;
		bool socialDone = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_REVIEW, 0) == 1) ? true : false;
		bool moreDone = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_MORE, 0) == 1) ? true : false;
		bool freeDone = (PlayerPrefs.GetInt (MeUtils.PLAYER_PREF_YAY_PURCHASEDBONUS, 0) == 1) ? true : false;
		bool creditsDone = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_CREDITS_DONE, 0) == 1) ? true : false;
		bool bonus1Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS1_DONE, 0) == 1) ? true : false;
		bool bonus2Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS2_DONE, 0) == 1) ? true : false;
		bool bonus3Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS3_DONE, 0) == 1) ? true : false;
		bool bonus4Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS4_DONE, 0) == 1) ? true : false;
		bool bonus5Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS5_DONE, 0) == 1) ? true : false;
		bool bonus6Done = (PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS6_DONE, 0) == 1) ? true : false;
		// part4Done is just an alias of part3Done. Because of that, BONUS_BTN can only become
		// ready through dev mode, while bonuses 1 to 6 open as soon as part 3 is done.
		bool part4Done = part3Done;

		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE] = true;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO] = (isDevModeOn || part1Done) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_THREE] = (isDevModeOn || part2Done) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.PURCHASE1] = false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.MOREAPPS] = (isDevModeOn || part3Done) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.REVIEW] = (isDevModeOn || part3Done) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CREDITS] = (isDevModeOn || part3Done) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_BTN] = (isDevModeOn || ( part3Done && !part4Done )) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_ONE] = (isDevModeOn || part4Done ) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_TWO] = (isDevModeOn || part4Done ) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_THREE] = (isDevModeOn || part4Done ) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_FOUR] = (isDevModeOn || part4Done ) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_FIVE] = (isDevModeOn || part4Done ) ? true : false;
		isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_SIX] = (isDevModeOn || part4Done ) ? true : false;


		// Finished marks come straight from the saved flags and ignore dev mode, so dev mode can
		// unlock a button without marking it finished.
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE] = (part1Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO] = (part2Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_THREE] = (part3Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.CREDITS] = (creditsDone) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.REVIEW] = socialDone;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.MOREAPPS] = (moreDone) ? true : false;
		// BONUS_BTN shows as finished only with the purchase recorded and bonuses 1 to 4 done.
		// Bonuses 5 and 6 are not part of this check.
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_BTN] = (freeDone && bonus1Done && bonus2Done && bonus3Done && bonus4Done ) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_ONE] = (bonus1Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_TWO] = (bonus2Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_THREE] = (bonus3Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_FOUR] = (bonus4Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_FIVE] = (bonus5Done) ? true : false;
		isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.BONUS_SIX] = (bonus6Done) ? true : false;
	}

	public MeditationBase GetCurrentChapter() {
		return curChapter;
	}
	
	/// <summary>
	/// A null chapter is ignored without touching any state. The old chapter is paused before it is
	/// deactivated, and the analytics flag is reset so the next Play logs "Started".
	/// </summary>
	public void ChangeToMeditation(MeditationBase newChapter) {
		if( newChapter == null ) {
			return;
		}
		UpdateStatusOfAllChapters();
		alreadyGoogleLoggedThisMeditation = false;
		// Both sources are stopped, rewound and emptied before the switch. The voice clip is
		// cleared directly rather than through SetAudioClip, so the audio view is not rebuilt
		// here, and RenderAudioView draws nothing while the clip is null.
		voiceAudioSource.Stop();
		voiceAudioSource.time = 0;
		voiceAudioSource.clip = null;
		musicAudioSource.Stop();
		musicAudioSource.time = 0;
		musicAudioSource.clip = null;

		if ( curChapter != null) {
			curChapter.isPaused = true;
			curChapter.SetActive(false, 0f);
		}
		curChapter = newChapter;
		if ( curChapter != null) {
			curChapter.SetActive(true, 0f);
		}
		
		BroadcastMessage ("ChangeToMeditationMenu");
	}
	
	/// <summary>
	/// Always ends with menuReadyFastChapter active and unpaused, whatever mainMenuState holds, and
	/// then broadcasts ChangeToMainMenu to this object and its children.
	/// </summary>
	public void ChangeToMainMenuMeditation() {
		UpdateStatusOfAllChapters();
		voiceAudioSource.Stop();
		voiceAudioSource.time = 0;
		voiceAudioSource.clip = null;
		musicAudioSource.Stop();
		musicAudioSource.time = 0;
		musicAudioSource.clip = null;

		if ( curChapter != null) {
			curChapter.isPaused = true;
			curChapter.SetActive(false, 0f);
		}

		UpdateStatusOfAllChapters();

		// If we switch to the Main Menu directly from a Meditation (from the Exit button)
		// 	then, quick play the next sound so that the user won't be aggrovated by
		// 	having to hold the play button for 2 seconds. This is debatable from a usability
		//  point of view. Essentially, you just hit exit from the meditation, because you
		//  wanted to play something specific, or maybe you want to listen to the lazy eight
		//  video. Either way, we've assumed that pressing pause for the next (new) video is
		//  not what the user will want to do. So, we auto continue for them.
		curChapter = menuReadyFastChapter;
		// Relies on menuReadyFastChapter being assigned in the Inspector, since it is used without
		// a null check.
		curChapter.SetActive(true, 0f);
		curChapter.isPaused = false;
		
		BroadcastMessage ("ChangeToMainMenu");
	}
	
	/// <summary>
	/// Only a real change of state refreshes the status and returns to the main menu; setting the
	/// same state again does nothing.
	/// </summary>
	public void SwitchMenuState( MainMenuState newMenuState) 
	{
		if ( newMenuState != mainMenuState) {
			mainMenuState = newMenuState;
			UpdateStatusOfAllChapters();
			ChangeToMainMenuMeditation();
		}
	}

	/// <summary>
	/// menuWaitingMeditation is not counted here, so Play on that chapter still sends the "Started"
	/// analytics event.
	/// </summary>
	public bool IsCurrentlyMainMenu() {
		bool result = curChapter != null
						&& (curChapter == menuReadyMeditation
						|| curChapter == menuReadyFastChapter 
						|| curChapter == menuBonusMenuChapter );
		return result;
	}

	/// <summary>
	/// Reports paused when there is no current chapter.
	/// </summary>
	public bool IsPaused() {
		bool result = true;
        if( curChapter != null ) {
			result = curChapter.isPaused;
		}
		return result;
	}
	
	public void Pause() {
		if ( curChapter != null) {
			curChapter.isPaused = true;
		}
	}
	
	/// <summary>
	/// Unpausing is what counts for unlocking. The first Play of a chapter sets its finished flag,
	/// saves, and refreshes the menu, so starting chapter 1 once makes CHAPTER_TWO ready.
	/// </summary>
	public void Play () {
		if ( curChapter != null) {
			// All it takes is pressing pause once to allow a chapter through for the main menu. Otherwise, they can
			//  see the advanced chapters without ever completing any meditation
			curChapter.isPaused = false;
			// Menu chapters, and chapters already flagged, fall through to the else branch and
			// skip both the save and the refresh.
			bool saveIt = true;
			if ( curChapter == chapterPart1 && !finishedPart1 ) {
				finishedPart1 = true;
			} else if ( curChapter == chapterPart2 && !finishedPart2 ) {
				finishedPart2 = true;
			} else if ( curChapter == chapterPart3 && !finishedPart3 ) {
				finishedPart3 = true;
			} else if ( curChapter == chapterBonus1 && !finishedBonus1 ) {
				finishedBonus1 = true;
			} else if ( curChapter == chapterBonus2 && !finishedBonus2 ) {
				finishedBonus2 = true;
			} else if ( curChapter == chapterBonus3 && !finishedBonus3 ) {
				finishedBonus3 = true;
			} else if ( curChapter == chapterBonus4 && !finishedBonus4 ) {
				finishedBonus4 = true;
			} else if ( curChapter == chapterBonus5 && !finishedBonus5 ) {
				finishedBonus5 = true;
			} else if ( curChapter == chapterBonus6 && !finishedBonus6 ) {
				finishedBonus6 = true;
			} else if ( curChapter == chapterCredits && !finishedCredits ) {
				finishedCredits = true;
			} else {
				saveIt = false;
			}

			if ( saveIt ) {
				SavePlayerPrefs();
				UpdateStatusOfAllChapters();
			}
			// Only non-menu chapters are logged, and only once until ChangeToMeditation resets the
			// flag.
			if ( !alreadyGoogleLoggedThisMeditation && !IsCurrentlyMainMenu() ) {
				alreadyGoogleLoggedThisMeditation = true;
				MeUtils.AnalyticsLog ("Started " + curChapter.nameDisplay);
			}
		}
	}
	/// <summary>
	/// Rewinds only the music source and lets the chapter reset its own state; the voice source is
	/// not touched here.
	/// </summary>
	public void Restart () {
		musicAudioSource.time = 0;
		if ( curChapter != null) {
			curChapter.ResetEverything();
			curChapter.isPaused = false;
		}
	}
	
	/// <summary>
	/// Restores every flag from PlayerPrefs, treating only the stored value 1 as true. The yay
	/// backing fields are assigned directly, so loading triggers no save. The version check then
	/// decides whether a save is needed.
	/// </summary>
	public void LoadAllPreferences() {
		int prefReader = 0;
		bool prefNeedsSaving = false;
		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0);
		finishedPart1 = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART2_DONE, 0);
		finishedPart2 = ( prefReader == 1 ) ? true : false ;		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART3_DONE, 0);
		finishedPart3 = ( prefReader == 1 ) ? true : false ;		

		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_CREDITS_DONE, 0);
		finishedCredits = ( prefReader == 1 ) ? true : false ;		

		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS1_DONE, 0);
		finishedBonus1 = ( prefReader == 1 ) ? true : false ;		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS2_DONE, 0);
		finishedBonus2 = ( prefReader == 1 ) ? true : false ;		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS3_DONE, 0);
		finishedBonus3 = ( prefReader == 1 ) ? true : false ;		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS4_DONE, 0);
		finishedBonus4 = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS5_DONE, 0);
		finishedBonus5 = ( prefReader == 1 ) ? true : false ;		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_BONUS6_DONE, 0);
		finishedBonus6 = ( prefReader == 1 ) ? true : false ;				
		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART1_DONE, 0);
		firstTimePart1Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART2_DONE, 0);
		firstTimePart2Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART3_DONE, 0);
		firstTimePart3Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS1_DONE, 0);
		firstTimeBonus1Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS2_DONE, 0);
		firstTimeBonus2Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS3_DONE, 0);
		firstTimeBonus3Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS4_DONE, 0);
		firstTimeBonus4Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS5_DONE, 0);
		firstTimeBonus5Done = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS6_DONE, 0);
		firstTimeBonus6Done = ( prefReader == 1 ) ? true : false ;
		
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_STARTEDAPP_DONE, 0);
		firstTimeStartedAppDone = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_REVIEW, 0);
		m_yayReview = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_MORE, 0);
		m_yayMore = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_PURCHASEDBONUS, 0);
		m_yayPurchasedBonus = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_CREDITS_DONE, 0);
		finishedCredits = ( prefReader == 1 ) ? true : false ;
		prefReader = PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_HEADPHONES_DONE, 0);
		displayedHeadphonesSuggestion = ( prefReader == 1 ) ? true : false ;

		// Store in permanent access file
		string never_run_default = "NeverRunBefore";
		// The sentinel string comes back only when the store has never recorded a version, which
		// marks a first run and forces a save.
		lastVersionExecuted = PlayerPrefs.GetString(MeUtils.PLAYER_PREF_LAST_VERSION_RUN, never_run_default);
		if ( lastVersionExecuted == never_run_default ) {
			prefNeedsSaving = true;
			Debug.Log ("FIRST RUN - LastVersionExecuted was [" 
						+ lastVersionExecuted + "], currentAppVersion[" 
						+ currentAppVersion + "], version changed [" 
						+ versionWasChangedSinceLastRun + "]");
		} else {
			// Example: a stored "0.1" with currentAppVersion "0.2" sets
			// versionWasChangedSinceLastRun and saves, so the next launch reads "0.2" and sees no
			// change.
			if ( lastVersionExecuted != currentAppVersion ) {
				versionWasChangedSinceLastRun = true;
				prefNeedsSaving = true;
				Debug.Log ("Version Changed -- LastVersionExecuted was [" 
							+ lastVersionExecuted + "], currentAppVersion[" 
							+ currentAppVersion + "], version changed [" 
							+ versionWasChangedSinceLastRun + "]");
			}
		}
		// Updated before the save, so SavePlayerPrefs stores the running version.
		lastVersionExecuted = currentAppVersion;
		
		if ( prefNeedsSaving ) {
			SavePlayerPrefs();
		}
	}

	/// <summary>
	/// Writes every progress flag as 1 or 0, plus the last run version, under the same keys that
	/// LoadAllPreferences and UpdateStatusOfAllChapters read. Every caller rewrites the full set,
	/// whichever single flag changed.
	/// </summary>
	public void SavePlayerPrefs() {
		int prefWriter = 0;
		prefWriter = (finishedPart1) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_PART1_DONE, prefWriter);
		prefWriter = (finishedPart2) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_PART2_DONE, prefWriter);
		prefWriter = (finishedPart3) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_PART3_DONE, prefWriter);
		
		prefWriter = (firstTimePart1Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART1_DONE, prefWriter);
		prefWriter = (firstTimePart2Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART2_DONE, prefWriter);
		prefWriter = (firstTimePart3Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART3_DONE, prefWriter);

		prefWriter = (finishedBonus1) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_BONUS1_DONE, prefWriter);
		prefWriter = (finishedBonus2) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_BONUS2_DONE, prefWriter);
		prefWriter = (finishedBonus3) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_BONUS3_DONE, prefWriter);
		prefWriter = (finishedBonus4) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_BONUS4_DONE, prefWriter);
		prefWriter = (finishedBonus5) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_BONUS5_DONE, prefWriter);
		prefWriter = (finishedBonus6) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_BONUS6_DONE, prefWriter);

		prefWriter = (firstTimeBonus1Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS1_DONE, prefWriter);
		prefWriter = (firstTimeBonus2Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS2_DONE, prefWriter);
		prefWriter = (firstTimeBonus3Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS3_DONE, prefWriter);
		prefWriter = (firstTimeBonus4Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS4_DONE, prefWriter);
		prefWriter = (firstTimeBonus5Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS5_DONE, prefWriter);
		prefWriter = (firstTimeBonus6Done) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_BONUS6_DONE, prefWriter);
		
		prefWriter = (firstTimeStartedAppDone) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_FIRSTTIME_STARTEDAPP_DONE, prefWriter);
		prefWriter = (m_yayReview) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_YAY_REVIEW, prefWriter);
		prefWriter = (m_yayMore) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_YAY_MORE, prefWriter);
		prefWriter = (m_yayPurchasedBonus) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_YAY_PURCHASEDBONUS, prefWriter);
		prefWriter = (finishedCredits) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_CREDITS_DONE, prefWriter);
		prefWriter = (displayedHeadphonesSuggestion) ? 1:0;
		PlayerPrefs.SetInt(MeUtils.PLAYER_PREF_HEADPHONES_DONE, prefWriter);

		// Store in permanent access file
		PlayerPrefs.SetString(MeUtils.PLAYER_PREF_LAST_VERSION_RUN, lastVersionExecuted);
	}

	/// <summary>
	/// Each call advances one step: it marks part 1 done, then part 2, then part 3, then sets the
	/// purchase flag, and the call after that clears progress. Example: from a fresh state, the
	/// first call sets part 1 and, after the save, CHAPTER_TWO becomes ready; the fifth call
	/// resets.
	/// </summary>
	public void DoSecretResetChapters() {
		MeUtils.AnalyticsLog ("Secret Reset Meditations");
		
		bool bypassFullCompletion = false;
		if ( Application.isEditor || Application.isWebPlayer ) {
			// Fun for the Editor
			bypassFullCompletion = true;
		}
		// bypassFullCompletion is forced true after the platform check, so the purchase step runs
		// on every platform.
		Debug.Log ("ALLOWING BYPASS.");
		bypassFullCompletion = true;
		if( !finishedPart1 ) {
			finishedPart1 = true;
		}
		else if ( !finishedPart2 ) {
			finishedPart2 = true;
		}
		else if ( !finishedPart3 ) {
			finishedPart3 = true;
		}
		else if ( bypassFullCompletion && !m_yayPurchasedBonus ) {
			m_yayPurchasedBonus = true;
		}
		else {
			
			
			// The full reset clears the chapter, bonus and credits flags, yayMore and the
			// headphones flag. The firstTime flags, the review flag and the stored version are
			// kept, and the purchase flag is cleared only in the Editor or web player.
			finishedPart1 = false;
			finishedPart2 = false;
			finishedPart3 = false;
			finishedBonus1 = false;
			finishedBonus2 = false;
			finishedBonus3 = false;
			finishedBonus4 = false;
			finishedBonus5 = false;
			finishedBonus6 = false;
			finishedCredits = false;
			m_yayMore = false;

			// We'll keep this here, in case the tester does not want to wait for their product
			//	order to process. Chances are, the actual device tests won't have these
			//	turned on. But, might as well keep them for people wanting to test using
			//	this same method of resetting.
			if ( Application.isEditor || Application.isWebPlayer ) {
				// Fun for the Editor
				m_yayPurchasedBonus= false;
			}

			displayedHeadphonesSuggestion = false;
		}
		// The save must come before the refresh, because UpdateStatusOfAllChapters reads
		// PlayerPrefs rather than these fields.
		SavePlayerPrefs();
		UpdateStatusOfAllChapters();
		
		// If the selected chapter is no longer unlocked after the reset, the selection is dropped.
		if( curUIChapterSelection != null && !isMenuActionReady[(int)curUIChapterSelection.chapterType] ) {
			curUIChapterSelection = null;
		} 
	}
}
