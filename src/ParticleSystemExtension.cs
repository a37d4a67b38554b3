/*
 * Extension methods that read and write a particle system's emission settings through its emission
 * module, whose property setters write through to the system.
 */
using UnityEngine;

public static class ParticleSystemExtension {
	public static void EnableEmission(this ParticleSystem particleSystem, bool enabled) {
		var emission = particleSystem.emission;
		emission.enabled = enabled;
	}

	public static float GetEmissionRate(this ParticleSystem particleSystem) {
		var emission = particleSystem.emission;
		return emission.rateOverTime.constantMax;
	}

	public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate) {
		var emission = particleSystem.emission;
		// rateOverTime is returned as a struct copy, so it is changed and then assigned back; only
		// constantMax is set, the same field GetEmissionRate reads.
		var emissionRateOverTime = emission.rateOverTime;
		emissionRateOverTime.constantMax = emissionRate;
		emission.rateOverTime = emissionRateOverTime;
	}
}
