using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' one helper: each test starts on a fresh engine with its own save folder, and builds its
/// scenes through the host as the example does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataDir;

	protected GameTest()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "heist-tests", Guid.NewGuid().ToString("N"));
		Host.PersistentDataPath = dataDir;
		Host.Reset();
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}

	/// <summary>An object with one component, as a scene would hold it.</summary>
	protected static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	protected static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

	protected static void Tap(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
		Host.Step();
	}
}
