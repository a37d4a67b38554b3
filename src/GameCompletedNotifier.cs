/*
 * Shows *NEW* when IsGameCompleted exists and WasNotCompleted was stored while the game was still
 * uncompleted. Otherwise the text stays blank.
 */
using UnityEngine;

public class GameCompletedNotifier : MonoBehaviour
{
    public TextMesh myText;

    void Awake()
    {
	    if (myText == null)return;
	    myText.text = "";
	    if (!PlayerPrefs.HasKey("IsGameCompleted"))
	    {
	    	PlayerPrefs.SetInt("WasNotCompleted", 1);
	    }
	    else if(PlayerPrefs.HasKey("WasNotCompleted"))
	    {
		    myText.text = "*NEW*";
	    }
    }
}
