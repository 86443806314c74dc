/*
 * Runs part 1's chapter animation inside a freshly built app scene and checks how its objects
 * move, show, change image and face, and sound over chapter time, and how their keys survive a
 * save and a load. Each test points HOME at a folder of its own so the chapter file is written
 * there, enters part 1 through the menu, then either plays the chapter with scene clicks or writes
 * keys straight into an object and jumps the clock. Keys are compared as text built by Keys and
 * AllKeys, and Rewrite edits the saved binary file record by record between a save and a load to
 * test version conversion and unknown names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Part 1's chapter animation: its file, its keys and what its objects do as the chapter runs.</summary>
public class ChapterAnimTests : Fresh, IDisposable {
	const LbAnimStateHide.LbHiddenValue SHOWING = LbAnimStateHide.LbHiddenValue.SHOWING;
	const LbAnimStateHide.LbHiddenValue HIDDEN = LbAnimStateHide.LbHiddenValue.HIDDEN;

	// LbChapterAnim saves to, and loads its fallback from, MyDocuments: here a folder of the test's own.
	readonly string home = Path.Combine(Path.GetTempPath(), "fle-anim-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Kept so Dispose can put the variable back; when HOME was unset this is null, and setting
	/// null removes the variable again.
	/// </summary>
	readonly string oldHome = Environment.GetEnvironmentVariable("HOME");
	/// <summary>
	/// Set by EnterPartOne; the tests reach the manager and part 1's chapter through it.
	/// </summary>
	AppScene scene;

	public ChapterAnimTests() {
		// The Documents subfolder is made before HOME is switched, so it already exists under the
		// new home when the chapter first saves or loads.
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", home);
	}

	/// <summary>
	/// Restores HOME first, then lets Fresh reset the engine and remove its preferences folder, and
	/// only then deletes the test's home folder with everything saved in it.
	/// </summary>
	public override void Dispose() {
		Environment.SetEnvironmentVariable("HOME", oldHome);
		base.Dispose();
		Directory.Delete(home, true);
	}

	/// <summary>
	/// Builds the scene, gives the menu 3 s to come up, clicks Part1 and waits 4 s for the chapter,
	/// then returns its current animation. The helpers below search the static
	/// LbChapterAnim.animObjects list rather than this return value.
	/// </summary>
	LbChapterAnim EnterPartOne() {
		scene = AppScene.Build();
		AppScene.Run(3f);
		Assert.True(AppScene.Click("Part1"));
		AppScene.Run(4f);
		return scene.manager.chapterPart1.animCurrent;
	}

	/// <summary>
	/// List.Find gives null when no object has that name.
	/// </summary>
	static LbAnimObject Obj(string uniqueName) { return LbChapterAnim.animObjects.Find(o => o.uniqueName == uniqueName); }
	static LbAnimatableCharacter Body(LbAnimObject o) { return o.GetComponentInChildren<LbAnimatableCharacter>(); }
	static bool Shown(LbAnimObject o) { return Body(o).renderer.enabled; }
	/// <summary>
	/// The face material's texture offset picks which face cell shows; in these tests (0, 0) is the
	/// calm face and (0.5, -0.25) the wink.
	/// </summary>
	static Vector2 FaceCell(LbAnimObject o) { return Body(o).faceMaterialRenderer.material.mainTextureOffset; }

	/// <summary>
	/// Passes when the two points are less than 0.05 apart; the failure message shows both vectors.
	/// </summary>
	static void AssertNear(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < 0.05f, "expected " + expected + ", was " + actual);
	}

	/// <summary>
	/// Each key builder sets a time index, 0.1 s of chapter time per index, and a start and end
	/// value. Positions lie at z 0, rotations turn only about z, and scales keep z at 1 with x and
	/// y equal.
	/// </summary>
	static LbAnimStatePosition Pos(int index, float x0, float y0, float x1, float y1) {
		LbAnimStatePosition s = new LbAnimStatePosition();
		s.SetTimeIndex(index);
		s.startValue = new Vector3(x0, y0, 0f);
		s.endValue = new Vector3(x1, y1, 0f);
		return s;
	}
	static LbAnimStateRotation Rot(int index, float fromZ, float toZ) {
		LbAnimStateRotation s = new LbAnimStateRotation();
		s.SetTimeIndex(index);
		s.startValue = Quaternion.Euler(0f, 0f, fromZ);
		s.endValue = Quaternion.Euler(0f, 0f, toZ);
		return s;
	}
	static LbAnimStateScale Scale(int index, float from, float to) {
		LbAnimStateScale s = new LbAnimStateScale();
		s.SetTimeIndex(index);
		s.startValue = new Vector3(from, from, 1f);
		s.endValue = new Vector3(to, to, 1f);
		return s;
	}
	static LbAnimStateHide Hide(int index, LbAnimStateHide.LbHiddenValue value) {
		LbAnimStateHide s = new LbAnimStateHide();
		s.SetTimeIndex(index);
		s.hiddenValue = value;
		return s;
	}
	/// <summary>
	/// Copies the object's own image state of that name, then sets the index last, so the key ends
	/// up with the given index whatever the copy brought.
	/// </summary>
	static LbAnimStateImage Image(LbAnimObject o, int index, string uniqueName) {
		LbAnimStateImage s = new LbAnimStateImage();
		s.CopyValues(Array.Find(o.stateImages, i => i.uniqueName == uniqueName));
		s.SetTimeIndex(index);
		return s;
	}
	static LbAnimStateFace Face(LbAnimObject o, int index, string uniqueName) {
		LbAnimStateFace s = new LbAnimStateFace();
		s.CopyValues(Array.Find(o.stateFaces, f => f.uniqueName == uniqueName));
		s.SetTimeIndex(index);
		return s;
	}

	/// <summary>Every key of an object, written out.</summary>
	static string Keys(LbAnimObject o) {
		StringBuilder sb = new StringBuilder(o.uniqueName);
		foreach (LbAnimStatePosition s in o.positions) sb.Append(" P" + s.timeIndex + V(s.startValue) + V(s.endValue));
		foreach (LbAnimStateRotation s in o.rotations) sb.Append(" R" + s.timeIndex + V(s.startValue.eulerAngles) + V(s.endValue.eulerAngles));
		foreach (LbAnimStateScale s in o.scales) sb.Append(" S" + s.timeIndex + V(s.startValue) + V(s.endValue));
		foreach (LbAnimStateHide s in o.hiddenStates) sb.Append(" H" + s.timeIndex + s.hiddenValue);
		foreach (LbAnimStateImage s in o.imageStates) sb.Append(" I" + s.timeIndex + s.uniqueName + "/" + s.dataString1 + "/" + s.theColor);
		foreach (LbAnimStateFace s in o.faceStates) sb.Append(" F" + s.timeIndex + s.uniqueName + "/" + s.displayName + "/" + s.dataIntX + "," + s.dataIntY);
		return sb.ToString();
	}
	/// <summary>
	/// One line per object in animObjects order, so a missing or reordered object also changes the
	/// text.
	/// </summary>
	static string AllKeys() {
		StringBuilder sb = new StringBuilder();
		foreach (LbAnimObject o in LbChapterAnim.animObjects) sb.AppendLine(Keys(o));
		return sb.ToString();
	}
	/// <summary>
	/// Invariant culture keeps the decimal point fixed on any locale; for example (-300, -150, 0)
	/// becomes (-300.00,-150.00,0.00).
	/// </summary>
	static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00},{1:0.00},{2:0.00})", v.x, v.y, v.z); }

	/// <summary>
	/// The path SaveChapterToFile writes to under MyDocuments, here inside the test's HOME folder.
	/// </summary>
	static string SavedFile() {
		return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + MeUtils.RESOURCE_SAVE_FOLDER + Path.DirectorySeparatorChar + AppScene.PartOneAnimFile + ".bytes";
	}

	/// <summary>Rewrites the saved file's records that change() alters (returning true); the others keep their bytes.</summary>
	static void Rewrite(Func<object, bool> change) {
		byte[] bytes = File.ReadAllBytes(SavedFile());
		MemoryStream input = new MemoryStream(bytes), output = new MemoryStream();
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new VersionDeserializationBinder();
		// The file is a run of BinaryFormatter records back to back. Each is read from where the
		// last ended and its start is kept, so a record left alone is copied as its original
		// bytes, for example a record read from byte 0 to byte 120 as those 120 bytes. A record
		// that change() edits and returns true for is serialized again.
		while (input.Position < input.Length) {
			long start = input.Position;
			object record = formatter.Deserialize(input);
			if (change(record)) formatter.Serialize(output, record);
			else output.Write(bytes, (int)start, (int)(input.Position - start));
		}
		// The file is replaced only after every record has been read, from the copy of its bytes
		// taken at the start.
		File.WriteAllBytes(SavedFile(), output.ToArray());
	}

	/// <summary>
	/// Redirects standard output while the action runs and restores it in finally, so a failing
	/// action still leaves Console.Out as it was.
	/// </summary>
	static string Captured(Action action) {
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(before); }
		return output.ToString();
	}

	[Fact]
	public void PlayingPartOneMovesShowsAndSoundsItsObjectsAtTheKeyedTimes() {
		EnterPartOne();
		LbAnimObject guide = Obj("anim_guide");
		Assert.False(Shown(guide));
		Assert.True(AppScene.Click("Play"));
		// Captured so the chime's play message can be looked for.
		string printed = Captured(() => AppScene.Run(2.75f));
		// Walking from (-300, -150) at 1 s to (200, -150) at 3 s, smiling from 2.5 s, as the chime sounds.
		float t = scene.manager.chapterPart1.timeCurrent;
		AssertNear(new Vector3(-300f + 250f * (t - 1f), -150f, -1f), guide.transform.position);
		Assert.True(Shown(guide));
		Assert.Equal(new Vector2(0.25f, 0f), FaceCell(guide));
		Assert.Contains("UI Source plays one shot Chime", printed);
		AppScene.Run(2f);
		// Turned to 30 degrees by 4 s, growing from 1 to 1.5 over 4-5 s, waving.
		t = scene.manager.chapterPart1.timeCurrent;
		Assert.Equal(30f, guide.transform.rotation.eulerAngles.z, 0.01f);
		// Scale grows 0.5 per second after 4 s, so at t = 4.5 x and y are 1.25 while z stays 1.
		AssertNear(new Vector3(1f + 0.5f * (t - 4f), 1f + 0.5f * (t - 4f), 1f), guide.transform.localScale);
		Assert.True(Body(guide).animation.IsPlaying("wave"));
	}

	[Fact]
	public void JumpingWhilePausedPutsTheObjectsInTheirKeyedState() {
		EnterPartOne();
		AppScene.Click("Play");
		AppScene.Run(1f);
		Assert.True(AppScene.Click("Pause"));
		LbAnimObject guide = Obj("anim_guide"), bubble = Obj("anim_bubble");

		// At 4.55 s the walk has ended at its 3 s end point and the turn is done; the scale is 1 +
		// 0.5 * 0.55 = 1.275.
		scene.manager.chapterPart1.DoJumpToTime(4.55f);
		AssertNear(new Vector3(200f, -150f, -1f), guide.transform.position);
		Assert.Equal(30f, guide.transform.rotation.eulerAngles.z, 0.01f);
		AssertNear(new Vector3(1.275f, 1.275f, 1f), guide.transform.localScale);
		Assert.True(Shown(guide));
		Assert.True(Body(guide).animation.IsPlaying("wave"));
		Assert.Equal(new Vector2(0.5f, -0.25f), FaceCell(guide));
		AssertNear(new Vector3(250f, 4f, -2f), bubble.transform.position);

		// Back at 0.5 s, before the guide's first show, it is hidden again with the idle animation
		// and calm face, and the bubble is hidden too.
		scene.manager.chapterPart1.DoJumpToTime(0.5f);
		Assert.False(Shown(guide));
		Assert.True(Body(guide).animation.IsPlaying("idle"));
		Assert.Equal(new Vector2(0f, 0f), FaceCell(guide));
		Assert.False(bubble.GetComponentInChildren<Renderer>().enabled);
	}

	[Fact]
	public void SavingThenLoadingTheChapterKeepsEveryKey() {
		LbChapterAnim anim = EnterPartOne();
		LbAnimObject guide = Obj("anim_guide");
		// After PrepForReload the guide gets keys at scattered indices, with start and end values
		// that differ, in every list kind the save writes.
		guide.PrepForReload();
		guide.AddPosFromLoad(Pos(0, -300f, -150f, -300f, -150f));
		guide.AddPosFromLoad(Pos(13, -40f, 25f, 60f, -75f));
		guide.AddRotFromLoad(Rot(0, 15f, 15f));
		guide.AddRotFromLoad(Rot(7, 10f, 35f));
		guide.AddScaleFromLoad(Scale(0, 1.2f, 1.2f));
		guide.AddScaleFromLoad(Scale(21, 0.8f, 1.7f));
		guide.AddHiddenFromLoad(Hide(0, HIDDEN));
		guide.AddHiddenFromLoad(Hide(4, SHOWING));
		guide.AddHiddenFromLoad(Hide(33, HIDDEN));
		guide.LoadedState(Image(guide, 9, "guide_wave"));
		guide.AddFaceFromLoad(Face(guide, 12, "face_wink"));
		// The text the save, clear and load must give back unchanged.
		string saved = AllKeys();

		anim.SaveChapterToFile();
		anim.ClearAllObjectStates();
		anim.LoadChapterFromFile(false);

		Assert.Equal(saved, AllKeys());
	}

	[Theory]
	[InlineData(0.1f, false, -50f / 512f, -150f / 384f)]	// older than 0.2: the stored normalized values as they are
	[InlineData(0.2f, false, -50f, -150f)]					// 0.2: normalized to pixels
	[InlineData(0.3f, true, -50f, -150f)]					// 0.3 on: an avatar's viewport point to the avatar camera's world
	[InlineData(0.4f, false, -50f, -150f)]					// 0.3 on: anything else to pixels
	public void LoadingConvertsPositionsAsTheFileVersionSays(float version, bool avatar, float x, float y) {
		LbChapterAnim anim = EnterPartOne();
		LbAnimObject guide = Obj("anim_guide");
		// Set before saving so the row's avatar case is in force when the file is loaded.
		guide.isAvatar = avatar;
		anim.SaveChapterToFile();
		// Only the header record is serialized again, with the row's version; every other record
		// keeps its saved bytes.
		Rewrite(r => {
			LbChapterAnimHeaderInfo header = r as LbChapterAnimHeaderInfo;
			if (header != null) header.dataVersionNumber = version;
			return header != null;
		});
		anim.ClearAllObjectStates();
		anim.LoadChapterFromFile(false);

		// With version 0.1 the numbers come back as stored: -50/512 ≈ -0.098 and -150/384 ≈
		// -0.391, so the file holds the key's start divided by 512 and by 384.
		LbAnimStatePosition key = (LbAnimStatePosition)guide.positions.Find(s => s.timeIndex == 20);
		AssertNear(new Vector3(x, y, -1f), key.startValue);
	}

	[Fact]
	public void RecordsUnderUnknownNamesAreSkippedAndTheRestLoads() {
		LbChapterAnim anim = EnterPartOne();
		string bubbleKeys = Keys(Obj("anim_bubble"));
		anim.SaveChapterToFile();
		// Guide's records now belong to an object the scene lacks; the background's dusk to an image it lacks.
		Rewrite(r => {
			ObjInfo info = r as ObjInfo;
			LbAnimStateImage image = r as LbAnimStateImage;
			if (info != null && info.uniqueObjName == "anim_guide") info.uniqueObjName = "anim_ghost";
			else if (image != null && image.uniqueName == "color_dusk") image.uniqueName = "color_unknown";
			else return false;
			return true;
		});
		anim.ClearAllObjectStates();
		anim.LoadChapterFromFile(false);

		LbAnimObject guide = Obj("anim_guide");
		// With its records skipped the guide is not used in the chapter and has a single position
		// key, while the bubble loads exactly as saved.
		Assert.False(guide.isUsedThisChapter);
		Assert.Single(guide.positions);
		Assert.Equal(bubbleKeys, Keys(Obj("anim_bubble")));
		// color_01 keeps only its dawn key; the renamed dusk key was dropped.
		LbAnimStateImage only = Assert.Single(Obj("color_01").imageStates) as LbAnimStateImage;
		Assert.Equal("color_dawn", only.uniqueName);
	}

	[Fact]
	public void TransformsFollowTheKeysAtBetweenAndAfterThem() {
		EnterPartOne();
		LbAnimObject guide = Obj("anim_guide");
		// Keys at indices 10 and 11 start at 1.0 s and 1.1 s; PostReloadCleanup runs before any
		// jump.
		guide.PrepForReload();
		guide.AddPosFromLoad(Pos(10, 0f, 0f, 100f, 40f));
		guide.AddPosFromLoad(Pos(11, 100f, 40f, 200f, 80f));
		guide.AddRotFromLoad(Rot(10, 0f, 90f));
		guide.AddScaleFromLoad(Scale(10, 1f, 2f));
		guide.AddHiddenFromLoad(Hide(0, SHOWING));
		guide.PostReloadCleanup();

		// At a key: its start.
		guide.DoJumpToTime(1.0f);
		AssertNear(new Vector3(0f, 0f, -1f), guide.transform.position);
		Assert.Equal(0f, guide.transform.rotation.eulerAngles.z, 0.01f);
		AssertNear(new Vector3(1f, 1f, 1f), guide.transform.localScale);
		// Halfway through its 0.1 s slice: halfway to its end; the key in the very next slice does not bend the path.
		guide.DoJumpToTime(1.05f);
		// At 1.05 s: (0, 0) to (100, 40) gives (50, 20), rotation 0 to 90 gives 45, scale 1 to 2
		// gives 1.5.
		AssertNear(new Vector3(50f, 20f, -1f), guide.transform.position);
		Assert.Equal(45f, guide.transform.rotation.eulerAngles.z, 0.01f);
		AssertNear(new Vector3(1.5f, 1.5f, 1f), guide.transform.localScale);
		// After the last key: its end holds.
		guide.DoJumpToTime(1.5f);
		// Position holds index 11's end (200, 80); rotation and scale have one key each and hold
		// its end, 90 and 2.
		AssertNear(new Vector3(200f, 80f, -1f), guide.transform.position);
		Assert.Equal(90f, guide.transform.rotation.eulerAngles.z, 0.01f);
		AssertNear(new Vector3(2f, 2f, 1f), guide.transform.localScale);
	}

	[Fact]
	public void ShowingAtTheFirstFrameAndResettingTheScaleKeyTheObjectForPlayback() {
		EnterPartOne();
		LbAnimObject guide = Obj("anim_guide");
		guide.PrepForReload();
		guide.AddPosFromLoad(Pos(10, 0f, 0f, 100f, 40f));
		guide.AddHiddenFromLoad(Hide(0, HIDDEN));
		guide.PostReloadCleanup();
		// The guide is hidden at index 0; after showing it at frame 0, a later jump must still
		// move it along its key, to (50, 20) at 1.05 s.
		guide.DoJumpToTime(0f);
		guide.DoDevShowObject();
		guide.DoJumpToTime(1.05f);
		AssertNear(new Vector3(50f, 20f, -1f), guide.transform.position);

		// Scaling to the screen and then resetting gives (2, 2, 1) times the original scale,
		// component by component.
		guide.SetScaleToScreen(new Vector3(2f, 2f, 1f));
		guide.DevScaleDefault();
		AssertNear(Vector3.Scale(new Vector3(2f, 2f, 1f), guide.originalScale), guide.transform.localScale);
	}

	[Fact]
	public void VisibilityImageAndFaceStepToEachKeyAndHoldUntilTheNext() {
		EnterPartOne();
		LbAnimObject guide = Obj("anim_guide");
		guide.PrepForReload();
		guide.AddHiddenFromLoad(Hide(0, HIDDEN));
		guide.AddHiddenFromLoad(Hide(10, SHOWING));
		guide.AddHiddenFromLoad(Hide(20, HIDDEN));
		guide.LoadedState(Image(guide, 0, "guide_idle"));
		guide.LoadedState(Image(guide, 10, "guide_wave"));
		guide.AddFaceFromLoad(Face(guide, 0, "face_calm"));
		guide.AddFaceFromLoad(Face(guide, 15, "face_wink"));
		guide.PostReloadCleanup();

		// At 1.25 s the show and wave keys of index 10 (1.0 s) hold, and the calm face of index 0
		// still holds until the wink at index 15 (1.5 s); index 20 (2.0 s) hides the guide again.
		guide.DoJumpToTime(1.25f);
		Assert.True(Shown(guide));
		Assert.True(Body(guide).faceMaterialRenderer.enabled);
		Assert.True(Body(guide).renderers[0].enabled);
		Assert.True(Body(guide).animation.IsPlaying("wave"));
		Assert.Equal(new Vector2(0f, 0f), FaceCell(guide));
		guide.DoJumpToTime(1.75f);
		Assert.Equal(new Vector2(0.5f, -0.25f), FaceCell(guide));
		guide.DoJumpToTime(2.5f);
		Assert.False(Shown(guide));
		Assert.False(Body(guide).faceMaterialRenderer.enabled);
		// Back before the keys: the lists are searched again from their start.
		guide.DoJumpToTime(0.3f);
		Assert.False(Shown(guide));
		Assert.True(Body(guide).animation.IsPlaying("idle"));
		Assert.Equal(new Vector2(0f, 0f), FaceCell(guide));
	}
}
