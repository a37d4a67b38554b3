// Stand-in for the Unity engine's Time: simulated time that only the host's frames advance.
namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta, fixedStepTime;
		static bool inFixed;
		public static float time { get; private set; }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// Returns the frame's own delta with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get { return fixedStepTime; } }
		public static float maximumDeltaTime = 1f / 3f;
		public static float timeScale = 1f;
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static int captureFramerate;
		static float levelLoadTime;

		internal static void BeginFrame(float frame)
		{
			frameCount++;
			// realtimeSinceStartup advances by the host's frame length, not by the wall clock as
			// in Unity.
			realtimeSinceStartup += frame;
			// A capture frame rate steps game time by a fixed amount, whatever the frame took.
			if (captureFramerate > 0) frame = 1f / captureFramerate;
			unscaledDeltaTime = frame;
			unscaledTime += frame;
			frameDelta = Mathf.Min(frame, maximumDeltaTime) * timeScale;
			time += frameDelta;
		}
		internal static void BeginFixed() { inFixed = true; fixedStepTime += fixedDeltaTime; }
		internal static void EndFixed() { inFixed = false; }
		internal static void LevelLoaded() { levelLoadTime = time; }
		internal static void Reset()
		{
			time = frameDelta = fixedStepTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = captureFramerate = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixed = false;
		}
	}
}
