/*
 * Fires the car's guns with a simulated right stick or the mouse and checks bullets, HP loss,
 * overheating, damage routed through Osuma, pooled grenades and LazyBoys, reused particles, laser
 * and two-point shots, and the sniper sight. Level wraps J09_Driving.Round, adding a BulletPooler
 * whose bullet kinds all share one prefab. Target and Routed place box-collider targets, and Pad
 * attaches a fresh InputDevice that the test then moves. Shots reads the manager's bullet count,
 * which tests compare with the HP a target has lost.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class J10_Shooting : GameTest
{
	/// <summary>
	/// J09's level with the bullet pool: one bullet kind for each of GunControl2's 13 weapons and for
	/// the car gun, its mask leaving out the player's layer 16 as the Inspector would.
	/// </summary>
	internal static PC Level(System.Action more = null)
	{
		return J09_Driving.Round(() => {
			var bullet = Host.Prefab("Bullet");
			// ~(1 << 16) clears only bit 16, which is 65536, so the mask covers every layer except
			// 16.
			bullet.AddComponent<BulletCS>().mask = ~(1 << 16);
			var pool = Make<BulletPooler>();
			pool.pooledAmount = 5;
			// The same prefab repeated 13 times fills every weapon slot with one bullet kind.
			pool.weaponBullets = Enumerable.Repeat(bullet, 13).ToArray();
			pool.carBullets = new[] { bullet };
			more?.Invoke();
		});
	}

	internal static T Target<T>(Vector3 at) where T : Component
	{
		var t = Make<T>("Target");
		t.transform.position = at;
		// The 2 × 4 × 2 m box is wide enough to be hit by shots aimed along an axis from the
		// origin.
		t.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 2f);
		return t;
	}

	internal static Hitpoints Target(Vector3 at, int hp)
	{
		var t = Target<Hitpoints>(at);
		// The Hitpoints overload also sets the starting hp, and it assigns an empty parts array.
		t.hp = hp;
		t.parts = new Transform[0];
		return t;
	}

	/// <summary>Routed by an Osuma set to the module, as the prefabs have it.</summary>
	static T Routed<T>(Vector3 at, Osuma.DamageModule module) where T : Component
	{
		var t = Target<T>(at);
		var osuma = t.GetComponent<Osuma>();
		// Uses the Osuma the component already brought with it, if any, so the target does not get
		// a second one.
		if (osuma == null) osuma = t.gameObject.AddComponent<Osuma>();
		osuma.myModule = module;
		return t;
	}

	internal static InputDevice Pad()
	{
		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);
		return pad;
	}

	static int Shots { get { return GameManager.Instance.getBullets(); } }

	// GunControl2 maps the right stick as the game's camera sees it: up aims along +x, right along -z.
	[Fact]
	public void J10_the_right_stick_fires_pooled_bullets_that_take_a_targets_HP()
	{
		Hitpoints target = null;
		Level(() => target = Target(new Vector3(20f, 0f, 0f), 5));
		var pad = Pad();
		// A stick push of 0.4 does not fire: there are no shots after a full second.
		pad.SetControl(InputControlType.RightStickY, 0.4f);
		Host.StepSeconds(1f);
		Assert.Equal(0, Shots);

		pad.SetControl(InputControlType.RightStickY, 1f);
		Host.StepSeconds(1f);
		pad.SetControl(InputControlType.RightStickY, 0f);
		Host.StepSeconds(0.5f);
		Assert.InRange(Shots, 3, 4);
		// Each bullet takes one HP, so three shots leave 5 - 3 = 2.
		Assert.Equal(5 - Shots, target.hp);
		// Half a second after firing stops, every bullet has left the scene, so none remains.
		Assert.Empty(Object.FindObjectsOfType<BulletCS>());
		Assert.Empty(Host.Exceptions);
	}

	// With or without a crosshair to show it, the mouse aims at the point under the cursor.
	[Fact]
	public void Holding_the_mouse_button_aims_at_the_point_under_the_cursor()
	{
		foreach (bool crosshair in new[] { true, false })
		{
			Hitpoints target = null;
			var pc = Level(() => {
				if (!crosshair) GameObject.FindWithTag("Player").GetComponent<PC>().crosshairPrefab = null;
				target = Target(new Vector3(-10f, 0f, 10f), 5);
				var cam = Make<Camera>("Main Camera");
				cam.tag = "MainCamera";
				cam.transform.position = new Vector3(-10f, 30f, 10f);
				cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			});
			// The camera looks straight down from above the target, so the screen centre lies over
			// (-10, 0, 10). From the car at the origin, that is the direction (-1, 0, 1).
			Host.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			Host.SetMouseButton(0, true);
			Host.StepSeconds(1f);

			var gun = pc.GetComponentInChildren<GunControl2>();
			Assert.True(Vector3.Angle(gun.transform.forward, new Vector3(-1f, 0f, 1f)) < 3f, "aim " + gun.transform.forward);
			Assert.True(target.hp < 5);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void An_overheated_gun_stops_firing_until_it_has_cooled_down()
	{
		Level(() => GameManager.Instance.gunHeatUp = Host.Prefab("HeatUp"));
		// Weapon 10 is equipped before the stick is pushed.
		UpgradeManager.Instance.EquipWeapon(0, 10);
		var pad = Pad();
		pad.SetControl(InputControlType.RightStickY, 1f);
		// 0.08 s is too soon for the first shot.
		Host.StepSeconds(0.08f);
		Assert.Equal(0, Shots);

		Host.StepSeconds(0.4f);
		int hot = Shots;
		Assert.InRange(hot, 3, 5);
		// Once overheated, the gun fires nothing for half a second. After 0.4 s more it has cooled
		// and fires again.
		Host.StepSeconds(0.5f);
		Assert.Equal(hot, Shots);
		Host.StepSeconds(0.4f);
		Assert.True(Shots > hot);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Shots_reach_walkers_cops_the_helicopter_and_breakables_through_their_Osuma()
	{
		Walker walker = null;
		WalkerCop cop = null;
		Helicopter heli = null;
		Breakable box = null;
		Level(() => {
			walker = Routed<Walker>(new Vector3(15f, 0f, 0f), Osuma.DamageModule.Walker);
			cop = Routed<WalkerCop>(new Vector3(-15f, 0f, 0f), Osuma.DamageModule.WalkerCop);
			cop.hp = 5;
			heli = Routed<Helicopter>(new Vector3(0f, 0f, -15f), Osuma.DamageModule.Helicopter);
			box = Routed<Breakable>(new Vector3(0f, 0f, 15f), Osuma.DamageModule.Breakable);
		});
		var pad = Pad();
		// Each stick direction aims at one target for 0.3 s: up at the walker on +x, down at the
		// cop on -x, right at the helicopter on -z, left at the box on +z.
		foreach (var (x, y) in new[] { (0f, 1f), (0f, -1f), (1f, 0f), (-1f, 0f) })
		{
			pad.SetControl(InputControlType.RightStickX, x);
			pad.SetControl(InputControlType.RightStickY, y);
			Host.StepSeconds(0.3f);
		}
		Host.StepSeconds(0.3f);

		Assert.False(walker.gameObject.activeSelf);
		// The cop starts at 5 HP, takes one or two hits and stays active, while the walker's hits
		// deactivate it. The shooting also starts a chase.
		Assert.InRange(cop.hp, 3, 4);
		Assert.True(cop.gameObject.activeSelf);
		Assert.True(heli.hp < 20);
		Assert.True(box.hitpoints < 15);
		Assert.True(GameManager.Instance.getChaseStatus());
		Assert.Empty(Host.Exceptions);
	}

	// Weapon 4's slot holds a pool of 3 grenades, then of 3 LazyBoys, fused for 2 s. Each copy armed its fuse
	// when the pool made it; a shot flies its own fuse's time, and the fourth and fifth shots reuse copies.
	[Fact]
	public void Pooled_grenades_and_LazyBoys_fly_their_fuse_and_blow_again_when_reused()
	{
		foreach (System.Type kind in new[] { typeof(Grenade), typeof(LazyBoy) })
		{
			Level(() => {
				var pool = Object.FindObjectOfType<BulletPooler>();
				// The pool holds three copies, so the fourth and fifth shots must reuse copies
				// already fired.
				pool.pooledAmount = 3;
				var shell = Host.Prefab(kind.Name);
				dynamic fuse = shell.AddComponent(kind);
				fuse.rb = shell.AddComponent<Rigidbody>();
				fuse.delay = 2f;
				fuse.force = 10f;
				pool.weaponBullets[4] = shell;
			});
			System.Func<int> flying = () => Object.FindObjectsOfType(kind).Length;
			// The wait lets the fuses armed when the pool was made run out before the weapon is
			// equipped.
			Host.StepSeconds(2f);
			UpgradeManager.Instance.EquipWeapon(0, 4);
			var pad = Pad();
			pad.SetControl(InputControlType.RightStickY, 1f);
			Host.StepSeconds(1.5f);
			// After 1.5 s of firing, two shells are in the air at once.
			Assert.Equal(2, flying());

			Host.StepSeconds(3.5f);
			pad.SetControl(InputControlType.RightStickY, 0f);
			Assert.Equal(5, Shots);
			Host.StepSeconds(2.5f);
			// 2.5 s after the last shot, longer than the 2 s fuse, every shell has gone.
			Assert.Equal(0, flying());
			Assert.Empty(Host.Exceptions);
			InputManager.DetachDevice(pad);
		}
	}

	// A random fuse is drawn from the set delay (1 to 2 s) on every reuse, not from the last draw.
	[Fact]
	public void A_grenade_reused_many_times_still_draws_its_random_fuse_from_its_set_delay()
	{
		// A fixed seed makes the random fuses the same on every run.
		Random.InitState(7);
		var shell = new GameObject("Grenade");
		shell.SetActive(false);
		var grenade = shell.AddComponent<Grenade>();
		grenade.force = 0f;
		grenade.delay = 2f;
		grenade.randomizeDelay = true;
		// Thirty enable/disable cycles come before the timed use, each one a reuse of the same
		// shell.
		for (int i = 0; i < 30; i++)
		{
			shell.SetActive(true);
			shell.SetActive(false);
		}
		shell.SetActive(true);
		// The fuse lies between 1 and 2 s: the shell is still live at 0.9 s and gone by 2.1 s.
		Host.StepSeconds(0.9f);
		Assert.True(shell.activeSelf);
		Host.StepSeconds(1.2f);
		Assert.False(shell.activeSelf);
	}

	// The particles stay behind, emitting nothing, when the shell is removed; enabled again, it takes them back.
	[Fact]
	public void A_reused_flame_grenade_or_LazyBoy_takes_back_its_particles_at_their_rate()
	{
		foreach (System.Type kind in new[] { typeof(Flame), typeof(Grenade), typeof(LazyBoy) })
		{
			GameObject root = null;
			ParticleSystem fire = null;
			Level(() => {
				root = new GameObject("Shell");
				root.transform.position = new Vector3(20f, 0f, 0f);
				var shell = new GameObject(kind.Name);
				shell.transform.SetParent(root.transform, false);
				dynamic fuse = shell.AddComponent(kind);
				fuse.rb = shell.AddComponent<Rigidbody>();
				fuse.myRoot = root;
				fuse.delay = 1f;
				fuse.force = 0f;
				fire = new GameObject("Fire").AddComponent<ParticleSystem>();
				fire.transform.SetParent(shell.transform, false);
				fire.SetEmissionRate(30f);
				fuse.particleChild = fire;
			});
			Host.StepSeconds(1.5f);
			// After 1.5 s the 1 s fuse has removed the root, and the particles were detached to
			// the scene root.
			Assert.False(root.activeSelf);
			Assert.Null(fire.transform.parent);

			// Enabling the root again puts the particles back under it at zero local position,
			// with their rate of 30 restored.
			root.SetActive(true);
			Assert.Same(root.transform, fire.transform.root);
			Assert.Equal(Vector3.zero, fire.transform.localPosition);
			Assert.Equal(30f, fire.GetEmissionRate());
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void A_laser_removed_on_a_wall_leaves_debris_there_and_no_damage()
	{
		GameObject root = null;
		Level(() => {
			// Both pools get a prefab, so the test can tell which one the laser's removal used.
			Object.FindObjectOfType<BulletPooler>().playerDamage = new[] { Host.Prefab("Damage") };
			Object.FindObjectOfType<ExplosionPooler>().concreteDebris = new[] { Host.Prefab("Concrete") };
			new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(20f, 5f, 10f);
			root = new GameObject("Shot");
			root.transform.position = new Vector3(20f, 5f, 0f);
			var laser = new GameObject("Laser").AddComponent<Laser>();
			laser.transform.SetParent(root.transform, false);
			laser.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			laser.rb = laser.gameObject.AddComponent<Rigidbody>();
			laser.rb.useGravity = false;
			laser.myRoot = root.transform;
			laser.removeOnCollision = laser.collideDefaultLayer = true;
		});
		// By the end of Level's settling frames the laser has met the wall: its root is removed,
		// concrete debris was spawned, and no damage prefab was.
		Assert.False(root.activeSelf);
		Assert.NotNull(GameObject.Find("Concrete(Clone)"));
		Assert.Null(GameObject.Find("Damage(Clone)"));
	}

	[Fact]
	public void A_two_point_shot_draws_its_line_and_drops_wood_debris_at_its_end()
	{
		Level(() => Object.FindObjectOfType<ExplosionPooler>().woodDebris = new[] { Host.Prefab("Wood") });
		// Ammus is built with a name and two points, and the test finds its object by that name.
		new Ammus("Shot", Vector3.zero, new Vector3(0f, 0f, 30f));
		Assert.Equal(2, GameObject.Find("Shot").GetComponent<LineRenderer>().positionCount);
		// Only wood debris was given to the pool, and it lands at the end point, 30 m along z.
		Assert.Equal(new Vector3(0f, 0f, 30f), GameObject.Find("Wood(Clone)").transform.position);
	}

	[Fact]
	public void The_sniper_rifle_shows_its_laser_sight_only_while_aiming()
	{
		LineRenderer laser = null;
		Level(() => {
			var gun = Object.FindObjectOfType<GunControl2>();
			gun.lineRenderer = laser = gun.gameObject.AddComponent<LineRenderer>();
		});
		// With weapon 3 equipped, the gun's line renderer serves as the sight and starts disabled.
		UpgradeManager.Instance.EquipWeapon(0, 3);
		Assert.False(laser.enabled);
		var pad = Pad();
		pad.SetControl(InputControlType.RightStickY, 1f);
		// Five frames of full stick show the sight, and five frames after release hide it again.
		Host.Step(5);
		Assert.True(laser.enabled);
		pad.SetControl(InputControlType.RightStickY, 0f);
		Host.Step(5);
		Assert.False(laser.enabled);
	}
}
