/*
 * Wipes all PlayerPrefs and the listed save files under persistentDataPath, destroys the manager
 * singletons, then loads the "preload" scene.
 */
using UnityEngine;

public class HardReset : MonoBehaviour
{
	void Start(){
		PlayerPrefs.DeleteAll();
		
		// Each file is deleted only if it exists, so missing save files are skipped.
		if(System.IO.File.Exists( Application.persistentDataPath + "/playerInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/playerInfo.dat" );
		}
		if(System.IO.File.Exists( Application.persistentDataPath + "/audioInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/audioInfo.dat" );
		}
		if(System.IO.File.Exists( Application.persistentDataPath + "/carInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/carInfo.dat" );
		}
		if(System.IO.File.Exists( Application.persistentDataPath + "/weaponInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/weaponInfo.dat" );
		}
		if(System.IO.File.Exists( Application.persistentDataPath + "/patchInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/patchInfo.dat" );
		}
		
		if(System.IO.File.Exists( Application.persistentDataPath + "/deckInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/deckInfo.dat" );
		}
		
		if(System.IO.File.Exists( Application.persistentDataPath + "/challengeInfo.dat" ))
		{
			System.IO.File.Delete( Application.persistentDataPath + "/challengeInfo.dat" );
		}
		
		// Each manager is destroyed only if its instance exists. Destroy takes effect at the end
		// of the frame, after these calls.
		if(ChallengeManager.Instance!=null){
			Destroy(ChallengeManager.Instance);
		}
		if(UpgradeManager.Instance!=null){
			Destroy(UpgradeManager.Instance);
		}
		if(NaviManager.Instance!=null){
			Destroy(NaviManager.Instance);
		}
		if(GameManager.Instance!=null){
			Destroy(GameManager.Instance);
		}
		// The scene load is requested last, after every delete and destroy call has been made.
		MySceneLoader.LoadLevel("preload");
    }
}
