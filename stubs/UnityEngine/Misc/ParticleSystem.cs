// Stand-in for the Unity engine's ParticleSystem: nothing is simulated or drawn; it holds whether it plays,
// its emission settings and start size, and counts the particles emitted by hand until cleared.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMin, constantMax;
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		/// <summary>A handle on the system's emission settings: setting its members changes the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return ps.rate; } set { ps.rate = value; } }
			public MinMaxCurve rate { get { return ps.rate; } set { ps.rate = value; } }
		}

		public float duration = 5f;
		public float startSize = 1f;
		bool emissionEnabled = true;
		MinMaxCurve rate = 10f;
		[NoCopy] bool playing;
		[NoCopy] int count;

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public bool isPlaying { get { return playing; } }
		/// <summary>Particles emitted by hand (Emit) since the last clear.</summary>
		public int particleCount { get { return count; } }

		ParticleSystem[] Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.playing = true; }
		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				p.playing = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.count = 0;
			}
		}
		public void Clear() { foreach (ParticleSystem p in Tree(true)) p.count = 0; }
		public void Emit(int n) { count += Mathf.Max(0, n); }
		/// <summary>Fast-forwards the system (and its children) by t seconds and leaves it paused.</summary>
		public void Simulate(float t) { foreach (ParticleSystem p in Tree(true)) p.playing = false; }
	}
}
