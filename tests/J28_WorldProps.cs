/*
 * Checks the scenery scripts: DOTween movers, rotators and colour tweens with AnimRandomizer
 * offsets, and platforms and spinners that stand still in the title menu unless set to ignore the
 * game manager. It also checks a train that loops back, a random car showroom, visibility culling,
 * unparenting, a tree that shakes when driven through, and parked cars and ragdoll figures.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class J28_WorldProps : GameTest
{
	/// <summary>
	/// Asserts that actual lies within tolerance of expected, 0.05 by default.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.05f)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	[Fact]
	public void A_DOTween_yoyo_mover_reaches_its_target_and_comes_back()
	{
		AnimMover lift = null;
		Menu("desert", () => {
			lift = Make<AnimMover>("Lift");
			lift.transform.localPosition = new Vector3(5f, 1f, 0f);
			lift.chosenAxis = AnimMover.MovementAxis.Y;
			lift.targetCoordinate = 3f;
			lift.duration = 1f;
			lift.myEase = Ease.Linear;
			lift.myLoop = LoopType.Yoyo;
		}, 0);
		// The checks imply 30 steps are half a second: at linear ease the lift from y 1 to 3 is at
		// 2 halfway through its 1 s duration.
		Host.Step(30);
		Near(2f, lift.transform.localPosition.y);
		Host.Step(30);
		Near(3f, lift.transform.localPosition.y);
		// Yoyo runs back for the next second, so after 2 s in all the lift is at its start again,
		// and x never moves.
		Host.Step(60);
		Near(1f, lift.transform.localPosition.y);
		Assert.Equal(5f, lift.transform.localPosition.x);
		Host.Step(30);
		Near(2f, lift.transform.localPosition.y);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnimRandomizer_shifts_all_its_parts_by_one_offset_and_restart_loops_begin_again()
	{
		AnimMover mover = null;
		AnimRotator rotator = null;
		AnimColor paint = null;
		Menu("desert", () => {
			var go = new GameObject("Windmill");
			mover = go.AddComponent<AnimMover>();
			rotator = go.AddComponent<AnimRotator>();
			rotator.y = 90f;
			rotator.myEase = Ease.Linear;
			go.AddComponent<AnimRandomizer>().movers = new[] { mover };
			go.GetComponent<AnimRandomizer>().rotators = new[] { rotator };
			paint = Make<AnimColor>("Sign");
			paint.gameObject.AddComponent<MeshRenderer>();
			paint.duration = 1f;
			paint.myEase = Ease.Linear;
		}, 0);
		// The mover's duration is 8 plus one random offset, and the same offset is added to the
		// rotator's duration and its y angle while x stays 0.
		float offset = mover.duration - 8f;
		Assert.InRange(offset, -0.4f, 0.4f);
		Assert.NotEqual(0f, offset);
		Assert.Equal(5f + offset, rotator.duration, 0.0001f);
		Assert.Equal(90f + offset, rotator.y, 0.0001f);
		Assert.Equal(0f, rotator.x);

		Host.Step(30);
		Color c = paint.GetComponent<Renderer>().material.color;
		// The colour tween is halfway through its 1 s, so red and green are at 0.5.
		Near(0.5f, c.r, 0.01f);
		Near(0.5f, c.g, 0.01f);
		// With 0.5 s already gone, this reaches one and a half rotator durations; the restart loop
		// began again at one duration, so the angle is half of 90 plus the offset.
		Host.StepSeconds(rotator.duration * 1.5f - 0.5f);
		Near((90f + offset) / 2f, rotator.transform.localEulerAngles.y, 1f);
		Assert.Equal(0f, rotator.transform.localEulerAngles.x, 3);
	}

	[Fact]
	public void Platforms_and_spinners_stand_still_in_a_paused_menu_unless_told_to_ignore_it()
	{
		PlatformMover still = null, moving = null;
		RotateConstantly spinner = null, ignoring = null;
		Menu("title", () => {
			still = Make<PlatformMover>();
			still.xSiirtyma = 4f;
			moving = Make<PlatformMover>();
			moving.xSiirtyma = 4f;
			moving.ignoreGameManager = true;
			spinner = Make<RotateConstantly>();
			ignoring = Make<RotateConstantly>();
			ignoring.ignoreGameManager = true;
		}, 0);
		Host.StepSeconds(2.5f);
		Assert.Equal(0f, still.transform.localPosition.x);
		// The moving platform follows a cosine of real time with a 10-second period, scaled 0 to
		// 1: at realtime 0 it is at 4, at 5 s it is at 0.
		float w = Mathf.Cos(Time.realtimeSinceStartup * 0.1f * 2f * Mathf.PI) * 0.5f + 0.5f;
		Near(4f * w, moving.transform.localPosition.x, 0.001f);
		// The plain spinner stands still while the ignoring one turns 10 degrees a second of game
		// time.
		Assert.Equal(0f, spinner.transform.eulerAngles.y);
		Near(10f * Time.time, ignoring.transform.eulerAngles.y, 0.5f);
	}

	[Fact]
	public void A_platform_moving_on_one_axis_keeps_its_start_on_the_others()
	{
		PlatformMover lift = null;
		Menu("desert", () => {
			lift = Make<PlatformMover>("Lift");
			lift.transform.localPosition = new Vector3(1f, 2f, 3f);
			lift.ySiirtyma = 4f;
		}, 0);
		Host.StepSeconds(2.5f);
		float w = Mathf.Cos(Time.realtimeSinceStartup * 0.1f * 2f * Mathf.PI) * 0.5f + 0.5f;
		// Only y moves, around its start of 2; x and z stay at 1 and 3.
		Near(2f + 4f * w, lift.transform.localPosition.y, 0.001f);
		Assert.Equal(1f, lift.transform.localPosition.x);
		Assert.Equal(3f, lift.transform.localPosition.z);
	}

	[Fact]
	public void A_train_goes_back_to_its_start_on_a_masked_trigger_and_after_45_seconds()
	{
		TrainControl train = null;
		GameObject[] wagons = null;
		Menu("desert", () => {
			train = Make<TrainControl>("Train");
			train.mask = 1 << 9;
			train.gameObject.AddComponent<Rigidbody>();
			train.gameObject.AddComponent<BoxCollider>();
			wagons = Enumerable.Range(0, 4).Select(i => new GameObject("Wagon" + i)).ToArray();
			foreach (var w in wagons) w.transform.parent = train.transform;
			train.vaunut = wagons;
			var end = new GameObject("TrackEnd").AddComponent<BoxCollider>();
			end.isTrigger = true;
			end.gameObject.layer = 9;
			end.transform.position = new Vector3(0f, 0f, 30f);
		}, 0);
		Host.StepSeconds(2f);
		// The train runs at about 10 units a second, near z 20 after 2 s, with 1 to 3 of its 4
		// wagons showing.
		Near(20f, train.transform.position.z, 0.5f);
		Assert.InRange(wagons.Count(w => w.activeSelf), 1, 3);
		Host.StepSeconds(1f);
		// Reaching the layer-9 trigger at z 30, which is in the train's mask, sends it back near
		// its start.
		Assert.True(train.transform.position.z < 10f);
		Assert.InRange(train.speed, 9, 12);

		// Without the trigger it runs past 300 and is sent back only when its time limit comes,
		// between the two checks.
		Object.Destroy(GameObject.Find("TrackEnd"));
		Host.StepSeconds(42f);
		Assert.True(train.transform.position.z > 300f);
		Host.StepSeconds(3f);
		Assert.True(train.transform.position.z < 20f);
	}

	[Fact]
	public void Y_on_a_random_car_object_shows_the_next_car_with_a_fresh_paint()
	{
		GameObject[] cars = null;
		Menu("desert", () => {
			var show = Make<RandomCarObject>("Showroom");
			cars = new[] { new GameObject("Van"), new GameObject("Pickup") };
			foreach (var car in cars) car.AddComponent<MeshRenderer>();
			show.carObject = cars;
		});
		GameObject first = cars.Single(c => c.activeSelf);
		Tap(KeyCode.Y);
		// Single requires exactly one active car before and after Y, and the active one changes.
		GameObject next = cars.Single(c => c.activeSelf);
		Assert.NotSame(first, next);
		Assert.NotNull(next.GetComponent<Renderer>().material.mainTexture);
	}

	[Fact]
	public void An_object_out_of_view_switches_its_parts_off_and_on_again_when_seen()
	{
		GameObject sign = null, lamp = null;
		Menu("desert", () => {
			Make<Camera>("Main Camera");
			sign = Make<VisibilityCheck>("Sign").gameObject;
			sign.AddComponent<MeshRenderer>();
			sign.transform.position = new Vector3(0f, 0f, 10f);
			lamp = new GameObject("Lamp");
			lamp.transform.SetParent(sign.transform, false);
		});
		Assert.True(lamp.activeInHierarchy);
		// Behind the camera at z −10 the sign switches its child off; back at z 10 the child is on
		// again.
		sign.transform.position = new Vector3(0f, 0f, -10f);
		Host.Step();
		Assert.False(lamp.activeInHierarchy);
		sign.transform.position = new Vector3(0f, 0f, 10f);
		Host.Step();
		Assert.True(lamp.activeInHierarchy);
	}

	[Fact]
	public void An_Unparent_part_leaves_its_deactivated_parent_and_lives_on()
	{
		GameObject wreck = null, smoke = null;
		Menu("desert", () => {
			wreck = new GameObject("Wreck");
			smoke = Make<Unparent>("Smoke").gameObject;
			smoke.transform.SetParent(wreck.transform, false);
		});
		wreck.SetActive(false);
		Host.Step();
		// Deactivating the parent leaves the Unparent object at the root and still active.
		Assert.Null(smoke.transform.parent);
		Assert.True(smoke.activeInHierarchy);
	}

	[Fact]
	public void A_fast_car_through_a_tree_shakes_its_branches_and_tilts_its_trunk_until_they_settle()
	{
		Shake branches = null;
		Heilunta trunk = null;
		Rigidbody car = null;
		Menu("desert", () => {
			var tree = new GameObject("Tree");
			tree.AddComponent<BoxCollider>().isTrigger = true;
			var hit = tree.AddComponent<TreeCollision>();
			hit.trunk = trunk = tree.AddComponent<Heilunta>();
			hit.branches = branches = Make<Shake>("Branches");
			branches.transform.parent = tree.transform;
			branches.transform.localPosition = new Vector3(0f, 3f, 0f);
			car = Make<Rigidbody>("Car");
			car.gameObject.AddComponent<BoxCollider>();
			car.transform.position = new Vector3(0f, 0f, -3f);
			car.velocity = new Vector3(0f, 0f, 10f);
		}, 0);
		Host.StepSeconds(0.2f);
		// 0.2 s after the car drives through, the branches are off their rest point and the trunk
		// is tilted; by 0.8 s both are back.
		Assert.NotEqual(new Vector3(0f, 3f, 0f), branches.transform.localPosition);
		Assert.NotEqual(Quaternion.identity, trunk.transform.rotation);
		Host.StepSeconds(0.6f);
		Assert.Equal(new Vector3(0f, 3f, 0f), branches.transform.localPosition);
		Assert.Equal(Quaternion.identity, trunk.transform.rotation);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_parked_car_spot_leaves_one_car_and_a_figure_hit_by_a_car_becomes_a_posed_ragdoll()
	{
		var van = Host.Prefab("Van");
		var ragdoll = Host.Prefab("Ragdoll");
		new GameObject("Head").transform.parent = ragdoll.transform;
		GameObject spot = null, figure = null, head = null;
		Rigidbody car = null;
		Menu("desert", () => {
			var parked = Make<ParkedCar>("Spot");
			spot = parked.gameObject;
			spot.transform.position = new Vector3(10f, 0f, 0f);
			// With common and rare empty, only the van can be placed.
			parked.rarity = 1;
			parked.common = new GameObject[0];
			parked.uncommon = new[] { van };
			parked.rare = new GameObject[0];

			figure = new GameObject("Figure");
			figure.AddComponent<Animation>();
			figure.AddComponent<BoxCollider>();
			figure.AddComponent<Rigidbody>().isKinematic = true;
			figure.AddComponent<Poser>().ragdoll = ragdoll;
			figure.transform.position = new Vector3(0f, 0f, 5f);
			figure.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			head = new GameObject("Head");
			head.transform.parent = figure.transform;
			head.transform.localPosition = new Vector3(0f, 1.7f, 0f);
			car = Make<Rigidbody>("Car");
			car.gameObject.AddComponent<BoxCollider>();
			car.gameObject.layer = 8;
			car.transform.position = new Vector3(0f, 0f, 5f);
		}, 0);
		Host.Step(3);
		Assert.False(spot.activeSelf);
		var copy = GameObject.Find("Van(Clone)");
		// The van copy stands at the spot raised by 0.4, and the spot itself is switched off.
		Assert.Equal(new Vector3(10f, 0.4f, 0f), copy.transform.position);
		// The car on layer 8 touched the figure without knocking it over.
		Assert.True(figure.activeSelf);

		// The car leaves and comes back on layer 0, a new contact that turns the figure into the
		// ragdoll.
		car.gameObject.layer = 0;
		car.transform.position = new Vector3(0f, 0f, 20f);
		Host.Step(2);
		car.transform.position = new Vector3(0f, 0f, 5f);
		Host.Step(2);
		Assert.False(figure.activeSelf);
		var doll = GameObject.Find("Ragdoll(Clone)");
		Assert.Equal(figure.transform.position, doll.transform.position);
		// The ragdoll is placed where the figure stood, and its Head child matches the figure's
		// head.
		Assert.Equal(head.transform.position, doll.transform.Find("Head").position);
		Assert.False(figure.GetComponent<Rigidbody>());
	}
}
