using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class MeMainGUI : MonoBehaviour {
	// convenient enumeration for mapping back to click handlers, etc.
	public enum UI_BTN_TYPE {
		CHAPTER_ONE,
		CHAPTER_TWO,
		CHAPTER_THREE,
		CHAPTER_FOUR,
		CHAPTER_FIVE,
		BONUS_ONE,
		BONUS_TWO,
		BONUS_THREE,
		BONUS_FOUR,
		BONUS_FIVE,
		PURCHASE1,
		PURCHASE2,
		PURCHASE3,
		CREDITS,
		REVIEW,
		EMAIL,
		BONUS_BTN,
		MOREAPPS,
		BACK_TO_MAIN_BTN,
		BONUS_SIX,
		BONUS_SEVEN,
		DEFAULT = 99
	}
	// utility counter to get the NUM of UI_BTN_TYPE enums, manual updates of this value required when entries change
	public static int NUM_UI_BTN_TYPES = 21;

	public static int NUM_CHAPTERS_BEFORE_AD = 2;


	// button sounds
	public AudioClip btnClick1;
	public AudioClip btnClick2;


	public enum GUI_RES {
		LOWRES,
		HD,
		TWO_X
	}
	public GUI_RES desiredGuiRes = GUI_RES.HD;
	private GUI_RES actualGuiRes = GUI_RES.HD;


	// GUI - if in design view do NOT activate this gui until the screen is RESIZED.
	private bool isAppStarted = false;
	private int resetMainMenuCountdown = 0;
	private int pauseChapterCountdown = 0;

	// Resolution Switcher Stuff
	private int lastWidth;
	private int lastHeight;
	private float lastOrthographicSize;
	private float defaultWebsiteReclickCountdown = 10f;
	private float websiteReclickCountdown = 10f;
	private float clearAllSafetyCountDown = 0f;

	// Dev mode - can we enter a "mod" n "draw" mode for buiding animation and chapters, and is it
	// disabled currently?
	private bool isMultiSelectEnabled = false;
	private bool devAuthorModeIsEnabled = true;

	private float countDownToDisplayReviewPopup = 0f;
	private float countDownToDisplayHeadphones = 2.5f;
	private float timeSinceMainMenuStarted = 0f;

	// handles all orientation, scalings, and resizing setting
	private DeviceOrientation orientation;

	// Reset PlayerPrefs Button Helpers
	private int resetPlayerPrefsCounter = 0;
	private float resetPlayerPrefsTimer = 0f;

	// Screen Timeout tracking
	private bool isScreenTimeOutEnabled = false;

	// GUI Buttons
	public UIBistateInteractivePanel mainMenuPanel;
	public UIBistateInteractivePanel meditationPanel;
	public UIBistateInteractivePanel developerRootPanel;
	public UIBistateInteractivePanel developerPopupPanel;
	public UIBistateInteractivePanel developerLeftPanel;
	public UIBistateInteractivePanel developerTopPanel;
	public UIBistateInteractivePanel developerRightPanel;
	public UIBistateInteractivePanel meditationTopPanel;
	public UIBistateInteractivePanel meditationBottomPanel;
	public UIBistateInteractivePanel meditationCenterPanel;

	public UIButton playButtonBackdrop;
	public UIButton playButton;
	public UIButton backButton;
	public UIButton backButtonBackdrop;
	public UIButton pauseButton;
	public UIButton meditationTimerButton;
	public UIButton musicTitleButton;
	public UIButton mainMenuDragControl;

	public UIButton chapterSelectLeftButton;
	public UIButton chapterSelectRightButton;

	public UIButton menuReviewButton;
	public UIButton menuMoreButton;
	public UIButton menuCreditsButton;
	public UIButton menuRestoreButton;
	public UIButton menuPanelBotLeft;
	public UIButton menuPanelBotRight;

	public UIButton menuPanelTopCenter;
	public UIButton menuPanelBannerTitle;
	public UIButton meditationLoadingButton;
	public UIButton menuEndPlayfulModeButton;
	// secret mode when you perform some secret action:
	private bool isMainMenuInSecretPlayfulMode = false;
	private bool isPlayfulCounterEnabled = false;
	private float playfulCountUpTime = 0f;
	[HideInInspector] public float playful1stExplosionInProgressCountdown = 0f;
	[HideInInspector] public float playful2ndExplosionInProgressCountdown = 0f;
	private ExplodeAndReformControl playfulExplodeControl;

	// Explode Play Button In Control
	private float explodePlayButtonInCountdown;
	private float explodeCountDownToShowPlayButton;
	private ExplodeAndReformControl explodePlayButtonInControl;

	// Chapter Select List Control
	public UIButton menuChapterSelectListBackdrop;
	public UIScrollList menuChapterSelectList;
	private float buildMenuCountdownTimer = 0;
	public float buildMenuCountdownTimerMaxTime = 2f;

	// Explode Control
	private float explosionCountDownToSwitchChapter;
	private ExplosiveUIControl explosionUIControl;

	// Explode Play Button To Pause Control
	private float explodePlayBtnToPauseCountDown;
	private ExplosiveUIControl explodePlayBtnToPauseControl;

	// Fill screen from main menu
	private float fillScreenFromMainMenuCountDown;
	private float pauseBetweenMenusCountDown;

	// Fade from back button
	private float fillScreenFromBackBtnCountDown;

	// Particle System
	public ParticleSystem selectionParticleSystem;

	#region Dev Mode GUI objects

	[HideInInspector] public bool devCorrectScreenResolution = false;	// dev mode is only OK at a higher res.

	// Left Panel of Dev Mode
	public SpriteText devDebugDisplay;
	public UIButton devDragMainControl;
	public UIButton devBtnMainMenu;
	public UIButton devBtnBonusMenu;

	// Dev Popup Panel
	public UIButton developerModeOnButton;
	public UIButton developerModeOffButton;

	public UIButton devPlayButton;
	public UIButton devPauseButton;

	public UIButton devRotationControl;

	public UISlider devTimeSlider;
	public SpriteText devTimeCurrent;
	public SpriteText devTimeMax;

	public UIStateToggleBtn devModeRotationButton;
	public UIStateToggleBtn devModePositionButton;
	public UIStateToggleBtn devModePosXOnlyButton;
	public UIStateToggleBtn devModePosYOnlyButton;
	public UIStateToggleBtn devModeScaleButton;
	public UIStateToggleBtn devModeImageButton;
	public UIStateToggleBtn devShowShadowLinesButton;
	public UIStateToggleBtn devMergeButton;
	public UIStateToggleBtn devMultiTouchToggle;
	public UIStateToggleBtn devClearNearbyStatesToggle;
	
	public UIButton devPositionDefaultButton;
	public UIButton devRotationDefaultButton;
	public UIButton devScaleDefaultButton;
	
	public UIButton devModeShowButton;
	public UIButton devModeHideButton;

	public UIButton devModeOneFrameInsert;
	public UIButton devModeOneFrameSubtract;

	public UIButton devSelectAll;
	public UIButton devSelectNone;
	public UIButton devSelectGardavio;
	public UIButton devSelectJeni;
	
	public UIRadioBtn devSpeed1to1Radio;
	public UIRadioBtn devSpeed1to2Radio;
	public UIRadioBtn devSpeed1to4Radio;
	public UIRadioBtn devSpeed1to8Radio;
	
	public UIScrollList devAnimObjectList;
	[HideInInspector] public LbAnimListReference lastSelectedAnimRef = null;
	public UIListItemContainer devAnimObjContainerTemplate;
	
	public UIButton devImageListBackdrop;
	public UIScrollList devImageListObjectList;
	public UIListItemContainer devImageListContainerTemplate;
	
	public UIButton devFaceListBackdrop;
	public UIScrollList devFaceListObjectList;
	public UIListItemContainer devFaceListContainerTemplate;

	private int devClearNearbyExtent = 0;
	private float devClearNearbyExtentCountdown = 0;

	[HideInInspector] public float devLeftDragBoundary = 0.3f;
	[HideInInspector] public float devRightDragBoundary = 0.95f;
	[HideInInspector] public float devBottomDragBoundary = 0.10f;
	[HideInInspector] public float devTopDragBoundary = 0.85f;

	#endregion

	//******* Interstitial Ad ******
	private int countDownTilNextAd = NUM_CHAPTERS_BEFORE_AD;
	private float timeUntilInterstitialIsAllowed = 20f;
	private bool hasSeenChapterBetweenAds = true;

	//******* Giga Level Dots *******
	public GardavioLevelDots gigisLevelDots;

	//******* Chapter Select - with unlocks and merge *********
	public UIButton[] selectNewVisualButtons;

	//******* Volume *******
	public UISlider sliderMusicVolume;
	public UISlider sliderVoiceVolume;

	//*** UIRoot ****//
	public GameObject uiRoot;


	/// <summary>
	/// Awake sets MeUtils.currentDeviceType before any Start runs, so every resolution copy reads
	/// the same device type in its own Start.
	/// </summary>
	void Awake() {
		// determine the GUI object mode to start up in
		int maxDimension = Mathf.Max( Screen.width, Screen.height );
		int minDimension = Mathf.Min( Screen.width, Screen.height );

		// if you check on HD - on android 480x320, on iPhone 4s 480x320, on iPhone 5 568x320, etc.
		if(minDimension <= 390) {	// old iphone res
			MeUtils.currentDeviceType = MeUtils.DeviceType.IPHONE_OLD;
		} else if(minDimension >= 950) {
			MeUtils.currentDeviceType = MeUtils.DeviceType.IPAD3;
		} else {
			MeUtils.currentDeviceType = MeUtils.DeviceType.IPAD1_OR_BETTER;
		}
		// The chapter animation object array is built here, once per component, before Start can
		// rebuild the dev animation list from it.
		LbChapterAnim.BuildChapterAnimObjectArray();

		countDownTilNextAd = NUM_CHAPTERS_BEFORE_AD;
	}

	// Use this for initialization
	void Start () {
		MeditationManager mm = MeditationManager.GetInstance();
	
		// Awake only ever assigns IPHONE_OLD, IPAD3 or IPAD1_OR_BETTER. Everything other than the
		// first two therefore maps to HD.
		if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD) {
			actualGuiRes = GUI_RES.LOWRES;
		} else if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPAD3) {
			actualGuiRes = GUI_RES.TWO_X;
		} else if(MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_NEW) {
			actualGuiRes = GUI_RES.HD;
		} else {
			actualGuiRes = GUI_RES.HD;
		}

		// disable the opposite manager if not in the proper mode
		if(actualGuiRes != this.desiredGuiRes) {
			mainMenuPanel.Hide();
			meditationPanel.Hide();
			if(selectionParticleSystem != null) {
				selectionParticleSystem.Stop();
				selectionParticleSystem.Clear();
				CompletelyDisableInactivePanel(selectionParticleSystem.gameObject);
			}
			return;
		}
		
		Debug.Log("Device Mode[" + MeUtils.currentDeviceType + "], GuiRes[" + actualGuiRes + "]");
		// Each block disables the panels belonging to the resolutions not in use. Exactly one of
		// the three sets is left enabled.
		if(actualGuiRes != GUI_RES.LOWRES) {
			CompletelyDisableInactivePanel(mm.lowresMainMenuPanel);
			CompletelyDisableInactivePanel(mm.lowresMeditationMenuPanel);
			CompletelyDisableInactivePanel(mm.lowresMainMenuDragControl);
		}

		if(actualGuiRes != GUI_RES.HD) {
			CompletelyDisableInactivePanel(mm.highresMainMenuPanel);
			CompletelyDisableInactivePanel(mm.highresMeditationMenuPanel);
			CompletelyDisableInactivePanel(mm.highresMainMenuDragControl);
		}

		if(actualGuiRes != GUI_RES.TWO_X) {
			CompletelyDisableInactivePanel(mm.twoXresMainMenuPanel);
			CompletelyDisableInactivePanel(mm.twoXresMeditationMenuPanel);
			CompletelyDisableInactivePanel(mm.twoXresMainMenuDragControl);
		}
		
		// This must run before anything that reveals dev panels. After it, devAuthorModeIsEnabled
		// is false and IsDevModeEnabled returns false.
		DisableDevModeAsAppropriate();

		Debug.Log("OS [" + SystemInfo.operatingSystem + "]. Enabling [" + name + "]. Screen size [" + Screen.width + "x" + Screen.height + "].");
		websiteReclickCountdown = defaultWebsiteReclickCountdown;

		mm.LoadAllPreferences();
		// Caps rendering at 60 fps. Countdown timers below still use real deltaTime, so transition
		// lengths stay in seconds.
		Application.targetFrameRate = 60;
		
		// Orientation is fixed first because HandleResolutionChange reads Screen.width and
		// Screen.height to size the camera and the flat plane.
		AdjustOrientation();
		HandleResolutionChange();
		
		// Fade to White Helper
		HideMiniPopups();
		ShowOrHideMeditationPanels(false);

		// dev mode
		ShowOrHideDevModePanels(false);

		SetScreenTimeoutEnabled(true);
		
		resetPlayerPrefsCounter = 0;
		resetPlayerPrefsTimer = 0;
		ResetDevExtentCounts();

		explosionCountDownToSwitchChapter = 0f;
		// These effect controls are created once and reused for every transition. Their Setup
		// calls later only overwrite fields.
		explosionUIControl = new ExplosiveUIControl();

		buildMenuCountdownTimer = buildMenuCountdownTimerMaxTime;
		if(gigisLevelDots == null) {
			Debug.Log("ERROR - No GigisLevelDots assigned.");
		}

		fillScreenFromMainMenuCountDown = 0f;
		fillScreenFromBackBtnCountDown = 0f;

		if(selectionParticleSystem != null) {
			selectionParticleSystem.Stop();
			selectionParticleSystem.Clear();
		}

		// playful mode when staying on main menu a while:
		playfulExplodeControl = new ExplodeAndReformControl();
		playfulCountUpTime = 0;
		playful1stExplosionInProgressCountdown = 0;
		playful2ndExplosionInProgressCountdown = 0;
		isMainMenuInSecretPlayfulMode = false;

		pauseBetweenMenusCountDown = 0;
		explodePlayBtnToPauseCountDown = 0;

		explodePlayBtnToPauseControl = new ExplosiveUIControl();

		
		explodePlayButtonInControl = new ExplodeAndReformControl();
		explodePlayButtonInCountdown = 0;

		AndroidAdMobController.instance.Init( "YOUR_ADMOB_INTERSTITIAL_UNIT_ID" );
		AndroidAdMobController.instance.SetInterstisialsUnitID( "YOUR_ADMOB_INTERSTITIAL_UNIT_ID" );

		// Pending resume actions from an earlier pause are cleared before the app is marked
		// started.
		resetMainMenuCountdown = 0;
		pauseChapterCountdown = 0;
		// OnApplicationPause ignores events until this flag is set, so a pause during startup
		// queues nothing.
		isAppStarted = true;

		// Runs after DisableDevModeAsAppropriate, so it returns early while dev mode is off.
		ReparentDevUICallbacksToThisGUI();
		mm.AppStarted();
	} 

	/// <summary>
	/// Disables the dev mode as appropriate.
	/// </summary>
	public void DisableDevModeAsAppropriate() {

		// The flag is forced off before the check, so the disabling branch below always runs.
		devAuthorModeIsEnabled = false;
		// disable dev mode if appropriate
		if(!devAuthorModeIsEnabled) {
			if(developerRootPanel != null) {
				// The author mode root panel and its entry buttons are disabled so they can
				// neither draw nor receive touches.
				CompletelyDisableInactivePanel(developerRootPanel.gameObject);
			}
			if(developerModeOnButton != null) {
				CompletelyDisableInactivePanel(developerModeOnButton.gameObject);
			}
			if(devBtnMainMenu != null) {
				CompletelyDisableInactivePanel(devBtnMainMenu.gameObject);
			}
			if(devBtnBonusMenu != null) {
				CompletelyDisableInactivePanel(devBtnBonusMenu.gameObject);
			}
		}
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public void OnApplicationPause(bool pause) {
		// Only the live copy reacts, and only after Start has finished.
		if(!IsTheActiveGUI() || !isAppStarted) {
			return;
		}

		MeditationManager mm = MeditationManager.GetInstance();

		// we are coming back, you were on main menu before
		if(!pause && mainMenuPanel.IsShowing) {
			// Resume actions are deferred by two Update frames rather than run inside the pause
			// callback. This lets the app finish resuming first.
			resetMainMenuCountdown = 2;

		// you are currently in a chapter, and not paused before
		} else if(!pause && !mm.IsPaused()) {
			// Resuming into a chapter that was playing queues an automatic pause. The user comes
			// back to a paused chapter instead of narration already running.
			pauseChapterCountdown = 2;
		}
	}

	/// <summary>
	/// Completely disables the given panel.
	/// </summary>
	/// <param name="panelObj">Panel object.</param>
	private void CompletelyDisableInactivePanel(GameObject panelObj) {
		if(panelObj != null) {
			Renderer[] meshRendererChildren = panelObj.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderObj in meshRendererChildren) {
				renderObj.enabled = false;
			}
			Collider[] colliderChildren = panelObj.GetComponentsInChildren<Collider>();
			foreach(Collider colliderObj in colliderChildren) {
				colliderObj.enabled = false;
			}
			panelObj.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Determines whether the dev mode is enabled.
	/// </summary>
	/// <returns><c>true</c> if this instance is dev mode enabled; otherwise, <c>false</c>.</returns>
	public bool IsDevModeEnabled() {
		// Both the author flag and a screen of at least 960 pixels on one side are required. The
		// second flag is latched in HandleResolutionChange.
		return devAuthorModeIsEnabled && devCorrectScreenResolution;
	}

	/// <summary>
	/// Determines whether the this GUI instance is the current active one.
	/// </summary>
	/// <returns><c>true</c> if this instance is the active one; otherwise, <c>false</c>.</returns>
	public bool IsTheActiveGUI() {
		// Whether this copy is live is decided once, in Start.
		return actualGuiRes == this.desiredGuiRes;
	}

	// Update is called once per frame
	void Update() {
		if(!IsTheActiveGUI()) {
			return;
		}

		MeditationManager mm = MeditationManager.GetInstance();

		// deltaTime is capped at 0.25 s per frame. A long hitch, such as the first frame after
		// resume, advances each countdown by at most 0.25 s instead of skipping a whole
		// transition.
		float deltaTime = Mathf.Min(Time.deltaTime, .25f);

		if(websiteReclickCountdown > 0) {
			websiteReclickCountdown -= deltaTime;
			websiteReclickCountdown = Mathf.Max(websiteReclickCountdown, 0f);
		}

		// dev mode
		if(clearAllSafetyCountDown > 0f) {
			clearAllSafetyCountDown -= deltaTime;
			clearAllSafetyCountDown = Mathf.Max(clearAllSafetyCountDown, 0f);
		}
		
		// The clear-nearby extent only grows while presses come within this window. Once the
		// countdown reaches 0, the extent resets to 0 on every frame.
		if(devClearNearbyExtentCountdown > 0f) {
			devClearNearbyExtentCountdown -= deltaTime;
			devClearNearbyExtentCountdown = Mathf.Max(devClearNearbyExtentCountdown, 0f);
		} else {
			ResetDevExtentCounts();
		}

		// count down timers
		if(!mm.displayedHeadphonesSuggestion) {
			countDownToDisplayHeadphones -= deltaTime;
			if(countDownToDisplayHeadphones <= 0f) {
				mm.displayedHeadphonesSuggestion = true;
				mm.SavePlayerPrefs();
			}
		}
		
		// Armed by ShowReviewPopupWhenReady with 3.5 s. The popup is created once, when the
		// countdown crosses 0.
		if(countDownToDisplayReviewPopup > 0f) {
			countDownToDisplayReviewPopup -= deltaTime;

			if(countDownToDisplayReviewPopup <= 0f) {
				countDownToDisplayReviewPopup = 0f;

				AndroidRateUsPopUp alert = AndroidRateUsPopUp.Create("Enjoying Great Marriage?", 
				                                                       "Less than 1 in 100 leave a review! Which makes it hard to improve. Please tell us what went well.",
				                                                       "amzn://apps/android?asin=YOUR_AMAZON_ASIN");
			}
		}


		// deviceOrientation changes - update camera
		if(orientation != Input.deviceOrientation && Input.deviceOrientation != DeviceOrientation.Unknown) {
			AdjustOrientation();
			HandleResolutionChange();
		} else if(lastWidth != Screen.width || lastHeight != Screen.height || 
			(mm.cameraGUI != null && lastOrthographicSize != mm.cameraGUI.orthographicSize)) {
			HandleResolutionChange();
		}

		// reset the resetPlayerPrefsCounter after an extended period of time
		if(resetPlayerPrefsCounter > 0) {
			resetPlayerPrefsTimer += deltaTime;
			if(resetPlayerPrefsTimer >= .8f) {
				resetPlayerPrefsCounter = 0;
				resetPlayerPrefsTimer = 0f;
			}
		}

		// Dev mode
		UpdateDevButtons();
		HandleDevModeUIInteractions();

		// modal column delayed set callbacks
		if(resetMainMenuCountdown > 0) {
			resetMainMenuCountdown--;
			if(resetMainMenuCountdown == 0 && timeSinceMainMenuStarted >= 3f) {
				mm.ChangeToMainMenuMeditation();
			}
		}
		timeSinceMainMenuStarted += deltaTime;

		// The chapter is paused on the second Update after resume. DoPausePressed is a no-op if
		// this copy is not live.
		if(pauseChapterCountdown > 0) {
			pauseChapterCountdown--;
			if(pauseChapterCountdown == 0) {
				DoPausePressed();
			}
		}

		// The chapter list is built a delay after entering the main menu, 2 s by default. It is
		// only built if the app is still on the main menu when the timer runs out.
		if(buildMenuCountdownTimer > 0) {
			buildMenuCountdownTimer -= deltaTime;
			if(buildMenuCountdownTimer <= 0) {
				if(MeditationManager.GetInstance().IsCurrentlyMainMenu()) {
					BuildMenuChapterList();
				}
				buildMenuCountdownTimer = 0;
			}
		}

		// The play button and meditation panels appear partway through the fly-in effect. The
		// delay is set where pauseBetweenMenusCountDown finishes.
		if(explodeCountDownToShowPlayButton > 0) {
			explodeCountDownToShowPlayButton -= deltaTime;
			
			if(explodeCountDownToShowPlayButton <= 0) {
				ShowOrHideMeditationPanels(true);
			}
		}

		// fill screen from main menu
		if(fillScreenFromMainMenuCountDown > 0) {
			fillScreenFromMainMenuCountDown -= deltaTime;
			
			mm.fillScreenFromMainMenuControl.DoUpdate(deltaTime);
			
			if(fillScreenFromMainMenuCountDown <= 0) {
				fillScreenFromMainMenuCountDown = 0;
				mm.fillScreenFromMainMenuControl.Cleanup();
			}
		}

		// explode from play button in 
		if(explodePlayButtonInCountdown > 0) {
			explodePlayButtonInCountdown -= deltaTime;
			
			explodePlayButtonInControl.Update(deltaTime);
			
			if(explodePlayButtonInCountdown <= 0) {
				explodePlayButtonInCountdown = 0;
				explodePlayButtonInControl.Cleanup();
			}
		}



		// next chapter countdown
		if(pauseBetweenMenusCountDown > 0) {
			pauseBetweenMenusCountDown -= deltaTime;
			
			if(pauseBetweenMenusCountDown <= 0) {
				// Restores full music volume, because the explosion stage faded it down to 0.
				mm.GetCurrentChapter().userVolumeMusic = mm.GetCurrentChapter().defaultUserVolumeMusic;
				FinishUITransitionToMeditation();
				
				fillScreenFromMainMenuCountDown = mm.explodeToFullMaxTime;
				explodePlayButtonInCountdown = mm.explodePlayButtonInMaxTime;
				// Example: with explodePlayButtonInMaxTime 1.2 and
				// explodePlayButtonInPercentToShowPlayButton 0.5, the panels appear 0.6 s into the
				// 1.2 s fly-in.
				explodeCountDownToShowPlayButton = mm.explodePlayButtonInMaxTime * mm.explodePlayButtonInPercentToShowPlayButton;

				// Both effect setups must run after FinishUITransitionToMeditation, because they
				// read buttons and colors that belong to the new chapter.
				SetupExplodeToFillScreenControl();
				SetupExplodePlayButtonInControl();

				// hide the loading button
				meditationLoadingButton.Hide(true);
			}
		}

		// explode UI objects
		if(explosionCountDownToSwitchChapter > 0) {
			explosionCountDownToSwitchChapter -= deltaTime;

			explosionUIControl.Update(deltaTime);
			
			if(explosionCountDownToSwitchChapter <= 0) {
				explosionCountDownToSwitchChapter = 0;
				// When the explosion ends, the loading button is shown and the pause stage starts.
				pauseBetweenMenusCountDown = MeditationManager.GetInstance().pauseBeforeLoadingNewChapterMaxTime;

				// show the loading button
				if(meditationLoadingButton != null) {
					meditationLoadingButton.Hide(false);
				}
			} else {
				MeditationBase med = mm.GetCurrentChapter();
				// Music volume follows the remaining fraction of the explosion. Example: 0.5 s
				// left of 2 s gives 25% of the chapter's default music volume.
				float percent = Mathf.Clamp(explosionCountDownToSwitchChapter / mm.explosionCountDownToSwitchChapterMaxTime, 0f, 1f);
				med.userVolumeMusic = percent * med.defaultUserVolumeMusic;
			}
		}

		// explode play button to indicate toggle
		if(explodePlayBtnToPauseCountDown > 0) {
			explodePlayBtnToPauseCountDown -= deltaTime;

			explodePlayBtnToPauseControl.Update(deltaTime);
			
			if(explodePlayBtnToPauseCountDown <= 0) {
				explodePlayBtnToPauseCountDown = 0;
				explodePlayBtnToPauseControl.Cleanup();
			}
		}

		// fill screen from back btn
		if(fillScreenFromBackBtnCountDown > 0) {
			fillScreenFromBackBtnCountDown -= deltaTime;
			
			mm.fillScreenFromBackBtnControl.DoUpdate(deltaTime);
			
			if(fillScreenFromBackBtnCountDown <= 0) {
				fillScreenFromBackBtnCountDown = 0;
				mm.fillScreenFromBackBtnControl.Cleanup();
				mm.ChangeToMainMenuMeditation();			// back to main menu
			}
		}

		// playful mode
		if(isPlayfulCounterEnabled && !isMainMenuInSecretPlayfulMode && mm.IsCurrentlyMainMenu() && pauseBetweenMenusCountDown <= 0 &&
		   playful1stExplosionInProgressCountdown <= 0 && fillScreenFromMainMenuCountDown <= 0 &&
		   explosionCountDownToSwitchChapter <= 0 && 
		   mm.isMenuActionFinished[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_THREE]) {
			playfulCountUpTime += deltaTime;

			// After playfulTimeWhenMainMenuDisappears seconds without input, the selected chapter
			// button explodes into the end-playful button.
			if(playfulCountUpTime > mm.playfulTimeWhenMainMenuDisappears) {
				DoStartSecretPlayfulButton();
				playfulCountUpTime = 0;
			}
		}

		// secret playful button handling
		if(playful1stExplosionInProgressCountdown > 0) {
			playful1stExplosionInProgressCountdown -= deltaTime;
			playfulExplodeControl.Update(deltaTime);

			if(playful1stExplosionInProgressCountdown <= 0) {
				playful1stExplosionInProgressCountdown = 0;
				playfulExplodeControl.Cleanup();

				// done, show the "end playful mode" button
				UpdateChapterSelectionButtons(false);
			} else {
				// The end button may appear before the explosion ends. Example: with 2 s total and
				// 0.5 s left, percentExploded is 0.75, and it shows if
				// playfulPercentWhenToShowEndButton is below that.
				float percentExploded = 1f - playful1stExplosionInProgressCountdown / mm.playful1stExplosionMaxDuration;
				if(percentExploded > mm.playfulPercentWhenToShowEndButton && menuEndPlayfulModeButton != null) {
					menuEndPlayfulModeButton.Hide(false);
				}
			}
		}

		//update interstitial min time if necessary
		if(timeUntilInterstitialIsAllowed > 0f) {
			timeUntilInterstitialIsAllowed -= deltaTime;
		}
	}

	/// <summary>
	/// Setups the explode to fill screen control.
	/// </summary>
	public void SetupExplodeToFillScreenControl() {
		MeditationManager mm = MeditationManager.GetInstance();

		// Rows in the fill grid per resolution: 10 for LOWRES, 20 for HD, 30 for TWO_X.
		int unitsHigh = 10;
		if(actualGuiRes == GUI_RES.LOWRES) {
			unitsHigh = 10;		// 640x480, what was it before?? 
		} else if(actualGuiRes == GUI_RES.HD) {
			unitsHigh = 20;
		} else {
			unitsHigh = 30;
		}
		// Columns follow the aspect ratio, plus 1 so truncation still covers the right edge.
		// Example: 1280x720 in HD gives (1.777 * 20 + 1), which truncates to 36 columns.
		int unitsWide = (int)(((float)Screen.width / Screen.height) * unitsHigh + 1);

		mm.fillScreenFromMainMenuControl.numUnitsWide = unitsWide;
		mm.fillScreenFromMainMenuControl.numUnitsHigh = unitsHigh;
		mm.fillScreenFromMainMenuControl.timeToFinish = mm.explodeToFullMaxTime;
		// Fills in the chosen chapter's initial color, or black for a meditation with no chapter entry.
		mm.fillScreenFromMainMenuControl.drawColor = explosionUIControl.selectedChapterData != null ? explosionUIControl.selectedChapterData.initialChapterColor : Color.black;		// mm.backgroundColorInitial
		mm.fillScreenFromMainMenuControl.fillBackground = true;
		mm.fillScreenFromMainMenuControl.ComputeCenterValues();
		mm.fillScreenFromMainMenuControl.Setup();
	}

	/// <summary>
	/// Setups the explode play button in control.
	/// </summary>
	public void SetupExplodePlayButtonInControl() {
		MeditationManager mm = MeditationManager.GetInstance();
		// Particles start from the loading button's image and fly to the play button's image,
		// position and size.
		MeshRenderer btnMeshRenderer = meditationLoadingButton.GetComponent<MeshRenderer>();
		
		explodePlayButtonInControl.particleColor = mm.explodePlayButtonInParticleColor;
		explodePlayButtonInControl.btnMaterial = btnMeshRenderer.material;
		explodePlayButtonInControl.btnUV = meditationLoadingButton.GetUVs();
		explodePlayButtonInControl.renderMaterial = mm.explodePlayButtonInRenderMaterial;
		
		explodePlayButtonInControl.layer = meditationLoadingButton.gameObject.layer;
		
		// Particle density per unit of button size. Higher resolutions use more texels per unit,
		// giving more and finer particles.
		float texelsPerUnit = 15f;
		if(actualGuiRes == GUI_RES.LOWRES) {
			texelsPerUnit = 5f; // was 25 for lowres
		} else if(actualGuiRes == GUI_RES.HD) {
			texelsPerUnit = 10f;  // was 20 for hd
		} else {
			texelsPerUnit = 20f;
		}
		
		explodePlayButtonInControl.width = meditationLoadingButton.width * meditationLoadingButton.transform.localScale.x;
		// The source height is scaled by localScale.x, and the target below by localScale.y. The
		// two only agree for uniformly scaled buttons.
		explodePlayButtonInControl.height = meditationLoadingButton.height * meditationLoadingButton.transform.localScale.x;
		explodePlayButtonInControl.texelsPerUnit = texelsPerUnit;
		
		explodePlayButtonInControl.lifeTime = mm.explodePlayButtonInMaxTime;
		explodePlayButtonInControl.lifeTimePercentToBeginFading = mm.explodePercentToBeginFading;
		
		explodePlayButtonInControl.targetWidth = playButton.width * playButton.transform.localScale.x;
		explodePlayButtonInControl.targetHeight = playButton.height * playButton.transform.localScale.y;
		
		Vector3 tgtPosition = playButton.transform.position;
		explodePlayButtonInControl.targetCenter = new Vector3(tgtPosition.x, tgtPosition.y, 0);
		explodePlayButtonInControl.targetBtnUV = playButton.GetUVs();
		MeshRenderer meshRenderer = playButton.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		explodePlayButtonInControl.targetMaterial = meshRenderer.material;
		explodePlayButtonInControl.shineContribution = 0f; 
		
		explodePlayButtonInControl.Setup();
	}

	// Review Popup Displayed
	/// <summary>
	/// Reviews the rate us given.
	/// </summary>
	/// <param name="theButtonClicked">The button clicked.</param>
	public void EtceteraButtonClicked_ForReview(string theButtonClicked) {
		// Any answer other than "OK" from the review popup does nothing.
		if(theButtonClicked == "OK") {
			DoReviewPressed();
		}
    }

	#region Key Mapping
	/// <summary>
	/// Handle the GUI display
	/// </summary>
	public void OnGUI() {
		if(!IsTheActiveGUI()) {
			return;
		}

		// key mapped interactions
		if(Event.current.isKey && Event.current.type == EventType.KeyDown) {
			// The same arrow keys do different things by screen. On the main menu they step
			// through chapters. Elsewhere they drive the timeline editor, whose handlers return at
			// once unless dev mode is enabled.
			if(MeditationManager.GetInstance().IsCurrentlyMainMenu()) {
				if(Event.current.keyCode == KeyCode.LeftArrow) {
					DoLeftChapterPressed();
				} else if(Event.current.keyCode == KeyCode.RightArrow) {
					DoRightChapterPressed();
				}
			} else {
				if(Event.current.keyCode == KeyCode.LeftArrow) {
					DoDevBackupOneTimeIndex();
				} else if(Event.current.keyCode == KeyCode.RightArrow) {
					DoDevForwardOneTimeIndex();
				} else if(Event.current.alt && Event.current.keyCode == KeyCode.UpArrow) {
					DoDevSelectNearbyFace(-1);
				} else if(Event.current.alt && Event.current.keyCode == KeyCode.DownArrow) {
					DoDevSelectNearbyFace(1);
				} else if(Event.current.shift && Event.current.keyCode == KeyCode.UpArrow) {
					DoDevSelectNearbyAnimObject(-1);
				} else if(Event.current.shift && Event.current.keyCode == KeyCode.DownArrow) {
					DoDevSelectNearbyAnimObject(1);
				} else if(Event.current.keyCode == KeyCode.UpArrow) {
					DoDevSelectNearbyImage(-1);
				} else if(Event.current.keyCode == KeyCode.DownArrow) {
					DoDevSelectNearbyImage(1);
				} else if(Event.current.keyCode == KeyCode.Equals || Event.current.keyCode == KeyCode.Plus) {
					DoDevModeShowToggled();
				}else if(Event.current.keyCode == KeyCode.Minus) {
					DoDevModeHideToggled();
				} else if(Event.current.keyCode == KeyCode.PageDown) {
					DoDevForwardBigTimeIndex();
				} else if(Event.current.keyCode == KeyCode.PageUp) {
					DoDevBackupBigTimeIndex();
				}
			}
		}
	}
	#endregion
	
	#region Auxiliary Methods
	#endregion

	/// <summary>
	/// Sets the screen timeout enabled.
	/// </summary>
	/// <param name="newValue">If set to <c>true</c> new value.</param>
	public void SetScreenTimeoutEnabled(bool newValue) {
		if(!IsTheActiveGUI()) {
			return;
		}
		isScreenTimeOutEnabled = newValue;
		// Screen sleep is blocked only while a chapter plays. DoPlayPressed and DoRestartPressed
		// pass false; pause, menus and back pass true.
		if(isScreenTimeOutEnabled) {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		} else {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	#region Panel Show and Hide methods
	/// <summary>
	/// Shows the or hide meditation panels.
	/// </summary>
	/// <param name="showThePanels">If set to <c>true</c> show the panels.</param>
	public void ShowOrHideMeditationPanels(bool showThePanels) {
		if(!IsTheActiveGUI()) {
			return;
		}
		// Showing leaves the loading button alone, while hiding also hides it. The loading button
		// is managed separately during the chapter start sequence.
		if(showThePanels) {
			if(meditationTopPanel != null) {
				meditationTopPanel.Reveal();
			}
			if(meditationBottomPanel != null) {
				meditationBottomPanel.Reveal();
			}
			if(meditationCenterPanel != null) {
				meditationCenterPanel.Reveal();
			}
			if(playButton != null) {
				playButton.Hide(false);
			}
			if(playButtonBackdrop != null) {
				playButtonBackdrop.Hide(false);
			}
			if(backButton != null) {
				backButton.Hide(false);
			}
			if(backButtonBackdrop != null) {
				backButtonBackdrop.Hide(false);
			}
		} else {
			if(meditationTopPanel != null) {
				meditationTopPanel.Hide();
			}
			if(meditationBottomPanel != null) {
				meditationBottomPanel.Hide();
			}
			if(meditationCenterPanel != null) {
				meditationCenterPanel.Hide();
			}
			if(meditationLoadingButton != null) {
				meditationLoadingButton.Hide(true);
			}
			if(playButton != null) {
				playButton.Hide(true);
			}
			if(playButtonBackdrop != null) {
				playButtonBackdrop.Hide(true);
			}
			if(backButton != null) {
				backButton.Hide(true);
			}
			if(backButtonBackdrop != null) {
				backButtonBackdrop.Hide(true);
			}
		}
	}

	/// <summary>
	/// Hides all mini popups.
	/// </summary>
	public void HideMiniPopups() {
		if(!IsTheActiveGUI()) {
			return;
		}
	}
	#endregion
	
	#region Buy and Upgrade Popup
	/// <summary>
	/// Shows the review popup when ready.
	/// </summary>
	public void ShowReviewPopupWhenReady() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// The popup appears 3.5 s later, from Update, on this live copy.
		countDownToDisplayReviewPopup = 3.5f;
	}
	#endregion

	#region GUI Change methods
	/// <summary>
	/// Hide the Main Menu, display Chapter Picker
	/// </summary>
	public void ChangeToMeditationMenu() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// The pointer is set before the early return, so it is refreshed even when the menu is
		// already showing.
		LbChapterAnim.SetMainGUIPointer(this);
		if(meditationPanel.IsShowing) {
			return;
		}

		isMainMenuInSecretPlayfulMode = false;
		playfulCountUpTime = 0f;
		CleanUpParticleSystem();
		gigisLevelDots.SetVisible(false);

		MeditationManager mm = MeditationManager.GetInstance();
		// Narration and music are stopped before the panels switch, so nothing from the previous
		// chapter carries over.
		mm.voiceAudioSource.Stop();
		mm.musicAudioSource.Stop();
		
		mainMenuPanel.Hide();
		meditationPanel.Reveal();

		if(developerPopupPanel != null) {
			developerPopupPanel.Hide();
		}

		SetScreenTimeoutEnabled(true);
		ShowOrHideDevModePanels(false);

		HideMiniPopups();
		
		resetMainMenuCountdown = 0;
		pauseChapterCountdown = 0;
		UpdatePlayPauseButtonState();

		// remove drag control delegate
		if(mainMenuDragControl != null) {
			IUIObject dragControl = mainMenuDragControl.GetComponent(typeof(IUIObject)) as IUIObject;
			dragControl.RemoveInputDelegate(DragControlDelegate);
		}
		// remove chapter select list delegate
		if(menuChapterSelectList != null) {
			IUIObject chapterListControl = menuChapterSelectList.GetComponent(typeof(IUIObject)) as IUIObject;
			chapterListControl.RemoveInputDelegate(DragControlDelegateForMenuChapterSelect);
		}
		CleanUpMenuChapterList();

		DisableDevModeAsAppropriate();
		// Marks that a chapter was entered. This allows the next interstitial when returning to
		// the main menu.
		hasSeenChapterBetweenAds = true;
	}

	/// <summary>
	/// Updates the state of the play pause button.
	/// </summary>
	public void UpdatePlayPauseButtonState() {
		if(!IsTheActiveGUI()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		bool isPaused = mm.IsPaused();
		if(pauseButton != null) {
			// The pause button is shown only while a chapter is playing. It is hidden when paused
			// or on the main menu.
			pauseButton.Hide(isPaused || MeditationManager.GetInstance().IsCurrentlyMainMenu());
		}
	}

	/// <summary>
	/// Hide the Chapter Picker, display Main Menu
	/// </summary>
	public void ChangeToMainMenu() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// set bistate to be mainMenu
		isMainMenuInSecretPlayfulMode = false;
		// Idle playful counting is enabled on every main menu entry, starting from 0.
		isPlayfulCounterEnabled = true;
		playfulCountUpTime = 0f;
		CleanUpParticleSystem();

		LbChapterAnim.SetMainGUIPointer(this);
		// Starts the 3 s guard used by the resume reset in Update.
		timeSinceMainMenuStarted = 0;

		MeditationManager mm = MeditationManager.GetInstance();
		mm.voiceAudioSource.Stop();

		meditationPanel.Hide();
		mainMenuPanel.Reveal();
		if(developerPopupPanel != null) {
			developerPopupPanel.Hide();
		}
		SetScreenTimeoutEnabled(true);
		UpdatePlayPauseButtonState();

		// hide mini Popups too
		HideMiniPopups();
		
		resetMainMenuCountdown = 0;
		pauseChapterCountdown = 0;
		
		// reset background color to match initial "hard-coded" color
		mm.cameraMain.backgroundColor = new Color(5f / 255f, 5f / 255f, 17f / 255f, 0f);

		// add drag control delegate
		if(mainMenuDragControl != null) {
			IUIObject dragControl = mainMenuDragControl.GetComponent(typeof(IUIObject)) as IUIObject;
			dragControl.AddInputDelegate(DragControlDelegate);
		}

		// add chapter select list delegate
		if(menuChapterSelectList != null) {
			IUIObject chapterListControl = menuChapterSelectList.GetComponent(typeof(IUIObject)) as IUIObject;
			chapterListControl.AddInputDelegate(DragControlDelegateForMenuChapterSelect);
		}
		CleanUpMenuChapterList();
		// The chapter list is not built immediately. It is rebuilt when this timer runs out in
		// Update.
		buildMenuCountdownTimer = buildMenuCountdownTimerMaxTime;
		DisableDevModeAsAppropriate();
		
		// An interstitial needs both 30 s since the previous one and at least one chapter visited
		// in between. Both conditions are re-armed when an ad starts.
		if(timeUntilInterstitialIsAllowed <= 0f && hasSeenChapterBetweenAds) {
			hasSeenChapterBetweenAds = false;
			timeUntilInterstitialIsAllowed = 30f;
			AndroidAdMobController.instance.StartInterstitialAd();
		}
	}
	#endregion

	#region Menu Drawer selection methods
	/// <summary>
	/// Chs the select item snapped delegate.
	/// </summary>
	/// <param name="item">Item.</param>
	public void ChapSelectItemSnappedDelegate(IUIListObject item) {
		// Fires when the swipe list settles on an item, and selects the matching chapter without
		// the slower user-driven scroll.
		if(!IsTheActiveGUI() || !MeditationManager.GetInstance().IsCurrentlyMainMenu()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		
		foreach(UIChapterSelectData chapData in mm.uiChapterSelections) {
			if(chapData.uiListItemControl == item) {
				SelectChapter(chapData, false);
			}
		}
	}

	/// <summary>
	/// Creates the and add chap select list item.
	/// </summary>
	/// <returns>The and add chap select list item.</returns>
	/// <param name="nextChapData">Next chap data.</param>
	public UIListItemContainer CreateAndAddChapSelectListItem(UIChapterSelectData nextChapData) {
		if(!IsTheActiveGUI() || nextChapData == null) {
			return null;
		}
		// Items are inserted at index 0, so each new item is placed before those already added.
		UIListItemContainer uiDrawer = (UIListItemContainer)menuChapterSelectList.
			CreateItem(nextChapData.listItemTemplate.gameObject, 0);
		nextChapData.uiButton = uiDrawer.GetComponentInChildren<UIButton>();

		// The button scale follows the resolution: 0.5 for LOWRES, 1 for HD, 2 for TWO_X.
		if(nextChapData.uiButton != null) {
			if(actualGuiRes == GUI_RES.LOWRES) {
				nextChapData.uiButton.transform.localScale = new Vector3(.5f, .5f, 1f);
			} else if(actualGuiRes == GUI_RES.HD) {
				nextChapData.uiButton.transform.localScale = new Vector3(1f, 1f, 1f);
			} else {
				nextChapData.uiButton.transform.localScale = new Vector3(2f, 2f, 1f);
			}

			// Only buttons that name a handler are redirected to this copy. A blank name keeps the
			// template's own target.
			if(nextChapData.methodToInvoke != null && nextChapData.methodToInvoke.Trim() != string.Empty) {
				nextChapData.uiButton.methodToInvoke = nextChapData.methodToInvoke;
				nextChapData.uiButton.scriptWithMethodToInvoke = this;
			}
			nextChapData.uiButton.soundOnClick = MeditationManager.GetInstance().uiAudioSourceButtonClick;
			
			// drag control delegate
			nextChapData.uiButton.AddInputDelegate(DragControlDelegateForMenuChapterSelect);
		}
		return uiDrawer;
	}

	/// <summary>
	/// Cleans up particle system.
	/// </summary>
	public void CleanUpParticleSystem() {
		if(selectionParticleSystem != null) {
			selectionParticleSystem.Stop();
			selectionParticleSystem.Clear();
		}
	}

	/// <summary>
	/// Cleans up the menu chapter list.
	/// </summary>
	public void CleanUpMenuChapterList() {
		if(menuChapterSelectList == null) {
			return;
		}

		MeditationManager mm = MeditationManager.GetInstance();
		CleanUpParticleSystem();

		// List items are about to be destroyed, so the references cached on each chapter entry are
		// cleared first. Stale references are never scrolled to or exploded.
		foreach(UIChapterSelectData chapData in mm.uiChapterSelections) {
			chapData.uiListItemControl = null;
			chapData.uiButton = null;
		}
		// The snap delegate is removed before clearing, so destroying items cannot trigger a
		// selection. BuildMenuChapterList adds it back at the end.
		menuChapterSelectList.RemoveItemSnappedDelegate(ChapSelectItemSnappedDelegate);
		menuChapterSelectList.ClearList(true);
		UpdateChapterSelectionButtons(true);
	}

	/// <summary>
	/// Builds the menu chapter list.
	/// </summary>
	public void BuildMenuChapterList() {
		// only rebuildthe menu if necessary - need to track upgrades to it as well
		if(!IsTheActiveGUI()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		if(menuChapterSelectList == null) {
			Debug.Log("CRITICAL ERROR - menuChapterSelectList is NULL. Check LowRes, 2X, and HD settings.");
			return;
		}

		CleanUpMenuChapterList();
		CleanUpParticleSystem();
		menuChapterSelectList.enabled = true;

		// ensure the selected chapter is evolved if appropriate
		if(mm.curUIChapterSelection != null && mm.curUIChapterSelection.menuState != mm.mainMenuState) {
			mm.curUIChapterSelection = null; // not evolved
		} else if(mm.curUIChapterSelection != null && !mm.isMenuActionReady[(int)mm.curUIChapterSelection.chapterType]) {
			mm.curUIChapterSelection = null; // not unlocked
		}

		// Othrwise maintain the previous selection, or use the "selected chapter HIGH" as a backup
		UIChapterSelectData itemToSelect = null;

		
		// find the HIGH, in case we need it
		UIChapterSelectData preferredItemToSelect = null;
		int numberOfListItems = 0;
		// Walked from last to first, because each item is inserted at the front of the list. The
		// list ends up in array order. itemNumber counts from the end: the last array entry that
		// qualifies gets 0.
		for(int i = mm.uiChapterSelections.Length - 1; i >= 0; i--) {		// reverse order, because of the way the Drawer add items
			UIChapterSelectData nextChapData = mm.uiChapterSelections[i];
			// A chapter is listed only if it is flagged for the menu, matches the current menu
			// state and is unlocked.
			if(nextChapData.showInChapterMenu && 
				nextChapData.menuState == mm.mainMenuState && mm.isMenuActionReady[(int)nextChapData.chapterType]) {		// unlocked!
				nextChapData.uiListItemControl = CreateAndAddChapSelectListItem(nextChapData);
				nextChapData.itemNumber = numberOfListItems;
				numberOfListItems++;
				
				if(nextChapData.displayPref == UIChapterSelectData.SelectPreference.HIGH) {
					// Later assignments win, and the loop runs backwards. So the HIGH item lowest
					// in the array becomes the fallback.
					preferredItemToSelect = nextChapData;
				}
			}
		}

		// handle the current selection logic. Current selection must be in THIS menu state
		if(mm.curUIChapterSelection != null) {
			itemToSelect = mm.curUIChapterSelection;
		}

		// handle the HIGH preference logic
		if(itemToSelect == null) {
			itemToSelect = preferredItemToSelect;
		}

		// if none found, complain. no default currently in place.
		if(itemToSelect == null) {
			// With no remembered selection and no HIGH item, nothing is selected and the dots are
			// not configured.
			Debug.Log("CRITICAL ERROR - BuildMenuChapterList() found NO CHAPTERS TO SELECT!");
		} else {
			ConfigChapterDots(numberOfListItems, itemToSelect.itemNumber);
			SelectChapter(itemToSelect, false);
		}

		UpdateChapterSelectionButtons(false);
		
		// after that, add the delegate callbacks
		menuChapterSelectList.AddItemSnappedDelegate(ChapSelectItemSnappedDelegate);
	}

	/// <summary>
	/// Configs the chapter dots.
	/// </summary>
	/// <param name="numItemsInList">Number items in list.</param>
	/// <param name="itemToSelect">Item to select.</param>
	private void ConfigChapterDots(int numItemsInList, int itemToSelect) {
		if(gigisLevelDots != null) {
			gigisLevelDots.UpdateState(numItemsInList, itemToSelect, true);
		}
	}
	
	/// <summary>
	/// Changes the selected chapter by.
	/// </summary>
	/// <param name="amountToChange">Amount to change.</param>
	private void ChangeSelectedChapterBy(int amountToChange) {
		MeditationManager mm = MeditationManager.GetInstance();
		// if not found, select the one to the left
		if(mm.curUIChapterSelection == null) {
			Debug.Log("ERROR - Trying to change selected chapter by [" + amountToChange + "], but there is no cur chapter");
			return;
			
		}
		
		// Steps by orderPreference, not by list position. Missing or locked preferences are
		// skipped by the range tests below.
		int findIndex = mm.curUIChapterSelection.orderPreference + amountToChange;
		UIChapterSelectData selectChapData = null;
		
		if(amountToChange > 0) {
			// select next child index up in the list
			for(int j = mm.uiChapterSelections.Length - 1; j >= 0; j--) {
				UIChapterSelectData nextChapData = mm.uiChapterSelections[j];
				if(mm.curUIChapterSelection.menuState == nextChapData.menuState && nextChapData.orderPreference >= findIndex 
				   && mm.isMenuActionReady[(int)nextChapData.chapterType]) {
					selectChapData = nextChapData;
				}
			}
		} else {
			// select next child index down in the list
			for(int j = 0; j < mm.uiChapterSelections.Length; j++) {
				UIChapterSelectData nextChapData = mm.uiChapterSelections[j];
				if(mm.curUIChapterSelection.menuState == nextChapData.menuState && nextChapData.orderPreference <= findIndex 
				   && mm.isMenuActionReady[(int)nextChapData.chapterType]) {
					selectChapData = nextChapData;
				}
			}
		}
		
		if(selectChapData == null) {
			Debug.Log("CRITICAL ERROR - ChangeSelectedChapterBy() found NO CHAPTERS MATCHING[" + findIndex + "], defaulting to first.");
		} else {
			SelectChapter(selectChapData, true);
		}
	}
	
	/// <summary>
	/// Does the left chapter pressed.
	/// </summary>
	public void DoLeftChapterPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		ChangeSelectedChapterBy(-1);
		// Arrow presses count as activity and restart the idle playful timer.
		playfulCountUpTime = 0f;
	}
	
	/// <summary>
	/// Does the right chapter pressed.
	/// </summary>
	public void DoRightChapterPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		ChangeSelectedChapterBy(1);
		playfulCountUpTime = 0f;
	}

	/// <summary>
	/// Selects the chapter.
	/// </summary>
	/// <param name="chapterToSelect">Chapter to select.</param>
	/// <param name="userDriven">If set to <c>true</c> user driven.</param>
	public void SelectChapter(UIChapterSelectData chapterToSelect, bool userDriven) {
		MeditationManager mm = MeditationManager.GetInstance();
		// The menu background animation is told which chapter is selected. Other chapter visuals
		// are left untouched.
		MeMenuBackgroundAnim1 curVisualBackground = mm.GetCurrentChapter().GetCurVisual() as MeMenuBackgroundAnim1;
		if(curVisualBackground != null) {
			curVisualBackground.currentSelectableChapter = chapterToSelect.chapterType;
		}

		mm.curUIChapterSelection = chapterToSelect;
		UpdateChapterSelectionButtons (false);
		
		if(chapterToSelect != null && chapterToSelect.uiListItemControl != null) {
			// The snap delegate is detached while scrolling, so the list settling on the item does
			// not call back into SelectChapter. It is reattached right after.
			menuChapterSelectList.RemoveItemSnappedDelegate(ChapSelectItemSnappedDelegate);

			float movementScaler = 1f;

			// if a user selection, give some "slow" in the "sliding"
			if(userDriven) {
				// User-driven selection scrolls at 0.7 speed. Automatic selection uses full speed.
				movementScaler = .7f;
			}

			menuChapterSelectList.ScrollToItem(chapterToSelect.uiListItemControl, movementScaler);

			menuChapterSelectList.AddItemSnappedDelegate(ChapSelectItemSnappedDelegate);

			// display selected chapter's particle effect
			if(selectionParticleSystem != null && selectionParticleSystem.renderer.material.mainTexture != chapterToSelect.particleShapeTexture) {
				selectionParticleSystem.renderer.material.mainTexture = chapterToSelect.particleShapeTexture;
				selectionParticleSystem.Clear();
				selectionParticleSystem.Play();
			}
		}
	}

	/// <summary>
	/// Updates the chapter selection buttons.
	/// </summary>
	/// <param name="forceHidden">If set to <c>true</c> force hidden.</param>
	public void UpdateChapterSelectionButtons(bool forceHidden) {
		MeditationManager mm = MeditationManager.GetInstance();
		
		bool hasPrev = false;
		bool hasNext = false;
		// True when the menu extras must be hidden: when forced,
		// during a chapter explosion, or when not on the main menu.
		bool hideMenuExtras = forceHidden || explosionCountDownToSwitchChapter > 0 
			|| !MeditationManager.GetInstance().IsCurrentlyMainMenu();
		// The arrows only show when an unlocked chapter in the same menu state has a lower or
		// higher orderPreference than the current one.
		if(!forceHidden && mm.curUIChapterSelection != null && MeditationManager.GetInstance().IsCurrentlyMainMenu()) {
			foreach(UIChapterSelectData chapData in mm.uiChapterSelections) {
				if(chapData.menuState == mm.mainMenuState && mm.isMenuActionReady[(int)chapData.chapterType]) {
					if(chapData.orderPreference < mm.curUIChapterSelection.orderPreference) {
						hasPrev = true;
					} else if(chapData.orderPreference > mm.curUIChapterSelection.orderPreference) {
						hasNext = true;
					}
				}
			}
		}
		
		bool hideLeft = !hasPrev || isMainMenuInSecretPlayfulMode;
		if(chapterSelectLeftButton != null) {
			chapterSelectLeftButton.Hide(hideLeft);
		}
		
		bool hideRight = !hasNext || isMainMenuInSecretPlayfulMode;
		if(chapterSelectRightButton != null) {
			chapterSelectRightButton.Hide(hideRight);
		}
		
		// The bottom-right backdrop is hidden only when both arrows are hidden.
		bool hideRightPanel = hideLeft && hideRight; // left remains greyed until playfulCounter reset or chapter begin!
		if(menuPanelBotRight != null) {
			menuPanelBotRight.Hide(hideRightPanel);
		}

		if(gigisLevelDots != null) {
			if(hideMenuExtras || isMainMenuInSecretPlayfulMode) {
				gigisLevelDots.SetVisible(false);
			} else {
				// Dots are zero-based while orderPreference starts at 1. Example: orderPreference
				// 3 lights dot 2. With no selection, dot 0 is used.
				int whichIsActive = mm.curUIChapterSelection == null ? 0 : mm.curUIChapterSelection.orderPreference - 1;
				// The dots are reconfigured only when the active dot changes. Their count stays
				// whatever was last set.
				if(whichIsActive != gigisLevelDots.whichDotIsActiveZeroBased) {
					ConfigChapterDots(gigisLevelDots.numDotsToShow, whichIsActive);
				}
			}
		}
			
		
		// handle MORE button
		bool hideMore = hideMenuExtras || !mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.MOREAPPS] || isMainMenuInSecretPlayfulMode;
		if(menuMoreButton != null) {
			menuMoreButton.Hide(hideMore);
		}
		
		// handle CREDITS button
		bool hideCredits = hideMenuExtras || !mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CREDITS] || isMainMenuInSecretPlayfulMode;
		if(menuCreditsButton != null) {
			menuCreditsButton.Hide(hideCredits);
		}
		
		// handle "left panel visibility"
		bool hideLeftPanel = hideCredits && hideMore; // left remains greyed until playfulCounter reset or chapter begin!
		if(menuPanelBotLeft != null) {
			menuPanelBotLeft.Hide(hideLeftPanel);
		}
		
		// show the header if a main menu if on, otherwise fade it!
		// show or hide the title graphics for chapter select
		bool hideTitleControl = hideMenuExtras || isMainMenuInSecretPlayfulMode; // left remains greyed until playfulCounter reset or chapter begin!
		if(menuPanelBannerTitle != null) {
			menuPanelBannerTitle.Hide(hideTitleControl);
		}
		if(menuPanelTopCenter != null) {
			menuPanelTopCenter.Hide(hideTitleControl);
		}

		// update toggle restore button
		bool hideRestoreButton = hideMenuExtras || !mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.BONUS_BTN] || isMainMenuInSecretPlayfulMode
			|| mm.yayPurchasedBonus || mm.curUIChapterSelection == null || mm.curUIChapterSelection.chapterType != MeMainGUI.UI_BTN_TYPE.BONUS_BTN;

		// Outside the editor the restore button is always hidden, whatever the checks above
		// decided.
		if(!Application.isEditor) {
			hideRestoreButton = true;
		}
		if(menuRestoreButton != null) {
			menuRestoreButton.Hide(hideRestoreButton);
		}


		// update toggle end playful button
		bool hideEndPlayButton = hideMenuExtras || !isMainMenuInSecretPlayfulMode || playful1stExplosionInProgressCountdown > 0;
		if(menuEndPlayfulModeButton != null) {
			menuEndPlayfulModeButton.Hide(hideEndPlayButton);
		}

		// update visbility of play mode hide/show buttons for all other buttons
		foreach(UIChapterSelectData data in mm.uiChapterSelections) {
			if(data.uiButton != null) {
				// In playful mode every chapter button is hidden, since the selected one has
				// exploded into the end button.
				data.uiButton.Hide(isMainMenuInSecretPlayfulMode);
			}
		}

		// update particle shower
		bool hideParticleShower = hideMenuExtras || isMainMenuInSecretPlayfulMode || playful1stExplosionInProgressCountdown > 0;
		if(selectionParticleSystem != null) {
			if(hideParticleShower) {
				selectionParticleSystem.Stop();
				selectionParticleSystem.Clear();
			} else if(!selectionParticleSystem.isPlaying) {	// isPlaying is "alive" not dead. It doesn't give emit status
				selectionParticleSystem.Play();
			}
		}
	}
	#endregion
	
	#region Playful Mode
	/// <summary>
	/// Does the secret playful button.
	/// </summary>
	public void DoSecretPlayfulButton() {
		// Leaves playful mode and restarts the idle count. The dots come back and the button
		// refresh restores the menu.
		isMainMenuInSecretPlayfulMode = false;
		playfulCountUpTime = 0f;

		if(gigisLevelDots != null) {
			gigisLevelDots.SetVisible(true);
		}

		UpdateChapterSelectionButtons(false);
	}

	/// <summary>
	/// Does the start secret playful button. Activated after a short pause on main menu
	/// without input
	/// </summary>
	public void DoStartSecretPlayfulButton() {
		playfulCountUpTime = 0f;

		MeditationManager mm = MeditationManager.GetInstance();
		// The explosion starts from the selected chapter's button. Both that button and the end
		// button are required.
		if(mm.curUIChapterSelection == null) {
			Debug.Log("Error - cannot start playful mode. CurUIChapterSelection is null.");
			return;
		}
		if(menuEndPlayfulModeButton == null) {
			Debug.Log("Error - Cannot start secret playful mode. menuEndPlayfulModeButton is null");
			return;
		}
		// Update counts this down and refreshes the buttons when it reaches 0.
		playful1stExplosionInProgressCountdown = mm.playful1stExplosionMaxDuration;
		
		UIButton button = mm.curUIChapterSelection.uiButton;
		MeshRenderer btnMeshRenderer = button.GetComponent<MeshRenderer>();
		playfulExplodeControl.particleColor = mm.playfulParticleColor;
		playfulExplodeControl.btnMaterial = btnMeshRenderer.material;
		playfulExplodeControl.btnUV = button.GetUVs();
		playfulExplodeControl.renderMaterial = mm.explosionParticleRenderMaterial;
		playfulExplodeControl.layer = button.gameObject.layer;
		
		float texelsPerUnit = 15f;
		if(actualGuiRes == GUI_RES.LOWRES) {
			texelsPerUnit = 5f; // was 25 for lowres
		} else if(actualGuiRes == GUI_RES.HD) {
			texelsPerUnit = 10f;  // was 20 for hd
		} else {
			texelsPerUnit = 20f;
		}
		
		playfulExplodeControl.width = button.width * button.transform.localScale.x;
		playfulExplodeControl.height = button.height * button.transform.localScale.y;
		playfulExplodeControl.texelsPerUnit = texelsPerUnit;
		
		playfulExplodeControl.lifeTime = mm.playful1stExplosionMaxDuration;
		playfulExplodeControl.lifeTimePercentToBeginFading = mm.explodePercentToBeginFading;
		
		playfulExplodeControl.targetWidth = menuEndPlayfulModeButton.width * menuEndPlayfulModeButton.transform.localScale.x;
		playfulExplodeControl.targetHeight = menuEndPlayfulModeButton.height * menuEndPlayfulModeButton.transform.localScale.y;
		
		Vector3 tgtPosition = menuEndPlayfulModeButton.transform.position;
		playfulExplodeControl.targetCenter = new Vector3(tgtPosition.x, tgtPosition.y, 0);
		playfulExplodeControl.targetBtnUV = menuEndPlayfulModeButton.GetUVs();
		MeshRenderer meshRenderer = menuEndPlayfulModeButton.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		playfulExplodeControl.targetMaterial = meshRenderer.material;
		// Full shine on the target, unlike the play button fly-in, which uses none.
		playfulExplodeControl.shineContribution = 1f; 
		
		playfulExplodeControl.Setup();
		// Playful mode is entered only after Setup. The refresh below then hides the arrows, dots,
		// title and chapter buttons.
		isMainMenuInSecretPlayfulMode = true;
		UpdateChapterSelectionButtons(false);
	}
	#endregion
	
	//***************************
	//** Drag Control Delegates *
	//***************************
	#region Drag Control Delegates
	/// <summary>
	/// Drags the control delegate for menu chapter select.
	/// </summary>
	/// <param name="ptr">Ptr.</param>
	public void DragControlDelegateForMenuChapterSelect(ref POINTER_INFO ptr) {
		// handle the mousedown to cause a selection - overrides the "snap" really quickly!
		if(!IsTheActiveGUI()) {
			return;
		}
		// Hover and move events are ignored. Only press, drag and release stop the particles and
		// pass through.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || 
		   ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE || 
		   ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF) {
			return;
		}
		
		if(selectionParticleSystem != null) {
			selectionParticleSystem.Stop();
			selectionParticleSystem.Clear();
		}
		
		DragControlDelegate(ref ptr);
	}
	
	/// <summary>
	/// Drags the control delegate.
	/// NOTE - POINTER_INFO has no specific way to idenitfy WHO sent the event, there are only UDIP, LUIP, and MUIP
	/// which seem to combine events over a particular control region.
	/// </summary>
	/// <param name="ptr">Ptr.</param>
	public void DragControlDelegate(ref POINTER_INFO ptr) {
		if(!IsTheActiveGUI()) {
			return;
		}
		// handle move events as passthrough - no need to do anything except get an enable!
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || 
		   ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE || 
		   	ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF) {
			return;
		}

		// Any press or drag counts as activity for the idle playful timer.
		playfulCountUpTime = 0f;
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		
		// modifying position or scale
		if(MeditationManager.GetInstance().IsCurrentlyMainMenu() && curChapter != null && curChapter.GetCurVisual() != null) {
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
				HandleContinueDragMode(ptr.devicePos);
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
				HandleStartDragMode(ptr.devicePos);
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
				HandleEndDragOperations();
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
				HandleEndDragOperations();
			}
		}
	}

	/// <summary>
	/// Raises the modify scale event.
	/// </summary>
	/// <param name="inputPosition">Input position.</param>
	public void HandleStartDragMode(Vector3 inputPosition) {
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(!IsTheActiveGUI() || !MeditationManager.GetInstance().IsCurrentlyMainMenu() || curChapter == null || curChapter.GetCurVisual() == null) {
			return;
		}
		Vector3 cur = inputPosition;
		// The drag is measured against the screen center, in pixels. Example: on 1280x720 the
		// center is (640, 360).
		Vector3 mid = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		
		// sphere scaling and rotation
		MeMenuBackgroundAnim1 curVisualBackground = curChapter.GetCurVisual() as MeMenuBackgroundAnim1;
		if(curVisualBackground != null) {
			curVisualBackground.BeginDrag(cur, mid);
		}
	}

	/// <summary>
	/// Raises the continue modify scale event.
	/// </summary>
	public void HandleContinueDragMode(Vector3 inputPosition) {
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(!IsTheActiveGUI() || !MeditationManager.GetInstance().IsCurrentlyMainMenu() || curChapter == null || curChapter.GetCurVisual() == null) {
			return;
		}
		
		MeMenuBackgroundAnim1 curVisualBackground = curChapter.GetCurVisual() as MeMenuBackgroundAnim1;
		// Drag moves are ignored unless the background accepted a drag start.
		if(curVisualBackground != null && curVisualBackground.isDragInProgress) {
			curVisualBackground.ContinueDrag(inputPosition);
		}
	}

	/// <summary>
	/// Raises the end modify scale event.
	/// </summary>
	public void HandleEndDragOperations() {
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(!IsTheActiveGUI() || !MeditationManager.GetInstance().IsCurrentlyMainMenu() || curChapter == null || curChapter.GetCurVisual() == null) {
			return;
		}
		
		// sphere
		MeMenuBackgroundAnim1 curVisualBackground = curChapter.GetCurVisual() as MeMenuBackgroundAnim1;
		if(curVisualBackground != null) {
			curVisualBackground.EndDrag();
		}
	}
	#endregion
	
	#region Manage State of UI Controls
	/// <summary>
	/// Enables the or disable one user interface button.
	/// </summary>
	/// <param name="btn">Button.</param>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void EnableOrDisableOneUIButton(UIButton btn, bool enabled) {
		if(!IsTheActiveGUI()) {
			return;
		}
		// Disabling also hides the renderers of every animated child. Inactive children are
		// included, because true is passed to GetComponentsInChildren.
		btn.controlIsEnabled = enabled;
		Animation[] anims = btn.GetComponentsInChildren<Animation>(true);
		foreach(Animation anim in anims) {
			// handle enable/disable
			anim.gameObject.renderer.enabled = enabled;
			if(anim.clip != null) {
				AnimationState state = anim[anim.clip.name];
				if(enabled && !anim.isPlaying) {
					// Re-enabled animations start at a random point in their clip, so several
					// buttons do not pulse in step.
					state.time = UnityEngine.Random.Range(0f, state.length);
					anim.Play();
				}
			}
		}
	}

	/// <summary>
	/// Enables the or disable all user interface controls.
	/// </summary>
	public void EnableOrDisableAllUIControls() {
		if(!IsTheActiveGUI()) {
			return;
		}
	}
	#endregion
	
	#region GUI Button Methods
	/// <summary>
	/// Does the send feedback email.
	/// </summary>
	public void DoSendFeedbackEmail() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		// Link buttons share one 10 s cooldown. Any of them opened within the last 10 s blocks all
		// the others.
		if(websiteReclickCountdown > 0 ) {
			return;
		}
	
		websiteReclickCountdown = defaultWebsiteReclickCountdown;
		Application.OpenURL("mailto:" + MeUtils.EMAIL_FEEDBACK + "@" + MeUtils.EMAIL_SERVER);
	}

	/// <summary>
	/// Does the website pressed.
	/// </summary>
	public void DoWebsitePressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		if(websiteReclickCountdown > 0 ) {
			return;
		}
	
		websiteReclickCountdown = defaultWebsiteReclickCountdown;
		string url = "http://www." + MeUtils.EMAIL_SERVER;
		MeUtils.AnalyticsLog("WWW - Gardavio");
		Application.OpenURL(url);
	}

	/// <summary>
	/// Does the website virginia pilot pressed.
	/// </summary>
	public void DoWebsiteVirginiaPilotPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		if(websiteReclickCountdown > 0 ) {
			return;
		}
		websiteReclickCountdown = defaultWebsiteReclickCountdown;
		Debug.Log("Virginia Pilot Website pressed! Add ");
		MeUtils.AnalyticsLog("WWW - Va Pilot Story");
		string url = "http://hamptonroads.com/2013/02/local-business-model-come-get-happy";
		MeUtils.AnalyticsLog("WWW - VirginiaPilot");
		Application.OpenURL(url);
	}

	/// <summary>
	/// Does the website jimmy gelhar pressed.
	/// </summary>
	public void DoWebsiteJimmyGelharPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		if(websiteReclickCountdown > 0 ) {
			return;
		}
		websiteReclickCountdown = defaultWebsiteReclickCountdown;
		string url = "http://www.composer-site.example";
		MeUtils.AnalyticsLog("WWW - ComposerSite");
		Application.OpenURL(url);
	}

	/// <summary>
	/// Does the website kevin macleod pressed.
	/// </summary>
	public void DoWebsiteKevinMacleodPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		if(websiteReclickCountdown > 0 ) {
			return;
		}
		websiteReclickCountdown = defaultWebsiteReclickCountdown;
		string url = "http://incompetech.com";
		MeUtils.AnalyticsLog("WWW - Incompetech");
		Application.OpenURL(url);
	}


	/// <summary>
	/// Does the website dan O connor pressed.
	/// </summary>
	public void DoWebsiteDanOConnorPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		if(websiteReclickCountdown > 0 ) {
			return;
		}
		websiteReclickCountdown = defaultWebsiteReclickCountdown;
		string url = "http://www.songwriter-site.example";
		MeUtils.AnalyticsLog("WWW - SongwriterSite");
		Application.OpenURL(url);
	}

	/// <summary>
	/// Does the reset enabled meditations.
	/// </summary>
	public void DoResetEnabledMeditations() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// Four presses, each within 0.8 s of the previous one, trigger the secret chapter reset.
		// Each press restarts the 0.8 s window.
		resetPlayerPrefsCounter++;
		resetPlayerPrefsTimer = 0f;
		if(resetPlayerPrefsCounter >= 4) {
			resetPlayerPrefsCounter = 0;
			
			MeditationManager.GetInstance().DoSecretResetChapters();
			// The main menu is reloaded after a reset, so the chapter list reflects the relocked
			// chapters.
			if(mainMenuPanel.IsShowing) {
				MeditationManager.GetInstance().ChangeToMainMenuMeditation();
			}
		}
	}

	/// <summary>
	/// Does the chapter credits pressed.
	/// </summary>
	public void DoChapterCreditsPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		// Chapter buttons only act on the main menu, and not while the dev popup is open over it.
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}

		// Credits sets only the explosion source, not curUIChapterSelection. The menu selection is
		// left as it was.
		explosionUIControl.selectedChapterData = MeditationManager.GetInstance().GetChapterItemFromMethodName("DoChapterCreditsPressed");	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterCredits);
	}

	/// <summary>
	/// Does the chapter part1 pressed.
	/// </summary>
	public void DoChapterPart1Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}

		// The selection is looked up by the handler's own method name. This name must match the
		// methodToInvoke configured on the chapter entry.
		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterPart1Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterPart1);
	}

	/// <summary>
	/// Does the chapter part2 pressed.
	/// </summary>
	public void DoChapterPart2Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		// Only chapters from part 2 on, and the bonus chapters, count toward the ad counter. Part
		// 1 and credits do not.
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterPart2Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterPart2);
	}

	/// <summary>
	/// Does the chapter part3 pressed.
	/// </summary>
	public void DoChapterPart3Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterPart3Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterPart3);
	}

	/// <summary>
	/// Does the chapter part4 pressed.
	/// </summary>
	public void DoChapterPart4Pressed() {
	}

	/// <summary>
	/// Does the chapter bonus1 pressed.
	/// </summary>
	public void DoChapterBonus1Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterBonus1Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterBonus1);
	}

	/// <summary>
	/// Does the chapter bonus2 pressed.
	/// </summary>
	public void DoChapterBonus2Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterBonus2Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterBonus2);
	}

	/// <summary>
	/// Does the chapter bonus3 pressed.
	/// </summary>
	public void DoChapterBonus3Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;
		
		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterBonus3Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterBonus3);
	}

	/// <summary>
	/// Does the chapter bonus4 pressed.
	/// </summary>
	public void DoChapterBonus4Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterBonus4Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterBonus4);
	}

	/// <summary>
	/// Does the chapter bonus5 pressed.
	/// </summary>
	public void DoChapterBonus5Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterBonus5Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterBonus5);
	}

	/// <summary>
	/// Does the chapter bonus6 pressed.
	/// </summary>
	public void DoChapterBonus6Pressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		countDownTilNextAd--;

		mm.curUIChapterSelection = mm.GetChapterItemFromMethodName("DoChapterBonus6Pressed");
		explosionUIControl.selectedChapterData = mm.curUIChapterSelection;	// was set on main menu change?
		HandleMeditationPressed(MeditationManager.GetInstance().chapterBonus6);
	}

	/// <summary>
	/// Does the med ready pressed.
	/// </summary>
	public void DoMedReadyPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}

		explosionUIControl.selectedChapterData = null;
		HandleMeditationPressed(MeditationManager.GetInstance().menuReadyMeditation);
	}
	
	/// <summary>
	/// Does the med waiting pressed.
	/// </summary>
	public void DoMedWaitingPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		
		explosionUIControl.selectedChapterData = null;
		HandleMeditationPressed(MeditationManager.GetInstance().menuWaitingMeditation);
	}

	/// <summary>
	/// Does the dev medimedi fast pressed.
	/// </summary>
	public void DoDevReadyFastPressed() {
		Debug.Log("Got in DoDevMedReadyFastPressed");

		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}

		playfulCountUpTime = 0f;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		
		explosionUIControl.selectedChapterData = null;
		HandleMeditationPressed(MeditationManager.GetInstance().menuReadyFastChapter);

	}

	/// <summary>
	/// Does the dev med bonus menu pressed.
	/// </summary>
	public void DoDevMedBonusMenuPressed() {
		Debug.Log("Got in DoDevMedBonusMenuPressed");
		
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		
		playfulCountUpTime = 0f;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		
		explosionUIControl.selectedChapterData = null;
		HandleMeditationPressed(MeditationManager.GetInstance().menuBonusMenuChapter);
	}

	/// <summary>
	/// Does the bonus menu pressed.
	/// </summary>
	public void DoBonusMenuPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}

		// The bonus menu handler only logs, even when reached.
		Debug.Log("ERROR - BONUS MENU PRESSED should NOT be accessible anywhere.");
	}

	/// <summary>
	/// Does the back to main menu pressed.
	/// </summary>
	public void DoBackToMainMenuPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		
		Debug.Log("ERROR - BACK TO MAIN MENU should NOT be available anymore.");
	}
	#endregion
	
	#region Explode Transition Methods
	/// <summary>
	/// Handles the meditation pressed.
	/// </summary>
	/// <param name="newMeditation">New meditation.</param>
	public void HandleMeditationPressed(MeditationBase newMeditation) {
		if(!IsTheActiveGUI()) {
			return;
		}

		MeditationManager mm = MeditationManager.GetInstance();
		playfulCountUpTime = 0f;
		// The target chapter is stored here and applied in FinishUITransitionToMeditation, once
		// the explosion and pause stages in Update have run.
		explosionUIControl.medToChangeTo = newMeditation;
		
		// With a live chapter button, the switch waits for the full explosion. Without one, a 0.1
		// s countdown still sends the switch through the same Update path.
		if(explosionUIControl.selectedChapterData != null && explosionUIControl.selectedChapterData.uiButton != null) {
			explosionCountDownToSwitchChapter = mm.explosionCountDownToSwitchChapterMaxTime;
			
			UIButton button = explosionUIControl.selectedChapterData.uiButton;
			gigisLevelDots.SetVisible(false);
			MeshRenderer btnMeshRenderer = button.GetComponent<MeshRenderer>();
			explosionUIControl.btnMaterial = btnMeshRenderer.material;
			explosionUIControl.renderMaterial = MeditationManager.GetInstance().explosionParticleRenderMaterial;
			explosionUIControl.btnUV = button.GetUVs();
			explosionUIControl.layer = button.gameObject.layer;
			
			float texelsPerUnit = 15f;
			if(actualGuiRes == GUI_RES.LOWRES) {
				texelsPerUnit = 5f; // was 25 for lowres
			} else if(actualGuiRes == GUI_RES.HD) {
				texelsPerUnit = 10f;  // was 20 for hd
			} else {
				texelsPerUnit = 20f;
			}
			
			explosionUIControl.width = button.width * button.transform.localScale.x;
			explosionUIControl.height = button.height * button.transform.localScale.x;
			explosionUIControl.texelsPerUnit = texelsPerUnit;
			
			// The explosion sits 0.1 units in front of the button, so it draws over it.
			explosionUIControl.position = new Vector3(0, 0, button.transform.position.z - .1f);
			
			explosionUIControl.lifeTime = explosionCountDownToSwitchChapter;
			explosionUIControl.shapeTexture = explosionUIControl.selectedChapterData.particleShapeTexture;
			explosionUIControl.dataFileName = explosionUIControl.selectedChapterData.particleShapeFileName;
			explosionUIControl.particleColor = explosionUIControl.selectedChapterData.explosionParticleColor;
			explosionUIControl.Setup();

			MeMenuBackgroundAnim1 curVisualBackground = mm.GetCurrentChapter().GetCurVisual() as MeMenuBackgroundAnim1;
			if(curVisualBackground != null) {
				// kick off sphere fade
				curVisualBackground.FadeOutParticles(explosionCountDownToSwitchChapter / 2f);
			}
		} else {
			explosionCountDownToSwitchChapter = .1f;
		}

		// Called after the countdown is set, so the menu extras hide because an explosion is in
		// progress.
		UpdateChapterSelectionButtons(false);
		mainMenuPanel.Hide();
		
		// play main menu noise?
		if(mm.mainMenuButtonJingle != null) {
			mm.uiAudioSource.PlayOneShot(mm.mainMenuButtonJingle);
		}
	}

	/// <summary>
	/// Finishes the user interface transition to meditation.
	/// </summary>
	public void FinishUITransitionToMeditation() {
		// Does nothing unless a chapter switch is pending. This makes repeat calls harmless.
		if(!IsTheActiveGUI() || explosionUIControl.medToChangeTo == null) {
			return;
		}
		playfulCountUpTime = 0f;
		explosionUIControl.Cleanup();
		MeditationManager.GetInstance().ChangeToMeditation(explosionUIControl.medToChangeTo);
		if(IsDevModeEnabled() && devTimeSlider != null) {
			devTimeSlider.Value = 0;
		}

		UpdateTimerButton();
		
		// The dev object list is rebuilt for the new chapter. This returns early unless dev mode
		// is enabled.
		DevRebuildAnimationList(LbAnimObject.ObjCategory.DEFAULT);
		LbChapterAnim.SetMainGUIPointer(this);

		// reset fields
		explosionCountDownToSwitchChapter = 0;
		explosionUIControl.medToChangeTo = null;
	}
	#endregion
	
	#region IAP Interactions
	/// <summary>
	/// Does the buy it pressed.
	/// </summary>
	public void DoBuyItPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// clear selection
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();
		if(!mm.IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		// Only the editor and web player unlock directly. On a device this press does nothing
		// here.
		if(Application.isEditor || Application.isWebPlayer) {
			UnlockBonusContent();
		}
	}

	/// <summary>
	/// Does the restore pressed.
	/// </summary>
	public void DoRestorePressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// clear selection
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();
		if(!mm.IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		if(Application.isEditor || Application.isWebPlayer) {
			Debug.Log("Restore pressed - not iOS - doing nothing.");
		}
	}
	
	/// <summary>
	/// Unlocks the bonus content.
	/// </summary>
	public void UnlockBonusContent() {
		// make sure you are on "Sound Design" selected for the new guided meditation intro
		MeditationManager mm = MeditationManager.GetInstance();

		// The first bonus chapter is selected before the unlock, so the rebuilt menu lands on it.
		UIChapterSelectData chapData = mm.GetChapterItemFromChapterType(MeMainGUI.UI_BTN_TYPE.BONUS_ONE);
		SelectChapter(chapData, false);

		mm.YayPurchasedProduct();
		mm.ChangeToMainMenuMeditation();
	}
	#endregion
	
	#region Left Column Methods
	/// <summary>
	/// Does the review pressed.
	/// </summary>
	public void DoReviewPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}
		
		// Amazon devices are detected by model name and sent to the Amazon store. All others go to
		// the Google Play market scheme.
		if(SystemInfo.deviceModel.Contains("Kindle") || SystemInfo.deviceModel.Contains("Amazon")) {	// Android amazon
			string applicationURL = "amzn://apps/android?asin=YOUR_AMAZON_ASIN";
			Application.OpenURL(applicationURL);
		} else {
			Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
		}
		MeditationManager.GetInstance().YaySubmittedReview();
	}

	/// <summary>
	/// Does the more pressed.
	/// </summary>
	public void DoMorePressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu()	||
		   (IsDevModeEnabled() && developerPopupPanel.IsShowing)) {
			return;
		}

		if(SystemInfo.deviceModel.Contains("Kindle") || SystemInfo.deviceModel.Contains("Amazon")) {	// Android amazon
			string applicationAmazonURL = "amzn://apps/android?asin=YOUR_AMAZON_ASIN&showAll=1";

			Application.OpenURL(applicationAmazonURL);
		} else {
			Application.OpenURL("market://search?q=pub:Sample Studio");
		}
		MeditationManager.GetInstance().YayPressedMore();
	}
	#endregion
	
	#region Right Column Methods
	/// <summary>
	/// Does the play pressed.
	/// </summary>
	public void DoPlayPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;

		MeditationManager mm = MeditationManager.GetInstance();
		// The pause overlay is hidden only when resuming from pause.
		if(mm.IsPaused()) {
			ShowOrHideMeditationPanels(false);
			HideMiniPopups();
		}
		
		SetScreenTimeoutEnabled(false);
		
		mm.Play();
		UpdatePlayPauseButtonState();

		// The play button explodes into the pause layout over explodePlayToPauseMaxTime. Update
		// steps it and cleans up.
		if(playButton != null) {
			explodePlayBtnToPauseCountDown = mm.explodePlayToPauseMaxTime;
			MeshRenderer btnMeshRenderer = playButton.GetComponent<MeshRenderer>();
			explodePlayBtnToPauseControl.btnMaterial = btnMeshRenderer.material;
			explodePlayBtnToPauseControl.renderMaterial = mm.explodePlayToPauseRenderMaterial;
			explodePlayBtnToPauseControl.btnUV = playButton.GetUVs();
			explodePlayBtnToPauseControl.layer = playButton.gameObject.layer;
			
			float texelsPerUnit = 15f;
			if(actualGuiRes == GUI_RES.LOWRES) {
				texelsPerUnit = 5f; // was 25 for lowres
			} else if(actualGuiRes == GUI_RES.HD) {
				texelsPerUnit = 10f;  // was 20 for hd
			} else {
				texelsPerUnit = 20f;
			}
			
			explodePlayBtnToPauseControl.width = playButton.width * playButton.transform.localScale.x;
			explodePlayBtnToPauseControl.height = playButton.height * playButton.transform.localScale.x;
			explodePlayBtnToPauseControl.texelsPerUnit = texelsPerUnit;
			
			explodePlayBtnToPauseControl.position = new Vector3(0, 0, playButton.transform.position.z - .1f);
			
			explodePlayBtnToPauseControl.lifeTime = mm.explodePlayToPauseMaxTime;
			explodePlayBtnToPauseControl.shapeTexture = mm.explodePlayToPauseShapeTexture;
			explodePlayBtnToPauseControl.dataFileName = "ExplodePlayToPause";
			explodePlayBtnToPauseControl.particleColor = mm.explodePlayToPauseColor;
			explodePlayBtnToPauseControl.percentTimeUntilShapeFinished = mm.explodePlayToPausePercentTillParticlesMoved;
			// Particles settle at 1.8 times the button size and take on color halfway through
			// their life.
			explodePlayBtnToPauseControl.targetSizeMultiplier = 1.8f;
			explodePlayBtnToPauseControl.percentageTimeUntilColored = .5f;
			explodePlayBtnToPauseControl.Setup();
		}
	}
	
	/// <summary>
	/// Does the pause pressed.
	/// </summary>
	public void DoPausePressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();
		
		// The overlay is shown only on the transition into pause, so pausing twice does not reveal
		// it again.
		if(!mm.IsPaused()) {
			ShowOrHideMeditationPanels(true);
		}
		
		SetScreenTimeoutEnabled(true);
		
		mm.Pause();
		UpdatePlayPauseButtonState();
		UpdateTimerButton();
	}
	
	/// <summary>
	/// Updates the timer button.
	/// </summary>
	public void UpdateTimerButton() {
		if(!IsTheActiveGUI()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		MeditationBase curChapter = mm.GetCurrentChapter();
		
		if(curChapter != null) {
			// Example: timeCurrent 125.7 gives minutes 2 and seconds 5, shown as 2:05.
			int minutes = (int)(mm.curChapter.timeCurrent / 60f);
			int seconds = (int)(mm.curChapter.timeCurrent % 60f);
			if(seconds < 10) {
				meditationTimerButton.Text = minutes + ":0" + seconds;
			} else {
				meditationTimerButton.Text = minutes + ":" + seconds;
			}
		}
	}
	
	/// <summary>
	/// Does the restart pressed.
	/// </summary>
	public void DoRestartPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();
		
		if(mm.IsPaused()) {
			ShowOrHideMeditationPanels(false);
			HideMiniPopups();
		}
		
		SetScreenTimeoutEnabled(false);
		
		mm.Restart();
		UpdatePlayPauseButtonState();
		UpdateTimerButton();
	}
	#endregion
	
	#region Bottom Line Methods
	/// <summary>
	/// Does the back pressed.
	/// </summary>
	public void DoBackPressed() {
		if(!IsTheActiveGUI()) {
			return;
		}
		// clear selection
		playfulCountUpTime = 0f;
		MeditationManager mm = MeditationManager.GetInstance();

		// Finished-chapter logging happens before the panels go away. mm decides whether the play
		// time was close enough to count.
		mm.LogFinishedIfCloseEnough();

		ShowOrHideMeditationPanels(false);
		
		// dev mode
		ShowOrHideDevModePanels(false);

		HideMiniPopups();
		
		// fill screen from main menu and start the count down
		fillScreenFromBackBtnCountDown = mm.fillScreenFromBackBtnMaxTime;
		
		int unitsHigh = 10;
		if(actualGuiRes == GUI_RES.LOWRES) {
			unitsHigh = 10;		// 640x480, what was it before?? 
		} else if(actualGuiRes == GUI_RES.HD) {
			unitsHigh = 20;
		} else {
			unitsHigh = 30;
		}
		// Same grid sizing as SetupExplodeToFillScreenControl. Example: 1280x720 in HD gives 36
		// columns by 20 rows.
		int unitsWide = (int)(((float)Screen.width / Screen.height) * unitsHigh + 1);
		
		mm.fillScreenFromBackBtnControl.numUnitsWide = unitsWide;
		mm.fillScreenFromBackBtnControl.numUnitsHigh = unitsHigh;
		mm.fillScreenFromBackBtnControl.timeToFinish = mm.fillScreenFromBackBtnMaxTime;
		mm.fillScreenFromBackBtnControl.drawColor = Color.black;
		mm.fillScreenFromBackBtnControl.fillBackground = false;
		// Without a back button the fill grows from the center. Otherwise it grows from the back
		// button's position and half-size.
		if(backButton == null) {
			mm.fillScreenFromBackBtnControl.ComputeCenterValues();
		} else {
			mm.fillScreenFromBackBtnControl.startFromLocation = backButton.transform.position;
			mm.fillScreenFromBackBtnControl.startHalfWidth = backButton.width / 2f;
			mm.fillScreenFromBackBtnControl.startHalfHeight = backButton.height / 2f;
		}
		mm.fillScreenFromBackBtnControl.Setup();
	}
	#endregion
	
	//********************
	//** Resize Helpers **
	//********************
	#region RESIZE Helpers
	/// <summary>
	/// Adjust the screen size in code to the device orientation
	/// </summary>
	void AdjustOrientation() {
		if(!IsTheActiveGUI()) {
			return;
		}
		DeviceOrientation previous = orientation;

		orientation = Input.deviceOrientation;

		// Only the two landscape orientations are applied to the screen. Portrait and face-up
		// readings are still stored, but leave Screen.orientation alone.
		switch (orientation) {
		case DeviceOrientation.LandscapeLeft:
			if ( Screen.orientation != ScreenOrientation.LandscapeLeft )
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			break;
		case DeviceOrientation.LandscapeRight:
			if ( Screen.orientation != ScreenOrientation.LandscapeRight )
				Screen.orientation = ScreenOrientation.LandscapeRight;
			break;
		}
		Debug.Log("Switched Orientation to: " + orientation + ", from " + previous);
	}

	/// <summary>
	/// Handles the resolution change.
	/// </summary>
	private void HandleResolutionChange() {
		if(!IsTheActiveGUI()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		LbAnimStatePosition.UpdateScreenDivisors();

		// Once either side reaches 960 pixels this stays true. Nothing here sets it back to false.
		if(Screen.width >= 960 || Screen.height >= 960) {
			devCorrectScreenResolution = true;
		}
		
		string print = string.Empty;
		// the screen resolution has changed
		lastWidth = Screen.width;
		lastHeight = Screen.height;
	
		// The background plane is found by its FlatPlane tag. Without it, only the camera and the
		// managers are updated.
		GameObject flatPlane = GameObject.FindGameObjectWithTag("FlatPlane");
		if(flatPlane == null) {
			Debug.Log("ERROR - No flat plane was found in MeMainGui.");
		} else {
			float ratio;
			float heightScale;
			float widthScale;
			
			// landscape
			if(Screen.height <= Screen.width) {
				ratio = (float)Screen.width / Screen.height;
				
				// This works for just about ALL device sizes.
				heightScale = MeUtils.BASE_SCREEN_HEIGHT / Screen.height;
				widthScale = heightScale * ratio;
				
				print = "HandleResolutionChange -- Orientation is " + Input.deviceOrientation + ", ratio is " + ratio + ", width " + Screen.width 
					+ ", height " + Screen.height + ", heightScale " + heightScale + ", widthScale " + widthScale;
				
				// was a width of 10 for old resolution (and camera ortho size was 5), nope, really needs to be orthosize * 2
				flatPlane.transform.localScale = new Vector3(ratio, 1, 1);
				flatPlane.transform.position = new Vector3(-5 * ratio, -5, 0);
				
				// portrait
			} else {
				ratio = (float)Screen.height / Screen.width;
				
				// This works for just about ALL device sizes.
				widthScale = MeUtils.BASE_SCREEN_HEIGHT / Screen.width;
				heightScale = widthScale * ratio;
				
				print = "HandleResolutionChange -- Orientation is " + Input.deviceOrientation + ", ratio is " + ratio + ", width " + Screen.width 
					+ ", height " + Screen.height + ", heightScale " + heightScale + ", widthScale " + widthScale;
				
				flatPlane.transform.localScale = new Vector3(ratio, 1, 1);
				flatPlane.transform.position = new Vector3(-5 * ratio, -5, 0);
			}
		}
	
		if(mm.cameraGUI != null) {
			// An orthographic size of half the screen height makes one world unit equal one pixel.
			// Example: 720 high gives 360. The value is saved so Update can tell when it changes.
			lastOrthographicSize = Screen.height / 2f;
			mm.cameraGUI.orthographicSize = lastOrthographicSize;
			print += ", newOrthoSize = " + lastOrthographicSize;
		}
		
		Debug.Log(print);
		mm.HandleResolutionChange();
		
		if(uiRoot != null) {
			// Every UI element under the root is told to re-read the camera after the size change.
			uiRoot.BroadcastMessage("UpdateCamera");
		}

		GameObject ctrlResolutionIndependence = GameObject.Find("TestResolutionIndependentPerspective");
		if(ctrlResolutionIndependence != null) {
			lbNormalizedPositioning normalizedPos = ctrlResolutionIndependence.GetComponent<lbNormalizedPositioning>();
			normalizedPos.OnResolutionChange();
		}
	}
	#endregion


	//**********************
	//********* DEV MODE *********
	#region Dev Mode

	/// <summary>
	/// Sets the dev mode play speed, if necessary.
	/// </summary>
	/// <param name="newPlaySpeed">New play speed.</param>
	public void SetPlaySpeed(float newPlaySpeed) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChap = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChap == null) {
			return;
		}
		
		// Affects only the current chapter. Leaving dev mode resets it to 1.
		curChap.devPlaySpeed = newPlaySpeed;
	}

	/// <summary>
	/// Dos the dev mode on pressed.
	/// </summary>
	public void DoDevModeOnPressed() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// The dev popup replaces the meditation panels while open. Opening it again while it is
		// showing does nothing.
		if(!developerPopupPanel.IsShowing) {
			developerPopupPanel.Reveal();
			meditationPanel.Hide();
			ShowOrHideMeditationPanels(false);
			ShowOrHideDevModePanels(true);
			HideMiniPopups();

			if(pauseButton != null) {
				pauseButton.Hide(true);
			}
			if(meditationLoadingButton != null) {
				meditationLoadingButton.Hide(true);
			}

			DevEndDragOperations();
			ResetDevExtentCounts();

			DevRebuildAnimationList(LbAnimObject.ObjCategory.DEFAULT);
			DoDevSpeedRadioToggled();
			UpdateDevButtons();
			
			MeUtils.AnalyticsLog("Dev Mode ON");
			
			// add drag delegate for toggle of individual element AnyDrag
			// this relies on selected toggles
			if(devDragMainControl != null) {
				// The dev drag delegate is added only while the popup is open and removed on
				// close, so it is never registered twice.
				IUIObject devDragControl = devDragMainControl.GetComponent(typeof(IUIObject)) as IUIObject;
				devDragControl.AddInputDelegate(DevDragControlDelegate);
			}
			
			MeditationManager.GetInstance().isDevModeOn = true;
		}
	}

	/// <summary>
	/// Resets the dev extent counts.
	/// </summary>
	public void ResetDevExtentCounts() {
		if(!IsTheActiveGUI()) {
			return;
		}
		devClearNearbyExtent = 0;
		devClearNearbyExtentCountdown = 0;
	}

	/// <summary>
	/// Dos the dev mode off pressed.
	/// </summary>
	public void DoDevModeOffPressed() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		if(developerPopupPanel.IsShowing) {
			developerPopupPanel.Hide();
			meditationPanel.Reveal();
			ShowOrHideMeditationPanels(true);
			ShowOrHideDevModePanels(false);
			HideMiniPopups();

			UpdatePlayPauseButtonState();
			SetPlaySpeed(1f);
			DevEndDragOperations();

			DevRebuildAnimationList(LbAnimObject.ObjCategory.DEFAULT);
			
			MeUtils.AnalyticsLog("Dev Mode Off");
			
			// remove drag delegate for toggle of individual element AnyDrag
			// this relies on selected toggles
			if(devDragMainControl != null) {
				IUIObject devDragControl = devDragMainControl.GetComponent(typeof(IUIObject)) as IUIObject;
				devDragControl.RemoveInputDelegate(DevDragControlDelegate);
			}
			
			MeditationManager.GetInstance().isDevModeOn = false;
		}
	}
	
	/// <summary>
	/// Dos the dev time changed.
	/// </summary>
	public void DoDevTimeChanged() {
	}

	/// <summary>
	/// Dos the dev time slider delegate.
	/// </summary>
	public void DoDevTimeSliderDelegate(IUIObject obj) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		MeditationBase curChap = MeditationManager.GetInstance().GetCurrentChapter();
		// modifications only allowed when paused - locks out time
		if(mm.IsPaused() && curChap != null) {

			// The slider value runs from 0 to 1 of the chapter's computed length. Example: 0.25 of
			// a 240 s chapter is 60 s.
			float newTime = devTimeSlider.Value * curChap.maxComputedLength;
			if(newTime == curChap.timeCurrent) {
				return;
			}

			curChap.DoJumpToTime(newTime);
		}
	}
	
	/// <summary>
	/// Dos the dev forward one time index.
	/// </summary>
	public void DoDevForwardOneTimeIndex() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		DevAdvanceTimeIndex(1);
	}
	
	/// <summary>
	/// Dos the dev backup one time index.
	/// </summary>
	public void DoDevBackupOneTimeIndex() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		DevAdvanceTimeIndex(-1);
	}
	
	/// <summary>
	/// Dos the dev forward big time index.
	/// </summary>
	public void DoDevForwardBigTimeIndex() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// A big step moves 20 animation time indices in either direction.
		DevAdvanceTimeIndex(20);
	}
	
	/// <summary>
	/// Dos the dev backup big time index.
	/// </summary>
	public void DoDevBackupBigTimeIndex() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		DevAdvanceTimeIndex(-20);
	}
	
	/// <summary>
	/// Devs the advance time index.
	/// </summary>
	/// <param name="numToAdvance">Number to advance.</param>
	public void DevAdvanceTimeIndex(float numToAdvance) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		MeditationBase curChap = MeditationManager.GetInstance().GetCurrentChapter();
		// modifications only allowed when paused - locks out time
		if(mm.IsPaused() && curChap != null) {
			
			// Steps in whole animation time indices, not seconds. The target index is converted
			// back to its start time before jumping.
			int currentTimeIndex = LbAnimObject.ComputeTimeIndex(curChap.timeCurrent);
			float newTimeToJumpTo = LbAnimStateBase.GetStartTimeForIndex(currentTimeIndex + (int)numToAdvance);
			curChap.DoJumpToTime(newTimeToJumpTo);

			if(IsDevModeEnabled()) {
				// The change delegate is detached while the value is set, so moving the slider in
				// code does not trigger a second jump through DoDevTimeSliderDelegate.
				devTimeSlider.SetValueChangedDelegate(null);
				devTimeSlider.Value = curChap.timeCurrent / curChap.maxComputedLength;
				devTimeSlider.SetValueChangedDelegate(DoDevTimeSliderDelegate);
			}
		}
	}
	
	/// <summary>
	/// Dos the dev goto start pressed.
	/// </summary>
	public void DoDevGotoStartPressed() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
	}


	/// <summary>
	/// Dos the dev forward pressed.
	/// </summary>
	public void DoDevPlayPressed() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		
		mm.Play();
		UpdateDevButtons();
	}
	
	/// <summary>
	/// Dos the dev pause pressed.
	/// </summary>
	public void DoDevPausePressed() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		
		mm.Pause();
		UpdateDevButtons();
	}
	
	/// <summary>
	/// Dos the dev speed radio toggled.
	/// </summary>
	public void DoDevSpeedRadioToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing) {
			return;
		}
		// Checked from slowest to fastest. With no radio selected, speed falls back to 1.
		if(devSpeed1to8Radio != null && devSpeed1to8Radio.Value) {
			SetPlaySpeed(1f / 8f);
		} else if(devSpeed1to4Radio != null && devSpeed1to4Radio.Value) {
			SetPlaySpeed(1f / 4f);
		} else if(devSpeed1to2Radio != null && devSpeed1to2Radio.Value) {
			SetPlaySpeed(1f / 2f);
		} else {
			SetPlaySpeed(1f);
		}
	}
	
	/// <summary>
	/// Dos the dev mode rotation toggled.
	/// </summary>
	public void DoDevModeRotationToggled() {
		HandleDevModeToggled(LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION);
	}
	
	/// <summary>
	/// Dos the dev mode position toggled.
	/// </summary>
	public void DoDevModePositionToggled() {
		HandleDevModeToggled(LbChapterAnim.LbDevDragMode.DEV_DRAG_POSITION);
	}
	
	/// <summary>
	/// Dos the dev mode pos X only toggled.
	/// </summary>
	public void DoDevModePosXOnlyToggled() {
		HandleDevModeToggled(LbChapterAnim.LbDevDragMode.DEV_DRAG_POS_X_ONLY);
	}

	/// <summary>
	/// Dos the dev mode pos Y only toggled.
	/// </summary>
	public void DoDevModePosYOnlyToggled() {
		HandleDevModeToggled(LbChapterAnim.LbDevDragMode.DEV_DRAG_POS_Y_ONLY);
	}

	/// <summary>
	/// Dos the dev mode debug printout.
	/// </summary>
	public void DoDevModeDebug() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter.GetCurAnim() != null) {
			curChapter.GetCurAnim().DoDebugPrintout();
		}
	}
	
	/// <summary>
	/// Dos the dev mode scale toggled.
	/// </summary>
	public void DoDevModeScaleToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		HandleDevModeToggled(LbChapterAnim.LbDevDragMode.DEV_DRAG_SCALE);
	}
	
	/// <summary>
	/// Dos the dev mode HIDE toggled.
	/// </summary>
	public void DoDevModeHideToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter.GetCurAnim() != null) {
			curChapter.GetCurAnim().DevAnimOneShotTrigger(LbChapterAnim.LbDevDragMode.DEV_DRAG_FADE_HIDE);
		}
	}
	
	/// <summary>
	/// Dos the dev mode show toggled.
	/// </summary>
	public void DoDevModeShowToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter.GetCurAnim() != null) {
			curChapter.GetCurAnim().DevAnimOneShotTrigger(LbChapterAnim.LbDevDragMode.DEV_DRAG_FADE_SHOW);
		}
	}

	/// <summary>
	/// Dos the dev mode clear nearby.
	/// </summary>
	public void DoDevModeClearNearby() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// Every selected object clears nearby states. The first press uses the current extent,
		// which starts at 0.
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1 && listRef.reference != null) {
				listRef.reference.DevClearNearbyStates(devClearNearbyExtent);
			}		
		}
		Debug.Log("Cleared [" + devClearNearbyExtent + "] states for selected anims. Press again within 1 sec to clear more.");
		// Each repeat within 1.5 s widens the extent by 4: 0, 4, 8 and so on. Update resets it to
		// 0 once the window lapses.
		devClearNearbyExtent += 4;
		devClearNearbyExtentCountdown = 1.5f;
	}

	/// <summary>
	/// Dos the dev mode position default.
	/// </summary>
	public void DoDevModePositionDefault() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1 && listRef.reference != null) {
				listRef.reference.DevPositionDefault();
			}		
		}
	}
	
	/// <summary>
	/// Dos the dev mode rotation default.
	/// </summary>
	public void DoDevModeRotationDefault() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1 && listRef.reference != null) {
				listRef.reference.DevRotationDefault();
			}		
		}
	}
	
	/// <summary>
	/// Dos the dev mode scale default.
	/// </summary>
	public void DoDevModeScaleDefault() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1 && listRef.reference != null) {
				listRef.reference.DevScaleDefault();
			}		
		}
	}
	
	/// <summary>
	/// Dos the dev clear anims.
	/// </summary>
	public void DoDevClearAnims() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// Clearing needs two presses within 1 s. The first only arms the countdown.
		if(clearAllSafetyCountDown > 0f) {
			for(int i = 0; i < devAnimObjectList.Count; i++) {
				UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
				LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
				if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1 && listRef.reference != null) {
					listRef.reference.ResetToEmptyAnimStates();
				}		
			}
		} else {
			clearAllSafetyCountDown = 1f;
			Debug.Log("Press it again within 1 second to clear all anim states!");
		}
		
	}
	
	/// <summary>
	/// Handles the dev mode toggled.
	/// </summary>
	/// <param name="newMode">New mode.</param>
	public void HandleDevModeToggled(LbChapterAnim.LbDevDragMode newMode) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// this is the easiest way to prevent mode changes while dragging
		DevEndDragOperations();
		
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter != null && curChapter.GetCurAnim() != null && !curChapter.GetCurAnim().isDevAnimDragInProgress) {
			curChapter.GetCurAnim().devDragMode = newMode;
			UpdateDevButtons();				// quick view of what you are doing, for debugging.
		}
	}
	
	/// <summary>
	/// Dos the dev show shadow lines toggled.
	/// </summary>
	public void DoDevShowShadowLinesToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter != null && curChapter.GetCurAnim() != null ) {
			curChapter.GetCurAnim().isShowShadow = !curChapter.GetCurAnim().isShowShadow;
			UpdateDevButtons();				// quick view of what you are doing, for debugging.
		}
	}
	
	/// <summary>
	/// Dos the dev merge toggled.
	/// </summary>
	public void DoDevMergeToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter != null && curChapter.GetCurAnim() != null ) {
			curChapter.GetCurAnim().isOverwriteAMerge = !curChapter.GetCurAnim().isOverwriteAMerge;
			UpdateDevButtons();				// quick view of what you are doing, for debugging.
		}
	}


	/// <summary>
	/// Does the dev multi select toggled.
	/// </summary>
	public void DoDevMultiSelectToggled() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing) {
			return;
		}

		isMultiSelectEnabled = !isMultiSelectEnabled;
		lastSelectedAnimRef = null;
		DoDevObjListUnselectAllToggles();

		UpdateDevButtons();				// quick view of what you are doing, for debugging.
	}
	
	/// <summary>
	/// Dev the drag control delegate.
	/// NOTE - POINTER_INFO has no specific way to idenitfy WHO sent the event, there are only UDIP, LUIP, and MUIP
	/// which seem to combine events over a particular control region.
	/// </summary>
	/// <param name="ptr">Ptr.</param>
	public void DevDragControlDelegate(ref POINTER_INFO ptr) {
		// Same event filtering as DragControlDelegate, but only active during a chapter with dev
		// mode enabled.
		if(!IsTheActiveGUI()) {
			return;
		}

		// handle move events as passthrough - no need to do anything except get an enable!
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || 
		   ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE || 
		   	ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF) {
			return;
		}
		
		// modifying position or scale
		if(!MeditationManager.GetInstance().IsCurrentlyMainMenu() && IsDevModeEnabled()) {
			// drag continuing
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
				HandleDevContinueDragMode(ptr.devicePos);
			
				// drag beginning
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
				HandleDevStartDragMode(ptr.devicePos);
			
				// drag ending
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
				DevEndDragOperations();
			
				// release outside of the control - just need to stop!
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
				DevEndDragOperations();
			}
		}
	}

	/// <summary>
	/// Dev the modify scale event.
	/// </summary>
	/// <param name="inputPosition">Input position.</param>
	public void HandleDevStartDragMode(Vector3 inputPosition) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing || 
		   curChapter == null || curChapter.GetCurAnim() == null) {
			return;
		}
		bool isModeRotation = curChapter.GetCurAnim().devDragMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION;

		Vector3 cur = inputPosition;
		// The reference point sits 128 pixels above the touch. Rotation and scale are measured
		// relative to it.
		Vector3 mid = cur + Vector3.up * 128;
		Vector3 debugVector = new Vector3(inputPosition.x - 100f, inputPosition.y - 100, 1);

		curChapter.GetCurAnim().DevBeginAnimDrag(cur, mid, debugVector);

		if(isModeRotation) {
			devRotationControl.Hide(false);
			// The rotation widget is placed from the touch point, offset by 128 pixels and half
			// the screen size.
			devRotationControl.transform.position = new Vector3(cur.x - 128f - Screen.width / 2f, cur.y + 128f - Screen.height / 2f, 0);
			devRotationControl.transform.localEulerAngles = new Vector3(0, 0, 0);
			
		}
	}

	/// <summary>
	/// Dev the modify scale event.
	/// </summary>
	/// <param name="inputPosition">Input position.</param>
	public void HandleDevContinueDragMode(Vector3 inputPosition) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing || 
		   curChapter == null || curChapter.GetCurAnim() == null) {
			return;
		}

		if(curChapter.GetCurAnim().isDevAnimDragInProgress) {
			bool isModeRotation = curChapter.GetCurAnim().devDragMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION;
			curChapter.GetCurAnim().DevContinueAnimDrag(inputPosition);
			if(isModeRotation) {
				// The widget mirrors the latest drag rotation about z.
				devRotationControl.transform.localEulerAngles = new Vector3(0, 0, curChapter.GetCurAnim().devLastDragRotation);
			}
		}
	}

	/// <summary>
	/// Devs the end modify scale event.
	/// </summary>
	public void DevEndDragOperations() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter == null || curChapter.GetCurAnim() == null) {
			return;
		}
		
		curChapter.GetCurAnim().DevEndAnimDrag();
		devRotationControl.Hide(true);
	}
	
	/// <summary>
	/// Handles the dev mode user interface interactions.
	/// </summary>
	public void HandleDevModeUIInteractions() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()	|| !developerPopupPanel.IsShowing) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter == null || curChapter.GetCurAnim() == null) {
			return;
		}

		// this catches a drag "up" event which may not get sent if "up" is outside of a collider
		// - all we care about is checking for end of touches
		if(!Input.GetMouseButton(0) && Input.touchCount == 0 && curChapter.GetCurAnim().isDevAnimDragInProgress) {
			DevEndDragOperations();
		}
		
		// hotkeys for space bar pause
		if(Input.GetKeyDown(KeyCode.Space)) {
			if(mm.IsPaused()) {
				DoDevPlayPressed();
			} else {
				DoDevPausePressed();
			}
		}
	}
	
	/// <summary>
	/// Devs the create and add anim list item.
	/// </summary>
	/// <returns>The create and add anim list item.</returns>
	/// <param name="animObject">Anim object.</param>
	public UIListItemContainer DevCreateAndAddAnimListItem(LbAnimObject animObject) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled() || animObject == null) {
			return null;
		}
		// Inserted at index 0, so each item lands before those already added.
		UIListItemContainer uiDrawer = (UIListItemContainer)devAnimObjectList.CreateItem(devAnimObjContainerTemplate.gameObject, 0);
		LbAnimListReference listReference = uiDrawer.GetComponent<LbAnimListReference>();
		if(listReference != null) {
			listReference.reference = animObject;
			listReference.toggleBtn = uiDrawer.GetComponentInChildren<UIStateToggleBtn>();
			if(listReference.toggleBtn == null) {
				Debug.LogError("Error constructing TOGGLE BTN for animObject[" + animObject.name + "]");
			} else {
				listReference.toggleBtn.name = "DevListToggle - " + animObject.name;
				// Only toggles that name a handler are redirected to this copy.
				if(listReference.toggleBtn.methodToInvoke != null && listReference.toggleBtn.methodToInvoke.Trim() != string.Empty) {
					listReference.toggleBtn.scriptWithMethodToInvoke = this;
				}
				listReference.toggleBtn.Text = animObject.name;
				listReference.mainGUI = this;
				listReference.SyncSelectionState();
			}
		}
		return uiDrawer;
	}
	
	/// <summary>
	/// Devs the rebuild animation list.
	/// </summary>
	public void DevRebuildAnimationList(LbAnimObject.ObjCategory category) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}

		// Selections are cleared before the list is rebuilt, so no stale reference survives.
		DoDevObjListUnselectAllToggles();
		lastSelectedAnimRef = null;
		devAnimObjectList.ClearList(true);
		devImageListObjectList.ClearList(true);

		// The lists are still cleared when the popup is closed. They are refilled only while it is
		// showing.
		if(!developerPopupPanel.IsShowing) {
			return;
		}

		foreach(LbAnimObject animObj in LbChapterAnim.animObjects) {
			// DEFAULT lists every object whatever its category.
			if(animObj.myCategory == category || category == LbAnimObject.ObjCategory.DEFAULT) {
				DevCreateAndAddAnimListItem(animObj);
			}
		}
	}

	/// <summary>
	/// Devs the create and add image state list item.
	/// </summary>
	/// <returns>The create and add image state list item.</returns>
	/// <param name="theParent">The parent.</param>
	/// <param name="listItemObject">List item object.</param>
	public UIListItemContainer DevCreateAndAddImageStateListItem(LbAnimObject theParent, LbAnimStateImage listItemObject) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled() || listItemObject == null) {
			return null;
		}
		string displayName = listItemObject.displayName;
		UIListItemContainer uiDrawer = (UIListItemContainer)devImageListObjectList.CreateItem(devImageListContainerTemplate.gameObject, 0, displayName);
		LbImageStateListReference listReference = uiDrawer.GetComponent<LbImageStateListReference>();
		if(listReference != null) {
			listReference.reference = listItemObject;
			listReference.radioBtn = uiDrawer.GetComponentInChildren<UIRadioBtn>();
			if(listReference.radioBtn.methodToInvoke != null && listReference.radioBtn.methodToInvoke.Trim() != string.Empty) {
				listReference.radioBtn.scriptWithMethodToInvoke = this;
			}
			listReference.radioBtn.name = "ImageStateListRadio - " + displayName;
			listReference.radioBtn.Text = displayName;
			listReference.theParent = theParent;
		}
		return uiDrawer;
	}

	/// <summary>
	/// Devs the rebuild image state list.
	/// </summary>
	public void DevRebuildImageStateList() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter == null || curChapter.GetCurAnim() == null) {
			return;
		}
		
		devImageListObjectList.ClearList(true);
		
		int selectedCount = 0;
		LbAnimListReference listRef = GetSingleSelectedAnimObject(ref selectedCount);
		// The image list needs exactly one selected object that has image states. Otherwise the
		// list and its collider are disabled.
		if(listRef != null && listRef.reference.stateImages.Length > 0) {
			devImageListBackdrop.Hide(false);
			devImageListObjectList.collider.enabled = true;
			
			// Every child that supports image states adds the object's whole state list again.
			// Example: two such children list each state twice.
			for(int i = listRef.reference.childAnimatables.Count - 1; i >= 0; i--) {		// reverse order, because of the way the Drawer add items
				LbAnimatableBase nextChildAnimatable = listRef.reference.childAnimatables[i];
				
				if(nextChildAnimatable.IsSupportsImageState()) {
					
					foreach(LbAnimStateImage nextImageState in listRef.reference.stateImages) {
						DevCreateAndAddImageStateListItem(listRef.reference, nextImageState);
					}
				}
			}
		} else {
			devImageListBackdrop.Hide(true);
			devImageListObjectList.collider.enabled = false;
		}
	}
	
	public UIListItemContainer DevCreateAndAddFaceStateListItem(LbAnimObject theParent, LbAnimStateFace listItemObject) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled() || listItemObject == null) {
			return null;
		}
		string displayName = listItemObject.displayName;
		UIListItemContainer uiDrawer = (UIListItemContainer)devFaceListObjectList.CreateItem(devFaceListContainerTemplate.gameObject, 0, displayName);
		LbFaceStateListReference listReference = uiDrawer.GetComponent<LbFaceStateListReference>();
		if(listReference != null) {
			listReference.reference = listItemObject;
			listReference.radioBtn = uiDrawer.GetComponentInChildren<UIRadioBtn>();
			if(listReference.radioBtn.methodToInvoke != null && listReference.radioBtn.methodToInvoke.Trim() != string.Empty) {
				listReference.radioBtn.scriptWithMethodToInvoke = this;
			}
			listReference.radioBtn.name = "FaceStateListRadio - " + displayName;
			listReference.radioBtn.Text = displayName;
			listReference.theParent = theParent;
		}
		return uiDrawer;
	}
	
	/// <summary>
	/// Devs the rebuild face state list.
	/// </summary>
	public void DevRebuildFaceStateList() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		if(curChapter == null || curChapter.GetCurAnim() == null) {
			return;
		}
		
		devFaceListObjectList.ClearList(true);
		
		int selectedCount = 0;
		LbAnimListReference listRef = GetSingleSelectedAnimObject(ref selectedCount);
		// The face list follows the same rule as the image list, using face states.
		if(listRef != null && listRef.reference.stateFaces.Length > 0) {		// ONLY SHOW for Gardavio or Jeni!
			devFaceListBackdrop.Hide(false);
			devFaceListObjectList.collider.enabled = true;
			
			for(int i = listRef.reference.childAnimatables.Count - 1; i >= 0; i--) {		// reverse order, because of the way the Drawer add items
				LbAnimatableBase nextChildAnimatable = listRef.reference.childAnimatables[i];
				
				if(nextChildAnimatable.IsSupportsImageState()) {
					
					foreach(LbAnimStateFace nextFaceState in listRef.reference.stateFaces) {
						DevCreateAndAddFaceStateListItem(listRef.reference, nextFaceState);
					}
				}
			}
		} else {
			devFaceListBackdrop.Hide(true);
			devFaceListObjectList.collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Gets the single selected anim object.
	/// </summary>
	/// <returns>The single selected anim object.</returns>
	/// <param name="selectedCount">Selected count.</param>
	public LbAnimListReference GetSingleSelectedAnimObject(ref int selectedCount) {
		LbAnimListReference listReference = null;
		// selectedCount reports how many are selected. The return value is null unless exactly one
		// is.
		selectedCount = 0;
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1) {
				selectedCount++;
				listReference = listRef;
			}
		}
		
		// if only ONE is selected, return it
		if(selectedCount == 1) {
			return listReference;
		}
		
		return null;
	}
	
	/// <summary>
	/// Dos the dev category objects.
	/// </summary>
	public void DoDevCategoryObjects() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.OBJECT);
	}
	/// <summary>
	/// Dos the dev category symbols.
	/// </summary>
	public void DoDevCategorySymbols() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.SYMBOL);
	}
	/// <summary>
	/// Dos the dev category people.
	/// </summary>
	public void DoDevCategoryPeople() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.PEOPLE);
	}
	/// <summary>
	/// Dos the dev category text.
	/// </summary>
	public void DoDevCategoryText() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.TEXT);
	}
	/// <summary>
	/// Dos the dev category user interface.
	/// </summary>
	public void DoDevCategoryUI() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.UI_CONTROL);
	}
	/// <summary>
	/// Dos the dev category audio.
	/// </summary>
	public void DoDevCategoryAudio() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.AUDIO);
	}
	/// <summary>
	/// Dos the dev category wobblies.
	/// </summary>
	public void DoDevCategoryWobblies() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.WOBBLIES);
	}
	/// <summary>
	/// Dos the dev category all.
	/// </summary>
	public void DoDevCategoryAll() {
		DevRebuildAnimationList(LbAnimObject.ObjCategory.DEFAULT);
	}
	
	/// <summary>
	/// Dos the dev save chapter.
	/// </summary>
	public void DoDevSaveChapter() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		LbChapterAnim curAnim = curChapter.GetCurAnim();
		if(curAnim != null) {
			curAnim.SaveChapterToFile();
		}
	}
	
	/// <summary>
	/// Dos the dev reload chapter.
	/// </summary>
	public void DoDevReloadChapter() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		LbChapterAnim curAnim = curChapter.GetCurAnim();
		if(curAnim != null) {
			curAnim.ClearAllObjectStates();
			curAnim.LoadChapterFromFile(false);
			
			// rebuild the required audio data files for the new info
			MeditationManager.GetInstance().RecreateAudioViewDataFile();
			MeditationManager.GetInstance().ResetAudioVisualization();
		}
	}
	
	/// <summary>
	/// Dos the dev select nearby anim object.
	/// </summary>
	/// <param name="numToOffset">Number to offset.</param>
	public void DoDevSelectNearbyAnimObject(int numToOffset) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		int selectedCount = 0;
		LbAnimListReference listRef = GetSingleSelectedAnimObject(ref selectedCount);
		
		if(devAnimObjectList.Count > 0) { 
			// Stays -1 when nothing, or not exactly one object, is selected. The checks below then
			// start from one end of the list.
			int indexToSelect = -1;
			for(int i = 0; i < devAnimObjectList.Count; i++) {
				UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
				LbAnimListReference nextListRef = nextListObj.GetComponent<LbAnimListReference>();
				
				bool isCurrentSelection = (nextListRef != null && nextListRef.reference != null && listRef != null
				&& listRef.reference != null && nextListRef.reference.uniqueName == listRef.reference.uniqueName);
				
				if(isCurrentSelection) {
					indexToSelect = i + numToOffset;
					break;
				}
			}
			
			// Stepping wraps around. Forward from an unknown item, or past the end, goes to the
			// first item. Backward from an unknown item or from the first item goes to the last.
			if(indexToSelect < 0 && numToOffset > 0) {
				indexToSelect = 0;
			} else if(indexToSelect < 0 && numToOffset < 0) {
				indexToSelect = devAnimObjectList.Count - 1;
			} else if(indexToSelect >= devAnimObjectList.Count) {
				indexToSelect = 0;
			}
			
			if(indexToSelect != -1) {
				UIListItemContainer itemToSelect = (UIListItemContainer)devAnimObjectList.GetItem(indexToSelect);
				LbAnimListReference itemListRef = itemToSelect.GetComponent<LbAnimListReference>();
				
				// Only an unselected target is toggled on. The selection sync below then clears
				// the previous one unless multi-select is on.
				if(itemListRef != null && itemListRef.toggleBtn != null && itemListRef.toggleBtn.StateNum == 0) {
					itemListRef.toggleBtn.ToggleState();
					DoDevObjListItemSelected2();
				}
			}
		}
	}
	
	/// <summary>
	/// Dos the dev select nearby image.
	/// </summary>
	/// <param name="numToOffset">Number to offset.</param>
	public void DoDevSelectNearbyImage(int numToOffset) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		int selectedCount = 0;
		LbAnimListReference listRef = GetSingleSelectedAnimObject(ref selectedCount);
		
		if(listRef != null && listRef.reference != null && devImageListObjectList.Count > 0) { 
			int indexToSelect = -1;
			for(int i = 0; i < devImageListObjectList.Count; i++) {
				UIListItemContainer nextListObj = (UIListItemContainer)devImageListObjectList.GetItem(i);
				LbImageStateListReference nextListRef = nextListObj.GetComponent<LbImageStateListReference>();
				
				bool isCurrentSelection = (nextListRef != null && nextListRef.reference != null && listRef.reference.imageStateCurrent != null
				&& nextListRef.reference.uniqueName == listRef.reference.imageStateCurrent.uniqueName);
				
				if(isCurrentSelection) {
					indexToSelect = i + numToOffset;
					break;
				}
			}
			
			if(devImageListObjectList.Count > 0) {
				if(indexToSelect < 0 && numToOffset > 0) {
					indexToSelect = 0;
				} else if(indexToSelect < 0 && numToOffset < 0) {
					indexToSelect = devImageListObjectList.Count - 1;
				} else if(indexToSelect >= devImageListObjectList.Count) {
					indexToSelect = 0;
				}
				
				if(indexToSelect != -1) {
					UIListItemContainer itemToSelect = (UIListItemContainer)devImageListObjectList.GetItem(indexToSelect);
					LbImageStateListReference itemListRef = itemToSelect.GetComponent<LbImageStateListReference>();
					
					// A new image state is written only when the target radio is not already set.
					if(itemListRef != null && itemListRef.radioBtn != null && itemListRef.radioBtn.Value == false) {
						itemListRef.radioBtn.Value = true;
						listRef.reference.UpdateOrAddNewImageState(itemListRef.reference);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Dos the dev select nearby face.
	/// </summary>
	/// <param name="numToOffset">Number to offset.</param>
	public void DoDevSelectNearbyFace(int numToOffset) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		int selectedCount = 0;
		LbAnimListReference listRef = GetSingleSelectedAnimObject(ref selectedCount);
		
		if(listRef != null && listRef.reference != null && devFaceListObjectList.Count > 0) { 
			int indexToSelect = -1;
			for(int i = 0; i < devFaceListObjectList.Count; i++) {
				UIListItemContainer nextListObj = (UIListItemContainer)devFaceListObjectList.GetItem(i);
				LbFaceStateListReference nextListRef = nextListObj.GetComponent<LbFaceStateListReference>();
				
				bool isCurrentSelection = (nextListRef != null && nextListRef.reference != null && listRef.reference.faceStateCurrent != null
				&& nextListRef.reference.uniqueName == listRef.reference.faceStateCurrent.uniqueName);
				
				if(isCurrentSelection) {
					indexToSelect = i + numToOffset;
					break;
				}
			}
			
			if(devFaceListObjectList.Count > 0) {
				if(indexToSelect < 0 && numToOffset > 0) {
					indexToSelect = 0;
				} else if(indexToSelect < 0 && numToOffset < 0) {
					indexToSelect = devFaceListObjectList.Count - 1;
				} else if(indexToSelect >= devFaceListObjectList.Count) {
					indexToSelect = 0;
				}
				
				if(indexToSelect != -1) {
					UIListItemContainer itemToSelect = (UIListItemContainer)devFaceListObjectList.GetItem(indexToSelect);
					LbFaceStateListReference itemListRef = itemToSelect.GetComponent<LbFaceStateListReference>();
					
					if(itemListRef != null && itemListRef.radioBtn != null && itemListRef.radioBtn.Value == false) {
						itemListRef.radioBtn.Value = true;
						listRef.reference.UpdateOrAddNewFaceState(itemListRef.reference);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Dested the object list item selected 2.
	/// </summary>
	public void DoDevObjListItemSelected2() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		
		// unselect the last after handling state
		if(!isMultiSelectEnabled && lastSelectedAnimRef != null) {
			lastSelectedAnimRef.UnselectToggleButton();
			lastSelectedAnimRef = null;
		}
		
		// update the last selected
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			bool isSelected = listRef.SyncSelectionState();
			
			// update the last selected ref
			if(isSelected && !isMultiSelectEnabled) {
				lastSelectedAnimRef = listRef;
			}
		}
		
		// update the images list
		DevRebuildImageStateList();
		DevRebuildFaceStateList();
	}
	
	/// <summary>
	/// Dos the dev select gardavio.
	/// </summary>
	public void DoDevSelectGardavio() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		bool success = false;
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.reference != null && listRef.reference.name == "Gardavio" 
				&& listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 0) {
				listRef.toggleBtn.ToggleState();
				DoDevObjListItemSelected2();
				success = true;
				break;
			}
		}
		if(!success) {
			MeditationManager.GetInstance().uiAudioSource.PlayOneShot(btnClick2);
			Debug.Log("Select Gardavio - Not in List - Check categories.");
		}
	}
	
	/// <summary>
	/// Dos the dev select jeni.
	/// </summary>
	public void DoDevSelectJeni() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		bool success = false;
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.reference != null && listRef.reference.name == "Jeni" 
				&& listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 0) {
				listRef.toggleBtn.ToggleState();
				DoDevObjListItemSelected2();
				success = true;
				break;
			}
		}

		if(!success) {
			MeditationManager.GetInstance().uiAudioSource.PlayOneShot(btnClick2);
			Debug.Log("Select Jeni - Not in List - Check categories.");
		}
	}

	/// <summary>
	/// Dos the object failed to click error.
	/// </summary>
	/// <param name="objName">Object name.</param>
	public void DoFailedSelection(string objName) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager.GetInstance().uiAudioSource.PlayOneShot(btnClick2);
		Debug.Log("Select Obj[" + objName + "] failed. Check categories.");
	}

	/// <summary>
	/// Dos the dev select all.
	/// </summary>
	public void DoDevSelectAll() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// Without multi-select this only warns, then selects every item anyway.
		if(!isMultiSelectEnabled) {
			MeditationManager.GetInstance().uiAudioSource.PlayOneShot(btnClick2);
			Debug.Log("Select ALL - requires Multi-Select.");
		}		
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.reference != null && listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 0) {
				listRef.toggleBtn.ToggleState();
			}
		}
		DoDevObjListItemSelected2();
	}
	
	/// <summary>
	/// Dos the dev obj list unselect all toggles.
	/// </summary>
	public void DoDevObjListUnselectAllToggles() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		for(int i = 0; i < devAnimObjectList.Count; i++) {
			
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			listRef.UnselectToggleButton();
		}
		
		lastSelectedAnimRef = null;

		// update the images list
		DevRebuildImageStateList();
		DevRebuildFaceStateList();
	}
	
	/// <summary>
	/// Dos the dev image list item selected.
	/// </summary>
	public void DoDevImageListItemSelected() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		for(int i = 0; i < devImageListObjectList.Count; i++) {
			
			UIListItemContainer nextListObj = (UIListItemContainer)devImageListObjectList.GetItem(i);
			LbImageStateListReference listRef = nextListObj.GetComponent<LbImageStateListReference>();
			bool isSelected = listRef.radioBtn != null && listRef.radioBtn.Value;
			
			// Applies the chosen image to the one selected object. Nothing happens when zero or
			// several objects are selected.
			if(isSelected && listRef != null) {
				int selectedCount = 0;
				LbAnimListReference animListRef = GetSingleSelectedAnimObject(ref selectedCount);
				if(animListRef != null) {
					animListRef.reference.UpdateOrAddNewImageState(listRef.reference);
				}
			}
		}
	}
	
	/// <summary>
	/// Dos the dev face list item selected.
	/// </summary>
	public void DoDevFaceListItemSelected() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		for(int i = 0; i < devFaceListObjectList.Count; i++) {
			
			UIListItemContainer nextListObj = (UIListItemContainer)devFaceListObjectList.GetItem(i);
			LbFaceStateListReference listRef = nextListObj.GetComponent<LbFaceStateListReference>();
			bool isSelected = listRef != null && listRef.radioBtn != null && listRef.radioBtn.Value;
			
			if(isSelected && listRef != null) {
				int selectedCount = 0;
				LbAnimListReference animListRef = GetSingleSelectedAnimObject(ref selectedCount);
				if(animListRef != null) {
					animListRef.reference.UpdateOrAddNewFaceState(listRef.reference);
				}
			}
		}
	}

	/// <summary>
	/// Does the dev one frame insert.
	/// </summary>
	public void DoDevOneFrameInsert() {
		DoDevOneFrameAdjustment(1);
	}

	/// <summary>
	/// Does the dev one frame subtract.
	/// </summary>
	public void DoDevOneFrameSubtract() {
		DoDevOneFrameAdjustment(-1);
	}

	/// <summary>
	/// Dos the dev one frame adjustment.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void DoDevOneFrameAdjustment(int direction) {
		MeditationManager curMM = MeditationManager.GetInstance();
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		// Frame insert and subtract only work while paused.
		if(!IsTheActiveGUI() || !IsDevModeEnabled() || curChapter == null || !curMM.IsPaused()) {
			return;
		}

		for(int i = 0; i < devAnimObjectList.Count; i++) {
			UIListItemContainer nextListObj = (UIListItemContainer)devAnimObjectList.GetItem(i);
			LbAnimListReference listRef = nextListObj.GetComponent<LbAnimListReference>();
			if(listRef.toggleBtn != null && listRef.toggleBtn.StateNum == 1 && listRef.reference != null) {
				if(direction < 0) {
					listRef.reference.DevFrameSubtract();
				} else {
					listRef.reference.DevFrameInsert();
				}
			}		
		}

		Debug.Log(" ---- ADJUST FRAME --- [" + direction + "]");
		
		// force an update, get the current time index
		int timeIndex = LbAnimObject.ComputeTimeIndex(curChapter.timeCurrent);
		float forwardTime = LbAnimStateBase.GetStartTimeForIndex(timeIndex - 1);
		float backwardTime = LbAnimStateBase.GetStartTimeForIndex(timeIndex);
		
		// seek forward and backward, IF the new timeIndex is NOT 0
		if(timeIndex != 0) {
			curChapter.DoJumpToTime(forwardTime);
		}
		curChapter.DoJumpToTime(backwardTime);
		
		// set the new time value based on the current state
		int newIndex = LbAnimObject.ComputeTimeIndex(curChapter.timeCurrent);
		
		Debug.Log("   newIndex is [" + timeIndex + "], forwardTime [" + forwardTime + "], backwardTime [" + backwardTime + "], resulting Index[" + newIndex + "]");
		
		// update the slider
		devTimeSlider.SetValueChangedDelegate(null);
		devTimeSlider.Value = curChapter.timeCurrent / curChapter.maxComputedLength;
		devTimeSlider.SetValueChangedDelegate(DoDevTimeSliderDelegate);
	}
	
	/// <summary>
	/// Updates the dev buttons.
	/// </summary>
	public void UpdateDevButtons() {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		MeditationManager mm = MeditationManager.GetInstance();
		MeditationBase curChapter = MeditationManager.GetInstance().GetCurrentChapter();
		
		devPlayButton.Hide(!mm.IsPaused());
		devPauseButton.Hide(mm.IsPaused());
		
		if(curChapter != null) {
			int minutes = (int)(curChapter.timeCurrent / 60f);
			int seconds = (int)(curChapter.timeCurrent % 60f);
			// The fractional second is shown in animation states, not hundredths. The +0.001 keeps
			// float error from truncating an exact state down by one.
			int animStateInSecond = (int)(((curChapter.timeCurrent % 60f) - seconds) * LbChapterAnim.ANIM_STATES_PER_SECOND + 0.001f);
			string timeDisplay = minutes + ":";
			if(seconds < 10) {
				timeDisplay += "0";
			}
			timeDisplay += seconds + ":";
			timeDisplay += animStateInSecond;
			devTimeCurrent.Text = timeDisplay;
			
			// dev mode only
			if(developerPopupPanel.IsShowing) {
				int selectedCount = 0;
				LbAnimListReference refAnimObj = GetSingleSelectedAnimObject(ref selectedCount);
				
				// While playing, the slider follows the playhead and cannot be dragged. While
				// paused, it can be dragged to scrub.
				if(!mm.IsPaused()) {
					devTimeSlider.enabled = false;
					devTimeSlider.SetValueChangedDelegate(null);
					devTimeSlider.Value = curChapter.timeCurrent / curChapter.maxComputedLength;
					devTimeSlider.SetValueChangedDelegate(DoDevTimeSliderDelegate);
				} else {
					devTimeSlider.enabled = true;
					devTimeSlider.SetValueChangedDelegate(DoDevTimeSliderDelegate);
				}
				
				bool isHideButtonsEnabled = selectedCount > 0;
				devModeHideButton.controlIsEnabled = isHideButtonsEnabled;
				devModeShowButton.controlIsEnabled = isHideButtonsEnabled;
				
				devPositionDefaultButton.controlIsEnabled = isHideButtonsEnabled;
				devPositionDefaultButton.enabled = isHideButtonsEnabled;
				devRotationDefaultButton.controlIsEnabled = isHideButtonsEnabled;
				devRotationDefaultButton.enabled = isHideButtonsEnabled;
				devScaleDefaultButton.controlIsEnabled = isHideButtonsEnabled;
				devScaleDefaultButton.enabled = isHideButtonsEnabled;
				
				// anything paused allows a one frame move on existing tags or nearby clear for instance
				devClearNearbyStatesToggle.controlIsEnabled = isHideButtonsEnabled && mm.IsPaused();
				devModeOneFrameSubtract.controlIsEnabled = isHideButtonsEnabled && mm.IsPaused();
				devModeOneFrameInsert.controlIsEnabled = isHideButtonsEnabled && mm.IsPaused();
				
				devSelectAll.controlIsEnabled = isMultiSelectEnabled;
				devSelectNone.controlIsEnabled = isHideButtonsEnabled;
				devSelectJeni.controlIsEnabled = isHideButtonsEnabled;
				devSelectGardavio.controlIsEnabled = isHideButtonsEnabled;
				
				if(devDebugDisplay != null && refAnimObj != null && refAnimObj.reference != null) {
					LbAnimObject refAnim = refAnimObj.reference;
					string display = string.Empty;
					
					display += "[" + refAnim.name + "] ";
					display += refAnim.hiddenStateCurrent == LbAnimStateHide.LbHiddenValue.HIDDEN ? "HIDE : " : "SHOW : ";
					if(refAnim.stateImages.Length > 0 && refAnim.imageStateCurrent != null) {
						display +=  refAnim.imageStateCurrent.displayName + " : ";
					}
					
					if(refAnim.stateFaces.Length > 0 && refAnim.faceStateCurrent != null) {
						display +=  refAnim.faceStateCurrent.displayName + " : ";
					}

					display += "(" + (int)refAnim.transform.position.x + "," + (int)refAnim.transform.position.y + ") : ";
					if(refAnim.rotateOnVerticalAxis) {
						display += "(" + (int)refAnim.transform.rotation.eulerAngles.y + ") : ";
					} else {
						display += "(" + (int)refAnim.transform.rotation.eulerAngles.z + ") : ";
					}

					// A single scale value is shown when x and y match. Otherwise both are shown.
					if(refAnim.transform.localScale.x == refAnim.transform.localScale.y) {
						display += string.Format("S({0:0.0#}) ", refAnim.transform.localScale.x);
					} else {
						display += string.Format("S({0:0.0#},{1:0.0#}) ", refAnim.transform.localScale.x, refAnim.transform.localScale.y);
					}
					devDebugDisplay.Text = display;
				} else if(devDebugDisplay != null) {
					devDebugDisplay.Text = string.Empty;
				}
			} else if(devDebugDisplay != null) {
				devDebugDisplay.Text = string.Empty;
			}
			
			// sync the drag toggle buttons with the current anim state
			if(curChapter.GetCurAnim() != null) {
				LbChapterAnim.LbDevDragMode currentMode = curChapter.GetCurAnim().devDragMode;
				int newState;
				
				newState = currentMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_ROTATION ? 1 : 0;
				devModeRotationButton.SetToggleState(newState);
				
				newState = currentMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_POSITION ? 1 : 0;
				devModePositionButton.SetToggleState(newState);
				
				newState = currentMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_POS_X_ONLY ? 1 : 0;
				if(devModePosXOnlyButton != null) {
					devModePosXOnlyButton.SetToggleState(newState);
				}

				newState = currentMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_POS_Y_ONLY ? 1 : 0;
				if(devModePosYOnlyButton != null) {
					devModePosYOnlyButton.SetToggleState(newState);
				}
				
				newState = currentMode == LbChapterAnim.LbDevDragMode.DEV_DRAG_SCALE ? 1 : 0;
				devModeScaleButton.SetToggleState(newState);
				
				newState = curChapter.GetCurAnim().isShowShadow ? 1 : 0;
				devShowShadowLinesButton.SetToggleState(newState);
				
				newState = curChapter.GetCurAnim().isOverwriteAMerge ? 1 : 0;
				devMergeButton.SetToggleState(newState);
				
				newState = isMultiSelectEnabled ? 1 : 0;
				devMultiTouchToggle.SetToggleState(newState);
				
				// The clear-nearby toggle works like a button and always shows as off.
				devClearNearbyStatesToggle.SetToggleState(0);
			}
		}
	}

	/// <summary>
	/// Shows the or hide dev mode panels.
	/// </summary>
	/// <param name="showThePanels">If set to <c>true</c> show the panels.</param>
	public void ShowOrHideDevModePanels(bool showThePanels) {
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		// LEFT AND SOUTH STUFF
		if(showThePanels) {
			if(developerLeftPanel != null) {
				developerLeftPanel.Reveal();
			}
			if(developerTopPanel != null) {
				developerTopPanel.Reveal();
			}
			if(developerRightPanel != null) {
				developerRightPanel.Reveal();
			}
		} else {
			if(developerLeftPanel != null) {
				developerLeftPanel.Hide();
			}
			if(developerTopPanel != null) {
				developerTopPanel.Hide();
			}
			if(developerRightPanel != null) {
				developerRightPanel.Hide();
			}
		}
	}

	/// <summary>
	/// Reparents the dev user interface callbacks to this gui.
	/// </summary>
	public void ReparentDevUICallbacksToThisGUI() {
		// ensure that required handling is properly set correctly.
		if(!IsTheActiveGUI() || !IsDevModeEnabled()) {
			return;
		}
		if(developerPopupPanel != null) {
			// UI handlers are looked up by name on scriptWithMethodToInvoke. Every named dev
			// control is pointed at this copy, so presses reach the live resolution's GUI.
			UIButton[] buttons = developerPopupPanel.GetComponentsInChildren<UIButton>();
			
			foreach(UIButton button in buttons) {
				if(button.methodToInvoke != null && button.methodToInvoke.Trim() != string.Empty) {
					button.scriptWithMethodToInvoke = this;
				}
			}
			
			// NOTE - There are also UIToggleButtons and UIRadioButtons to rebind as well
			UIStateToggleBtn[] toggles = developerPopupPanel.GetComponentsInChildren<UIStateToggleBtn>();
			foreach(UIStateToggleBtn itemToggle in toggles) {
				if(itemToggle.methodToInvoke != null && itemToggle.methodToInvoke.Trim() != string.Empty) {
					itemToggle.scriptWithMethodToInvoke = this;
				}
			}
			
			UIRadioBtn[] radios = developerPopupPanel.GetComponentsInChildren<UIRadioBtn>();
			foreach(UIRadioBtn radioBtn in radios) {
				if(radioBtn.methodToInvoke != null && radioBtn.methodToInvoke.Trim() != string.Empty) {
					radioBtn.scriptWithMethodToInvoke = this;
				}
			}
			
			UISlider[] sliders = developerPopupPanel.GetComponentsInChildren<UISlider>();
			foreach(UISlider slider in sliders) {
				if(slider.methodToInvoke != null && slider.methodToInvoke.Trim() != string.Empty) {
					slider.scriptWithMethodToInvoke = this;
				}
			}
		}
	}
	#endregion
}
