/*
 * Scales a 3D progress bar along x each frame to a percentage from GameManager or UpgradeManager,
 * and progressBarType chooses which value it shows. Start keeps the renderer's original color and
 * sets the starting scale. Update does nothing until GameManager exists and, with chaseOnly set,
 * until a chase is running. The hp mode also writes text and recolors the material, keeping a
 * critical flag across frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour {

    public enum ProgressBar {hp, turbo, mod, xp, xpAnim}
    public ProgressBar progressBarType;

	
    private Transform me;
	
    public Color healthCritical = Color.red;
	public Color armorColor = new Color(0.24f, 0.7f, 0.74f, 1f);
	
    public TextMesh myText;
	public Renderer rendi;
	private Color origColor;

	private bool critical;

    public bool chaseOnly = true;
	
    // Use this for initialization
    void Start () {
		me = GetComponent<Transform>();
		me.localScale = Vector3.one;
		
		if(rendi != null) {
			origColor = rendi.material.color;
		}
		
		switch (progressBarType) {
			case ProgressBar.turbo:
				// A turbo bar starts as a 0.01 sliver in x instead of at full width, with y and z
				// kept at 1.
				me.localScale = Vector3.up + Vector3.forward + Vector3.right*0.01f;
			break;
		}
    }

    // Update is called once per frame
    void Update () {
		if(GameManager.Instance == null || me == null) {
			return;
		}
		if(chaseOnly && GameManager.Instance.getChaseStatus() == false) {
			return;
		}
		
		// update bar based on game scripts
		switch (progressBarType) {
			case ProgressBar.hp:
				HealthBar();
			break;
			case ProgressBar.turbo:
				TurboBar();
			break;
			case ProgressBar.mod:
				ModBar();
			break;
			case ProgressBar.xp:
				XpBar();
			break;
			case ProgressBar.xpAnim:
				XpAnim();
			break;
		}
    }
	
	private void HealthBar() {
		// Scale becomes (p, 1, 1) for a health percent p, so 0.25 shows a quarter-width bar.
		me.localScale = Vector3.up + Vector3.forward + Vector3.right*GameManager.Instance.getHealthPercent();
		
		if(myText != null) {
			myText.text = GameManager.Instance.strHealth();
		}
		
		if(rendi != null) {
			// Below 10 HP the bar turns red once and critical latches until HP is 10 or more. For
			// example, 8 HP sets red, and 12 HP later clears the flag so the tint below applies in
			// that same frame.
			if(!critical && GameManager.Instance.getCurrentHP() < 10) {
				critical = true;
				rendi.material.color = healthCritical;
			}
			
			if(critical && GameManager.Instance.getCurrentHP() >= 10) {
				critical = false;
			}
		
			if(!critical) {
				// tint with armor color while health exceeds the normal maximum
		        int normalHealth = GameManager.Instance.getCurrentMaxHP() - GameManager.Instance.getExtraHP();
		        // Example: max 150 with 50 extra gives a normal 100, so 120 HP shows armorColor
		        // and 90 HP shows the original color.
		        if(GameManager.Instance.getCurrentHP() > normalHealth) {
                    rendi.material.color = armorColor;
		        }
		        else {
                    rendi.material.color = origColor;
		        }
			}
		}
	}
	
	private void TurboBar() {
		me.localScale = Vector3.up + Vector3.forward + Vector3.right*GameManager.Instance.getTurboPercent();
	}
	
	private void ModBar() {
		if(UpgradeManager.Instance.getCurrentMod() < 1) {
			rendi.enabled = false;
			return;
		}
		
		float modPercent = 0.01f;
		if(UpgradeManager.Instance != null && UpgradeManager.Instance.getCurrentModPercent() > 0f) {
			modPercent = UpgradeManager.Instance.getCurrentModPercent();
		}
		
		me.localScale = Vector3.up + Vector3.forward + Vector3.right*modPercent;
		
		// A mod percent of 1 or more hides the bar and shrinks it back to the 0.01 sliver.
		if(UpgradeManager.Instance.getCurrentModPercent() >= 1) {
			rendi.enabled = false;
			me.localScale = Vector3.up + Vector3.forward + Vector3.right*0.01f;
		}
		else {
			rendi.enabled = true;
		}
	}
	
	private void XpBar() {
		me.localScale = 2f*Vector3.up + Vector3.forward + 3f*Vector3.right*GameManager.Instance.getRelativeXpPercent();
		
		if(myText != null) {
			myText.text = GameManager.Instance.strXp();
		}
	}
	
	private void XpAnim() {
		// Width is 3 × xp percent × anim percent, so 0.5 and 0.4 give 0.6.
		me.localScale = 2f*Vector3.up + Vector3.forward + 3f*Vector3.right*GameManager.Instance.getXpPercent()*GameManager.Instance.getXpAnimPercent();
	}
}
