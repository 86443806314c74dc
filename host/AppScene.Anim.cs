// The chapter animation's objects (tagged "AnimObject") and the chapter that plays it, as the app's scene held them.
using UnityEngine;

public partial class AppScene {
	void BuildChapterAnimation() {
	}
}
