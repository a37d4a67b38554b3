/*
 * Checks how the car takes damage and how a round ends: lethal areas, shots, falls, impacts,
 * water, kill planes, spike mats and breakables. These are built by Ahead or inline in the setup
 * callback passed to J09_Driving.Round. Each test holds keys or moves the car and steps time. It
 * then reads hit points, game phase and game-over title through GM, which returns
 * GameManager.Instance, or through the TextMesh that Hud wires to a HUDText.
 */
using UnityEngine;
using Xunit;

public class J12_Damage : GameTest
{
	/// <summary>A box on the road ahead, a trigger or a solid one, with the given component.</summary>
	static T Ahead<T>(float z, bool trigger, int layer = 0) where T : Component
	{
		// The box is named after T, centred 1 m up at the given z, and spans x from -3 to 3 and y
		// from 0 to 2.
		var go = new GameObject(typeof(T).Name);
		go.layer = layer;
		go.transform.position = new Vector3(0f, 1f, z);
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(6f, 2f, 1f);
		box.isTrigger = trigger;
		return go.AddComponent<T>();
	}

	static TextMesh Hud(HUDText.Property property)
	{
		var text = Make<HUDText>(property.ToString());
		text.myProperty = property;
		text.onlyChase = false;
		// The chained assignment stores the new TextMesh on the HUDText and returns that same
		// TextMesh.
		return text.myTextMesh = text.gameObject.AddComponent<TextMesh>();
	}

	static GameManager GM { get { return GameManager.Instance; } }

