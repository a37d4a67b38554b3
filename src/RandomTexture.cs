/*
 * Assigns one texture from GameManager at start, either to this object's own renderer or to every
 * renderer beneath it. myType picks the source: a random car, police or human texture, a fixed
 * index taken from Specified, or the paint of the vehicle selected in UpgradeManager.
 */
using UnityEngine;

public class RandomTexture : MonoBehaviour {

	public enum PaintType {random, police, manualPick, humanRobber, humanCivilian, player};
	public PaintType myType = PaintType.random;

	/// <summary>
	/// manualPick casts this enum to an int, so each member's position is the texture index passed
	/// to getTexture; reordering the members changes which texture is used.
	/// </summary>
	public enum Specified {sininen, tumma, keltainen, pakettiauto, OG, vihrea, punainen};
	public Specified specified = Specified.sininen;

	private Renderer[] carParts;

	Texture2D myPaint;

	public bool ignoreChildren = false;

	// Use this for initialization
	void Start () {

		if (GameManager.Instance == null) {
			MyDebug.Log ("no gamemanager");
			return;
		}

		if (ignoreChildren == true) {
			// With ignoreChildren set, only this object's own Renderer is painted.
			carParts = new Renderer[1];
			carParts [0] = this.gameObject.GetComponent<Renderer> ();
		} else {
			carParts = this.gameObject.GetComponentsInChildren<Renderer> ();
		}


		Repaint ();
	}


	void Repaint() {

		myPaint = GameManager.Instance.getRandomTexture();

		switch (myType) {
		case PaintType.random:
			myPaint = GameManager.Instance.getRandomTexture();
			break;
		case PaintType.police:
			myPaint = GameManager.Instance.getRandomCopTexture();
			break;
		case PaintType.manualPick:
			myPaint = GameManager.Instance.getTexture((int) specified);
			break;
		case PaintType.humanRobber:
			myPaint = GameManager.Instance.getRandomHumanRobberTexture();
			break;
		case PaintType.humanCivilian:
			myPaint = GameManager.Instance.getRandomHumanTexture();
			break;
		case PaintType.player:
			myPaint = GameManager.Instance.getTexture(UpgradeManager.Instance.getCurrentVehiclePaint());
			break;
		default:
			break;
		}

		// Every part receives the same texture, so one object never mixes paints.
		for (int i = 0; i < carParts.Length; i++) {
			carParts [i].material.mainTexture = myPaint;
		}

	}

	

}
