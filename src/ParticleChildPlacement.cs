using UnityEngine;

/// <summary>
/// Where a particle child sits under its parent and how fast it emits, recorded once so that a
/// pooled object can put back a child that a removal or explosion detached.
/// </summary>
public class ParticleChildPlacement {
	readonly ParticleSystem particles;
	readonly Transform parent;
	readonly Vector3 localPosition;
	readonly Quaternion localRotation;
	readonly float rate;

	public ParticleChildPlacement(ParticleSystem particles) {
		this.particles = particles;
		parent = particles.transform.parent;
		localPosition = particles.transform.localPosition;
		localRotation = particles.transform.localRotation;
		rate = particles.GetEmissionRate();
	}

	public void Restore() {
		particles.transform.parent = parent;
		particles.transform.localPosition = localPosition;
		particles.transform.localRotation = localRotation;
		particles.SetEmissionRate(rate);
	}
}
