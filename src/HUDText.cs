/*
 * Each frame writes one GameManager or UpgradeManager value, chosen by myProperty, into a
 * TextMesh. Flags can skip the update outside a chase, before game over, in the tutorial or in the
 * survival level. The money and time-left texts also shake around originalPos and flicker in
 * random colors. ResetShake and ResetColor run only while shaking is set. The total-sum text
 * counts up toward the final reward in AnimateString and is built as rich-text markup.
 */
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public enum Property
	{
		time,
		hp,
		money,
		multiplier,
		location,
		robberyCount,
		resultTitles,
		resultContent,
		titleGameOver,
		bank,
		turbo,
		resultTotalSum,
		modStatus,
		rank,
		totalJobs,
		localBoard,
		mapName,
		itemList,
		weaponName,
		timeLeft
	}
	private string teksti = string.Empty;
	public TextMesh myTextMesh;
	public Renderer myBg;
	private Color myBgColor=Color.black;
	public Property myProperty;
	public bool onlyChase=true;
	public bool onlyGameOver=false;
	public bool disabledInTutorial=false;
	public bool disabledInSurvival=false;
	public bool uppercase = false;

	/// <summary>
	/// The rich-text string built by AnimateString.
	/// </summary>
	private string endString="$";
	private bool animStarted=false;
	/// <summary>
	/// Count-up state: endInt is the target, and animatedInt is the value currently shown.
	/// </summary>
	private int startInt=0;
	private int endInt;
	private int animatedInt=0;
	// how often the text should switch flickering colors, in seconds
	private float flickerRate=0.09f;
	// Fade color
	private Color fadeColor = Color.white;
	private Color bgColor=Color.black;
	private float nextFlicker = 0;
	private string colorcode="FFFFFF";
	private string[] colorcodes={"0","1","2","3","4","5","6","7","8","9","A","B","C","D","E","F"};
	private bool shaking=false;
	/// <summary>
	/// Color codes alternated every flickerRate seconds while the total is counting up.
	/// </summary>
	private string c1="35A4C9FF";
	private string c2="F2093EFF";
	private float changeColorTime;
	private bool colorSwitch; 
	/// <summary>
	/// Base size of the time bar background. Only x is rescaled.
	/// </summary>
	private Vector3 wantedScale=new Vector3(2.65f,0.32f,1f);
	private Vector3 originalPos=Vector3.zero;
	// Use this for initialization
	void Start ()
	{
		shaking = false;
		// Shake offsets are applied relative to this stored position.
		originalPos = transform.localPosition;
		animStarted = false;
		if (myTextMesh) {
			myTextMesh.text = string.Empty;
		} 
		if(myBg){
			myBg.enabled=false;
			myBgColor=myBg.material.color;
		}
	}
		
	// Update is called once per frame
	void Update ()
	{
		if (!myTextMesh) {
			return;	
		}
		// When a gate returns early, the text keeps its last content.
		if (onlyChase && !GameManager.Instance.getChaseStatus ()) {
			return;
		}
		if (onlyGameOver && !GameManager.Instance.isGameOver ()) {
			return;
		}
		if(disabledInTutorial && GameManager.Instance.isTutorial()){
			return;
		}
		if(disabledInSurvival && GameManager.Instance.isTestLevel()){
			return;
		}
		switch (myProperty) {
		case Property.time:
			teksti = GameManager.Instance.formattedTime ();
			break;
		case Property.hp:
			teksti = GameManager.Instance.strHP ();
			break;
		case Property.money:
			// While a reward is shown, the money text shakes with radius 0.076 and flickers
			// through random colors.
			if (GameManager.Instance.getRewardNotifier ()) {
				Shake (0.076f);
				// omit hue over a dead one!
				Colorize (0.00f, 1f, 0.7f, 1f, 0.9f, 1f);
			} else {
				if (shaking) {
					ResetShake ();
					ResetColor (Color.white);
				}
			}
			teksti = GameManager.Instance.strMoneyWMultiplier ();
			break;
		case Property.timeLeft:
			if (GameManager.Instance.getTimeBonus ()) {
				Shake (0.06f);
				Colorize (0.22f, 0.44f, 0.7f, 1f, 0.7f, 1f);
			} else {
				if (GameManager.Instance.playerCarPopulated && !GameManager.Instance.isPaused && GameManager.Instance.getTimeLeft () > 0) {
						if (myBg) {
								// The bar's width follows the remaining time share. For example, a
								// bar size of 0.5 gives x = 1.325.
								wantedScale.x = 2.65f * GameManager.Instance.getTimeBarSize ();
								myBg.transform.localScale = wantedScale;
						}
						// Under 3.7 seconds left, the text shakes without changing color.
						if (GameManager.Instance.getTimeLeft () < 3.7f) {
								Shake (0.0199f);
						} else if (shaking) {
								ResetShake ();
								ResetColor (Color.white);
						}
				} else {

						if (shaking) {
								ResetShake ();
								ResetColor (Color.white);
						}
				}
			}

			teksti = GameManager.Instance.strTimeLeft ();
			// The background shows during a time bonus or while the timer is running.
			if (GameManager.Instance.getTimeBonus () || (GameManager.Instance.playerCarPopulated && !GameManager.Instance.isPaused && GameManager.Instance.getTimeLeft () > 0)) {
					if (myBg) {
							myBg.enabled = true;
					}
			} else {
					if (myBg) {
							myBg.enabled = false;
					}
			}
			break;
		case Property.multiplier:
			teksti = GameManager.Instance.strMultiplier ();
			break;
		case Property.location:
			teksti = GameManager.Instance.getTargetsDone ();
			break;
		case Property.robberyCount:
			teksti = GameManager.Instance.strRobberies ();
			break;
		case Property.resultTitles:
			teksti = GameManager.Instance.getResultTitles();
			break;
		case Property.resultContent:
			teksti = GameManager.Instance.getResultContent();
			break;
		case Property.resultTotalSum:
			AnimateString ();
			teksti = endString;
			break;
		case Property.titleGameOver:
			teksti=GameManager.Instance.getGameOverTitle();
			break;
		case Property.bank:
			teksti=GameManager.Instance.strBank();
			break;
		case Property.turbo:
			teksti=GameManager.Instance.strTurbo();
			break;
		case Property.modStatus:
				teksti=UpgradeManager.Instance.strPerkStatus();
				break;
		case Property.itemList:
				teksti=UpgradeManager.Instance.strItemList();
				break;
		case Property.localBoard:
			teksti=GameManager.Instance.getLocalLeaderboard();
			break;
		case Property.rank:
			teksti=GameManager.Instance.strRank();
			break;
		case Property.totalJobs:
			teksti=GameManager.Instance.strTotalJobs();
			break;
		
		case Property.weaponName:
			teksti=UpgradeManager.Instance.getCurrentWeaponName();
			break;
		case Property.mapName:
			teksti=GameManager.Instance.getMapNickname(PlayerPrefs.GetString("CurrentLevel"));
			break;
		}
		if (uppercase) {
			teksti = teksti.ToUpper();
		}
		myTextMesh.text = teksti;
	}

	private void AnimateString ()
	{
		// On the first call the target reward is captured, and the money sound plays only if it is
		// positive. In the test level the text stays empty, and every later call returns at once.
		if (!animStarted) {
			animStarted = true;
			if(GameManager.Instance.isTestLevel()){
				endString=string.Empty;
				return;
			}
			endInt = GameManager.Instance.getTotalReward ();
			if(endInt>0 && SoundManager.Instance!=null){
				SoundManager.Instance.OverridePlaySingle(SoundManager.Instance.moneySFX);
			}
		} else if (GameManager.Instance.isTestLevel()) {
			return;
		}
		if (animatedInt < endInt) {
			// The division is integer division, so the step is the remaining gap divided by 17 and
			// rounded down, at least 1. For example, a gap of 170 gives a step of 10, and a gap of
			// 10 gives 1.
			int diff = (int)Mathf.Ceil((endInt - animatedInt)/17);
			
			if (diff < 1) {
				diff = 1;
			}
			animatedInt += diff;
			bool continueLoop = animatedInt < endInt;
			// The last step is capped so the shown value never passes the target.
			if (animatedInt > endInt) {
				animatedInt = endInt;
			}
			if (Time.time > changeColorTime) {
				colorSwitch = !colorSwitch;
				changeColorTime = Time.time + flickerRate;
			}
			colorcode = (colorSwitch) ? c1 : c2;
		} else {
			animatedInt = endInt;
			// Once finished, the text keeps the same color code as c1.
			colorcode = "35A4C9FF";
		}
		endString = "<color=#" + colorcode + ">$" + animatedInt + "</color>";
	}
	private void Shake (float radius)
	{
		shaking = true;
		// A random offset within the radius is applied in the local x/y plane, around originalPos.
		Vector2 tmpCircle=Random.insideUnitCircle * radius;
		Vector3 offset=Vector3.zero;
		offset.x=tmpCircle.x;
		offset.y=tmpCircle.y;
		transform.localPosition=originalPos+offset;
	}

	private void ResetShake ()
	{
		transform.localPosition = originalPos;
		shaking = false;
	}
	private void ResetColorBG (Color color)
	{
		myBg.material.color=color;
	}
	private void ResetColor (Color color)
	{
		myTextMesh.color=color;
	}
	private void Colorize (float hue1, float hue2, float sat1, float sat2, float val1, float val2)
	{
		// Real time keeps the flicker going while timeScale is 0, and the text's alpha is
		// preserved.
		if (Time.realtimeSinceStartup > nextFlicker) {
			float a=fadeColor.a;
			fadeColor = Random.ColorHSV (hue1, hue2, sat1, sat2, val1, val2, a, a);
			nextFlicker = Time.realtimeSinceStartup + flickerRate;
		}
		myTextMesh.color = fadeColor;
	}
	private void ColorizeBG (float hue1, float hue2, float sat1, float sat2, float val1, float val2)
	{
		if (Time.realtimeSinceStartup > nextFlicker) {
			bgColor = Random.ColorHSV (hue1, hue2, sat1, sat2, val1, val2, 1f, 1f);
			nextFlicker = Time.realtimeSinceStartup + flickerRate;
		}
		myBg.material.color = bgColor;
	}
}
