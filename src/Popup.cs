/*
 * Drives a purchase confirm/cancel dialog. While active it rebuilds the purchase text each frame
 * with controller-specific button names and polls the gamepad. Confirm buys through UpgradeManager
 * before closing. Closing hides the object and sends MuteSelect to the object given to Sender.
 * Enabling or disabling switches UpgradeManager's popup phase.
 */
using UnityEngine;

public class Popup : MonoBehaviour {	
	private GameObject lastHotspot;
	
	public TextMesh myText;
	
	void Awake() {
		if( gameObject.activeInHierarchy ) {
			Cancel( );
		}
	}
    public void Sender(GameObject clickFromHere)
    {
    lastHotspot = clickFromHere;
    }
    void Update( ) {
		if( !gameObject.activeInHierarchy ) { return; }
		
		
		if( myText != null ) {
			string ctrl = GamepadManager.Instance.CtrlDependentButtonName( 0 );
			string ctrl2 = GamepadManager.Instance.CtrlDependentButtonName( 1 );
			myText.text = UpgradeManager.Instance.getPurchaseText( );
			myText.text = myText.text + "\n\n" + ctrl + " CONFIRM | " + ctrl2 +" CANCEL";
		}
		
		if( GamepadManager.Instance.Confirm( ) ) {
			Confirm( );
		} else if( GamepadManager.Instance.Cancel( ) ) {
			Cancel( );
		}
	}
	
	private void Confirm( ) {
		MyDebug.Log("Popup, confirm");
		UpgradeManager.Instance.ConfirmPurchase( );
		Cancel( );
	}
	private void Cancel( ) {
		MyDebug.Log("Cancel popuppi");
		if( lastHotspot != null ) {
			lastHotspot.SendMessage( "MuteSelect" );
		}
		gameObject.SetActive( false );
	}
	
	
	void OnEnable() {
		myText.text = string.Empty;
		UpgradeManager.Instance.PopupPhase( true );
	}
	
	void OnDisable() {
		myText.text = string.Empty;
		UpgradeManager.Instance.PopupPhase( false );
	}

}
