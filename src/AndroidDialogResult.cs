/// <summary>
/// Lists the outcomes a dialog can report, from a plain yes or no to rating, reminding, declining
/// or closing.
/// </summary>
public enum AndroidDialogResult {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
