// The app's scene, built in code: the objects, components and inspector values that the scripts read,
// as the Unity scene held them. Program (the app's start) and the tests both build it here.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class AppScene {
	/// <summary>
	/// This is set while the objects are built, and the camera, audio, panel and chapter fields the
	/// scripts read are hung from it.
	/// </summary>
	public MeditationManager manager;
	/// <summary>The live GUI copy: the scene holds one per GUI_RES, and each copy's Start hides it unless it fits the screen.</summary>
	public MeMainGUI gui;
	/// <summary>
	/// This is the GUI copy being built. Button sets each click target to it, so BuildGui assigns
	/// it before making any button.
	/// </summary>
	MeMainGUI building;
	/// <summary>
	/// These are the credits link buttons from every CreditsPanel call. Build retargets them once
	/// the live copy is known.
	/// </summary>
	List<UIButton> creditsLinks = new List<UIButton>();

	/// <summary>The chapters' keys (resource, button and object names) and their types, in menu order.</summary>
	static readonly string[] chapterKeys = { "Part1", "Part2", "Part3", "Bonus1", "Bonus2", "Bonus3", "Bonus4", "Bonus5", "Bonus6", "Credits" };
	/// <summary>
	/// This array is parallel to chapterKeys: the same index is the same chapter, and BuildChapters
	/// and ConfigureVisual both rely on that.
	/// </summary>
	static readonly MeMainGUI.UI_BTN_TYPE[] chapterTypes = {
		MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE, MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO, MeMainGUI.UI_BTN_TYPE.CHAPTER_THREE,
		MeMainGUI.UI_BTN_TYPE.BONUS_ONE, MeMainGUI.UI_BTN_TYPE.BONUS_TWO, MeMainGUI.UI_BTN_TYPE.BONUS_THREE,
		MeMainGUI.UI_BTN_TYPE.BONUS_FOUR, MeMainGUI.UI_BTN_TYPE.BONUS_FIVE, MeMainGUI.UI_BTN_TYPE.BONUS_SIX,
		MeMainGUI.UI_BTN_TYPE.CREDITS };

	/// <summary>Builds the main scene on an empty engine; Awake runs once all of it is in place, and in the
	/// first frame each GUI copy's Start decides whether it is the live one.</summary>
	public static AppScene Build() {
		AppScene scene = new AppScene();
		// BuildObjects runs inside LoadScene. The one 1/60 s frame that follows lets each copy's
		// Start run.
		Engine.LoadScene(scene.BuildObjects);
		Run(1f / 60f);
		// If no copy reports itself active, gui stays null, and the credits links below are given
		// a null target.
		foreach (MeMainGUI copy in UnityEngine.Object.FindObjectsOfType(typeof(MeMainGUI))) {
			if (copy.IsTheActiveGUI()) scene.gui = copy;
		}
		// The credits panels' links, which the copies share, go to the live copy.
		foreach (UIButton link in scene.creditsLinks) link.scriptWithMethodToInvoke = scene.gui;
		return scene;
	}

	/// <summary>
	/// A null parent leaves the object at the root of the scene.
	/// </summary>
	static GameObject Make(string name, Transform parent) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}
	static T Make<T>(string name, Transform parent) where T : Component { return Make(name, parent).AddComponent<T>(); }
	/// <summary>
	/// The material is named after the shader it looks up, so the same name serves as both key and
	/// label.
	/// </summary>
	static Material Mat(string name) { Material m = new Material(Shader.Find(name)); m.name = name; return m; }

	/// <summary>
	/// Every button is 128 by 128, with a renderer and a box collider. The collider is what
	/// EZControlBase checks before a tap or a drag reaches the button.
	/// </summary>
	UIButton Button(string name, Transform parent, string method, string text) {
		UIButton b = Make<UIButton>(name, parent);
		b.gameObject.AddComponent<MeshRenderer>().material = Mat(name);
		b.gameObject.AddComponent<BoxCollider>();
		b.width = 128f;
		b.height = 128f;
		b.Text = text;
		// A null method leaves methodToInvoke empty, so a tap on a backdrop or a label sends no
		// message.
		if (method != null) {
			b.methodToInvoke = method;
			b.scriptWithMethodToInvoke = building;
		}
		return b;
	}

	void BuildObjects() {
		GameObject holder = new GameObject("Main Script Holder");
		manager = holder.AddComponent<MeditationManager>();
		// The version string is set here, on the manager, before any script reads it.
		manager.currentAppVersion = "0.2";

		manager.musicAudioSource = Make<AudioSource>("Music Source", holder.transform);
		manager.voiceAudioSource = Make<AudioSource>("Voice Source", holder.transform);
		manager.uiAudioSource = Make<AudioSource>("UI Source", holder.transform);
		manager.uiAudioSourceButtonClick = Make<AudioSource>("UI Click Source", holder.transform);
		manager.uiAudioSourceButtonClick.clip = (AudioClip)Resources.Load("ButtonClick");
		manager.mainMenuButtonJingle = (AudioClip)Resources.Load("Jingle");

		manager.cameraGUI = Make<Camera>("GUI Camera", null);
		manager.cameraGUI.orthographic = true;
		manager.cameraGUI.transform.position = new Vector3(0f, 0f, -20f);
		manager.cameraMain = Make<Camera>("Main Camera", null);
		// The MainCamera tag is what Camera.main finds. EZControlBase falls back to Camera.main
		// when no enabled camera draws a control's layer.
		manager.cameraMain.tag = "MainCamera";
		manager.cameraMain.orthographic = false;
		manager.cameraMain.transform.position = new Vector3(0f, 0f, -10f);
		manager.cameraGardavio = Make<Camera>("Avatar Camera", null);
		manager.cameraGardavio.orthographic = true;

		lbNormalizedPositioning perspective = Make<lbNormalizedPositioning>("TestResolutionIndependentPerspective", null);
		perspective.myCamera = manager.cameraMain;

		GameObject plane = Make("Flat Plane", null);
		// The tag lets the scripts find the plane by tag rather than through a field.
		plane.tag = "FlatPlane";
		plane.AddComponent<MeshRenderer>().material = Mat("FlatPlane");

		manager.explosionParticleRenderMaterial = Mat("ExplosionParticles");
		manager.explodePlayButtonInRenderMaterial = Mat("PlayButtonIn");
		manager.explodePlayToPauseRenderMaterial = Mat("PlayToPause");
		manager.explodePlayToPauseShapeTexture = new Texture2D(16, 16);
		manager._audioViewLineMaterial = Mat("AudioView");
		manager.playfulParticleColor = Color.white;

		manager.fillScreenFromMainMenuControl = Make<ExplodeToFullScreen>("Fill From Menu", null);
		manager.fillScreenFromBackBtnControl = Make<ExplodeToFullScreen>("Fill From Back", null);
		// Each fill control gets its own pair of new materials, so the two never share a material.
		foreach (ExplodeToFullScreen fill in new ExplodeToFullScreen[] { manager.fillScreenFromMainMenuControl, manager.fillScreenFromBackBtnControl }) {
			fill.renderMaterial = Mat("Fill");
			fill.fillBackgroundMaterial = Mat("FillBackground");
		}

		// The EZ GUI root, with one GUI copy per resolution.
		GameObject uiRoot = Make("UI Root", null);
		// One copy is built for each GUI_RES value, all in the same uiRoot. The last one built is
		// left in `building`.
		foreach (MeMainGUI.GUI_RES res in Enum.GetValues(typeof(MeMainGUI.GUI_RES))) {
			BuildGui(res, holder.transform, uiRoot);
		}

		BuildChapters();
	}

	/// <summary>One GUI copy: its MeMainGUI with its own panels and controls, for one GUI_RES.</summary>
	void BuildGui(MeMainGUI.GUI_RES res, Transform holder, GameObject uiRoot) {
		// Assigning `building` here makes every button below, down to the credits panels made
		// later in BuildChapters, target this copy.
		MeMainGUI gui = building = Make<MeMainGUI>("GUI " + res, holder);
		gui.desiredGuiRes = res;
		gui.uiRoot = uiRoot;
		Transform ui = uiRoot.transform;
		gui.mainMenuPanel = Make<UIBistateInteractivePanel>("Main Menu Panel", ui);
		gui.meditationPanel = Make<UIBistateInteractivePanel>("Meditation Panel", ui);
		// The top, bottom and centre panels sit under the meditation panel. Hiding that panel
		// therefore hides their buttons too, as IsShowing walks up through the parents.
		gui.meditationTopPanel = Make<UIBistateInteractivePanel>("Meditation Top Panel", gui.meditationPanel.transform);
		gui.meditationBottomPanel = Make<UIBistateInteractivePanel>("Meditation Bottom Panel", gui.meditationPanel.transform);
		gui.meditationCenterPanel = Make<UIBistateInteractivePanel>("Meditation Center Panel", gui.meditationPanel.transform);

		Transform menu = gui.mainMenuPanel.transform;
		gui.mainMenuDragControl = Button("Menu Drag Control", menu, null, "");
		gui.chapterSelectLeftButton = Button("Left", menu, "DoLeftChapterPressed", "<");
		gui.chapterSelectRightButton = Button("Right", menu, "DoRightChapterPressed", ">");
		gui.menuReviewButton = Button("Review", menu, "DoReviewPressed", "Review");
		gui.menuMoreButton = Button("More", menu, "DoMorePressed", "More");
		gui.menuCreditsButton = Button("Credits", menu, "DoChapterCreditsPressed", "Credits");
		gui.menuRestoreButton = Button("Restore", menu, "DoRestorePressed", "Restore");
		Button("Buy", menu, "DoBuyItPressed", "Buy");
		gui.menuPanelBotLeft = Button("Menu Panel Bottom Left", menu, null, "");
		gui.menuPanelBotRight = Button("Menu Panel Bottom Right", menu, null, "");
		gui.menuPanelTopCenter = Button("Menu Panel Top Center", menu, null, "");
		gui.menuPanelBannerTitle = Button("Title", menu, "DoResetEnabledMeditations", "Title");
		gui.menuChapterSelectListBackdrop = Button("Chapter List Backdrop", menu, null, "");
		// This button hangs from the UI root rather than the menu panel, so the menu panel's state
		// does not hide it. It starts hidden.
		gui.menuEndPlayfulModeButton = Button("End Playful", ui, "DoSecretPlayfulButton", "");
		gui.menuEndPlayfulModeButton.Hide(true);
		gui.menuChapterSelectList = Make<UIScrollList>("Chapter List", menu);

		Transform med = gui.meditationPanel.transform;
		gui.playButton = Button("Play", gui.meditationCenterPanel.transform, "DoPlayPressed", "Play");
		gui.playButtonBackdrop = Button("Play Backdrop", gui.meditationCenterPanel.transform, null, "");
		gui.pauseButton = Button("Pause", med, "DoPausePressed", "Pause");
		gui.backButton = Button("Back", gui.meditationTopPanel.transform, "DoBackPressed", "Back");
		gui.backButtonBackdrop = Button("Back Backdrop", gui.meditationTopPanel.transform, null, "");
		Button("Restart", gui.meditationBottomPanel.transform, "DoRestartPressed", "Restart");
		gui.meditationTimerButton = Button("Timer", gui.meditationBottomPanel.transform, null, "0:00");
		gui.musicTitleButton = Button("Music Title", gui.meditationBottomPanel.transform, null, "");
		// Loading also sits under the UI root and starts hidden, apart from both panels.
		gui.meditationLoadingButton = Button("Loading", ui, null, "Loading");
		gui.meditationLoadingButton.Hide(true);

		gui.selectionParticleSystem = Make<ParticleSystem>("Selection Particles", null);
		gui.selectionParticleSystem.gameObject.AddComponent<Renderer>().material = Mat("SelectionParticles");

		gui.gigisLevelDots = Make<GardavioLevelDots>("Level Dots", null);
		gui.gigisLevelDots.matForDots = Mat("Dots");

		GameObject menuPanel = gui.mainMenuPanel.gameObject, medPanel = gui.meditationPanel.gameObject, drag = gui.mainMenuDragControl.gameObject;
		// The last branch takes every GUI_RES other than LOWRES and HD, so each copy fills exactly
		// one set of the manager's panel fields.
		if (res == MeMainGUI.GUI_RES.LOWRES) {
			manager.lowresMainMenuPanel = menuPanel; manager.lowresMeditationMenuPanel = medPanel; manager.lowresMainMenuDragControl = drag;
		} else if (res == MeMainGUI.GUI_RES.HD) {
			manager.highresMainMenuPanel = menuPanel; manager.highresMeditationMenuPanel = medPanel; manager.highresMainMenuDragControl = drag;
		} else {
			manager.twoXresMainMenuPanel = menuPanel; manager.twoXresMeditationMenuPanel = medPanel; manager.twoXresMainMenuDragControl = drag;
		}
	}

	void BuildChapters() {
		Transform chapters = Make("Chapters", null).transform;
		// The menu chapter has no voices, so Chapter gives it no voice track. It ends on a fixed
		// duration.
		manager.menuReadyFastChapter = Chapter("menuReadyFastChapter", "Main Menu", chapters, null, "Menu_Music", typeof(MeMenuBackgroundAnim1), MeditationBase.MedEndMode.FIXED_DURATION);
		manager.menuReadyFastChapter.maxMeditationLength = 100000f;

		// These ten visuals line up with chapterKeys. Index 9, Credits, is the one that makes
		// Chapter build a MeditationCredits.
		Type[] visuals = { typeof(MeCircles1), typeof(MeVectors1), typeof(MeVisualParticles), typeof(MePlaneShader), typeof(MeCircles1),
			typeof(MeVectors1), typeof(MeVisualParticles), typeof(MePlaneShader), typeof(MeCircles1), typeof(MeVisualCredits) };
		string[] displays = { "Part 1", "Part 2", "Part 3", "Bonus 1", "Bonus 2", "Bonus 3", "Bonus 4", "Bonus 5", "Bonus 6", "Credits" };
		// There are five colours, read modulo 5. For i = 7, the explosion colour is colors[2] and
		// the initial colour is colors[(7 + 2) % 5] = colors[4].
		Color[] colors = { new Color(0.9f, 0.5f, 0.2f), new Color(0.2f, 0.6f, 0.9f), new Color(0.5f, 0.9f, 0.3f), new Color(0.9f, 0.2f, 0.6f), new Color(0.6f, 0.3f, 0.9f) };

		Transform templates = Make("List Templates", null).transform;
		// The templates' holder is inactive, so the list items and their buttons are not active in
		// the hierarchy and IsShowing never reports them.
		templates.gameObject.SetActive(false);
		List<UIChapterSelectData> entries = new List<UIChapterSelectData>();
		MeditationBase[] made = new MeditationBase[chapterKeys.Length];
		for (int i = 0; i < chapterKeys.Length; i++) {
			string key = chapterKeys[i];
			string objName = "chapter" + key;
			// For key "Part1", the voices are Part1_Voice_A and Part1_Voice_B and the music is
			// Part1_Music.
			made[i] = Chapter(objName, displays[i], chapters, new string[] { key + "_Voice_A", key + "_Voice_B" }, key + "_Music", visuals[i], MeditationBase.MedEndMode.DEFAULT);

			UIChapterSelectData data = new UIChapterSelectData();
			// The order preference counts from 1, so Part1 is 1 and Credits is 10. Only Part1 gets
			// the HIGH display preference.
			data.orderPreference = i + 1;
			data.displayPref = i == 0 ? UIChapterSelectData.SelectPreference.HIGH : UIChapterSelectData.SelectPreference.NORMAL;
			data.menuState = MeditationManager.MainMenuState.MAIN_MENU;
			data.chapterType = chapterTypes[i];
			// For key "Bonus2", the method is DoChapterBonus2Pressed. Credits reuses the Credits
			// menu button's method.
			data.methodToInvoke = key == "Credits" ? "DoChapterCreditsPressed" : "DoChapter" + key + "Pressed";
			data.showInChapterMenu = key != "Credits";
			data.particleShapeFileName = key;
			data.particleShapeTexture = new Texture2D(16, 16);
			data.explosionParticleColor = colors[i % colors.Length];
			data.initialChapterColor = colors[(i + 2) % colors.Length];
			UIListItemContainer item = Make<UIListItemContainer>("Item " + key, templates);
			Button(key, item.transform, null, displays[i]);
			data.listItemTemplate = item;
			entries.Add(data);
		}
		// The indices follow chapterKeys: 0 to 2 are the parts, 3 to 8 the bonuses and 9 the
		// credits.
		manager.chapterPart1 = made[0]; manager.chapterPart2 = made[1]; manager.chapterPart3 = made[2];
		manager.chapterBonus1 = made[3]; manager.chapterBonus2 = made[4]; manager.chapterBonus3 = made[5];
		manager.chapterBonus4 = made[6]; manager.chapterBonus5 = made[7]; manager.chapterBonus6 = made[8];
		manager.chapterCredits = made[9];
		manager.uiChapterSelections = entries.ToArray();
		// The animation comes last because it reads manager.chapterPart1 and manager.cameraMain,
		// which must already be set.
		BuildChapterAnimation();
	}

	/// <summary>
	/// A null voices argument gives a chapter with no voice tracks and no default track. The music
	/// part and the visual are always made.
	/// </summary>
	MeditationBase Chapter(string objName, string display, Transform parent, string[] voices, string music, Type visualType, MeditationBase.MedEndMode endMode) {
		// The parts are made before the chapter's own object, so their Start runs before the chapter's.
		List<Transform> parts = new List<Transform>();
		MeVoiceTrack track = null;
		if (voices != null) {
			// Parts are made at the root and moved under the chapter's object at the end.
			track = Make<MeVoiceTrack>(objName + " Voice", null);
			track.segments = new MeVoiceSegment[voices.Length];
			for (int i = 0; i < voices.Length; i++) {
				track.segments[i] = new MeVoiceSegment();
				track.segments[i].audioFileName = voices[i];
				track.segments[i].preDelayTime = 0.5f;
			}
			parts.Add(track.transform);
		}
		MeMusicBase musicPart = Make<MeMusicBase>(objName + " Music", null);
		musicPart.audioFileName = music;
		parts.Add(musicPart.transform);
		// visualType must derive from MeVisualBase, or the cast throws.
		MeVisualBase visual = (MeVisualBase)Make(objName + " Visual", null).AddComponent(visualType);
		ConfigureVisual(visual);
		parts.Add(visual.transform);
		MeVisualBase creditsVisual = null;
		if (visual is MeVisualCredits) {
			// The credits chapter drives its credits panel beside a default visual of its own.
			creditsVisual = visual;
			// The credits visual stays a child of the chapter. The chapter's visualDefault becomes
			// this extra MeCircles1.
			visual = (MeVisualBase)Make(objName + " Default Visual", null).AddComponent(typeof(MeCircles1));
			ConfigureVisual(visual);
			parts.Add(visual.transform);
		}

		GameObject go = Make(objName, parent);
		foreach (Transform part in parts) part.parent = go.transform;
		// The component type depends only on whether a credits visual was found.
		MeditationBase chapter = (MeditationBase)go.AddComponent(creditsVisual != null ? typeof(MeditationCredits) : typeof(MeditationBase));
		chapter.nameDisplay = display;
		chapter.myEndMode = endMode;
		if (track != null) {
			chapter.voiceTracks = new MeVoiceTrack[] { track };
			chapter.voiceTrackDefault = track;
		}
		chapter.musicDefault = musicPart;
		chapter.visualDefault = visual;
		if (creditsVisual != null) {
			MeVisualCredits credits = (MeVisualCredits)creditsVisual;
			// Both credits panels are built for every credits chapter, one for HD and one for low
			// resolution.
			credits.uiCreditsPanelHD = CreditsPanel("Credits Panel");
			credits.uiCreditsPanelLowRes = CreditsPanel("Credits Panel LowRes");
			((MeditationCredits)chapter).creditsVisual = creditsVisual;
		}
		return chapter;
	}

	/// <summary>A credits panel with its link buttons; Build points them at the live GUI copy.</summary>
	UIBistateInteractivePanel CreditsPanel(string name) {
		// The panel hangs from the object named "UI Root", which BuildObjects makes before calling
		// BuildChapters. Without it, Find returns null and the .transform access throws.
		UIBistateInteractivePanel panel = Make<UIBistateInteractivePanel>(name, GameObject.Find("UI Root").transform);
		// Button targets `building`, the last GUI copy built, at this point. Keeping each link in
		// creditsLinks lets Build repoint it afterwards.
		creditsLinks.Add(Button("Website", panel.transform, "DoWebsitePressed", "Website"));
		creditsLinks.Add(Button("Website Virginia Pilot", panel.transform, "DoWebsiteVirginiaPilotPressed", "Virginia Pilot"));
		creditsLinks.Add(Button("Website Jimmy Gelhar", panel.transform, "DoWebsiteJimmyGelharPressed", "Jimmy Gelhar"));
		creditsLinks.Add(Button("Website Kevin Macleod", panel.transform, "DoWebsiteKevinMacleodPressed", "Kevin Macleod"));
		creditsLinks.Add(Button("Website Dan OConnor", panel.transform, "DoWebsiteDanOConnorPressed", "Dan O'Connor"));
		creditsLinks.Add(Button("Feedback", panel.transform, "DoSendFeedbackEmail", "Feedback"));
		return panel;
	}

	// ---- what the host does with the scene ----

	/// <summary>Runs frames of 1/60 s for the given time.</summary>
	public static void Run(float seconds) {
		// The time is rounded to whole frames, with at least one frame. For example, 0.1 s gives 6
		// frames, 0 gives 1, and 0.02 gives round(1.2) = 1.
		int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
		for (int i = 0; i < frames; i++) Engine.Frame(1f / 60f);
	}

	/// <summary>The active EZ GUI control of that name, preferring one that is showing.</summary>
	public static EZControlBase Control(string name) {
		EZControlBase found = null;
		// The first showing control of that name is returned at once. Otherwise the first of that
		// name found is returned, or null when there is none.
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(EZControlBase))) {
			EZControlBase c = (EZControlBase)o;
			if (c.name != name) continue;
			if (IsShowing(c)) return c;
			if (found == null) found = c;
		}
		return found;
	}

	/// <summary>A control shows when it is active, not hidden, and no panel above it is hidden.</summary>
	public static bool IsShowing(EZControlBase c) {
		// Hiding is checked on the control itself, then on each parent's panel and on any control
		// it is nested in, up to the root.
		if (!c.gameObject.activeInHierarchy || c.IsHidden()) return false;
		for (Transform t = c.transform.parent; t != null; t = t.parent) {
			UIBistateInteractivePanel p = t.GetComponent<UIBistateInteractivePanel>();
			if (p != null && !p.IsShowing) return false;
			EZControlBase owner = t.GetComponent<EZControlBase>();
			if (owner != null && owner.IsHidden()) return false;
		}
		return true;
	}

	/// <summary>A tap on the named control; false (with an error line) when there is none showing.</summary>
	public static bool Click(string name) {
		EZControlBase c = Control(name);
		// Control can return a hidden control when no showing one exists, so showing is checked
		// again here.
		if (c == null || !IsShowing(c)) {
			Console.WriteLine("ERROR: no control named '" + name + "' is showing");
			return false;
		}
		c.Tap();
		return true;
	}

	public static bool Drag(string name, Vector3 from, Vector3 to) {
		EZControlBase c = Control(name);
		// The same check as Click. Only the pointer events differ.
		if (c == null || !IsShowing(c)) {
			Console.WriteLine("ERROR: no control named '" + name + "' is showing");
			return false;
		}
		c.Drag(from, to);
		return true;
	}

	/// <summary>The controls now showing with their text, the current chapter and its time, the selection.</summary>
	public static string Screen(AppScene scene) {
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("Controls showing:");
		// The list shows only showing controls. List item containers are left out, and a control's
		// text is shown in brackets only when it is non-empty.
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(EZControlBase))) {
			EZControlBase c = (EZControlBase)o;
			if (!IsShowing(c) || c is UIListItemContainer) continue;
			sb.AppendLine("  " + c.name + (string.IsNullOrEmpty(c.Text) ? "" : " [" + c.Text + "]"));
		}
		// Test scenes pass a null scene, so only the controls are listed, without the trailing
		// newline.
		if (scene == null) return sb.ToString().TrimEnd();
		MeditationBase cur = scene.manager.GetCurrentChapter();
		// The time is printed with two decimals. For example, 12.345 is printed as "12.35 s".
		sb.AppendLine("Current chapter: " + (cur == null ? "none" : cur.name + " at " + cur.timeCurrent.ToString("0.00") + " s" + (cur.isPaused ? " (paused)" : "")));
		UIChapterSelectData sel = scene.manager.curUIChapterSelection;
		sb.Append("Selected chapter: " + (sel == null ? "none" : sel.chapterType.ToString()));
		return sb.ToString();
	}
}
