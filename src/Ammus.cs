/*
 * One constructor only stores data for an ammo type. The other draws a two-point line from shot
 * start to end, alerts civilians near both points and places wood debris at the end point.
 */
using UnityEngine;

public class Ammus : MonoBehaviour {
	public int nro;
	public string nimi;
	public float kesto;
	public bool kaytossa;
	public Color vari;
	public bool automaattinen;
	public bool kertaluonti;

	float startWidth = 0.5f;
	float endWidth = 0.35f;

	public Ammus (string nim, Vector3 alkupiste, Vector3 loppupiste) {
		MyDebug.Log(nim);

		// The line lives on a new GameObject named after nim, separate from this component.
		LineRenderer line = new GameObject(nim).AddComponent<LineRenderer>();
		line.positionCount = 2;
		line.startWidth = startWidth;
		line.endWidth = endWidth;
		Vector3[] points = new Vector3[2];
		points[0] = alkupiste;
		points[1] = loppupiste;
		line.SetPositions(points);

		Alert(alkupiste);
		Alert(loppupiste);

		// Takes debris variant 0 from the pooler, moves it to the end point and activates it.
		GameObject debrie = ExplosionPooler.current.getWoodDebris(0);
		debrie.transform.position = loppupiste;
		debrie.SetActive(true);
	}
	public Ammus (int num, string nim, float kes, bool kay, Color var, bool autom, bool kerta) {
		nro = num;
		nimi = nim;
		kesto = kes;
		kaytossa = kay;
		vari = var;
		automaattinen = autom;
		kertaluonti = kerta;
	}

	private void Alert(Vector3 myPos){
		// Unlike the Alert component, this messages only Civilian-tagged objects within 20 units
		// on layer mask 4096.
		Collider[] hitColliders = Physics.OverlapSphere(myPos, 20.0f, 4096, QueryTriggerInteraction.Collide );
		foreach(Collider hitCollider in hitColliders){
			if(hitCollider.gameObject.tag == "Civilian"){
				hitCollider.gameObject.SendMessage("Alert");
			}
		}
	}
}
