/*
 * Checks police behaviour: the alert countdown, cop spawning and waves, the arrest meter, the
 * helicopter alert and a static shooter's line of sight. Spawner builds a SimpleCopSpawner with an
 * enemy template, Cop builds a police car template, and Cops counts objects tagged Enemy. A chase
 * starts either from the countdown or from calling AlertCops directly, and GM returns
 * GameManager.Instance.
 */
using UnityEngine;
using Xunit;

public class J14_Police : GameTest
{
	static GameManager GM { get { return GameManager.Instance; } }

	/// <summary>A cop spawner whose trigger covers the player's start, with the given enemy template.</summary>
	static SimpleCopSpawner Spawner(GameObject enemy, float z)
	{
		var spawner = Make<SimpleCopSpawner>("CopSpawner");
		spawner.transform.position = new Vector3(0f, 0.2f, z);
		var zone = spawner.gameObject.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		// The box is centred on the spawner and is 2z + 20 long, so it spans z from -10 to 2z +
		// 10. For z 40 it is 100 m long and runs from -10 to 90.
		zone.size = new Vector3(20f, 6f, 2f * z + 20f);
		spawner.enemy = enemy;
		return spawner;
	}

	static int Cops() { return GameObject.FindGameObjectsWithTag("Enemy").Length; }

	/// <summary>A police car template: a car that sleeps until it sees the player.</summary>
	static GameObject Cop()
	{
		var cop = Host.Prefab("Cop");
		Body(cop, "Enemy", 0, Vector3.zero);
		cop.AddComponent<Hitpoints>().parts = new Transform[0];
		cop.AddComponent<NPC>();
		cop.AddComponent<NPCAlert>();
		cop.AddComponent<Enemy>();
		return cop;
	}

