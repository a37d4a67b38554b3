/*
 * While a chase runs, drains the player's money one unit per second and emits one particle per
 * unit. The particles come from an object spawned one unit above and parented to this one. A drain
 * step does nothing without that particle system, before the player car is populated, after game
 * over, or when money is below 1.
 */
using UnityEngine;

public class LoseMoney : MonoBehaviour {
	public GameObject seteliPartikkeli;
	GameObject setelit;
	ParticleSystem particles;
	// Use this for initialization
	void Start () {
		if (seteliPartikkeli) {
			setelit=Instantiate(seteliPartikkeli,transform.position+Vector3.up,Quaternion.identity);
			setelit.transform.parent=transform;
			particles =setelit.GetComponent<ParticleSystem>(); 
		}
		InvokeRepeating("LoseOne",1,1);
	}

	void JustParticles(){
		if (!GameManager.Instance.getChaseStatus() || GameManager.Instance.isGameOver() || GameManager.Instance.currentMoney<1) {
			return;
		}
		if (!particles) {
			return;
		}
		// Random.Range with ints excludes the maximum, so this emits 2 to 8 particles.
		particles.Emit(Random.Range(2,9));
	}

	void LoseOne(){
		if (!GameManager.Instance.getChaseStatus() || !GameManager.Instance.playerCarPopulated || GameManager.Instance.isGameOver() ||GameManager.Instance.currentMoney<1) {
			return;
		}
		if (!particles) {
			return;
		}
		particles.Emit(1);
		GameManager.Instance.MoneyLoss(1);
	}

	void LoseSomeMoney(){
		if (!GameManager.Instance.getChaseStatus() ||GameManager.Instance.isGameOver() ||GameManager.Instance.currentMoney<1) {
			return;
		}
		if (!particles) {
			return;
		}
		particles.Emit(5);
		GameManager.Instance.percentualMoneyLoss(0.05f);
	}
}
