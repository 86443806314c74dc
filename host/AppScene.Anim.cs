// The chapter animation's objects (tagged "AnimObject") and the chapter that plays it, as the app's scene held them.
using UnityEngine;

public partial class AppScene {
	/// <summary>Part 1's animation file, Data/Resources/anim_Part1.bytes, written by LbChapterAnim.SaveChapterToFile.</summary>
	public const string PartOneAnimFile = "anim_Part1";

	void BuildChapterAnimation() {
		// Each build of the scene is a fresh start of the app, whose statics start empty: MeMainGUI.Awake
		// gathers the tagged objects of this scene, not those of an earlier build.
		LbChapterAnim.animObjects = null;
		Transform holder = Make("Chapter Animation Objects", null).transform;

		// A character: its clips follow the image states, its face cell the face states.
		LbAnimObject guide = AnimObject("anim_guide", holder, new Vector3(0f, 0f, -1f));
		guide.stateImages = new LbAnimStateImage[] { Image("guide_idle", "Idle", "idle", Color.white), Image("guide_wave", "Wave", "wave", Color.white) };
		guide.stateFaces = new LbAnimStateFace[] { Face("face_calm", "Calm", 0, 0), Face("face_smile", "Smile", 1, 0), Face("face_wink", "Wink", 2, 1) };
		LbAnimatableCharacter body = Make<LbAnimatableCharacter>("Guide Body", guide.transform);
		body.gameObject.AddComponent<MeshRenderer>().material = Mat("GuideBody");
		MeshRenderer face = Make<MeshRenderer>("Guide Face", body.transform);
		face.material = Mat("GuideFace");
		body.faceMaterialRenderer = face;
		MeshRenderer scarf = Make<MeshRenderer>("Guide Scarf", body.transform);
		scarf.material = Mat("GuideScarf");
		body.renderers = new Renderer[] { scarf };
		Animation clips = body.gameObject.AddComponent<Animation>();
		clips.AddClip(Clip("idle", 2f), "idle");
		clips.AddClip(Clip("wave", 1f), "wave");

		// A bubble that pulses while a scale key holds it.
		LbAnimObject bubble = AnimObject("anim_bubble", holder, new Vector3(0f, 0f, -2f));
		LbAnimatableWibblyWobbly wobbly = Make<LbAnimatableWibblyWobbly>("Bubble Sprite", bubble.transform);
		wobbly.gameObject.AddComponent<MeshRenderer>().material = Mat("Bubble");

		// A chime heard each time it is shown.
		LbAnimObject chime = AnimObject("anim_chime", holder, Vector3.zero);
		Make<LbAnimatableAudio>("Chime", chime.transform).audioFile = (AudioClip)Resources.Load("Chime");

		// The background colour, which the scripts always count as used.
		LbAnimObject color = AnimObject("color_01", holder, Vector3.zero);
		color.stateImages = new LbAnimStateImage[] { Image("color_dawn", "Dawn", "", new Color(0.95f, 0.8f, 0.6f)), Image("color_dusk", "Dusk", "", new Color(0.3f, 0.3f, 0.55f)) };
		Make<LbAnimatableBackground>("Background Color", color.transform).backgroundCamera = manager.cameraMain;

		LbChapterAnim anim = Make<LbChapterAnim>("chapterPart1 Anim", manager.chapterPart1.transform);
		anim.uniqueFileName = PartOneAnimFile;
		manager.chapterPart1.animCurrent = anim;
	}

	static LbAnimObject AnimObject(string uniqueName, Transform parent, Vector3 position) {
		LbAnimObject o = Make<LbAnimObject>(uniqueName, parent);
		o.tag = "AnimObject";
		o.uniqueName = uniqueName;
		o.transform.position = position;
		return o;
	}

	static LbAnimStateImage Image(string uniqueName, string display, string clip, Color color) {
		LbAnimStateImage s = new LbAnimStateImage();
		s.uniqueName = uniqueName;
		s.displayName = display;
		s.dataString1 = clip;
		s.theColor = color;
		return s;
	}

	static LbAnimStateFace Face(string uniqueName, string display, int x, int y) {
		LbAnimStateFace s = new LbAnimStateFace();
		s.uniqueName = uniqueName;
		s.displayName = display;
		s.dataIntX = x;
		s.dataIntY = y;
		return s;
	}

	static AnimationClip Clip(string name, float length) {
		AnimationClip c = new AnimationClip();
		c.name = name;
		c.length = length;
		c.wrapMode = WrapMode.Loop;
		return c;
	}
}