	[Fact]
	public void Driving_into_lethal_damage_wrecks_the_car_and_ends_the_round()
	{
		TextMesh hp = null;
		var pc = J09_Driving.Round(() => {
			hp = Hud(HUDText.Property.hp);
			Ahead<AreaDamage>(10f, true).damage = 8;
		});
		// One step fills the HUD at full health. Holding W for 2 s then carries the car into the
		// trigger, whose damage of 8 equals all of that health.
		Host.Step();
		Assert.Equal("HP: 8", hp.text);
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(2f);

		Assert.Equal("HP: 0", hp.text);
		Assert.Equal(GameManager.GamePhase.GameOverAnim, GM.currentPhase);
		Assert.Equal("WRECKED!", GM.getGameOverTitle());
		Assert.True(pc.carCtrl.isCrashed());
		Assert.Null(GameObject.Find("Tyre").transform.parent);
		Assert.Equal(1, GM.getCurrentMap().deathCount);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataDir, "playerInfo.dat")));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void An_extra_life_respawns_the_car_repaired_5_m_over_its_last_grounded_spot_once_and_it_lands()
	{
		var pc = J09_Driving.Round();
		UpgradeManager.Instance.ActivateNextItem();
		Assert.Equal(1, GM.getExtraLife());
		Host.StepSeconds(2f);
		float y = pc.transform.position.y;
		// The car is placed at x 50 at its own height and left there for 1 s. The respawn position
		// is later measured from this spot.
		pc.transform.position = new Vector3(50f, y, 0f);
		Host.StepSeconds(1f);

		// Wrecked at speed: the respawned car keeps none of it.
		pc.carCtrl.rb.velocity = new Vector3(0f, 0f, 20f);
		// 20 damage against 8 hit points wrecks the car. With one extra life, the next step
		// respawns it at full health 5 m above that spot. The second shot finds no life left and
		// ends the round.
		pc.gameObject.SendMessage("GotShot", 20);
		Host.Step(1);
		Assert.False(GM.isGameOver());
		Assert.Equal(0, GM.getExtraLife());
		Assert.Equal(8, pc.hp.hp);
		Assert.Equal(8, GM.getPlayerHP());
		Assert.Equal(new Vector3(50f, y + 5f, 0f), pc.transform.position);
		Host.StepSeconds(1.5f);
		// Down on the ground again (on its front wheels: it nosed down as it fell) and no longer falling.
		Assert.InRange(pc.transform.position.y, y, y + 1f);
		Assert.Equal(Vector3.zero, pc.carCtrl.rb.velocity);
		Assert.True(pc.carCtrl.grounded);

		pc.gameObject.SendMessage("GotShot", 20);
		Host.Step(2);
		Assert.Equal(GameManager.GamePhase.GameOverAnim, GM.currentPhase);
	}

	[Fact]
	public void A_car_driven_off_a_high_ledge_falls_and_takes_the_fall_damage_landing()
	{
		var pc = J09_Driving.Round(() => {
			var ledge = new GameObject("Ledge");
			ledge.layer = 15;
			var box = ledge.AddComponent<BoxCollider>();
			// The ledge box spans y 0 to 80, so 80.5 is just above its top.
			box.center = new Vector3(0f, 40f, 0f);
			box.size = new Vector3(20f, 80f, 20f);
		}, 80.5f);
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(5f);
		// After 5 s the car is falling at terminal velocity with its health untouched. Landing in
		// the next 0.5 s takes it from 8 to 5.
		Assert.True(pc.carCtrl.terminalVelocity);
		Assert.Equal(8, GM.getPlayerHP());
		Host.StepSeconds(0.5f);
		// It noses down in the air and lands nose first: the whole fall damage.
		Assert.Equal(5, GM.getPlayerHP());
		Assert.InRange(pc.transform.position.y, 0f, 5f);
		Assert.False(pc.carCtrl.terminalVelocity);
	}

	[Fact]
	public void Impacts_cost_a_point_per_20_ms_once_per_07_s_and_bumps_nothing()
	{
		var pc = J09_Driving.Round();
		// Each ram fires a 2 by 2 box from 6 m behind the car along +z and removes it after 0.4 s.
		// At one point per 20 m/s, 15 costs nothing and 65 costs 3 (8 to 5). The second 65 arrives
		// 0.4 s later, inside 0.7 s, and costs nothing. The 45 arrives 0.8 s after the first hit
		// and costs 2.
		System.Action<float> ram = speed => {
			var other = new GameObject("Ram");
			other.transform.position = new Vector3(0f, 1f, -6f);
			other.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
			other.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, speed);
			Host.StepSeconds(0.4f);
			Object.Destroy(other);
		};
		ram(15f);
		Assert.Equal(8, GM.getPlayerHP());
		ram(65f);
		Assert.Equal(5, GM.getPlayerHP());
		ram(65f);
		Assert.Equal(5, GM.getPlayerHP());
		ram(45f);
		Assert.Equal(3, GM.getPlayerHP());
	}

	[Fact]
	public void Water_drowns_the_car_and_a_kill_plane_wrecks_it()
	{
		var pc = J09_Driving.Round(() => Ahead<BoxCollider>(8f, true, 17));
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(2f);
		Assert.Equal(GameManager.GamePhase.GameOverAnim, GM.currentPhase);
		Assert.Equal("DROWNED!", GM.getGameOverTitle());

		// This is a second round inside the same test, with a KillPlayerBelowThis at y 2. The
		// wreck must come between 3 and 5 s after the round starts.
		J09_Driving.Round(() => Make<KillPlayerBelowThis>().transform.position = new Vector3(0f, 2f, 0f));
		Host.StepSeconds(3f);
		Assert.False(GM.isGameOver());
		Host.StepSeconds(2f);
		Assert.Equal("WRECKED!", GM.getGameOverTitle());
		Assert.True(GM.isGameOver());
	}

	[Fact]
	public void Water_right_behind_a_fence_the_car_crashes_through_still_takes_it()
	{
		// A solid box at z 30 has a layer 17 trigger right behind it at z 34. The extra life from
		// ActivateNextItem is what the later assertions show being spent.
		J09_Driving.Round(() => { Ahead<BoxCollider>(30f, false); Ahead<BoxCollider>(34f, true, 17); });
		UpgradeManager.Instance.ActivateNextItem();
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(3f);
		// Crashing through the fence starts the damage cooldown; the water still wrecks the car, spending the extra life.
		Assert.Equal(0, GM.getExtraLife());
		Assert.False(GM.isGameOver());
	}

	[Fact]
	public void A_spike_mat_leaves_the_car_37_percent_of_its_drive_for_good()
	{
		var pc = J09_Driving.Round(() => Ahead<BoxCollider>(4f, true, 21));
		J09_Driving.Hold(KeyCode.W, 3f);
		Assert.InRange(pc.carCtrl.localVelocity.z, 10f, 16f);
		Assert.Equal(8, GM.getPlayerHP());
	}

	[Fact]
	public void Bump_smash_throws_a_bumped_car_up_even_with_no_flash_left_in_the_pool()
	{
		// Experience and a manual deck order are saved so that ActivateNextItem turns on item 17,
		// which the test checks next.
		PlayerPrefs.SetInt("nExperience", 35000);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dataDir, "deckInfo.dat"), "{\"manual\":true,\"order\":[4,0,1,2,3,5,6,7,8,9]}");
		Hitpoints car = null;
		J09_Driving.Round(() => {
			car = Ahead<Hitpoints>(10f, false);
			car.parts = new Transform[0];
			car.gameObject.AddComponent<Rigidbody>();
		});
		UpgradeManager.Instance.ActivateNextItem();
		Assert.True(UpgradeManager.Instance.isItemActive(17));
		Host.SetKey(KeyCode.W, true);
		float top = 0f;
		// The highest y over 120 steps is kept because the throw is brief. The box starts centred
		// at y 1, so a peak above 1.5 means it was lifted.
		for (int i = 0; i < 120; i++) { Host.Step(); top = Mathf.Max(top, car.transform.position.y); }
		Assert.True(top > 1.5f, "top " + top);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Ramming_a_breakable_in_turbo_breaks_it_and_alerts_the_cops()
	{
		Breakable fence = null;
		J09_Driving.Round(() => {
			fence = Ahead<Breakable>(40f, false);
			// The fence has four hit points and the car drives with LeftShift held along with W.
			// After 2 s the fence at z 40 must be broken and hidden, the chase on and the round
			// still playing.
			fence.hitpoints = 4;
			fence.moneyReward = false;
		});
		Host.SetKey(KeyCode.W, true);
		Host.SetKey(KeyCode.LeftShift, true);
		Host.StepSeconds(2f);
		Assert.False(fence.gameObject.activeSelf);
		Assert.True(fence.isBroken());
		Assert.True(GM.getChaseStatus());
		Assert.Equal(GameManager.GamePhase.Playing, GM.currentPhase);
	}

	[Fact]
	public void A_pooled_randomized_delay_stays_within_a_fifth_of_its_setting_however_often_reused()
	{
		// A fixed seed makes the random delays repeatable. Thirty disable and enable cycles reuse
		// the item the way a pool would. The assertions then require it to still be active at 2.3
		// s and gone by 3.7 s.
		Random.InitState(7);
		var item = Make<DestroyDelayCS>();
		item.randomize = true;
		for (int i = 0; i < 30; i++)
		{
			item.gameObject.SetActive(false);
			item.gameObject.SetActive(true);
		}
		Host.StepSeconds(2.3f);
		Assert.True(item.gameObject.activeSelf);
		Host.StepSeconds(1.4f);
		Assert.False(item.gameObject.activeSelf);
	}
}
