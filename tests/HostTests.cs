/*
 * Drives the app's playback controls through the built scene and checks what the manager, chapter
 * and GUI report: play and pause with the elapsed time, restart and back to the menu, seeking
 * while paused and which voice clip then plays, switching the music mid-chapter, and part 2
 * unlocking across a restart. Each test starts the app with AppTest.Start and then enters part 1.
 */
using UnityEngine;
using Xunit;

/// <summary>The host's jobs, run through the scene builder as the program runs them.</summary>
public class HostTests : AppTest {

	/// <summary>
	/// Must follow Start, whose menu holds the Part1 button; 4 s lets the chapter come up.
	/// </summary>
	void EnterPartOne() {
		Assert.True(AppScene.Click("Part1"));
		AppScene.Run(4f);
	}

	[Fact]
	public void PlayThenPauseShowsTheElapsedTime() {
		Start();
		EnterPartOne();
		Assert.True(AppScene.Click("Play"));
		Assert.True(scene.manager.voiceAudioSource.isPlaying || scene.manager.musicAudioSource.isPlaying);
		AppScene.Run(5f);
		Assert.True(AppScene.Click("Pause"));
		// Five seconds of play read as minutes and seconds.
		Assert.Equal("0:05", scene.gui.meditationTimerButton.Text);
		Assert.True(scene.manager.IsPaused());
	}

	[Fact]
	public void RestartRewindsAndBackReturnsToTheMenu() {
		Start();
		EnterPartOne();
		AppScene.Click("Play");
		AppScene.Run(3f);
		AppScene.Click("Pause");
		Assert.True(AppScene.Click("Restart"));
		Assert.True(scene.manager.GetCurrentChapter().timeCurrent < 0.1f);
		AppScene.Click("Pause");
		Assert.True(AppScene.Click("Back"));
		AppScene.Run(4f);
		Assert.True(scene.manager.IsCurrentlyMainMenu());
		Assert.True(scene.gui.mainMenuPanel.IsShowing);
	}

	[Fact]
	public void SeekingWhilePausedPlaysTheVoiceFromThere() {
		Start();
		EnterPartOne();
		MeditationBase part1 = scene.manager.chapterPart1;
		// Past the end: the last segment plays once, from its start.
		AppScene.Click("Play");
		AppScene.Run(1f);
		AppScene.Click("Pause");
		part1.DoJumpToTime(part1.maxComputedLength);
		string played = Printed(() => { AppScene.Click("Play"); AppScene.Run(7f); });
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(played, "Voice Source plays Part1_Voice_B"));
		Assert.DoesNotContain("Part1_Voice_A", played);

		// Back from after the voice's end while the music goes on: the voice plays on from there.
		Engine.Reset();
		// A second scene is built within the same test after the reset, so part1 is read again
		// from the new manager.
		Start();
		EnterPartOne();
		part1 = scene.manager.chapterPart1;
		AppScene.Click("Play");
		AppScene.Run(11.5f);
		AppScene.Click("Pause");
		// After 11.5 s the voice track has completely finished, the case the jump back to 1 s is
		// meant to cover.
		Assert.True(part1.voiceTrackCurrent.isCompletelyFinished);
		part1.DoJumpToTime(1f);
		Assert.Contains("Voice Source plays Part1_Voice_B", Printed(() => { AppScene.Click("Play"); AppScene.Run(5f); }));
	}

	[Fact]
	public void SwitchingTheMusicKeepsTheVoicePlaying() {
		Start();
		EnterPartOne();
		AppScene.Click("Play");
		AppScene.Run(1f);
		scene.manager.chapterPart1.ChangeCurMusic(scene.manager.chapterPart2.musicDefault);
		Assert.Equal("Part2_Music", scene.manager.musicAudioSource.clip.name);
		Assert.True(scene.manager.voiceAudioSource.isPlaying);
		Assert.Equal("Part1_Voice_A", scene.manager.voiceAudioSource.clip.name);
	}

	[Fact]
	public void PartTwoStaysUnlockedOnTheNextStart() {
		Start();
		EnterPartOne();
		AppScene.Click("Play");
		// FLE_PREFS_DIR still points at this test's folder, so the second Start reads what the
		// first run stored and lists two chapters.
		Engine.Reset();
		Start();
		Assert.Equal(2, scene.gui.menuChapterSelectList.Count);
		Assert.NotNull(AppScene.Control("Part2"));
	}
}
