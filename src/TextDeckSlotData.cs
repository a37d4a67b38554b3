/*
 * Shows one numbered deck slot, rebuilt every frame from UpgradeManager so reorders and unlocks
 * appear at once. Slots that are not unlocked read --EMPTY SLOT--.
 */
using UnityEngine;

public class TextDeckSlotData : MonoBehaviour {
	
	public int mySlot;
	
	public TextMesh myText;
	
	
	
	private bool locked = false;
	
	
	private string slotText = string.Empty;
	
	void Start( ) {
		
		// mySlot is zero-based but shown one-based: slot 0 displays as 1.
		slotText = (mySlot+1) + "\t" + UpgradeManager.Instance.getManualCardName( mySlot );
		myText.text = slotText;
    }
	void Update( ) {
		slotText = ( mySlot + 1 ) + "\t" + UpgradeManager.Instance.getManualCardName( mySlot );
		
		if( !UpgradeManager.Instance.getManualCardUnlockStatus( mySlot ) ) {
			slotText = ( mySlot + 1 ) + "\t" + "--EMPTY SLOT--";
		}
		
		myText.text = slotText;
	}
	
	public void SetSlotID( int id ) {
		mySlot = id;
    }
    public void UpdateDescription() {
    UpgradeManager.Instance.PerkDescription( mySlot );
    }
	

	
	public bool isLocked( ) {
		return locked;
	}
	
	
	public void Click( int suunta ) {
        // A negative suunta moves the card up; zero or positive moves it down.
        if (suunta < 0) {
        UpgradeManager.Instance.OrderCardUp(mySlot);
        } else {
        UpgradeManager.Instance.OrderCardDown(mySlot);
        }
    UpgradeManager.Instance.PerkDescription( mySlot );
	}
	
	
}
