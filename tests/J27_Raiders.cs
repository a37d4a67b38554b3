/*
 * Checks the hostile props of a level built by J10_Shooting. Turrets either wake with a raider
 * nest or always fire, aim up or down, stop without power and reload after a magazine. A drone
 * follows the player and shoots, and an obstacle appears from a given wave. Each turret hit shows
 * as a drop from the player car's 8 HP.
 */
using UnityEngine;
using Xunit;

public class J27_Raiders : GameTest
{
	static GameManager GM { get { return GameManager.Instance; } }

	/// <summary>A turret up on its tower with its tip, loading light, generator and bullet.</summary>
	static TowerDefense Turret(Vector3 at, TowerDefense.AlertMode mode)
	{
		var t = Make<TowerDefense>("Turret");
		t.transform.position = at;
		t.alertMode = mode;
		t.gunTip = new GameObject("Tip").transform;
		t.gunTip.SetParent(t.transform, false);
		t.loadingLight = new GameObject("Light").transform;
		t.loadingLight.SetParent(t.transform, false);
		// The generator stands apart from the turret, so a test can switch it off alone.
		t.myPowerGenerator = new GameObject("Generator");
		t.myBullet = Host.Prefab("TowerBullet");
		t.myBullet.AddComponent<BulletCS>();
		return t;
	}

	// The player car starts with 8 HP (the first car's base armor).
	[Fact]
	public void J27_entering_a_raider_nest_wakes_its_raiders_and_the_turrets_open_fire()
	{
		NPC raider = null;
		RaiderNest nest = null;
		var pc = J10_Shooting.Level(() => {
			Turret(new Vector3(0f, 10f, 20f), TowerDefense.AlertMode.raiders);
			raider = Make<NPC>("Raider");
			nest = Make<RaiderNest>();
			nest.transform.position = new Vector3(10f, 0f, 0f);
			nest.members = new[] { raider };
			var zone = nest.gameObject.AddComponent<SphereCollider>();
			zone.radius = 3f;
			zone.isTrigger = true;
		});
		Host.StepSeconds(4f);
		Assert.Equal(8, GM.getPlayerHP());
		// In raiders mode the turret stays quiet for 4 s while the raider sleeps.
		Assert.True(raider.sleeping);

		// This point lies inside the nest's 3-unit trigger, which wakes the raiders and switches
		// the nest off, and currentMoney then reads 300.
		pc.transform.position = new Vector3(10f, 0.5f, 0f);
		Host.Step(2);
		Assert.True(GM.getRaidersStatus());
		Assert.False(raider.sleeping);
		Assert.Equal(300, GM.currentMoney);
		Assert.False(nest.gameObject.activeSelf);

		Host.StepSeconds(3f);
		Assert.True(GM.getPlayerHP() < 8);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_turret_holds_fire_out_of_range_and_powers_down_for_good_without_its_generator()
	{
		TowerDefense tower = null;
		var pc = J10_Shooting.Level(() => tower = Turret(new Vector3(0f, 10f, 40f), TowerDefense.AlertMode.always));
		Host.StepSeconds(4f);
		Assert.Equal(8, GM.getPlayerHP());

		pc.transform.position = new Vector3(0f, 0.5f, 20f);
		Host.StepSeconds(4f);
		Assert.True(GM.getPlayerHP() < 8);

		tower.myPowerGenerator.SetActive(false);
		// After 1.5 s without power the turret no longer hits, and it stays pitched down between
		// 60 and 66 degrees.
		Host.StepSeconds(1.5f);
		int hp = GM.getPlayerHP();
		Host.StepSeconds(4f);
		Assert.Equal(hp, GM.getPlayerHP());
		Assert.InRange(tower.transform.eulerAngles.x, 60f, 66f);
	}

	[Fact]
	public void A_turret_below_the_player_pitches_up_to_aim_at_him()
	{
		TowerDefense tower = null;
		J10_Shooting.Level(() => tower = Turret(new Vector3(0f, -8f, 20f), TowerDefense.AlertMode.always));
		Host.StepSeconds(3f);
		// An x angle of 330 to 345 is 15 to 30 degrees nose-up.
		Assert.InRange(tower.transform.eulerAngles.x, 330f, 345f);
	}

	[Fact]
	public void An_empty_turret_reloads_for_three_seconds_then_loads_again()
	{
		J10_Shooting.Level(() => {
			var tower = Turret(new Vector3(0f, 10f, 20f), TowerDefense.AlertMode.always);
			tower.magazine = 2;
			tower.fireRate = 0.2f;
		});
		Host.StepSeconds(2.5f);
		// The first 2.5 s cost 2 HP from the 2-round magazine; HP then holds at 6 through the
		// 3-second reload, and the next 2 s cost 2 more.
		Assert.Equal(6, GM.getPlayerHP());
		Host.StepSeconds(3.5f);
		Assert.Equal(6, GM.getPlayerHP());
		Host.StepSeconds(2f);
		Assert.Equal(4, GM.getPlayerHP());
	}

	[Fact]
	public void The_drone_follows_the_player_shoots_what_is_near_and_leaves_when_the_round_is_over()
	{
		DroneCtrl drone = null;
		Hitpoints enemy = null;
		var pc = J10_Shooting.Level(() => {
			enemy = J10_Shooting.Target(new Vector3(5f, 0f, 5f), 20);
			enemy.gameObject.layer = 12;
			drone = Make<DroneCtrl>("Drone");
			drone.transform.position = new Vector3(0f, 10f, 0f);
			// The drone only targets layer 12, where the enemy was put.
			drone.mask = 1 << 12;
		});
		Host.StepSeconds(5f);
		Assert.True(enemy.hp < 20, "enemy " + enemy.hp);

		pc.transform.position = new Vector3(60f, 0.5f, 0f);
		float reach = 0f;
		for (int i = 0; i < 240; i++)
		{
			Host.Step();
			reach = Mathf.Max(reach, drone.transform.position.x);
		}
		// Over 240 frames the drone follows the player toward x 60, getting past 45.
		Assert.True(reach > 45f, "reach " + reach);

		pc.hp.GotHit(100);
		Host.StepSeconds(1f);
		Assert.True(GM.isGameOver());
		// The drone stays for the first second after game over and is gone 3 s later.
		Assert.True(drone.gameObject.activeSelf);
		Host.StepSeconds(3f);
		Assert.False(drone.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_wave_dependent_obstacle_appears_from_wave_three()
	{
		BoxCollider wall = null;
		J10_Shooting.Level(() => {
			wall = new GameObject("Roadblock").AddComponent<BoxCollider>();
			wall.gameObject.AddComponent<MeshRenderer>();
			wall.gameObject.AddComponent<UnityEngine.AI.NavMeshObstacle>();
			wall.gameObject.AddComponent<LevelDependentObstacle>();
		});
		GM.WaveUp();
		GM.WaveUp();
		Host.StepSeconds(1.5f);
		// After two waves the obstacle is still off; the third switches it on and removes its
		// LevelDependentObstacle.
		Assert.False(wall.enabled);
		Assert.False(wall.GetComponent<Renderer>().enabled);

		GM.WaveUp();
		Host.StepSeconds(1.5f);
		Assert.True(wall.enabled);
		Assert.True(wall.GetComponent<Renderer>().enabled);
		Assert.Null(wall.GetComponent<LevelDependentObstacle>());
	}
}
