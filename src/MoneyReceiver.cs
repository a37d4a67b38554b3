/*
 * Handles a PickedMoney(value) message: shows "$value" five units above this object and credits
 * the amount to GameManager. Without a GameManager it only logs.
 */
using UnityEngine;

public class MoneyReceiver : MonoBehaviour
{

	void PickedMoney (int value)
	{
		MyDebug.Log ("<color=#ff5500>MoneyReceiver</color>");
		if (GameManager.Instance != null) {
			GameManager.Instance.myGUIString (0, "$" + value, transform.position + Vector3.up * 5f, false, false);
			GameManager.Instance.GotMoney (value);
		}
	}
}
