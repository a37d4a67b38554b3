/*
 * Drives the car with simulated keys through a small level and checks movement, reported speed and
 * mileage, boost, nudge, fall damage, skid effects, ice grip and the unground timer. Round loads
 * the preload scene for one frame, so the managers exist, then the level. The level's setup adds
 * the ground, the explosion pool, the car and whatever the test passes in. Round returns the PC
 * once 30 frames have let the car settle, and J10_Shooting builds its level on it. Hold presses a
 * key for a span of game time, and Active counts live pooled objects by name prefix.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J09_Driving : GameTest
{
	/// <summary>
	/// Preload (a frame of it, as in the game), then the level ("desert" unless named): ground on layer 15, the explosion pool,
	/// the player car and whatever else the test puts there. Steps until the car has settled on its wheels.
	/// </summary>
	internal static PC Round(System.Action more = null, float height = 0.5f, string level = "desert")
	{
		PC pc = null;
		Host.RegisterScene("preload", () => Managers());
		Host.RegisterScene(level, () => {
			var ground = new GameObject("Ground");
			ground.tag = "Ground";
			ground.layer = 15;
			var box = ground.AddComponent<BoxCollider>();
			// The box is 1 m thick and centred 0.5 m down, so its top face lies at y = 0 and it
			// spans 1000 m each way from the origin.
			box.center = new Vector3(0f, -0.5f, 0f);
			box.size = new Vector3(2000f, 1f, 2000f);
			Make<ExplosionPooler>();
			pc = Car(new Vector3(0f, height, 0f));
			more?.Invoke();
		});
		SceneManager.LoadScene("preload");
		Host.Step();
		SceneManager.LoadScene(level);
		// The 30 frames give the car time to drop from its start height and settle before the test
		// reads it.
		Host.Step(30);
		return pc;
	}

	internal static void Hold(KeyCode key, float seconds)
	{
		Host.SetKey(key, true);
		Host.StepSeconds(seconds);
		// The key is released without a further step, so the release takes effect on whatever the
		// test steps next.
		Host.SetKey(key, false);
	}

	static int Active(string prefix)
	{
		int n = 0;
		// Only objects active in the hierarchy are counted, so pooled copies parked inactive are
		// left out.
		foreach (var go in Object.FindObjectsOfType<GameObject>()) if (go.activeInHierarchy && go.name.StartsWith(prefix)) n++;
		return n;
	}

	[Fact]
	public void Accelerating_drives_the_car_forward_and_its_speed_and_mileage_are_reported()
	{
		var pc = Round();
		Assert.True(pc.carCtrl.grounded);
		Hold(KeyCode.W, 3f);

		Assert.True(pc.transform.position.z > 20f, "z " + pc.transform.position.z);
		Assert.InRange(pc.carCtrl.localVelocity.z, 30f, 42f);
		// The reported magnitude is velMag converted from m/s to km/h. For example, 35 m/s × 3.6 =
		// 126, inside the 100-160 range checked next.
		Assert.Equal(pc.carCtrl.velMag * 3.6f, GameManager.Instance.getPlayerMagnitude(), 2);
		Assert.InRange(GameManager.Instance.getPlayerMagnitude(), 100f, 160f);
		Assert.InRange(GameManager.Instance.nTotalDistance(), 20, 60);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Brake_reverses_and_steering_turns_right_forward_and_mirrored_backing_up()
	{
		var pc = Round();
		Hold(KeyCode.S, 1.5f);
		Assert.True(pc.transform.position.z < -2f);
		Assert.True(pc.carCtrl.localVelocity.z < -3f);

		// D stays held from here on. The second Round is a fresh level in which the same right
		// lock is tried while going forward.
		Host.SetKey(KeyCode.D, true);
		Hold(KeyCode.S, 0.3f);
		Assert.True(pc.transform.forward.x < -0.1f, "backing up with right lock turns the nose left");

		var other = Round();
		Host.SetKey(KeyCode.D, true);
		Hold(KeyCode.W, 0.3f);
		Assert.True(other.transform.forward.x > 0.1f);
	}

	[Fact]
	public void Boost_needs_the_throttle_speeds_the_car_drains_the_meter_and_recovers()
	{
		TextMesh hud = null;
		ParticleSystem flame = null;
		var pc = Round(() => {
			var text = Make<HUDText>("BoostText");
			text.myTextMesh = hud = text.gameObject.AddComponent<TextMesh>();
			text.myProperty = HUDText.Property.turbo;
			text.onlyChase = false;
			flame = GameObject.FindWithTag("Player").AddComponent<ParticleSystem>();
			GameObject.FindWithTag("Player").GetComponent<CarControl>().boostParticles = flame;
		});
		// Shift alone, with no throttle, neither drains the meter nor moves the car.
		Hold(KeyCode.LeftShift, 1f);
		Assert.Equal("BOOST 100%", hud.text);
		Assert.Equal(0f, pc.carCtrl.velMag);

		Host.SetKey(KeyCode.W, true);
		Host.SetKey(KeyCode.LeftShift, true);
		Host.StepSeconds(1f);
		Assert.True(pc.carCtrl.localVelocity.z > 40f, "boost drives past the plain top speed");
		Assert.True(flame.GetEmissionRate() > 0f);
		// The meter is empty after 2.2 s of boosting in all.
		Host.StepSeconds(1.2f);
		Assert.Equal("BOOST 0%", hud.text);

		Host.SetKey(KeyCode.LeftShift, false);
		Host.StepSeconds(2f);
		Assert.Equal(0f, flame.GetEmissionRate());
		// Recovery is gradual: about half the meter returns after 2 s, and it is full again after
		// 4.2 s.
		Assert.InRange(GameManager.Instance.getBoostPercent(), 0.4f, 0.6f);
		Host.StepSeconds(2.2f);
		Assert.Equal("BOOST 100%", hud.text);
	}

	[Fact]
	public void Turbo_levels_bought_for_the_car_in_use_make_its_boost_stronger()
	{
		// Each call builds a fresh level and returns the forward speed after one second of
		// throttle plus boost.
		System.Func<float> boost = () => {
			var pc = Round();
			Host.SetKey(KeyCode.W, true);
			Host.SetKey(KeyCode.LeftShift, true);
			Host.StepSeconds(1f);
			return pc.carCtrl.localVelocity.z;
		};
		float plain = boost();
		Host.Reset();
		// An earlier run bought the Rustbucket's three TURBO levels.
		System.IO.File.WriteAllText(System.IO.Path.Combine(dataDir, "carInfo.dat"), "{\"current\":0,\"levels\":[3,0,0,0]}");
		// The second run differs only by the written car data. Three turbo levels must add more
		// than 2 m/s over the plain run.
		Assert.True(boost() > plain + 2f);
	}

	[Fact]
	public void Nudge_lifts_a_slow_car_once_a_second_and_never_a_fast_one()
	{
		var rb = Round().carCtrl.rb;
		// The lift: the upward speed gained over the press and two frames, less what gravity takes meanwhile.
		System.Func<float> nudge = () => { float before = rb.velocity.y; Tap(KeyCode.Q); Host.Step(2); return rb.velocity.y - before; };
		Host.StepSeconds(1f);
		// At 20 m/s forward the car counts as fast, so Q gives no lift and only gravity acts over
		// the two frames.
		rb.velocity = new Vector3(0f, 0f, 20f);
		Host.Step();
		Assert.InRange(nudge(), -1f, 0f);

		rb.velocity = Vector3.zero;
		Host.Step();
		// From rest, the lift is between 14 and 15 m/s.
		Assert.InRange(nudge(), 14f, 15f);
		// Rising slower than 8 m/s by now, but still within the second.
		Host.StepSeconds(0.8f);
		Assert.InRange(nudge(), -1f, 0f);
		// Landed again, nosed down (nothing levels it), so part of the push goes forward.
		Host.StepSeconds(3f);
		Assert.InRange(nudge(), 5f, 15f);
	}

	[Fact]
	public void Landing_at_terminal_speed_on_the_wheels_costs_half_the_fall_damage()
	{
		// High enough to be still well above the ground after falling in Round and 0.45 s at 40 m/s.
		var pc = Round(null, 22.6f);
		pc.carCtrl.rb.velocity = new Vector3(0f, -40f, 0f);
		Host.StepSeconds(0.45f);
		// After 0.45 s the car is still airborne and already flagged at terminal velocity, with
		// its 8 HP untouched.
		Assert.True(pc.carCtrl.terminalVelocity);
		Assert.Equal(8, GameManager.Instance.getPlayerHP());
		Host.StepSeconds(0.1f);
		// Touchdown within the next 0.1 s costs 1 HP, from 8 to 7, and PC's own hp matches the
		// manager's count.
		Assert.Equal(7, GameManager.Instance.getPlayerHP());
		Assert.Equal(7, pc.hp.hp);
	}

	[Fact]
	public void A_handbrake_drift_at_speed_lays_skid_marks_smokes_and_screeches()
	{
		var pc = Round(() => {
			var skids = Make<SkidPooler>();
			skids.sand = Host.Prefab("Sand"); skids.gravel = Host.Prefab("Gravel");
			skids.snow = Host.Prefab("Snow"); skids.tireSmoke = Host.Prefab("Smoke");
		});
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(3f);
		// Driving straight at full throttle lays no skid marks.
		Assert.Equal(0, Active("skidmark_"));

		Host.SetKey(KeyCode.Space, true);
		Host.SetKey(KeyCode.D, true);
		Host.StepSeconds(0.5f);
		// Handbrake plus steering at speed lays skid marks, tire smoke and the skid sound within
		// half a second.
		Assert.True(Active("skidmark_") > 0);
		Assert.True(Active("skidTireSmoke_") > 0);
		Assert.True(SoundManager.Instance.skidChannel.isPlaying);

		Host.SetKey(KeyCode.Space, false);
		Host.Step(2);
		// The skid sound stops within two frames of releasing the handbrake.
		Assert.False(SoundManager.Instance.skidChannel.isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_player_car_in_a_level_opened_without_the_managers_drops_its_control_quietly()
	{
		CarControl ctrl = null;
		Host.RegisterScene("desert", () => { ctrl = Body(new GameObject("Car"), "Player", 16, Vector3.zero); ctrl.isPlayer = true; });
		SceneManager.LoadScene("desert");
		Host.Step(10);
		// Unity's overloaded == makes a destroyed component compare equal to null, so this checks
		// that the CarControl was removed.
		Assert.True(ctrl == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Driving_off_ice_gives_the_wheels_their_grip_back()
	{
		var pc = Round(() => {
			var ice = new GameObject("Ice");
			ice.tag = "Slippery";
			ice.layer = 15;
			var box = ice.AddComponent<BoxCollider>();
			// The ice's top is at y = 0.01, just above the ground's 0, so the car starts on the
			// ice. The 10 m box ends at z = 5.
			box.center = new Vector3(0f, -0.49f, 0f);
			box.size = new Vector3(10f, 1f, 10f);
		}, 0.5f, "winter");
		var rear = pc.carCtrl.axleInfos[1].leftWheel;
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(0.5f);
		// While on the ice, the rear wheel's sideways stiffness is 0.35.
		Assert.Equal(0.35f, rear.sidewaysFriction.stiffness, 3);
		Host.StepSeconds(2f);
		Assert.True(pc.transform.position.z > 10f);
		// Past z = 10 the car has left the ice, and the stiffness is back to gripSidewaysRear.
		Assert.Equal(pc.carCtrl.gripSidewaysRear, rear.sidewaysFriction.stiffness);
	}

	[Fact]
	public void An_additive_unground_after_the_last_deadline_lasts_the_time_added()
	{
		var ctrl = Round().carCtrl;
		Host.StepSeconds(1f);
		// After a second with no unground pending, the added 1 s counts from now: still ungrounded
		// at 0.5 s, free again at 1.1 s.
		ctrl.UngroundAdditive(1f);
		Host.StepSeconds(0.5f);
		Assert.True(ctrl.underAttack);
		Host.StepSeconds(0.6f);
		Assert.False(ctrl.underAttack);
	}
}
