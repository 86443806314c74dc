using UnityEngine;

/// <summary>
/// Serializable so Unity shows and saves each entry inline in the owning component's inspector.
/// </summary>
[System.Serializable]
public class UIChapterSelectData
{
    public int orderPreference;
    public enum SelectPreference
    {
        LOW,
        NORMAL,
        HIGH,
    }
    /// <summary>
    /// Entries start at NORMAL unless set otherwise in the inspector.
    /// </summary>
    public SelectPreference displayPref = SelectPreference.NORMAL;
    public MeditationManager.MainMenuState menuState;
    public MeMainGUI.UI_BTN_TYPE chapterType = MeMainGUI.UI_BTN_TYPE.DEFAULT; // default means nothin special, this could be meditation or bonus
    public UIListItemContainer listItemTemplate;
    public LbChapterAnim chapterToSelect;
    /// <summary>
    /// Public so other scripts can assign it. HideInInspector only hides the field from the
    /// inspector.
    /// </summary>
    [HideInInspector] public IUIListObject uiListItemControl; // for assigning scroll components within the 3d scene
    [HideInInspector] public UIButton uiButton; // for assigning button components within the 3d scene
    /// <summary>
    /// Starts empty rather than null, so a new entry never holds null here.
    /// </summary>
    public string methodToInvoke = string.Empty; // the method to call when the user clicks on a M_PART1...PART4, BONUS, etc
    public Texture2D particleShapeTexture;
    public string particleShapeFileName = string.Empty;
    public int itemNumber;
    public Color explosionParticleColor;

    public Color initialChapterColor;
    public bool showInChapterMenu = true;
}
