/*
 * In Awake, before the tweens start, shifts the durations of the listed movers and rotators by one
 * random offset between -0.4 and 0.4. Rotators also get the same offset added to their nonzero
 * angles, so copies of an object drift out of step.
 */
using UnityEngine;

public class AnimRandomizer : MonoBehaviour {
	public AnimMover[] movers;
	public AnimRotator[] rotators;
	private float randomSeed = 0f;

	void Awake () {
		randomSeed = randomSeed + Random.Range (-0.4f, 0.4f);

		if(movers != null && movers.Length > 0){
			for(int i=0; i<movers.Length; i++){
				movers[i].duration = movers[i].duration+randomSeed;
			}
		}
		if(rotators != null && rotators.Length > 0){
			for(int i=0; i<rotators.Length; i++){
				rotators[i].Randomize(randomSeed);
				rotators[i].duration = rotators[i].duration+randomSeed;
			}
		}
	}
}
