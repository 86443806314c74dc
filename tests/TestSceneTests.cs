using UnityEngine;
using Xunit;

/// <summary>The scripts' test scenes, built by TestScenes and driven by keys, GUI clicks and frames as the host does.</summary>
public class TestSceneTests : Fresh {
	[Fact]
	public void RightArrowScalesTheObjectOutThenSwapsInTheNext() {
		Assert.True(TestScenes.Build("transitions"));
		Transform[] objects = Object.FindObjectOfType<lbTestTransitions>().objectList;
		AppScene.Run(0.5f);
		Assert.InRange(objects[0].localScale.x, 0.4f, 0.6f);

		Engine.Key(KeyCode.RightArrow, false, false);
		AppScene.Run(1f);
		Assert.Equal(0f, objects[0].localScale.x);
		Assert.False(objects[1].gameObject.activeSelf);

		Engine.Key(KeyCode.RightArrow, false, false);
		AppScene.Run(0.5f);
		Assert.False(objects[0].gameObject.activeSelf);
		Assert.True(objects[1].gameObject.activeSelf);
		Assert.InRange(objects[1].localScale.x, 0.4f, 0.6f);

		// The left arrow swaps back to the previous object.
		Engine.Key(KeyCode.LeftArrow, false, false);
		AppScene.Run(0.5f);
		Assert.True(objects[0].gameObject.activeSelf);
		Assert.False(objects[1].gameObject.activeSelf);
		Assert.InRange(objects[0].localScale.x, 0.4f, 0.6f);
	}

	[Fact]
	public void MeshAnimKeepsPlayingItsClipFromTheStartAfterTheClipLength() {
		TestScenes.Build("transitions");
		AnimationState state = GameObject.Find("Mesh Anim").animation["Spin"];
		AppScene.Run(2.5f);
		Assert.True(state.enabled);
		Assert.InRange(state.time, 0.45f, 0.55f);
	}

	[Fact]
	public void SpaceStepsTheFaceCellsAndWrapsIntoTheNextRow() {
		TestScenes.Build("faces");
		Material mat = GameObject.Find("Gardavio Face").renderer.material;
		for (int i = 0; i < 4; i++) {
			Engine.Key(KeyCode.Space, false, false);
			AppScene.Run(1f / 60f);
		}
		AppScene.Run(1f / 60f);
		Assert.Equal(0f, mat.mainTextureOffset.x);
		Assert.Equal(-0.5f, mat.mainTextureOffset.y);
	}

	[Fact]
	public void ToggleAAButtonSwitchesTheEffect() {
		TestScenes.Build("imageenhance");
		AppScene.Run(1f / 60f);
		AntialiasingAsPostEffect effect = Object.FindObjectOfType<AntialiasingAsPostEffect>();
		Assert.True(Engine.GuiClick("Toggle AA"));
		Assert.False(effect.enabled);
	}

	[Fact]
	public void ResolutionHandlingPlacesThePerspectiveTestObjectAtThreeQuarters() {
		Screen.width = 800;
		Screen.height = 600;
		AppScene scene = AppScene.Build();
		AppScene.Run(0.1f);
		Vector3 at = scene.manager.cameraMain.WorldToViewportPoint(GameObject.Find("TestResolutionIndependentPerspective").transform.position);
		Assert.Equal(0.75f, at.x, 3);
		Assert.Equal(0.75f, at.y, 3);
		Assert.NotEqual(0f, GameObject.Find("TestResolutionIndependentPerspective").transform.position.x);
	}
}
