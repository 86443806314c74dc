// The inspector values of the chapters' visuals, as the app's scene held them.
using UnityEngine;

public partial class AppScene {
	/// <summary>
	/// Each chapter's shape gets these dot colours, rotated by its place in chapterTypes.
	/// visualAltColors is read by the same index, so the two arrays keep the same length and order.
	/// </summary>
	static readonly Color[] visualColors = { new Color(0.9f, 0.5f, 0.2f), new Color(0.2f, 0.6f, 0.9f), new Color(0.5f, 0.9f, 0.3f), new Color(0.9f, 0.2f, 0.6f) };
	static readonly Color[] visualAltColors = { new Color(1f, 0.9f, 0.6f), new Color(0.7f, 0.9f, 1f), new Color(0.9f, 1f, 0.7f), new Color(1f, 0.7f, 0.9f) };

	/// <summary>
	/// The texture takes the screen size at the moment it is made, with a depth of 0. Program's
	/// --screen option sets that size before the scene is built, so the accumulation and offscreen
	/// textures match it.
	/// </summary>
	static RenderTexture ScreenTexture(string name) {
		RenderTexture rt = new RenderTexture(UnityEngine.Screen.width, UnityEngine.Screen.height, 0);
		rt.name = name;
		return rt;
	}

	void ConfigureVisual(MeVisualBase visual) {
		Transform t = visual.transform;
		string name = visual.gameObject.name;
		// The type tests run in order and the first match wins. A visual that matches none of
		// them, such as MeVisualCredits, keeps its defaults here.
		if (visual is MeMenuBackgroundAnim1) {
			MeMenuBackgroundAnim1 menu = (MeMenuBackgroundAnim1)visual;
			menu.renderTexture = ScreenTexture("Menu Accumulation");
			menu.renderTextureOffscreen = ScreenTexture("Menu Offscreen");
			menu.clearTexture = new Texture2D(4, 4);
			menu.planeMaterial = Mat("MenuPlane");
			menu.textureFadeMaterial = Mat("MenuFade");
			// One particle shape per chapter in the list (all but Credits), found by Start among the visual's children.
			for (int i = 0; i < chapterTypes.Length; i++) {
				// Skipping Credits does not stop i from counting. Bonus6 at i = 8 is rotated by 8,
				// and 8 % 4 = 0, so it starts on the same colour as Part1 at i = 0.
				if (chapterTypes[i] == MeMainGUI.UI_BTN_TYPE.CREDITS) continue;
				MeMenuBackgroundAnimShape shape = Make<MeMenuBackgroundAnimShape>("Shape " + chapterTypes[i], t);
				shape.whichChapterItAppliesTo = chapterTypes[i];
				shape.mat = Mat("MenuDots");
				shape.colors = Rotated(visualColors, i);
				shape.alternateColors = Rotated(visualAltColors, i);
			}
		} else if (visual is MeCircles1) {
			MeCircles1 circles = (MeCircles1)visual;
			circles.renderTexture = ScreenTexture(name + " Accumulation");
			circles.renderTextureOffscreen = ScreenTexture(name + " Offscreen");
			circles.clearTexture = new Texture2D(4, 4);
			circles.planeMaterial = Mat("CirclesPlane");
			MeCirclesBlendShape shape = new MeCirclesBlendShape();
			shape.mat = Mat("CircleDots");
			// Each shape gets its own copy of the arrays, so changing a shape's colours leaves the
			// static arrays unchanged.
			shape.colors = (Color[])visualColors.Clone();
			shape.alternateColors = (Color[])visualAltColors.Clone();
			circles.circles = new MeCirclesBlendShape[] { shape };
		} else if (visual is MeVectors1) {
			MeLineBlendShape line = new MeLineBlendShape();
			line.mat = Mat("VectorLine");
			line.colors = (Color[])visualColors.Clone();
			((MeVectors1)visual).lines = new MeLineBlendShape[] { line };
		} else if (visual is MeVisualParticles) {
			// The prefab sits under an inactive holder, as an asset would: only its copies run.
			Transform prefabs = Make("Particle Prefabs", t).transform;
			// The holder is inactive, so the prefab under it is inactive in the hierarchy and its
			// emitter does not run.
			prefabs.gameObject.SetActive(false);
			GameObject prefab = Make("Particles", prefabs);
			prefab.AddComponent<ParticleEmitter>();
			((MeVisualParticles)visual).particleSystems = new Transform[] { prefab.transform };
		} else if (visual is MePlaneShader) {
			((MePlaneShader)visual).myShader = Shader.Find("PlaneShader");
		}
	}

	/// <summary>
	/// The rotation is left by `by`: with four colours and by = 1, r is colours 1, 2, 3, 0. An
	/// empty array gives an empty result without any modulo by zero. A negative `by` can make the
	/// index negative.
	/// </summary>
	static Color[] Rotated(Color[] colors, int by) {
		Color[] r = new Color[colors.Length];
		for (int i = 0; i < r.Length; i++) r[i] = colors[(i + by) % colors.Length];
		return r;
	}
}