	[Fact]
	public void The_countdown_starts_the_chase_and_spawned_cops_wake_and_drive_at_the_player()
	{
		TextMesh countdown = null;
		var pc = J09_Driving.Round(() => {
			var alert = Make<AlertCops>("Countdown");
			countdown = alert.myText = alert.gameObject.AddComponent<TextMesh>();
			Spawner(Cop(), 40f).transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		});
		Host.StepSeconds(0.5f);
		// The countdown reads 3 at 0.5 s and 2 at 1.5 s, with no chase yet. By 3.2 s the chase is
		// on, the countdown object is gone and no cop exists yet.
		Assert.Equal("3", countdown.text);
		Host.StepSeconds(1f);
		Assert.Equal("2", countdown.text);
		Assert.False(GM.getChaseStatus());
		Host.StepSeconds(1.7f);
		Assert.True(GM.getChaseStatus());
		Assert.Equal(GameManager.GamePhase.Playing, GM.currentPhase);
		Assert.Null(GameObject.Find("Countdown"));
		Assert.Equal(0, Cops());

		// At 4.7 s one cop exists and is asleep. Three seconds later it is awake, below z 25 after
		// starting from z 40, and moving forward faster than 10.
		Host.StepSeconds(1.5f);
		Assert.Equal(1, Cops());
		var cop1 = GameObject.FindWithTag("Enemy");
		Assert.True(cop1.GetComponent<NPC>().sleeping);
		Host.StepSeconds(3f);
		Assert.False(cop1.GetComponent<NPC>().sleeping);
		Assert.True(cop1.transform.position.z < 25f, "the cop drives toward the player: " + cop1.transform.position);
		Assert.True(cop1.GetComponent<CarControl>().localVelocity.z > 10f);
		Assert.True(GM.getChaseTime() > 3f);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Cops_spawned_on_one_spot_are_pushed_apart_and_each_turns_toward_the_player()
	{
		var pc = J09_Driving.Round(() => {
			var spawner = Make<SimpleCopSpawner>("CopSpawner");
			spawner.transform.position = new Vector3(-40f, 0.2f, 60f);
			// This spawner has no trigger collider and has ignoreProximity set. After 8 s three
			// cops exist and no two of their collider bounds overlap.
			spawner.ignoreProximity = true;
			spawner.enemy = Cop();
		});
		GM.AlertCops();
		Host.StepSeconds(8f);
		var cops = Object.FindObjectsOfType<Enemy>();
		Assert.Equal(3, cops.Length);
		var at = new Vector3[3];
		for (int i = 0; i < 3; i++)
		{
			at[i] = cops[i].transform.position;
			for (int j = 0; j < i; j++) Assert.False(cops[i].GetComponent<Collider>().bounds.Intersects(cops[j].GetComponent<Collider>().bounds));
		}

		// The player comes within sight: each cop wakes and turns from the spawner's heading (+z) toward him.
		pc.transform.position = new Vector3(0f, pc.transform.position.y, 35f);
		Host.StepSeconds(4f);
		for (int i = 0; i < 3; i++)
		{
			Assert.False(cops[i].GetComponent<NPC>().sleeping);
			// Each cop started near x -40, so moving more than 5 m in +x means it turned toward
			// the player at x 0.
			Assert.True(cops[i].transform.position.x - at[i].x > 5f, "cop " + i + " from " + at[i] + " to " + cops[i].transform.position);
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Spawning_needs_the_chase_and_the_player_near_and_stops_at_the_wave_limit()
	{
		var enemy = Host.Prefab("Cop");
		enemy.tag = "Enemy";
		enemy.AddComponent<Enemy>();
		SimpleCopSpawner far = null;
		J09_Driving.Round(() => {
			Spawner(enemy, 5f);
			far = Spawner(enemy, 300f);
			// The far spawner's 20 m wide box is moved to x 500, away from the player.
			far.transform.position = new Vector3(500f, 0f, 0f);
			Make<AutoWaves>();
		});
		Host.StepSeconds(5.5f);
		Assert.Equal(0, Cops());

		GM.AlertCops();
		Host.StepSeconds(2.5f);
		// After the alert there is one cop at 2.5 s and four at 15 s, when the enemy limit is
		// reached. Five seconds later wave 1 has begun with six cops, and 2.5 s after one is
		// destroyed the count is six again.
		Assert.Equal(1, Cops());
		Host.StepSeconds(12.5f);
		Assert.Equal(4, Cops());
		Assert.True(GM.maxEnemyCountReached());
		Host.StepSeconds(5f);
		Assert.Equal(1, GM.currentWave);
		Assert.Equal(6, Cops());

		Object.Destroy(GameObject.FindWithTag("Enemy"));
		Host.StepSeconds(2.5f);
		Assert.Equal(6, Cops());
	}

	[Fact]
	public void The_arrest_meter_busts_a_held_car_in_3_s_and_drains_when_it_gets_away()
	{
		J09_Driving.Round();
		GM.AlertCops();
		GM.PoliceArresting(true);
		Host.StepSeconds(1.5f);
		// Holding for 1.5 s fills about half, so a full meter takes about 3 s. One second of
		// release drains it to between 0.12 and 0.22, and a fresh 3 s hold busts the car.
		Assert.InRange(GM.getPoliceArrestPercent(), 0.45f, 0.55f);
		GM.PoliceArresting(false);
		Host.StepSeconds(1f);
		Assert.InRange(GM.getPoliceArrestPercent(), 0.12f, 0.22f);
		Assert.False(GM.isGameOver());

		GM.PoliceArresting(true);
		Host.StepSeconds(3f);
		Assert.Equal(GameManager.GamePhase.GameOverAnim, GM.currentPhase);
		Assert.Equal("BUSTED!", GM.getGameOverTitle());
		Assert.Equal(1, GM.getCurrentMap().deathCount);
	}

	[Fact]
	public void Standing_still_for_10_s_in_a_chase_alerts_the_helicopter_and_driving_resets_the_clock()
	{
		J09_Driving.Round();
		Host.StepSeconds(11f);
		// Standing still with no chase does not alert the helicopter. In a chase, 9 s still, a
		// short drive on W and a stop on S come first. The alert must be absent 8 s later and
		// present after 3 s more.
		Assert.False(GM.isHelicopterAlerted());

		GM.AlertCops();
		Host.StepSeconds(9f);
		J09_Driving.Hold(KeyCode.W, 0.5f);
		Host.SetKey(KeyCode.S, true);
		Host.StepSeconds(0.5f);
		Host.SetKey(KeyCode.S, false);
		Host.StepSeconds(8f);
		Assert.False(GM.isHelicopterAlerted());
		Host.StepSeconds(3f);
		Assert.True(GM.isHelicopterAlerted());
	}

	[Fact]
	public void A_static_shooter_in_range_holds_fire_while_a_wall_hides_the_player()
	{
		NPCStatic npc = null;
		BoxCollider wall = null;
		var pc = J09_Driving.Round(() => {
			npc = Make<NPCStatic>("Shooter");
			npc.shootDistance = 20f;
			npc.gunCtrl = npc.gameObject.AddComponent<GunControl2>();
			npc.gunCtrl.shooterMeshes = new Renderer[0];
			npc.gunCtrl.bulletStartSpot = npc.transform;
			wall = new GameObject("Wall").AddComponent<BoxCollider>();
			wall.transform.position = new Vector3(0f, 1f, 6f);
			wall.size = new Vector3(6f, 4f, 1f);
		});
		// The shooter is 15 m ahead and 5 m up, inside its 20 m range, with the wall at z 6
		// between them. aimX must be 0 while the wall is enabled and 1 while it is disabled.
		npc.transform.position = pc.transform.position + new Vector3(0f, 5f, 15f);
		GM.AlertCops();
		Host.Step(3);
		Assert.Equal(0f, npc.gunCtrl.aimX);
		wall.enabled = false;
		Host.Step(3);
		Assert.Equal(1f, npc.gunCtrl.aimX);
		wall.enabled = true;
		Host.Step(3);
		Assert.Equal(0f, npc.gunCtrl.aimX);
	}
}
