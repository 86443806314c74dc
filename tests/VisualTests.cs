using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The chapters' visuals, run through their chapters as a user reaches them in the app's scene.</summary>
public class VisualTests : AppTest {
	/// <summary>Browses right to the chapter, enters it and waits for the play button.</summary>
	void Enter(string chapter, int rightClicks) {
		for (int i = 0; i < rightClicks; i++) Assert.True(AppScene.Click("Right"));
		Assert.True(AppScene.Click(chapter));
		AppScene.Run(4f);
	}
	static void AssertColor(Color expected, Color actual) {
		Assert.Equal(expected.r, actual.r, 3);
		Assert.Equal(expected.g, actual.g, 3);
		Assert.Equal(expected.b, actual.b, 3);
		Assert.Equal(expected.a, actual.a, 3);
	}
	static float Spread(Vector2[] points) {
		return points.Max(p => p.x) - points.Min(p => p.x) + points.Max(p => p.y) - points.Min(p => p.y);
	}

	// ---- the menu background (menuReadyFastChapter) ----

	[Fact]
	public void MenuBackgroundSpinsTheSelectedChaptersShapeAfterADragAndSlowsDown() {
		Start();
		MeMenuBackgroundAnim1 menu = (MeMenuBackgroundAnim1)mm.menuReadyFastChapter.visualDefault;
		VectorPoints points = menu.animShapes.First(s => s.whichChapterItAppliesTo == MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE).theInsidePoints;
		Assert.Equal(new Vector3(512f, 384f, 0f), points.drawTransform.position);
		Assert.Equal(0f, points.drawTransform.eulerAngles.z, 3);

		// A quarter turn counter-clockwise around the screen centre.
		Assert.True(AppScene.Drag("Menu Drag Control", new Vector3(812f, 384f, 0f), new Vector3(512f, 684f, 0f)));
		AppScene.Run(1f);
		float firstSecond = points.drawTransform.eulerAngles.z;
		AppScene.Run(1f);
		float secondSecond = points.drawTransform.eulerAngles.z - firstSecond;
		Assert.InRange(firstSecond, 20f, 180f);
		Assert.InRange(secondSecond, 1f, firstSecond * 0.9f);
	}

