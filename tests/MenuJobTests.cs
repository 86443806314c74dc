using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu and chapter jobs, run through the scene builder as the program runs them.</summary>
public class MenuJobTests : AppTest {
	/// <summary>
	/// Event ids of every queued event, in queue order.
	/// </summary>
	static string[] Events() { return GA_Queue.Items.Select(i => (string)i.Fields["event_id"]).ToArray(); }
	void Enter(string chapter) {
		Assert.True(AppScene.Click(chapter));
		AppScene.Run(4f);
	}

	[Fact]
	public void FirstStartIsRecordedAndAVersionChangeIsNoticedNextTime() {
		Start();
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_STARTEDAPP_DONE, 0));
		Assert.Equal("0.2", PlayerPrefs.GetString(MeUtils.PLAYER_PREF_LAST_VERSION_RUN, ""));
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_HEADPHONES_DONE, 0));
		Assert.Contains("2.0:1st Start of App", Events());

		// With an older stored version, the next start reports a change and does not log a first
		// start again.
		PlayerPrefs.SetString(MeUtils.PLAYER_PREF_LAST_VERSION_RUN, "0.1");
		Engine.Reset();
		// Cleared so the second check sees only the second start's events.
		GA_Queue.Items.Clear();
		Start();
		Assert.True(mm.versionWasChangedSinceLastRun);
		Assert.DoesNotContain("2.0:1st Start of App", Events());
	}

	[Fact]
	public void DeviceClassComesFromTheScreenAndOnlyTheLiveCopyActs() {
		Start();
		// These values come from Fresh's 1024×768 screen.
		Assert.Equal(MeUtils.DeviceType.IPAD1_OR_BETTER, MeUtils.currentDeviceType);
		Assert.Equal(MeMainGUI.GUI_RES.HD, scene.gui.desiredGuiRes);
		foreach (var (width, height, device, res) in new[] {
			(480, 320, MeUtils.DeviceType.IPHONE_OLD, MeMainGUI.GUI_RES.LOWRES),
			(2048, 1536, MeUtils.DeviceType.IPAD3, MeMainGUI.GUI_RES.TWO_X) }) {
			// Engine.Reset inside the loop gives each screen size its own start; the preferences
			// stay.
			Engine.Reset();
			Screen.width = width;
			Screen.height = height;
			// All three parts are marked done so the menu shows everything.
			Start(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
			Assert.Equal(device, MeUtils.currentDeviceType);
			Assert.Equal(res, scene.gui.desiredGuiRes);
			Assert.True(scene.gui.mainMenuPanel.IsShowing);
			Assert.Contains("Part1 [Part 1]", AppScene.Screen(scene));
			// The high-resolution menu copy stays inactive and hidden; only the live panel
			// answers.
			Assert.False(mm.highresMainMenuPanel.activeInHierarchy);
			Assert.False(mm.highresMainMenuPanel.GetComponent<UIBistateInteractivePanel>().IsShowing);

			AppScene.Run(8f);
			Enter("Credits");
			Assert.Contains("OpenURL http://www.feedback.example", Printed(() => AppScene.Click("Website")));
		}
	}

	[Fact]
	public void MenuListsOnlyUnlockedChaptersWithDotsArrowsAndExtras() {
		Done(MeUtils.PLAYER_PREF_PART1_DONE);
		Start();
		// With only Part 1 done, Part 1 and Part 2 are listed and Part 3 is not.
		Assert.Equal(2, scene.gui.menuChapterSelectList.Count);
		Assert.Null(AppScene.Control("Part3"));
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE, mm.curUIChapterSelection.chapterType);
		Assert.Contains("Part2 [Part 2]", AppScene.Screen(scene));
		Assert.Equal(2, scene.gui.gigisLevelDots.numDotsToShow);
		Assert.Equal(0, scene.gui.gigisLevelDots.whichDotIsActiveZeroBased);
		Assert.False(AppScene.IsShowing(scene.gui.chapterSelectLeftButton));
		Assert.True(AppScene.IsShowing(scene.gui.chapterSelectRightButton));
		// More and Credits stay hidden until all three parts are done; then nine entries are
		// listed.
		Assert.False(AppScene.IsShowing(scene.gui.menuMoreButton));
		Assert.False(AppScene.IsShowing(scene.gui.menuCreditsButton));

		Done(MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		Engine.Reset();
		Start();
		Assert.Equal(9, scene.gui.menuChapterSelectList.Count);
		Assert.True(AppScene.IsShowing(scene.gui.menuMoreButton));
		Assert.True(AppScene.IsShowing(scene.gui.menuCreditsButton));
	}

	[Fact]
	public void BrowsingStepsOverUnlockedChaptersAndStopsAtTheEnds() {
		Done(MeUtils.PLAYER_PREF_PART1_DONE);
		Start();
		AppScene.Click("Right");
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO, mm.curUIChapterSelection.chapterType);
		Assert.Equal(1, scene.gui.gigisLevelDots.whichDotIsActiveZeroBased);
		// At the last unlocked chapter the right button no longer answers.
		Assert.False(AppScene.Click("Right"));
		string printed = Printed(() => { Engine.Key(KeyCode.RightArrow, false, false); AppScene.Run(0.1f); });
		// The arrow key at the end logs the failed lookup and leaves the selection alone.
		Assert.Contains("found NO CHAPTERS MATCHING[3]", printed);
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO, mm.curUIChapterSelection.chapterType);
		Engine.Key(KeyCode.LeftArrow, false, false);
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.CHAPTER_ONE, mm.curUIChapterSelection.chapterType);
		// A leftward drag of 300 px steps to the next chapter.
		Assert.True(AppScene.Drag("Chapter List", new Vector3(600, 400, 0), new Vector3(300, 400, 0)));
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO, mm.curUIChapterSelection.chapterType);
	}

	[Fact]
	public void EnteringAChapterExplodesItsButtonThenShowsThePlayButton() {
		Start();
		// Part 2 is still locked, so its button does not answer.
		Assert.False(AppScene.Click("Part2"));
		string printed = Printed(() => {
			AppScene.Click("Part1");
			AppScene.Run(0.5f);
			// Half a second in, the fast-entry chapter is current and the menu is gone.
			Assert.Same(mm.menuReadyFastChapter, mm.GetCurrentChapter());
			Assert.False(scene.gui.mainMenuPanel.IsShowing);
			AppScene.Run(3.5f);
		});
		Assert.Contains("plays one shot Jingle", printed);
		Assert.Same(mm.chapterPart1, mm.GetCurrentChapter());
		Assert.True(mm.IsPaused());
		Assert.True(scene.gui.meditationPanel.IsShowing);
		Assert.True(AppScene.IsShowing(scene.gui.playButton));
	}

	[Fact]
	public void FirstPlayUnlocksTheNextAndLogsStartedOnce() {
		Start();
		Enter("Part1");
		AppScene.Click("Play");
		AppScene.Click("Pause");
		// Play pressed twice still logs "Started" once and unlocks only the next chapter.
		AppScene.Click("Play");
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0));
		Assert.True(mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO]);
		Assert.False(mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_THREE]);
		Assert.Single(Events(), "2.0:Started Part 1");
	}

	[Fact]
	public void FinishingAChapterRecordsItAndAdvancesTheSelection() {
		Start();
		Enter("Part1");
		AppScene.Click("Play");
		// 17 s covers Part 1 to its end and the way back to the menu.
		AppScene.Run(17f);
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART1_DONE, 0));
		Assert.Contains("2.0:1st Finish Part 1", Events());
		Assert.True(mm.IsCurrentlyMainMenu());
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO, mm.curUIChapterSelection.chapterType);
	}

	[Fact]
	public void BackCountsAsFinishedOnlyWithinTenSecondsOfTheEnd() {
		Start();
		Enter("Part1");
		AppScene.Click("Play");
		AppScene.Run(1f);
		AppScene.Click("Pause");
		// A 20 s length at 1 s in leaves 19 s, too far from the end to count.
		mm.GetCurrentChapter().maxComputedLength = 20f;
		AppScene.Click("Back");
		AppScene.Run(4f);
		Assert.DoesNotContain("2.0:Finished Part 1", Events());
		Assert.True(scene.gui.mainMenuPanel.IsShowing);

		Enter("Part1");
		AppScene.Click("Play");
		// On the second entry, Back at 3 s is counted as a finish, and the first finish is
		// recorded.
		AppScene.Run(3f);
		AppScene.Click("Pause");
		AppScene.Click("Back");
		AppScene.Run(4f);
		Assert.Contains("2.0:Finished Part 1", Events());
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_FIRSTTIME_PART1_DONE, 0));
	}

	[Fact]
	public void ReviewMoreAndWebsitesOpenTheirPages() {
		Done(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		// The device model picks the store links that Review and More open.
		SystemInfo.deviceModel = "Amazon Kindle Fire";
		Start();
		string printed = Printed(() => { AppScene.Click("Review"); AppScene.Click("More"); });
		// Carriage returns are stripped and the match ends at the newline, so the Review link is
		// matched alone, without the &showAll=1 that More adds.
		Assert.Contains("OpenURL amzn://apps/android?asin=YOUR_AMAZON_ASIN\n", printed.Replace("\r", ""));
		Assert.Contains("OpenURL amzn://apps/android?asin=YOUR_AMAZON_ASIN&showAll=1", printed);
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_REVIEW, 0));
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_MORE, 0));
		Assert.Contains("Amazon:Yay - Reviewed", Events());

		AppScene.Run(8f);
		Enter("Credits");
		AppScene.Click("Play");
		printed = Printed(() => { AppScene.Click("Website Kevin Macleod"); AppScene.Click("Website Dan OConnor"); });
		Assert.Contains("OpenURL http://incompetech.com", printed);
		// Only the first of the two website buttons opens a page.
		Assert.DoesNotContain("songwriter", printed);
		AppScene.Run(10f);
		Assert.Contains("OpenURL mailto:meditations_feedback@feedback.example", Printed(() => AppScene.Click("Feedback")));
	}

	[Fact]
	public void FirstFinishOfBonusThreeAsksForAReviewLater() {
		Done(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		Start();
		Enter("Bonus3");
		AppScene.Click("Play");
		// No popup through 14 s of play; by 18 s it has shown.
		string printed = Printed(() => AppScene.Run(14f));
		Assert.DoesNotContain("Rate-us popup", printed);
		printed = Printed(() => AppScene.Run(4f));
		Assert.Contains("Rate-us popup: title \"Enjoying Great Marriage?\"", printed);
	}

	[Fact]
	public void InterstitialShowsOnlyAfterTheWaitAndAChapterVisit() {
		Start();
		Enter("Part1");
		string early = Printed(() => { AppScene.Click("Back"); AppScene.Run(4f); });
		Assert.DoesNotContain("interstitial shown", early);
		// 15 s more passes the wait. The next visit then shows the ad once, and the visit after it
		// does not.
		AppScene.Run(15f);
		Enter("Part1");
		string late = Printed(() => { AppScene.Click("Back"); AppScene.Run(4f); });
		Assert.Contains("interstitial shown", late);
		Enter("Part1");
		string again = Printed(() => { AppScene.Click("Back"); AppScene.Run(4f); });
		Assert.DoesNotContain("interstitial shown", again);
	}

	[Fact]
	public void AMeditationWithoutAChapterEntryFillsTheScreenInBlackThenShowsPlay() {
		Start();
		AppScene.Click("Part1");
		AppScene.Run(4f);
		AppScene.Click("Back");
		AppScene.Run(4f);
		// Setting menuReadyMeditation directly skips the chapter entry, so the black fill covers
		// the change instead.
		mm.menuReadyMeditation = mm.chapterPart2;
		scene.gui.DoMedReadyPressed();
		AppScene.Run(0.5f);
		Assert.Equal(Color.black, mm.fillScreenFromMainMenuControl.drawColor);
		AppScene.Run(3.5f);
		Assert.Same(mm.chapterPart2, mm.GetCurrentChapter());
		Assert.True(AppScene.IsShowing(scene.gui.playButton));
	}

	[Fact]
	public void FourQuickTitleTapsStepTheSecretResetAndSlowTapsDoNothing() {
		Start();
		// Taps a second apart never add up; four in a row with no time between them step the
		// reset.
		for (int i = 0; i < 4; i++) { AppScene.Click("Title"); AppScene.Run(1f); }
		Assert.Equal(0, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0));
		for (int i = 0; i < 4; i++) AppScene.Click("Title");
		// One step leaves Part 1 done and Part 2 not.
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0));
		Assert.Equal(0, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART2_DONE, 0));
		Assert.Contains("2.0:Secret Reset Meditations", Events());
	}

	[Fact]
	public void IdleMenuAfterPartThreeGoesPlayfulUntilTheEndButtonIsTapped() {
		Done(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		Start();
		// After 26 s idle on the menu with all parts done, playful mode starts and hides the
		// chapter buttons.
		AppScene.Run(26f);
		Assert.True(AppScene.IsShowing(scene.gui.menuEndPlayfulModeButton));
		Assert.False(AppScene.IsShowing(AppScene.Control("Part1")));
		Assert.True(AppScene.Click("End Playful"));
		AppScene.Run(3f);
		Assert.False(AppScene.IsShowing(scene.gui.menuEndPlayfulModeButton));
		Assert.True(AppScene.IsShowing(AppScene.Control("Part1")));
	}

	[Fact]
	public void BuyUnlocksNothingOnTheDeviceBuild() {
		Done(MeUtils.PLAYER_PREF_PART1_DONE, MeUtils.PLAYER_PREF_PART2_DONE, MeUtils.PLAYER_PREF_PART3_DONE);
		Start();
		AppScene.Click("Buy");
		AppScene.Run(1f);
		// Tapping Buy does not unlock anything on this build; UnlockBonusContent is what sets the
		// pref and selects Bonus 1.
		Assert.Equal(0, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_PURCHASEDBONUS, 0));
		Assert.False(AppScene.IsShowing(scene.gui.menuRestoreButton));

		scene.gui.UnlockBonusContent();
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_YAY_PURCHASEDBONUS, 0));
		Assert.Equal(MeMainGUI.UI_BTN_TYPE.BONUS_ONE, mm.curUIChapterSelection.chapterType);
	}

	[Fact]
	public void ResumingReloadsTheMenuOrPausesAPlayingChapter() {
		Start();
		AppScene.Run(1f);
		Engine.Pause(true);
		string printed = Printed(() => { Engine.Pause(false); AppScene.Run(0.1f); });
		// Resuming on the menu restarts its music from the start.
		Assert.Contains("plays Menu_Music from 0.00 s", printed);
		AppScene.Run(3f);

		Enter("Part1");
		AppScene.Click("Play");
		AppScene.Run(2f);
		Engine.Pause(true);
		// The 3 s spent suspended do not count: the chapter comes back paused at about 2 s.
		AppScene.Run(3f);
		Engine.Pause(false);
		AppScene.Run(0.1f);
		Assert.True(mm.IsPaused());
		Assert.Equal("0:02", scene.gui.meditationTimerButton.Text);
		Assert.InRange(mm.GetCurrentChapter().timeCurrent, 2f, 2.2f);
		Assert.True(AppScene.IsShowing(scene.gui.playButton));
	}
}
