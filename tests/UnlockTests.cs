using UnityEngine;
using Xunit;

public class UnlockTests : Fresh {
	[Fact]
	public void PlayingPartOneUnlocksPartTwoThroughPlayerPrefs() {
		new GameObject("Main Script Holder").AddComponent<MeditationManager>();
		MeditationManager mm = MeditationManager.GetInstance();
		mm.chapterPart1 = new GameObject("chapterPart1").AddComponent<MeditationBase>();
		mm.LoadAllPreferences();
		mm.curChapter = mm.chapterPart1;

		mm.Play();

		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0));
		Assert.True(mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_TWO]);
		Assert.False(mm.isMenuActionReady[(int)MeMainGUI.UI_BTN_TYPE.CHAPTER_THREE]);
		Engine.Reset();
		Assert.Equal(1, PlayerPrefs.GetInt(MeUtils.PLAYER_PREF_PART1_DONE, 0));
	}
}
