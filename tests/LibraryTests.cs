using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The project's library calls: MiniJsonExtensions, MD5Wrapper, GA_User and ChapterDots.</summary>
public class LibraryTests : Fresh {
	[Fact]
	public void ToJsonWritesHashtablesAndStringDictionaries() {
		Hashtable table = new Hashtable();
		table["tags"] = new ArrayList { 1, "calm" };
		Dictionary<string, string> dict = new Dictionary<string, string> { { "part", "1" }, { "done", "yes" } };

		Assert.Equal("{\"tags\":[1,\"calm\"]}", table.toJson());
		Assert.Equal("{\"part\":\"1\",\"done\":\"yes\"}", dict.toJson());
	}

	[Fact]
	public void FromJsonGivesTheKindAskedForOrNull() {
		ArrayList list = "[2,\"b\"]".arrayListFromJson();
		Hashtable table = "{\"a\":\"b\"}".hashtableFromJson();

		// JSON numbers come back as double, so 2 reads as 2.0.
		Assert.Equal(new ArrayList { 2.0, "b" }, list);
		Assert.Equal("b", table["a"]);
		// Parsing text of the other kind gives null, not a converted value.
		Assert.Null("{\"a\":1}".arrayListFromJson());
		Assert.Null("[1]".hashtableFromJson());
	}

	/// <summary>
	/// The digest begins with "00", so each byte must come out as two hex digits.
	/// </summary>
	[Fact]
	public void Md5SumKeepsLeadingZerosInLowercaseHex() {
		// python3 -c "import hashlib; print(hashlib.md5(b'meditation154').hexdigest())"
		Assert.Equal("00837197f506a5c46602c28eea000241", MD5Wrapper.Md5Sum("meditation154"));
	}

	[Fact]
	public void NewUserQueuesOnlyTheFieldsGiven() {
		// A birth year of 0 and a null friend count are left out. A friend count of 0 is sent, as
		// "0".
		new GA_User().NewUser(GA_User.Gender.Male, 1980, null);
		new GA_User().NewUser(GA_User.Gender.Female, 0, 0);

		Assert.Equal(2, GA_Queue.Items.Count);
		Hashtable male = GA_Queue.Items[0].Fields, female = GA_Queue.Items[1].Fields;
		Assert.Equal(GA_Submit.CategoryType.GA_User, GA_Queue.Items[0].Category);
		Assert.Equal(2, male.Count);
		// Gender is queued as a char and the numbers as strings.
		Assert.Equal('M', male["gender"]);
		Assert.Equal("1980", male["birth_year"]);
		Assert.Equal(2, female.Count);
		Assert.Equal('F', female["gender"]);
		Assert.Equal("0", female["friend_count"]);
	}

	[Fact]
	public void NewUserWithNothingToSendOnlyWarns() {
		string printed = Printed(() => new GA_User().NewUser(GA_User.Gender.Unknown, 0, null));

		Assert.Empty(GA_Queue.Items);
		Assert.Contains("No data to send with NewUser event", printed);
	}

	[Fact]
	public void ChapterDotsDrawTheActiveDotLargerPunchItWhenItMovesAndHide() {
		ChapterDots dots = new GameObject("Dots").AddComponent<ChapterDots>();
		dots.matForDots = new Material(Shader.Find("Dots"));
		// Each dot is a quad of four vertices; its width is vertex 1's x minus vertex 0's x.
		Func<int, float> size = i => dots.dotsMesh.vertices[i * 4 + 1].x - dots.dotsMesh.vertices[i * 4].x;

		dots.UpdateState(5, 2, true);
		// Five dots × 4 vertices = 20.
		Assert.Equal(20, dots.dotsMesh.vertices.Length);
		// The active dot is 1.5 × 14 = 21 wide.
		Assert.Equal(14f * 1.5f, size(2), 3);
		Assert.Equal(14f, size(3), 3);

		dots.UpdateState(5, 3, true);
		// 12 frames at 60 fps is 0.2 s: the newly active dot is still punched out past 22.
		for (int i = 0; i < 12; i++) Engine.Frame(1f / 60f);
		Assert.True(size(3) > 14f * 1.5f + 1f);
		// By 42 frames, 0.7 s, it has settled at 21 and the old dot is back at 14.
		for (int i = 0; i < 30; i++) Engine.Frame(1f / 60f);
		Assert.Equal(14f * 1.5f, size(3), 3);
		Assert.Equal(14f, size(2), 3);

		dots.SetVisible(false);
		Assert.False(dots.dotsGO.renderer.enabled);
	}
}
