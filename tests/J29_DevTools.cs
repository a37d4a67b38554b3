/*
 * These tests drive four sets of tools on a fresh host. They cover crash replay through Recorder
 * and the R key, ObjectPooler feeding BulletFireScript and ObjectSpawner, the InControl samples on
 * a virtual pad, and FlyThrough with VideoCaptureCS writing image files. Each test builds its
 * scene through Menu with zero extra frames, then advances time with Host.Step or StepSeconds
 * before checking positions, counts, colors or files.
 */
using System.IO;
using InControl;
using UnityEngine;
using Xunit;

public class J29_DevTools : GameTest
{
	[Fact]
	public void After_a_crash_R_replays_the_recorded_drive_on_a_stripped_car()
	{
		Rigidbody car = null;
		Menu("desert", () => {
			car = Make<Rigidbody>("Car");
			car.gameObject.AddComponent<BoxCollider>();
			car.gameObject.AddComponent<MeshRenderer>();
			car.gameObject.AddComponent<Recorder>();
			car.velocity = new Vector3(0f, 0f, 6f);
		}, 0);
		Host.StepSeconds(2f);
		GameManager.Instance.CarCrash();
		Host.StepSeconds(1f);
		float crashed = car.transform.position.z;
		// At 6 units per second, the 2 s before the crash and the 1 s after it put the car near
		// 18.
		Assert.InRange(crashed, 17f, 19f);

		Tap(KeyCode.R);
		Assert.InRange(car.transform.position.z, 0f, 0.5f);
		// A destroyed Unity object compares false, so the replay has removed the Rigidbody and the
		// collider but kept the renderer.
		Assert.False(car);
		Assert.False(car.gameObject.GetComponent<BoxCollider>());
		Assert.True(car.gameObject.GetComponent<MeshRenderer>());
		Host.StepSeconds(1f);
		Assert.InRange(car.transform.position.z, 5f, 7f);
		Host.StepSeconds(2f);
		// After 3 s of playback the car is near 12, where it was when the crash was called, not
		// the 18 it reached afterwards.
		Assert.InRange(car.transform.position.z, 11f, 12.1f);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Bullets are found by their clone name among colliders, because the prefab carries a
	/// BoxCollider.
	/// </summary>
	static BoxCollider[] Shots()
	{
		return System.Array.FindAll(Object.FindObjectsOfType<BoxCollider>(), b => b.name == "Bullet(Clone)");
	}

	[Fact]
	public void Pooled_objects_are_reused_grown_or_refused_and_a_spawned_one_lands_on_the_ground()
	{
		var bullet = Host.Prefab("Bullet");
		bullet.AddComponent<BoxCollider>();
		ObjectPooler pool = null;
		BulletFireScript gun = null;
		Menu("desert", () => {
			pool = Make<ObjectPooler>();
			pool.pooledObject = bullet;
			pool.pooledAmount = 2;
			pool.willGrow = false;
			gun = Make<BulletFireScript>("Gun");
			gun.transform.position = new Vector3(1f, 2f, 3f);
			gun.fireTime = 0.1f;
		}, 0);
		// With a fireTime of 0.1, 0.15 s allows exactly one shot, placed at the gun.
		Host.StepSeconds(0.15f);
		Assert.Equal(new Vector3(1f, 2f, 3f), Assert.Single(Shots()).transform.position);
		// By 0.65 s more shots were due, but a pool of 2 that cannot grow stops at 2 and then
		// hands out null.
		Host.StepSeconds(0.5f);
		Assert.Equal(2, Shots().Length);
		Assert.Null(pool.GetPooledObject());
		pool.willGrow = true;
		Assert.True(pool.GetPooledObject().activeSelf);

		Object.Destroy(gun);
		// The bullets are deactivated so the spawner can take one from the pool.
		foreach (var b in Shots()) b.gameObject.SetActive(false);
		new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		var spawner = Make<ObjectSpawner>();
		spawner.spawnDelay = 0.1f;
		spawner.Borders(50f, 50f, -50f, -50f);
		Host.StepSeconds(0.15f);
		var dropped = Assert.Single(Shots());
		// The ground's top is at 0.5, and half of the bullet's unit box adds 0.5, giving a resting
		// height of 1.
		Assert.Equal(1f, dropped.transform.position.y, 4);
		Assert.InRange(dropped.transform.position.x, -50f, 50f);
	}

	[Fact]
	public void The_InControl_samples_follow_the_pad()
	{
		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);
		InterfaceMovement.ButtonManager menu = null;
		InterfaceMovement.Button top = null, bottom = null;
		BasicExample.BasicExample cube = null;
		LerpOnSpacebarScript lift = null;
		Menu("title", () => {
			menu = Make<InterfaceMovement.ButtonManager>("Menu");
			top = Make<InterfaceMovement.Button>("Top");
			bottom = Make<InterfaceMovement.Button>("Bottom");
			foreach (var b in new[] { top, bottom }) { b.transform.parent = menu.transform; b.gameObject.AddComponent<MeshRenderer>(); }
			top.down = bottom;
			bottom.up = top;
			menu.focusedButton = top;
			cube = Make<BasicExample.BasicExample>("Cube");
			cube.gameObject.AddComponent<MeshRenderer>();
			lift = Make<LerpOnSpacebarScript>("Lift");
		}, 0);

		pad.SetControl(InputControlType.DPadDown, 1f);
		Host.Step(2);
		pad.SetControl(InputControlType.DPadDown, 0f);
		Host.Step(2);
		// Press, release, press: the second press must count as a fresh move after the release.
		pad.SetControl(InputControlType.DPadDown, 1f);
		Host.Step(30);
		Assert.Same(bottom, menu.focusedButton);
		// The focused button is drawn opaque and the other at half alpha.
		Assert.Equal(1f, bottom.GetComponent<Renderer>().material.color.a);
		Assert.Equal(0.5f, top.GetComponent<Renderer>().material.color.a);

		float before = lift.currSpeed;
		pad.SetControl(InputControlType.DPadDown, 0f);
		pad.SetControl(InputControlType.Action1, 1f);
		pad.SetControl(InputControlType.LeftStickRight, 1f);
		pad.SetControl(InputControlType.RightTrigger, 1f);
		Host.Step(30);
		Assert.Equal(new Color(1f, 0.5f, 0.5f, 1f), cube.GetComponent<Renderer>().material.color);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, cube.transform.rotation), 108f, 112f);
		Assert.InRange(lift.currSpeed, before + 1f, 9f);
		Host.Step(40);
		// The speed rises to a cap of 10, and with the trigger released it falls to -10.
		Assert.Equal(10f, lift.currSpeed);
		pad.SetControl(InputControlType.RightTrigger, 0f);
		Host.Step(70);
		Assert.Equal(-10f, lift.currSpeed);
	}

	[Fact]
	public void FlyThrough_eases_toward_its_keys_and_shoots_screenshots_and_VideoCapture_never_overwrites_a_folder()
	{
		string cwd = Directory.GetCurrentDirectory();
		// Relative folder names resolve inside the test's own data folder. The finally block
		// restores the old directory for later tests.
		Directory.SetCurrentDirectory(dataDir);
		try {
			// The existing folder makes VideoCaptureCS write into videokaappaus1 instead.
			Directory.CreateDirectory("videokaappaus");
			FlyThrough cam = null;
			Menu("title", () => cam = Make<FlyThrough>("FlyCamera"), 0);
			Host.SetKey(KeyCode.W, true);
			Host.Step(10);
			Host.SetKey(KeyCode.W, false);
			Assert.InRange(cam.transform.position.z, 0.1f, 5f);
			Host.Step(600);
			Assert.Equal(10f, cam.transform.position.z, 2);
			Tap(KeyCode.Alpha2);
			Assert.Single(Directory.GetFiles(dataDir, "Screenshot_1_*.png"));

			Make<VideoCaptureCS>();
			Host.Step(2);
			Assert.Empty(Directory.GetFiles("videokaappaus"));
			// Shot names carry the frame count padded to four digits.
			Assert.True(File.Exists("videokaappaus1/shot " + Time.frameCount.ToString("D4") + ".png"));
			Assert.Equal(2, Directory.GetFiles("videokaappaus1").Length);
			// While capturing, each frame takes a fixed 1/30 s.
			Assert.Equal(1f / 30f, Time.deltaTime, 5);
		} finally {
			Directory.SetCurrentDirectory(cwd);
		}
	}
}
