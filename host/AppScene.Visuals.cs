// The inspector values of the chapters' visuals, as the app's scene held them.
using UnityEngine;

public partial class AppScene {
	void ConfigureVisual(MeVisualBase visual) {
	}
}
