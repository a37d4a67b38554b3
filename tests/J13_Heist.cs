/*
 * Builds a heist level in code and plays robberies through it. The car reaches a bag at a
 * MoneySpawnpoint, takes the robbers aboard, carries them to a HeistGoal and leaves through an
 * ExitZone. Level registers a managers scene and the level scene, loads them in that order and
 * steps twice. The static car field it sets is what DriveTo moves, so Level must run before
 * DriveTo in each test. Spot adds more robbery spots, and GM returns GameManager.Instance for
 * money, crew, multiplier and round result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J13_Heist : GameTest
{
	/// <summary>
	/// Set by every Level call and shared by all tests in the class through DriveTo.
	/// </summary>
	internal static GameObject car;

	/// <summary>
	/// The managers as "preload" holds them, then a level: camera, ground (under the wheels of a car at y 0),
	/// player car with a compass, pools, and what fill adds.
	/// </summary>
	internal static void Level(System.Action fill = null, string level = "desert")
	{
		Host.RegisterScene("preload", () => Managers());
		Host.RegisterScene(level, () => {
			var cam = Make<Camera>("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 30f, -30f);
			var ground = Make<BoxCollider>("Ground");
			// The ground box is 1 m thick and centred at y -1, so its top is at -0.5.
			ground.gameObject.layer = 15;
			ground.center = new Vector3(0f, -1f, 0f);
			ground.size = new Vector3(2000f, 1f, 2000f);
			car = Car(Vector3.zero).gameObject;
			var compass = car.AddComponent<CompassTarget>();
			compass.obuKohteeseen = Host.Prefab("Arrow");
			compass.tekstiKohteeseen = Host.Prefab("Distance");
			compass.tekstiKohteeseen.AddComponent<TextMesh>();
			var robber = Host.Prefab("Robber");
			var r = robber.AddComponent<Robber>();
			r.anim = robber.AddComponent<Animation>();
			robber.AddComponent<Rigidbody>().isKinematic = true;
			// The same robber prefab goes to the MoneyPooler here and to the goal below.
			Make<MoneyPooler>().robber = robber;
			var money = Host.Prefab("Money");
			money.AddComponent<BoxCollider>().isTrigger = true;
			var pool = Make<ScorePooler>();
			pool.money = money.AddComponent<CollectableValue>();
			pool.pooledAmount = 5;
			// The bank is 100 m along x, the goal 200 m along z and the exit 200 m along -x. The
			// tests therefore drive to x 95, z 195 or x -200.
			Spot("Bank", new Vector3(100f, 0f, 0f));
			var goal = Make<HeistGoal>("Goal");
			goal.transform.position = new Vector3(0f, 0f, 200f);
			goal.myTrigger = goal.gameObject.AddComponent<SphereCollider>();
			goal.myTrigger.isTrigger = true;
			goal.robber = robber;
			var exit = Make<ExitZone>("ExitZone");
			exit.tag = "Exit";
			exit.transform.position = new Vector3(-200f, 0f, 0f);
			exit.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			exit.gameObject.AddComponent<MyName>().myName = "CityLimits";
			fill?.Invoke();
		});
		// The managers scene loads first and the level second, then two steps run before control
		// returns.
		SceneManager.LoadScene("preload");
		SceneManager.LoadScene(level);
		Host.Step(2);
	}

	/// <summary>A robbery spot with its name and its MoneyBag.</summary>
	internal static MoneySpawnpoint Spot(string name, Vector3 at)
	{
		var spot = Make<MoneySpawnpoint>(name);
		spot.transform.position = at;
		spot.gameObject.AddComponent<MyName>().myName = name;
		var bag = Make<MoneyBag>("MoneyBag");
		// The bag is a child placed at the spot's origin and carries a trigger sphere, so reaching
		// the spot means touching the bag.
		bag.transform.parent = spot.transform;
		bag.transform.localPosition = Vector3.zero;
		bag.myTrigger = bag.gameObject.AddComponent<SphereCollider>();
		bag.myTrigger.isTrigger = true;
		spot.moneyBag = bag;
		return spot;
	}

	internal static void DriveTo(Vector3 at, float seconds = 2f)
	{
		// The car is teleported rather than driven, and the stepped seconds give triggers and
		// timers time to react.
		car.transform.position = at;
		Host.StepSeconds(seconds);
	}

	static GameManager GM { get { return GameManager.Instance; } }

	[Fact]
	public void Robbers_board_at_the_bag_the_goal_banks_the_loot_and_the_exit_wins_the_round()
	{
		Level();
		var robbers = Object.FindObjectsOfType<Robber>();
		// Between two and five robbers exist. Reaching x 95, 5 m from the bank, must board them
		// all, start the chase and free the spot.
		Assert.InRange(robbers.Length, 2, 5);
		Assert.False(GM.playerCarPopulated);

		DriveTo(new Vector3(95f, 0f, 0f));
		Assert.True(GM.playerCarPopulated);
		Assert.Equal(robbers.Length, GM.getCrewCount());
		Assert.True(GM.getChaseStatus());
		Assert.Empty(Object.FindObjectsOfType<Robber>());
		Assert.False(GameObject.Find("Bank").GetComponent<MoneySpawnpoint>().inUse());

		DriveTo(new Vector3(0f, 0f, 195f));
		Assert.False(GM.playerCarPopulated);
		Assert.Equal(1, GM.nRobberies());
		Assert.Equal(2, GM.getMultiplier());
		// The expected loot is a base of 150 plus 300 to 400, and the multiplier is 2 after one
		// robbery. Afterwards the goal sits above y 900 and the robber count is back to its
		// starting number.
		Assert.InRange(GM.currentMoney, 150 + 300, 150 + 400);
		Assert.Equal(robbers.Length, Object.FindObjectsOfType<Robber>().Length);
		Assert.True(GameObject.Find("Goal").transform.position.y > 900f);
		Assert.True(GM.AllBagsCollected());

		int money = GM.currentMoney;
		DriveTo(new Vector3(-200f, 0f, 0f), 4f);
		Assert.True(GM.win);
		Assert.Equal(GameManager.GamePhase.WonAnim, GM.currentPhase);
		Assert.Equal(money, GM.getStashMoney());
		Assert.Equal("ESCAPED!", GM.getGameOverTitle());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Pickups_pay_once_armed_and_carried_money_drains_only_in_a_getaway()
	{
		Level(() => {
			var bills = Host.Prefab("Bills");
			bills.AddComponent<ParticleSystem>();
			car.AddComponent<LoseMoney>().seteliPartikkeli = bills;
		});
		// The explosion is worth 5 with no spread. After 1.5 s nothing has been paid, and driving
		// away for 0.1 s and back pays the 5.
		var boom = Make<MoneyExplosion>();
		boom.value = 5;
		boom.spawnArea = 0f;
		Host.StepSeconds(1.5f);
		Assert.Equal(0, GM.currentMoney);
		Assert.True(GM.getChaseStatus());

		DriveTo(new Vector3(0f, 0f, 50f), 0.1f);
		DriveTo(Vector3.zero, 3f);
		Assert.Equal(5, GM.currentMoney);
		Assert.False(boom.gameObject.activeSelf);

		DriveTo(new Vector3(95f, 0f, 0f), 3f);
		Assert.True(GM.playerCarPopulated);
		// With LoseMoney on the car, the 5 carried falls to between 2 and 4 in the 3 s after the
		// robbers board.
		Assert.InRange(GM.currentMoney, 2, 4);
	}

	[Fact]
	public void A_money_pool_given_only_its_pooled_object_hands_out_coins()
	{
		var coin = Host.Prefab("Coin");
		coin.AddComponent<CollectableValue>();
		ScorePooler pool = null;
		Menu("desert", () => {
			pool = Make<ScorePooler>();
			pool.pooledObject = coin;
			pool.pooledAmount = 2;
			pool.willGrow = false;
		}, 0);
		// The pool has only pooledObject set, two items and no growth, yet GetMoney must return an
		// object carrying the requested value of 7.
		var money = pool.GetMoney(7);
		Assert.NotNull(money);
		Assert.Equal(7, money.GetComponent<CollectableValue>().value);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_getaway_past_its_time_banks_the_bare_loot_and_keeps_the_multiplier()
	{
		Level();
		DriveTo(new Vector3(95f, 0f, 0f));
		// Just after boarding, 37 to 40 s remain. Forty seconds later the timer is 0 and its text
		// is empty, and delivery then banks exactly 150 with the multiplier still at 1.
		Assert.InRange(GM.getTimeLeft(), 37f, 40f);
		Host.StepSeconds(40f);
		Assert.Equal(0f, GM.getTimeLeft());
		Assert.Equal("", GM.strTimeLeft());

		DriveTo(new Vector3(0f, 0f, 195f));
		Assert.Equal(150, GM.currentMoney);
		Assert.Equal(1, GM.getMultiplier());
		Assert.Equal(1, GM.nRobberies());
	}

	[Fact]
	public void Leaving_a_bag_sends_its_robbers_back_and_no_getaway_starts()
	{
		Level();
		var robbers = Object.FindObjectsOfType<Robber>();
		var starts = System.Array.ConvertAll(robbers, r => r.transform.position);
		// At x 77 the car is 23 m from the bank. Within 1.1 s at least one robber must move more
		// than 2 m, and 8 s after the car goes back to the origin each robber is active and within
		// 2 m of its start.
		DriveTo(new Vector3(77f, 0f, 0f), 1.1f);
		float run = 0f;
		for (int i = 0; i < robbers.Length; i++) run = Mathf.Max(run, (robbers[i].transform.position - starts[i]).magnitude);
		Assert.True(run > 2f);

		DriveTo(Vector3.zero, 8f);
		Assert.False(GM.playerCarPopulated);
		for (int i = 0; i < robbers.Length; i++)
		{
			Assert.True(robbers[i].gameObject.activeSelf);
			Assert.InRange((robbers[i].transform.position - starts[i]).magnitude, 0f, 2f);
		}
		Assert.True(GameObject.Find("Bank").GetComponent<MoneySpawnpoint>().inUse());
	}

	[Fact]
	public void A_bag_called_off_while_the_car_is_full_returns_and_all_bags_light_the_way_out()
	{
		GameObject sign = null;
		Level(() => {
			// A second spot sits 300 m along x. It is not in use while the bank's crew is aboard
			// and must open after the first delivery.
			Spot("Pawnshop", new Vector3(300f, 0f, 0f));
			sign = new GameObject("AllDone");
			Make<AllBagsCollectedShow>().target = sign;
		});
		var pawnshop = GameObject.Find("Pawnshop").GetComponent<MoneySpawnpoint>();
		DriveTo(new Vector3(95f, 0f, 0f));
		Assert.True(GM.playerCarPopulated);
		Assert.False(pawnshop.inUse());
		Assert.Empty(Object.FindObjectsOfType<Robber>());

		DriveTo(new Vector3(0f, 0f, 195f));
		Assert.True(pawnshop.inUse());
		Assert.NotEmpty(Object.FindObjectsOfType<Robber>());
		Assert.False(GM.AllBagsCollected());
		Assert.False(sign.activeSelf);

		DriveTo(new Vector3(295f, 0f, 0f));
		Assert.True(GM.playerCarPopulated);
		// The goal, moved above 900 by the first delivery, must be back at y 0 once the second
		// crew boards.
		Assert.Equal(0f, GameObject.Find("Goal").transform.position.y);
		DriveTo(new Vector3(0f, 0f, 195f));
		Assert.Equal(2, GM.nRobberies());
		Assert.Equal("2/2", GM.getTargetsDone());
		Assert.True(sign.activeSelf);
		DriveTo(new Vector3(-200f, 0f, 0f));
		Assert.True(GM.isHomerunDone());
	}

	[Fact]
	public void A_lone_robber_picked_up_is_a_secret_and_special_tasks_mark_the_map()
	{
		Robber lone = null;
		Rigidbody ball = null;
		Level(() => {
			// The lone robber sits 100 m behind the start with a 10 m trigger, so z -95 reaches
			// it. After pickup the target count still reads 0/1.
			lone = Make<Robber>("Lone");
			lone.independent = true;
			lone.anim = lone.gameObject.AddComponent<Animation>();
			lone.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			lone.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			lone.GetComponent<SphereCollider>().radius = 10f;
			lone.transform.position = new Vector3(0f, 0f, -100f);
			var river = Make<JumpOverRiver>("River");
			river.transform.position = new Vector3(0f, 0f, -200f);
			river.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			var hotel = Make<HotelBall>("Ball");
			hotel.transform.position = new Vector3(0f, 0f, 50f);
			hotel.gameObject.AddComponent<SphereCollider>();
			ball = hotel.rb = hotel.gameObject.AddComponent<Rigidbody>();
		});
		DriveTo(new Vector3(0f, 0f, -95f));
		Assert.False(lone.gameObject.activeSelf);
		Assert.True(SoundManager.Instance.speechSource.isPlaying);
		Assert.Equal("0/1", GM.getTargetsDone());
		Assert.Equal("1", GM.getResultContent().Split('\n')[2]);

		// The river trigger must mark task 1 after more than 0.5 s and by 2.5 s. The ball pushed
		// at 30 m/s must mark task 0 between 3 and 4 s.
		DriveTo(new Vector3(0f, 0f, -200f), 0.5f);
		Map map = GM.getMap("desert");
		Assert.False(map.isTaskDone(1));
		Host.StepSeconds(2f);
		Assert.True(map.isTaskDone(1));

		ball.velocity = new Vector3(30f, 0f, 0f);
		Host.StepSeconds(3f);
		Assert.False(map.isTaskDone(0));
		Host.StepSeconds(1f);
		Assert.True(map.isTaskDone(0));
	}

	[Fact]
	public void A_spot_in_use_glows_on_one_copy_of_the_highlight_and_glows_again_after_a_rest()
	{
		Renderer sign = null;
		Level(() => {
			var glow = Make<Highlight>("Sign");
			sign = glow.gameObject.AddComponent<MeshRenderer>();
			glow.highlightmat = new Material(Shader.Find("Standard")) { name = "Glow" };
			glow.mySpawn = GameObject.Find("Bank").GetComponent<MoneySpawnpoint>();
		});
		// The renderer keeps one material instance whose colour changes within 0.3 s. Hiding the
		// bag switches to the default material, and showing it again restores Glow after one step.
		Material lit = sign.sharedMaterial;
		Color first = lit.color;
		Host.StepSeconds(0.3f);
		Assert.Same(lit, sign.sharedMaterial);
		Assert.NotEqual(first, lit.color);
		var bag = GameObject.Find("Bank").GetComponent<MoneySpawnpoint>().moneyBag.gameObject;
		bag.SetActive(false);
		Host.Step();
		Assert.StartsWith("Default-Material", sign.sharedMaterial.name);
		bag.SetActive(true);
		Host.Step();
		Assert.StartsWith("Glow", sign.sharedMaterial.name);
	}
}