	[Fact]
	public void MenuBackgroundDrawsOnlyTheShapeOfTheChapterSelected() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE);
		MeMenuBackgroundAnim1 menu = (MeMenuBackgroundAnim1)mm.menuReadyFastChapter.visualDefault;
		VectorPoints one = menu.animShapes.First(s => s.whichChapterItAppliesTo == MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE).theInsidePoints;
		VectorPoints two = menu.animShapes.First(s => s.whichChapterItAppliesTo == MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO).theInsidePoints;
		Assert.True(one.active);
		Assert.False(two.active);
		Assert.Equal(0, two.drawCount);

		AppScene.Click("Right");
		AppScene.Run(1f);
		int oneDraws = one.drawCount, twoDraws = two.drawCount;
		AppScene.Run(1f);
		Assert.False(one.active);
		Assert.Equal(oneDraws, one.drawCount);
		Assert.True(two.active);
		Assert.InRange(two.drawCount - twoDraws, 55, 65);
	}

	[Fact]
	public void MenuBackgroundFadesItsParticlesWhenAChapterIsChosenAndIsTornDownWhenItStarts() {
		Start();
		MeMenuBackgroundAnim1 menu = (MeMenuBackgroundAnim1)mm.menuReadyFastChapter.visualDefault;
		MeMenuBackgroundAnimShape shape = menu.animShapes.First(s => s.whichChapterItAppliesTo == MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE);
		VectorPoints points = shape.theInsidePoints;
		VectorPoints fade = menu.textureFadePoints;

		// The explosion lasts 2.5 s; the particles fade out over half of it.
		AppScene.Click("Part1");
		AppScene.Run(0.625f);
		Assert.All(points.colors, c => Assert.InRange(c.a, 0.47f, 0.53f));
		AppScene.Run(1f);
		Assert.All(points.colors, c => Assert.Equal(0f, c.a));
		Assert.Equal(6.25f / 255f, fade.color.a, 4);

		AppScene.Run(1.5f);
		Assert.Same(mm.chapterPart1, mm.GetCurrentChapter());
		Assert.True(points.isDestroyed);
		Assert.Null(shape.theInsidePoints);
		Assert.True(fade.isDestroyed);
		Assert.Null(menu.textureFadePoints);
	}

	[Fact]
	public void MenuBackgroundShapeWithoutColoursDrawsInTheDefaultsWhenTheMenuComesBack() {
		Start();
		MeMenuBackgroundAnimShape shape = ((MeMenuBackgroundAnim1)mm.menuReadyFastChapter.visualDefault).animShapes.First(s => s.whichChapterItAppliesTo == MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE);
		shape.colors = new Color[0];
		shape.alternateColors = new Color[0];
		Enter("Part1", 0);
		AppScene.Click("Back");
		AppScene.Run(4f);
		Assert.True(mm.IsCurrentlyMainMenu());
		AssertColor(Color.white, shape.colorCurrent);
		Assert.True(shape.theInsidePoints.drawCount > 0);
	}

	// ---- MeCircles1 (Part 1) ----

	[Fact]
	public void CirclesTurnAroundTheScreenCentreAndStepThroughTheirColoursOverTheChapter() {
		Start();
		Enter("Part1", 0);
		MeCirclesBlendShape circle = ((MeCircles1)mm.chapterPart1.visualDefault).circles[0];
		// Five steps over the chapter for four colours: the last is held for the last two.
		float step = mm.chapterPart1.maxComputedLength / (circle.colors.Length + 1);
		Assert.True(AppScene.Click("Play"));
		float played = 0f;
		for (int i = 0; i <= circle.colors.Length; i++) {
			AppScene.Run((i + 0.5f) * step - played);
			played = (i + 0.5f) * step;
			AssertColor(circle.colors[Mathf.Min(i, circle.colors.Length - 1)], circle.colorCurrent);
			Transform drawn = circle.theInsidePoints.drawTransform;
			Assert.Equal(new Vector3(512f, 384f, 0f), drawn.position);
			Assert.Equal(360f - 10f * played, drawn.eulerAngles.z, 1);
		}
		Assert.Same(mm.chapterPart1, mm.GetCurrentChapter());
	}

	[Fact]
	public void CirclesFreezeWhilePausedDrawingOffscreenAndAreDestroyedAfterBack() {
		Start();
		Enter("Part1", 0);
		MeCircles1 visual = (MeCircles1)mm.chapterPart1.visualDefault;
		MeCirclesBlendShape circle = visual.circles[0];
		AppScene.Click("Play");
		AppScene.Run(2f);
		Assert.Same(visual.renderTexture, Vector.GetCamera().targetTexture);

		AppScene.Click("Pause");
		VectorPoints points = circle.theInsidePoints;
		Vector2[] drawn = (Vector2[])points.drawnPoints.Clone();
		float angle = points.drawTransform.eulerAngles.z;
		int draws = points.drawCount;
		AppScene.Run(1f);
		Assert.Same(visual.renderTextureOffscreen, Vector.GetCamera().targetTexture);
		Assert.Equal(draws, points.drawCount);
		Assert.Equal(drawn, points.drawnPoints);
		Assert.Equal(angle, points.drawTransform.eulerAngles.z);

		AppScene.Click("Back");
		AppScene.Run(1.1f);
		Assert.True(mm.IsCurrentlyMainMenu());
		Assert.True(points.isDestroyed);
		Assert.Null(circle.theInsidePoints);
	}

	[Fact]
	public void CirclesDrawnAsLinesKeepTheCameraOnTheScreenThroughPausesAndResolutionChanges() {
		Start();
		Enter("Part1", 0);
		// The chapter switches to a circles visual turned down to line drawing.
		MeCircles1 visual = (MeCircles1)mm.chapterCredits.visualDefault;
		visual.visualIntensity = MeVisualBase.meIntensity.LOW;
		mm.chapterPart1.ChangeCurVisual(visual);
		AppScene.Click("Play");
		AppScene.Run(1f);
		Assert.Null(Vector.GetCamera().targetTexture);
		Screen.width = 800;
		Screen.height = 600;
		AppScene.Run(1f);
		Assert.Null(Vector.GetCamera().targetTexture);
		Assert.True(visual.circles[0].theInsidePoints.drawCount > 0);
	}

	// ---- MeVectors1 (Part 2) ----

	[Fact]
	public void VectorsFadeTheirFirstShapeInFromOnePointBlendingTheFirstTwoColours() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE);
		// The shapes are random: a fixed seed makes the spread-out shape the same on every run.
		Random.seed = 7;
		Enter("Part2", 1);
		MeLineBlendShape line = ((MeVectors1)mm.chapterPart2.visualDefault).lines[0];
		AppScene.Click("Play");
		AppScene.Run(1f / 60f);
		Assert.InRange(Spread(line.thePoints.drawnPoints), 0f, 1f);

		// Halfway through the 1.5 s fade-in.
		AppScene.Run(0.75f - 1f / 60f);
		Color half = Color.Lerp(line.colors[0], line.colors[1], 0.5f);
		half.a = 0.5f;
		AssertColor(half, line.thePoints.color);

		AppScene.Run(0.7f);
		Assert.InRange(line.thePoints.color.a, 0.95f, 1f);
		Assert.InRange(Spread(line.thePoints.drawnPoints), 20f, 2000f);
	}

	[Fact]
	public void VectorsWithOneColourDrawInIt() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE);
		MeLineBlendShape line = ((MeVectors1)mm.chapterPart2.visualDefault).lines[0];
		line.colors = new Color[] { Color.red };
		Enter("Part2", 1);
		AppScene.Click("Play");
		AppScene.Run(2f);
		AssertColor(Color.red, line.thePoints.color);
	}

	[Fact]
	public void VectorsAreDestroyedAfterBack() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE);
		Enter("Part2", 1);
		MeLineBlendShape line = ((MeVectors1)mm.chapterPart2.visualDefault).lines[0];
		AppScene.Click("Play");
		AppScene.Run(2f);
		VectorPoints points = line.thePoints;
		Transform drawn = points.drawTransform;
		AppScene.Click("Pause");
		AppScene.Click("Back");
		AppScene.Run(1.1f);
		Assert.True(mm.IsCurrentlyMainMenu());
		Assert.True(points.isDestroyed);
		Assert.Null(line.thePoints);
		Assert.Null(line.theLine);
		Assert.True(drawn == null);
	}

	// ---- MeVisualParticles (Part 3) ----

	[Fact]
	public void ParticlesCopyTheirPrefabWhenPartThreeOpensAndEmitOnlyWhilePlaying() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE);
		Enter("Part3", 2);
		ParticleEmitter emitter = (ParticleEmitter)Object.FindObjectsOfType(typeof(ParticleEmitter)).Single();
		Assert.Equal("Particles(Clone)", emitter.name);
		Assert.False(emitter.enabled);

		AppScene.Click("Play");
		AppScene.Run(2f);
		Assert.True(emitter.enabled);
		Assert.Equal(2f, mm.chapterPart3.visualDefault.timeCurrent, 3);

		AppScene.Click("Pause");
		Assert.False(emitter.enabled);
	}

	[Fact]
	public void ParticlesCopyIsDestroyedAfterBack() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE);
		Enter("Part3", 2);
		ParticleEmitter emitter = Object.FindObjectOfType<ParticleEmitter>();
		AppScene.Click("Play");
		AppScene.Run(1f);
		AppScene.Click("Pause");
		AppScene.Click("Back");
		AppScene.Run(1.1f);
		Assert.True(mm.IsCurrentlyMainMenu());
		Assert.True(emitter == null);
		Assert.Empty(Object.FindObjectsOfType(typeof(ParticleEmitter)));
	}

	// ---- MePlaneShader (Bonus 1) ----

	[Fact]
	public void PlaneShaderFeedsTheFlatPlaneItsElapsedAndSineTime() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		Enter("Bonus1", 3);
		Renderer plane = GameObject.FindGameObjectWithTag("FlatPlane").renderer;
		Assert.True(plane.enabled);
		Assert.Equal("PlaneShader", plane.material.shader.name);

		AppScene.Click("Play");
		AppScene.Run(4f);
		Assert.Equal(4f / 20f, plane.material.GetFloat("_ElapsedTime"), 4);
		Assert.Equal(Mathf.Sin(4f / 8f), plane.material.GetFloat("_ElapsedSinTime"), 4);
	}

	// ---- MeVisualCredits (Credits, beside its default MeCircles1) ----

	MeVisualCredits EnterCredits() {
		Start(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		Enter("Credits", 0);
		return (MeVisualCredits)((MeditationCredits)mm.chapterCredits).creditsVisual;
	}

	[Fact]
	public void CreditsPanelRisesFromBelowTheScreenAtNinetyPixelsASecond() {
		MeVisualCredits credits = EnterCredits();
		Transform panel = credits.uiCreditsPanelHD.transform;
		Assert.True(credits.uiCreditsPanelHD.IsShowing);
		Assert.Equal(-768f / 2f - 100f, panel.position.y, 3);

		AppScene.Click("Play");
		AppScene.Run(3f);
		Assert.Equal(-484f + 90f * 3f, panel.position.y, 2);
		Assert.Equal("Credits_Voice_A", mm.voiceAudioSource.clip.name);
		Assert.True(mm.musicAudioSource.isPlaying);
		Assert.True(((MeCircles1)mm.chapterCredits.visualDefault).circles[0].theInsidePoints.drawCount > 0);
	}

	[Fact]
	public void CreditsPanelHoldsWhilePausedAndGoesBackHiddenAfterBack() {
		MeVisualCredits credits = EnterCredits();
		Transform panel = credits.uiCreditsPanelHD.transform;
		AppScene.Click("Play");
		AppScene.Run(1f);
		AppScene.Click("Pause");
		float y = panel.position.y;
		AppScene.Run(1f);
		Assert.Equal(y, panel.position.y);

		AppScene.Click("Back");
		AppScene.Run(1.1f);
		Assert.True(mm.IsCurrentlyMainMenu());
		Assert.False(credits.uiCreditsPanelHD.IsShowing);
		Assert.Equal(-484f, panel.position.y, 3);
	}
}
