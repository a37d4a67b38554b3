using UnityEngine;
/// <summary>
/// Grows the bar's x scale from the previous XP fraction toward the current one.
/// </summary>
public class DebugBarAnim : MonoBehaviour
{

    public enum ProgressBar
    {
        xp,
        xpAnim
    }
    public ProgressBar progressBarType;
    Transform me;
    public TextMesh myText;

	public Renderer rendi;
    Color origColor;

    // karakterin tiedostoist tuleva xp määrä jo valmiiksi muutettuna prosenttiosuuksiksi
    public float xpPercent = 0.4f;
    public float xpAnimPercent = 0.4f;//kuinka itse animoitu arvo menee


    // tai sitten xp määrät tulee suoraan karakterin tiedostoista
    public float previousXp = 341f;
    public float currentXP = 454f;
    public float maxXP = 500f;

    float previousXpPercent = 1f;
    float currentXPPercent = 1f;


    public Color armorColor = new Color(0.24f, 0.7f, 0.74f, 1f);
    bool critical;


    // Use this for initialization
    void Start()
    {
        // maksimin skaalaus: tutkitaan paljonko koko järjestelmä sallii maksimissaan
        // esimerkin vuoksi 500 max = nollasta yhteen
        // jos järjestelmä toimii 540 ... niin

        // tulee
        // previousXP      454 
        // nykyinen xp    486


        // previous 454.0/540 = 0.83
        // current 486.0/540 = 0.90
        // jump tapahtuu 0.83->0.90
        // ja animoidut toimii kaikki prosentuaalisesti (0-1)

        previousXpPercent = previousXp / maxXP;
        // Fractions of maxXP, e.g. 341/500 = 0.682 and 454/500 = 0.908.
        currentXPPercent = currentXP / maxXP;

        // default
        xpAnimPercent = previousXpPercent;
        Debug.Log("previousXpPercent " + previousXpPercent);
        Debug.Log("currentXPPercent " + currentXPPercent);

        me = GetComponent<Transform>();
        // Overwrites any scale set in the scene before the first Update.
        me.localScale = Vector3.one;
        if (rendi != null)
        {
            origColor = rendi.material.color;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // nyt animoidaan animoitua prosenttiosuutta transformillä kohti uutta


        if (me == null)
        {
            return;
        }

        // animoida animoitua kunnes tavoittaa xpP ja arvo vakioidaan
        xpAnimPercent = Mathf.Lerp(xpAnimPercent, currentXPPercent, Time.deltaTime * 0.9f);

        // Only x follows the progress; y is always 2 and z is always 1.
        me.localScale = 2f * Vector3.up + Vector3.forward + Vector3.right * xpAnimPercent;

        // tests
        Debug.Log("xpAnimPercent " + xpAnimPercent);
        Debug.Log("previousXpPercent " + previousXpPercent);
        Debug.Log("currentXPPercent " + currentXPPercent);
    }
}
