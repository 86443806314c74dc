/// <summary>
/// Chooses between a thumbnail and a full-size photo, stored as the int codes 0 and 1.
/// </summary>
public enum AN_CameraCaptureType:int {
	Thumbnail = 0,
	FullSizePhoto = 1
}
