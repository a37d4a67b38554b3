using UnityEngine;

/// <summary>
/// A robbery spot, the parent of its MoneyBag. It is in use while the bag is out. A robbed bag
/// (Cooldown) stays gone for the round. A bag called off because the car is already full
/// (SilentCooldown) comes back once the car has been emptied.
/// </summary>
public class MoneySpawnpoint : MonoBehaviour
{
	public MoneyBag moneyBag;
	public AudioSource robbedSound;
	bool robbed;
	bool waiting;

	void Awake()
	{
		if(moneyBag == null)
		{
			moneyBag = GetComponentInChildren<MoneyBag>(true);
		}
	}

	public bool inUse()
	{
		return moneyBag != null && moneyBag.gameObject.activeSelf && !robbed;
	}

	void Cooldown()
	{
		robbed = true;
		waiting = false;
		if(robbedSound != null)
		{
			robbedSound.Play();
		}
		HideBag();
	}

	void SilentCooldown()
	{
		if(robbed)
		{
			return;
		}
		waiting = true;
		HideBag();
	}

	void HideBag()
	{
		if(moneyBag != null)
		{
			moneyBag.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		// The bag wakes again, with new robbers, when the crew in the car has been banked or lost.
		if(waiting && moneyBag != null && GameManager.Instance != null && !GameManager.Instance.playerCarPopulated)
		{
			waiting = false;
			moneyBag.gameObject.SetActive(true);
		}
	}
}
