/*
 * Animates a floating text label. OnEnable scatters it up to spread units on X and Z, shrinks it
 * to 0.1 and makes it transparent. Once Show sets the text and showing, Update fades the alpha in,
 * drifts the label upward and grows it toward scaling. It can also cycle random colours, and it
 * disables the object after a random 1 to 2.2 seconds.
 */
using UnityEngine;

public class ShowText : MonoBehaviour
{
	public string myTeksti;
	public TextMesh myText;
	Vector3 initPos;
	public bool showing;
	bool colorFlicker;
	float flickerRate = 0.09f;
	float nextFlicker;
	
	public float spread = 5f;
	public float scaleAnimSpeed = 10f;
	public float scaling = 1f;
	public float moveAnimSpeed = 10f;
	float lifespan = 0.8f;

	public Color fadeColor = new Color(1,1,1,0f);

	public bool useFade = true;
	public bool useScaling = true;

	void OnEnable()
	{
		lifespan = Random.Range(1f, 2.2f);
		// Recorded before the random offset so Empty can put the label back where it started.
		initPos = transform.localPosition;
		transform.position += Random.Range(-spread, spread) * Vector3.right;
		transform.position += Random.Range(-spread, spread) * Vector3.forward;
		transform.localScale = Vector3.one * 0.1f;
		fadeColor.a = 0f;
		myText.color = fadeColor;
	}
	
	void Update () 
	{
		if(!showing)return;
		
		lifespan -= Time.deltaTime;
		
		if(colorFlicker)
		{
			Colorize();
		}
		
		if(fadeColor.a < 1f && useFade)
		{
			// Alpha climbs by the frame time, so going from 0 to 1 takes about one second; the
			// else branch pins it at 1.
			fadeColor.a +=  Time.deltaTime;
		}
		else
		{
			fadeColor.a = 1f;
		}
		
		myText.color = fadeColor;
		transform.Translate(Vector3.up * Time.deltaTime * moveAnimSpeed);
		
		if(useScaling)
		{
			transform.localScale = Vector3.Lerp(transform.localScale, (Vector3.one * scaling), Time.deltaTime * scaleAnimSpeed);
		}
		else
		{
			transform.localScale = Vector3.one * scaling;
		}
		
		if(lifespan < 0f && showing)
		{
			showing = false;
			gameObject.SetActive(false);
			return;
		}
	}
	
	void Show(string teksti)
	{
		colorFlicker = false;
		fadeColor = Color.white;
		showing = true;
		myTeksti = teksti;
		myText.text = teksti;
	}
	
	void Colorize()
	{
		if(Time.time > nextFlicker)
		{
			float tempAlpha = fadeColor.a;
			// Every 0.09 seconds a new saturated, bright random colour is picked, keeping the
			// current alpha so flicker does not disturb the fade.
			fadeColor = Random.ColorHSV(0f,1f,.7f,1f,.9f,1f,tempAlpha,tempAlpha);
			nextFlicker = Time.time + flickerRate;
		}
	}
	
	void ColorRandom()
	{
		fadeColor = Random.ColorHSV(0f,1f,.7f,1f,.9f,1f,.7f,1f);
	}
	
	void ColorFlicker()
	{
		colorFlicker = true;
	}
	
	void Empty()
	{
		myText.text = string.Empty;
		transform.localPosition = initPos;
	}
}
