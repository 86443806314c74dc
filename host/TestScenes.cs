// The scripts' own small test scenes, each built in code with just the objects its script reads
// (dotnet run --project host -- --scene NAME).
using UnityEngine;

public static class TestScenes {
	/// <summary>Builds the named test scene on an empty engine; false when there is none of that name.</summary>
	public static bool Build(string name) {
		switch (name) {
		case "transitions": Engine.LoadScene(Transitions); return true;
		case "faces": Engine.LoadScene(Faces); return true;
		case "imageenhance": Engine.LoadScene(ImageEnhance); return true;
		default: return false;
		}
	}

	/// <summary>lbTestTransitions cycling three objects with ScaleTransition, and a looping LbMeshAnim.</summary>
	static void Transitions() {
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.orthographic = false;
		cam.transform.position = new Vector3(0f, 0f, -10f);

		Transform[] objects = new Transform[3];
		for (int i = 0; i < objects.Length; i++) objects[i] = new GameObject("Object " + i).transform;
		lbTestTransitions test = new GameObject("Transitions Test").AddComponent<lbTestTransitions>();
		test.cam = cam;
		test.objectList = objects;
		test.transitionDuration = 1f;

		GameObject mesh = new GameObject("Mesh Anim");
		Animation anim = mesh.AddComponent<Animation>();
		AnimationClip clip = new AnimationClip();
		clip.name = "Spin";
		clip.length = 2f;
		anim.AddClip(clip, clip.name);
		mesh.AddComponent<LbMeshAnim>();
	}

	/// <summary>lbTestGardavioFaces on the face (its outline material) with the root's animation clips.</summary>
	static void Faces() {
		GameObject root = new GameObject("gardavio_root");
		Animation anim = root.AddComponent<Animation>();
		string[] clips = { "Idle", "Happy", "Sad" };
		foreach (string n in clips) {
			AnimationClip clip = new AnimationClip();
			clip.name = n;
			anim.AddClip(clip, n);
		}

		GameObject face = new GameObject("Gardavio Face");
		face.transform.parent = root.transform;
		Material mat = new Material(Shader.Find("Outlined/Diffuse"));
		mat.SetFloat("_Outline", 0.01f);
		face.AddComponent<MeshRenderer>().material = mat;
		lbTestGardavioFaces test = face.AddComponent<lbTestGardavioFaces>();
		test.gardavio_root = root;
		test.facesAcross = 4;
		test.facesDown = 2;
		test.outlineWidth = 0.01f;
		test.outlineStep = 0.0005f;
	}

	/// <summary>lbTestImageEnhance with the antialiasing effect it toggles on the same object.</summary>
	static void ImageEnhance() {
		GameObject go = new GameObject("Image Enhance Test");
		go.AddComponent<AntialiasingAsPostEffect>();
		go.AddComponent<lbTestImageEnhance>();
	}
}
