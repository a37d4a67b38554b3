/*
 * Checks that MySceneLoader.LoadLevel reaches its target by way of blankLoader and that the
 * target's contents are built.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J02_SceneChanges : GameTest
{
	[Fact]
	public void LoadLevel_goes_through_blankLoader_to_the_target()
	{
		string seen = null;
		// seen starts null, and C# concatenation treats null as empty, so the first change gives
		// "title;".
		SceneManager.activeSceneChanged += (a, b) => seen += b.name + ";";
		Host.RegisterScene("title", () => { });
		Host.RegisterScene("blankLoader", () => Make<BlankLoader>());
		Host.RegisterScene("garage", () => new GameObject("GarageFloor"));
		SceneManager.LoadScene("title");

		MySceneLoader.LoadLevel("garage");
		Host.Step(3);

		Assert.Equal("garage", Scene());
		Assert.Equal("title;blankLoader;garage;", seen);
		Assert.NotNull(GameObject.Find("GarageFloor"));
	}
}
