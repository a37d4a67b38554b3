/*
 * Tests that load a heist level and check the car's CompassTarget. The arrow should point at the
 * closest loot spot, then at the goal, then at the next spot, and last at the exit. Each helper
 * looks up the compass on the car that J13_Heist currently holds. AssertPoints checks the arrow's
 * ground-plane direction and the floored distance in the label against a target point. Other tests
 * toggle the component, cycle the kept Compass setting through the settings button, and check how
 * the tutorial forces the loot compass on.
 */
using UnityEngine;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J15_Compass : GameTest
{
	/// <summary>
	/// Looked up on every call rather than cached, so it follows the car of whichever level was
	/// loaded last.
	/// </summary>
	static CompassTarget Compass() { return J13_Heist.car.GetComponent<CompassTarget>(); }

	static string Label() { return Compass().distTarget.GetComponent<TextMesh>().text; }

	/// <summary>The arrow's direction from the car on the ground plane.</summary>
	static Vector3 Arrow()
	{
		Vector3 d = Compass().pointMeTarget.transform.position - J13_Heist.car.transform.position;
		// Dropping the height difference keeps a raised or lowered arrow from tilting the
		// direction compared in AssertPoints.
		d.y = 0f;
		return d.normalized;
	}

	static void AssertPoints(Vector3 at, string label)
	{
		Vector3 d = at - J13_Heist.car.transform.position;
		// A dot product above 0.99 allows roughly eight degrees between the arrow and the true
		// direction.
		Assert.True(Vector3.Dot(Arrow(), d.normalized) > 0.99f, "arrow " + Arrow() + " to " + at);
		// Expected text is the name, a newline, the floored distance and "m", so a target 100.7
		// units away reads "BANK\n100m". A null label concatenates as empty, so only the "\n100m"
		// tail of the shown label is compared.
		Assert.Equal(label + "\n" + Mathf.Floor(d.magnitude) + "m", label == null ? Label().Substring(Label().IndexOf('\n')) : Label());
	}

	[Fact]
	public void The_compass_points_at_the_closest_spot_then_the_goal_then_the_next_spot_and_the_exit()
	{
		GameObject detour = null;
		J13_Heist.Level(() => {
			J13_Heist.Spot("Pawnshop", new Vector3(0f, 0f, -300f));
			J13_Heist.car.AddComponent<CompassHome>();
			detour = new GameObject("Detour");
		});
		GameManager.Instance.detourTarget = detour.transform;
		// By the time the level has loaded, the CompassHome added in setup must have been removed
		// from the car.
		Assert.Null(J13_Heist.car.GetComponent<CompassHome>());
		Host.StepSeconds(3f);
		Assert.Equal("Bank", GameManager.Instance.currentClosest);
		Assert.Equal("TARGET: BANK", GameManager.Instance.getTargetPlaceName());
		AssertPoints(new Vector3(100f, 0f, 0f), "BANK");
		// The detour target is expected to have moved onto the bank at (100, 0, 0).
		Assert.Equal(new Vector3(100f, 0f, 0f), detour.transform.position);

		J13_Heist.DriveTo(new Vector3(95f, 0f, 0f), 3f);
		// Near the bank, the arrow turns to the goal at (0, 0, 200), and only the distance part of
		// its label is checked.
		AssertPoints(new Vector3(0f, 0f, 200f), null);

		J13_Heist.DriveTo(new Vector3(0f, 0f, 195f), 0.5f);
		// Right after reaching the goal the arrow is hidden; three seconds later it picks up the
		// pawnshop.
		Assert.False(Compass().pointMeTarget.activeSelf);
		Host.StepSeconds(3f);
		Assert.Equal("Pawnshop", GameManager.Instance.currentClosest);
		AssertPoints(new Vector3(0f, 0f, -300f), "PAWNSHOP");

		// Picking up the pawnshop's loot and returning to the goal completes the bags, so the
		// compass switches to the exit.
		J13_Heist.DriveTo(new Vector3(0f, 0f, -295f));
		J13_Heist.DriveTo(new Vector3(0f, 0f, 195f), 4f);
		Assert.True(GameManager.Instance.AllBagsCollected());
		Assert.Equal("CityLimits", GameManager.Instance.currentClosest);
		AssertPoints(new Vector3(-200f, 0f, 0f), "CITY LIMITS");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void The_compass_switched_off_hides_its_arrow_and_switched_on_points_again()
	{
		J13_Heist.Level();
		Host.StepSeconds(3f);
		Compass().enabled = false;
		// One frame after the component is disabled, the arrow is already hidden.
		Host.Step();
		Assert.False(Compass().pointMeTarget.activeSelf);
		Compass().enabled = true;
		Host.StepSeconds(2f);
		Assert.True(Compass().pointMeTarget && Compass().pointMeTarget.activeSelf);
		AssertPoints(new Vector3(100f, 0f, 0f), "BANK");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void The_Compass_button_cycles_a_kept_setting_EXIT_heads_out_at_once_and_OFF_hides_the_arrow()
	{
		ButtonScriptCS button = null;
		System.Action menu = () => Menu("settings", () => {
			// The button is rebuilt on every menu() call, so the label it shows reflects the saved
			// setting, not the button's own state.
			button = Button("Compass", 0f, T.Compass, true);
		});
		System.Action click = () => { Host.Step(5); Tap(KeyCode.Return); };
		menu();
		Assert.Equal("COMPASS: LOOT", button.GetComponent<TextMesh>().text);
		click();
		Assert.Equal("COMPASS: EXIT", button.GetComponent<TextMesh>().text);

		// EXIT survives the reset, so a fresh level heads straight for CityLimits instead of the
		// bank.
		Host.Reset();
		J13_Heist.Level();
		Host.StepSeconds(3f);
		Assert.Equal("CityLimits", GameManager.Instance.currentClosest);
		AssertPoints(new Vector3(-200f, 0f, 0f), "CITY LIMITS");

		Host.Reset();
		menu();
		click();
		Assert.Equal("COMPASS: OFF", button.GetComponent<TextMesh>().text);
		Host.Reset();
		J13_Heist.Level();
		Host.StepSeconds(3f);
		Assert.False(Compass().pointMeTarget.activeSelf);
		Assert.False(Compass().distTarget.activeSelf);
		// With the compass OFF, both the arrow and the distance label stay hidden and no closest
		// target is chosen.
		Assert.Equal("", GameManager.Instance.currentClosest);
	}

	[Fact]
	public void The_tutorial_turns_the_loot_compass_on_until_the_tutorial_is_disabled()
	{
		// Saved direction 0 is overridden in the tutorial level, which reports direction 1 and an
		// active compass.
		PlayerPrefs.SetInt("CompassDir", 0);
		GameObject hint = null;
		System.Action level = () => J13_Heist.Level(() => { hint = new GameObject("Hint"); hint.AddComponent<TutorialDisable>(); }, "tutorial");
		level();
		Assert.False(hint.activeSelf);
		Assert.True(GameManager.Instance.isCompassActive());
		Assert.Equal(1, GameManager.Instance.getCompassDir());

		Host.Reset();
		// Once the tutorial is disabled, the TutorialDisable object stays active and the compass
		// is no longer forced on.
		PlayerPrefsX.SetBool("tutorialDisabled", true);
		level();
		Assert.True(hint.activeSelf);
		Assert.False(GameManager.Instance.isCompassActive());
	}
}
