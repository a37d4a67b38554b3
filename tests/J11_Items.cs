/*
 * Sets up equipped mods and item pickups in a round and checks what they do, using key taps, pad
 * input and stepped time. Round writes a saved mod choice, then hands any setup callback on to the
 * level build. Prefabs for mines and shockwaves and any targets are created inside that callback.
 * Results are read from UM, which returns UpgradeManager.Instance, and from Time.timeScale,
 * GameManager fields and objects found in the scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class J11_Items : GameTest
{
	/// <summary>The J10 level with the mod equipped as a saved game holds it; bought says whether it is owned.</summary>
	PC Round(int mod, System.Action more = null, bool bought = true)
	{
		// The purchased array always has five entries, the first true and the other four set
		// together by bought. For example, Round(1, null, false) writes
		// {"current":1,"purchased":[true,false,false,false,false]}. The file is written before
		// J10_Shooting.Level runs, so it already exists when the level is built.
		File.WriteAllText(Path.Combine(dataDir, "patchInfo.dat"), "{\"current\":" + mod + ",\"purchased\":[true," + (bought ? "true,true,true,true" : "false,false,false,false") + "]}");
		return J10_Shooting.Level(more);
	}

	static UpgradeManager UM { get { return UpgradeManager.Instance; } }

	[Fact]
	public void J11_E_fires_bullet_time_which_slows_the_round_and_recharges_in_its_cooldown()
	{
		Round(1);
		Assert.True(UM.getCurrentModReadiness());
		Tap(KeyCode.E);
		Assert.Equal(0.35f, Time.timeScale);
		Assert.False(UM.getCurrentModReadiness());

		// At 4.1 s the slow-down is over but the mod is still cooling down, so the second tap
		// changes nothing and the status shows a countdown after the BULLET TIME prefix.
		Host.StepSeconds(4.1f);
		Assert.Equal(1f, Time.timeScale);
		Tap(KeyCode.E);
		Assert.Equal(1f, Time.timeScale);
		Assert.StartsWith("BULLET TIME ", UM.strPerkStatus());

		// 4.1 s plus 19 s is 23.1 s after the first use, which is enough for the status to read
		// READY and for a third tap to slow time again.
		Host.StepSeconds(19f);
		Assert.Equal("BULLET TIME READY", UM.strPerkStatus());
		Tap(KeyCode.E);
		Assert.Equal(0.35f, Time.timeScale);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void With_one_pad_and_no_crosshair_its_button_still_fires_the_mod()
	{
		Round(1, () => GameObject.FindWithTag("Player").GetComponent<PC>().crosshairPrefab = null);
		var pad = J10_Shooting.Pad();
		pad.SetControl(InControl.InputControlType.Action2, 1f);
		Host.Step(2);
		Assert.Equal(0.35f, Time.timeScale);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_mod_not_bought_does_nothing()
	{
		// With bought false only the first purchased entry is true, so mod 1 is not owned: the tap
		// leaves time at 1 and leaves the charge unspent.
		Round(1, null, false);
		Tap(KeyCode.E);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(UM.getCurrentModReadiness());
	}

	[Fact]
	public void TNT_drops_a_mine_behind_the_car_once_per_cooldown()
	{
		// The mine prefab is given to GameManager in setup. The second tap comes 5 s after the
		// first and must add no mine, so only one clone exists.
		var pc = Round(3, () => GameManager.Instance.mineBomb = Host.Prefab("Mine"));
		Tap(KeyCode.E);
		Host.StepSeconds(5f);
		Tap(KeyCode.E);
		var mines = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Mine(Clone)").ToList();
		Assert.Single(mines);
		// The mine lies about one metre behind and one metre above the car's origin, within 0.5 m.
		Assert.True(Vector3.Distance(mines[0].position, pc.transform.position - pc.transform.forward + Vector3.up) < 0.5f);

		Host.StepSeconds(5f);
		Tap(KeyCode.E);
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Mine(Clone)"));
	}

	[Fact]
	public void Shockwave_throws_nearby_bodies_away_and_up()
	{
		Rigidbody crate = null, far = null;
		Round(2, () => {
			var wave = Host.Prefab("Shockwave");
			wave.AddComponent<Shockwave>();
			GameManager.Instance.shockwave = wave;
			crate = J10_Shooting.Target<Rigidbody>(new Vector3(8f, 0f, 0f));
			far = J10_Shooting.Target<Rigidbody>(new Vector3(30f, 0f, 0f));
		});
		Tap(KeyCode.E);
		Assert.True(crate.velocity.x > 10f && crate.velocity.y > 10f, "v " + crate.velocity);
		Assert.Equal(Vector3.zero, far.velocity);
	}

	[Fact]
	public void Shockwave_throws_a_body_of_several_colliders_as_far_as_one_of_a_single_collider()
	{
		Rigidbody crate = null, car = null;
		Round(2, () => {
			GameManager.Instance.shockwave = Host.Prefab("Shockwave");
			GameManager.Instance.shockwave.AddComponent<Shockwave>();
			crate = J10_Shooting.Target<Rigidbody>(new Vector3(8f, 0f, 0f));
			car = J10_Shooting.Target<Rigidbody>(new Vector3(-8f, 0f, 0f));
			var part = new GameObject("Part").AddComponent<BoxCollider>();
			part.transform.SetParent(car.transform, false);
		});
		Tap(KeyCode.E);
		// The car body has an extra child BoxCollider. At 8 m on each side, the two bodies must
		// end up with equal speed in opposite directions, to two places.
		Assert.Equal(crate.velocity.x, -car.velocity.x, 2);
	}

	[Fact]
	public void A_firepower_skilled_shockwave_pushes_every_body_alike()
	{
		File.WriteAllText(Path.Combine(dataDir, "carInfo.dat"), "{\"current\":0,\"purchased\":[true],\"levels\":[0,0,0,2]}");
		var bodies = new Rigidbody[4];
		Round(2, () => {
			GameManager.Instance.shockwave = Host.Prefab("Shockwave");
			GameManager.Instance.shockwave.AddComponent<Shockwave>().fpSkilled = true;
			for (int i = 0; i < 4; i++) bodies[i] = J10_Shooting.Target<Rigidbody>(Quaternion.Euler(0f, 90f * i, 0f) * new Vector3(8f, 0f, 0f));
		});
		Tap(KeyCode.E);
		// Only horizontal speed is compared, so the upward throw is left out. All four bodies must
		// match the first, which lies between 21 and 22.
		System.Func<Rigidbody, float> away = body => new Vector3(body.velocity.x, 0f, body.velocity.z).magnitude;
		Assert.InRange(away(bodies[0]), 21f, 22f);
		foreach (var body in bodies) Assert.Equal(away(bodies[0]), away(body), 2);
	}

	[Fact]
	public void The_rocket_hits_what_is_ahead_of_the_car()
	{
		Hitpoints target = null;
		Round(4, () => target = J10_Shooting.Target(new Vector3(0f, 0f, 20f), 5));
		Tap(KeyCode.E);
		Host.StepSeconds(0.5f);
		Assert.Equal(4, target.hp);
	}

	[Fact]
	public void An_item_box_hovers_over_the_car_then_hands_out_an_unlocked_perk()
	{
		ItemBox box = null;
		var pc = Round(0, () => box = Make<ItemBox>());
		Host.StepSeconds(1f);
		// After 1 s the box sits exactly 6 m above the car and has handed out nothing. By 3.5 s it
		// is hidden, item 1 is active and the extra life count is 1.
		Assert.Equal(pc.transform.position + Vector3.up * 6f, box.transform.position);
		Assert.False(UM.isItemActive(1));

		Host.StepSeconds(2.5f);
		Assert.False(box.gameObject.activeSelf);
		Assert.True(UM.isItemActive(1));
		Assert.Equal(1, GameManager.Instance.getExtraLife());
	}

	[Fact]
	public void An_item_box_the_car_touches_hands_out_its_item_at_once()
	{
		ItemBox box = null;
		Round(0, () => {
			box = Make<ItemBox>();
			box.gameObject.AddComponent<SphereCollider>().radius = 8f;
			box.GetComponent<Collider>().isTrigger = true;
		});
		Assert.False(box.gameObject.activeSelf);
		Assert.True(UM.isItemActive(1));
	}

	[Fact]
	public void At_HARD_an_item_box_hands_out_no_card()
	{
		PlayerPrefs.SetInt("Difficulty", 1);
		ItemBox box = null;
		Round(0, () => box = Make<ItemBox>());
		Host.StepSeconds(3.5f);
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal("", UM.strItemList());
		Assert.Equal(0, GameManager.Instance.getExtraLife());
	}

	[Fact]
	public void A_bullet_time_trigger_slows_time_the_first_time_the_car_enters()
	{
		BulletTimeTrigger trigger = null;
		var pc = Round(0, () => {
			trigger = Make<BulletTimeTrigger>();
			trigger.transform.position = new Vector3(0f, 0f, 30f);
			var box = trigger.gameObject.AddComponent<BoxCollider>();
			box.size = Vector3.one * 4f;
			box.isTrigger = true;
		});
		Assert.Equal(1f, Time.timeScale);
		// Moving the car into the 4 m trigger at z 30 slows time within two steps. Three seconds
		// away restores time to 1, and a second entry must leave it at 1.
		pc.transform.position = new Vector3(0f, 0.5f, 30f);
		Host.Step(2);
		Assert.Equal(0.35f, Time.timeScale);
		pc.transform.position = Vector3.up * 0.5f;
		Host.StepSeconds(3f);
		Assert.Equal(1f, Time.timeScale);
		pc.transform.position = new Vector3(0f, 0.5f, 30f);
		Host.Step(2);
		Assert.Equal(1f, Time.timeScale);
	}
}
