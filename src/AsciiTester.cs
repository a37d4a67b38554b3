/*
 * Each frame, fills the TextMesh with chrAmount copies of the character that MyUtils.intToAscii
 * returns for asciiCode.
 */
using UnityEngine;
using UnityEngine.UI;

public class AsciiTester : MonoBehaviour {
	public TextMesh myText;
	public int chrAmount = 5;
	public int asciiCode = 9646;

	void Start () {
	
	}

	void Update () {
		myText.text = strAscii ();
	}

	private string strAscii(){
		return myAscii ("X", chrAmount);
	}

	private string myAscii(string merkki, int maara){
		string tulos=string.Empty;
		for(int i=0; i<maara; i++){
			tulos = tulos+MyUtils.intToAscii(asciiCode);
		}
		return tulos;
	}
}
