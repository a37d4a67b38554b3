/*
 * Tracks hitpoints for a destructible object and turns collisions, trigger contacts and shots into
 * damage, a red blink, alerts and finally a break. Collisions with Player- or Enemy-rooted objects
 * go through GotHit, and shots go through GotShot; both reach DealDamage. DealDamage subtracts
 * hitpoints, pops floating damage text, alerts raiders or cops according to alertMode, and calls
 * Break at zero or below. Break runs once: it restores the original colors, spawns pooled
 * explosion and debris effects chosen by mySize, optionally scatters money, then deactivates the
 * object. Start caches the renderers and colors that the blink later restores.
 */
using UnityEngine;

[RequireComponent(typeof(Osuma))]
public class Breakable : MonoBehaviour {

	public enum Size {
		small,
		medium,
		large
	};

	public enum AlertMode {
		none,
		raiders,
		cops
	};

	public enum MaterialType {
		none,
		concrete,
		wood,
		vehicle,
		glass,
		stone,
		puff
	};

	public enum ExplosionType {
		none,
		fiery,
		dusty
	};
	/// <summary>
	/// Cast to int as the pool index in Break, so the member order matters: small, medium and large
	/// map to 0, 1 and 2.
	/// </summary>
	public Size mySize;
	public MaterialType debris;
	public ExplosionType explosive;

	private Rigidbody rb;
	public Collider colli;
	public bool isTrigger = false;
	private bool broken;

	private Renderer[] visibleMeshes;
	/// <summary>
	/// origColors[i] pairs with visibleMeshes[i]; entries whose material lacks _Color keep the
	/// default Color.
	/// </summary>
	private Color[] origColors;
	private bool hurting;
	/// <summary>
	/// Seconds between blink toggles; Blink(bool) sets it to 0.09 while red and 0.12 once restored.
	/// </summary>
	private float blinkRate = 0.15f;
	private bool renderOn = true;
	public bool collisionBump = false;
	public AlertMode alertMode = AlertMode.cops;
	private float lastBlink;

	public bool groundKills = false;
	//Special area

	private float damagePerSecond;
	/// <summary>
	/// Start of the current rapid-fire window used by GotShot.
	/// </summary>
	private float firstDamage;
	private float lastDamage;

	private bool rapidFire = false;
	public bool lightFire = true;
	/// <summary>
	/// A shot arriving less than this many seconds after the window start counts as rapid fire.
	/// </summary>
	private float minimumRateOfFire = 0.4f;

	//Breaking down
	public int hitpoints = 15;
	/// <summary>
	/// Overwritten in Start with the inspector hitpoints, so isBroken can tell whether any damage
	/// was taken.
	/// </summary>
	private int initHitpoints = 15;
	//Rewarding
	private int spawnArea = 6;
	private int value = 5;
	public bool moneyReward = true;


	// Use this for initialization
	void Start()
	{

		// Adds an Osuma tagged with the Breakable damage module if none is attached yet.
		if( !GetComponent<Osuma>() )
		{
			Osuma osuma = gameObject.AddComponent<Osuma>();
			osuma.myModule = Osuma.DamageModule.Breakable;
		}

		if( !rb && GetComponent<Rigidbody>() )
		{
			rb = GetComponent<Rigidbody>();
		}

		if( colli == null )
		{
			colli = GetComponent<Collider>();
		}

		// A trigger breakable breaks on any qualifying contact in OnTriggerEnter and ignores
		// gravity; a solid one takes speed-graded damage in OnCollisionEnter.
		colli.isTrigger = isTrigger;

		if( rb )
		{
			rb.useGravity = !isTrigger;
		}

		transform.parent = null;

		visibleMeshes = GetComponentsInChildren<Renderer>();
		origColors = new Color[visibleMeshes.Length];
		for( int i = 0; i < origColors.Length; i++ )
		{
			// Reading .material gives each renderer its own material instance, so tinting one
			// object leaves others unchanged; materials without _Color are skipped.
			if( visibleMeshes[i].material.HasProperty( "_Color" ) )
			{
				origColors[i] = visibleMeshes[i].material.color;
			}
		}

		initHitpoints = hitpoints;

	}

	void Update()
	{
		// DealDamage and Break set hurting, and Blink(true) clears it. The trace is red after the
		// first check, restored 0.09 s later, then stopped, so each hit shows one red flash.
		if( hurting && visibleMeshes.Length > 0 )
		{
			Blink();
		}
	}

	private void Blink()
	{
		// Blinking pauses while the game is over; realtimeSinceStartup ignores time scale, so the
		// flash keeps its speed when time is slowed.
		if( !GameManager.Instance.isGameOver() )
		{
			if( Time.realtimeSinceStartup > blinkRate + lastBlink )
			{
				if( renderOn )
				{
					Blink( false );
				}
				else
				{
					Blink( true );
				}
				lastBlink = Time.realtimeSinceStartup;
			}
		}
	}

	private void ResetBlink()
	{
		Blink( true );
		lastBlink = Time.realtimeSinceStartup;
	}

	private void Blink( bool state )
	{
		if( visibleMeshes == null || visibleMeshes.Length < 1 )
		{
			return;
		}

		for( int i = 0; i < visibleMeshes.Length; i++ )
		{
			if( visibleMeshes[i] != null )
			{
				// true restores the cached color, false tints red.
				visibleMeshes[i].material.color = state ? origColors[i] : Color.red;
			}
		}

		renderOn = state;
		if( renderOn )
		{
			blinkRate = 0.12f;
			hurting = false;
		}
		else
		{
			blinkRate = 0.09f;
		}
	}

	void OnCollisionEnter( Collision collision )
	{
		if( isTrigger || broken )
		{
			return;
		}

		GameObject whatHit = collision.transform.root.gameObject;
		// Contact with layer 15 breaks the object outright when groundKills is set; GotHit(1)
		// first plays the hit sound, shows the damage text and raises the alert.
		if( groundKills && collision.gameObject.layer == 15 )
		{
			GotHit( 1 );
			Break();
		}

		if( whatHit.tag != "Player" && whatHit.tag != "Enemy" )
		{
			return;
		}

		// Damage grows with relative speed in steps of 10, capped at 2: speed 25 gives 2.5,
		// clamped to 2 and floored to 2; any speed under 10 gives 0.
		float rush = collision.relativeVelocity.magnitude;
		rush /= 10f;
		rush = Mathf.Floor( Mathf.Clamp( rush, 0f, 2f ) );
		int damage = (int) rush;

		// Adds 2 when the hitter's root is on layer 16 while GameManager reports turbo, so a
		// collision deals at most 4.
		if( whatHit.layer == 16 && GameManager.Instance.getTurbo() )
		{
				damage += 2;
		}

		// A zero-damage hit still triggers the kinematic bump in GotHit but deals no damage.
		GotHit( damage );

	}

	public void GotShot( int damage )
	{
		// A shot inside the window keeps firstDamage unchanged; a later shot starts a new window.
		// For shots at 1.0, 1.3 and 1.5: 1.3 < 1.4 is rapid, and 1.5 is not, so a new window
		// starts at 1.5.
		lastDamage = Time.time;
		if( lastDamage < firstDamage + minimumRateOfFire )
		{
			rapidFire = true;
		}
		else
		{
			rapidFire = false;
			firstDamage = Time.time;
		}

		// The pooled fire is parented to this object so it follows it and goes inactive with it
		// when Break disables the object.
		if( lightFire && rapidFire && ExplosionPooler.current != null )
		{
			GameObject smallFire = ExplosionPooler.current.getFire( 0 );
			if( smallFire != null )
			{
				smallFire.transform.position = transform.position;
				smallFire.transform.parent = transform;
				smallFire.SetActive( true );
			}
		}

		if( damage > 0 )
		{
			DealDamage( damage );
		}
	}

	public void GotHit( int damage )
	{
		// A kinematic body is made dynamic, lifted 0.1 and kicked up with an impulse equal to its
		// mass, about 1 unit/s of velocity change; it is no longer kinematic, so this happens
		// once.
		if( collisionBump && rb != null && rb.isKinematic == true )
		{
			rb.isKinematic = false;
			rb.position = transform.position + Vector3.up * 0.1f;
			rb.AddForce( Vector3.up * rb.mass, ForceMode.Impulse );
		}
		if( damage > 0 )
		{
			SoundManager.Instance.SomethingGotHit();
			DealDamage( damage );
		}
	}

	private void DealDamage( int damage )
	{
		hurting = true;
		// Zeroing lastBlink makes the next Update start the red flash immediately.
		lastBlink = 0f;
		hitpoints -= damage;

		GUIHelper( "<color=#FFCCCCFF>-" + damage + "</color>" );
		switch( alertMode )
		{
			case AlertMode.raiders:
				GameManager.Instance.AlertRaiders();
				break;
			case AlertMode.cops:
				GameManager.Instance.AlertCops();
				break;
			default:
				break;
		}
		
		// Hitpoints can go below zero; any value at or below zero breaks the object.
		if( hitpoints <= 0 )
		{
			Break();
		}
	}

	void OnTriggerEnter( Collider other )
	{
		// Only trigger breakables react here, and any Player- or Enemy-rooted collider breaks them
		// regardless of speed.
		if( !isTrigger || broken )
		{
			return;
		}

		if( other.transform.root.gameObject.tag != "Player" && other.transform.root.gameObject.tag != "Enemy" )
		{
			return;
		}

		Break();
	}

	public void Break()
	{
		// The guard makes Break run once even though DealDamage, the collision and trigger
		// handlers and Breaker can all call it.
		if( broken )
		{
			return;
		}

		broken = true;

		// Forces the original colors back so the object is not left tinted red; Blink(true) also
		// clears hurting.
		hurting = true;
		lastBlink = 0f;
		Blink( true );

		// Without both singletons no effects spawn, but the reward and deactivation still happen.
		if( GameManager.Instance != null  && ExplosionPooler.current != null )
		{
			switch( explosive )
			{
				case ExplosionType.fiery:
					GameObject fire = ExplosionPooler.current.getFiery( (int) mySize );
					if( fire != null )
					{
						fire.transform.position = transform.position;
						fire.SetActive( true );
					}
					break;
				case ExplosionType.dusty:
					GameObject dust = ExplosionPooler.current.getDusty( (int) mySize );
					if( dust != null )
					{
						dust.transform.position = transform.position;
						dust.SetActive( true );
					}
					break;
			}

			// none and puff have no case here and spawn no debris.
			switch( debris )
			{
				case MaterialType.concrete:
					GameObject chunksOfBuilding = ExplosionPooler.current.getConcreteDebris( (int) mySize );
					if( chunksOfBuilding != null )
					{
						chunksOfBuilding.transform.position = transform.position;
						chunksOfBuilding.SetActive( true );
					}
					break;
				case MaterialType.wood:
					GameObject chunksOfWood = ExplosionPooler.current.getWoodDebris( (int) mySize );
					if( chunksOfWood != null )
					{
						chunksOfWood.transform.position = transform.position;
						chunksOfWood.SetActive( true );
					}
					break;
				case MaterialType.vehicle:
					GameObject chunksOfTin = ExplosionPooler.current.getVehicleDebris( (int) mySize );
					if( chunksOfTin != null )
					{
						chunksOfTin.transform.position = transform.position;
						chunksOfTin.SetActive( true );
					}
					break;
				case MaterialType.glass:
					GameObject glassPieces = ExplosionPooler.current.getGlassDebris( (int) mySize );
					if( glassPieces != null )
					{
						glassPieces.transform.position = transform.position;
						glassPieces.SetActive( true );
					}
					break;
				case MaterialType.stone:
					GameObject stonePieces = ExplosionPooler.current.getStoneDebris( (int) mySize );
					if( stonePieces != null )
					{
						stonePieces.transform.position = transform.position;
						stonePieces.SetActive( true );
					}
					break;
			}

		}
		
		if( moneyReward )
		{
			Reward();
		}
		gameObject.SetActive( false );

	}

	private void Reward()
	{
		// Each coin turns the offset a further -40° about Y, so five coins sit from -40° to -200°
		// on a radius-6 circle, 3 units up; a coin the pool cannot supply is skipped without
		// turning.
		Vector3 offset = Vector3.forward * spawnArea;
		//Moneypooling
		for( int i = 0; i < value; i++ )
		{

			GameObject moneyPanel = ScorePooler.current.GetMoney( 1 );

			if( moneyPanel == null )
			{
				continue;
			}

			offset = Quaternion.AngleAxis( -40f, Vector3.up ) * offset;
			moneyPanel.transform.position = transform.position + offset + Vector3.up * 3f;
			moneyPanel.SetActive( true );

		}
	}

	public bool isBroken()
	{
		bool bRoken = false;
		// Returns true as soon as any damage was taken, not only after Break.
		if( hitpoints < initHitpoints || broken )
		{
			bRoken = true;
		}
		return bRoken;
	}

	/// <summary>
	/// Shows teksti through the Show message of a pooled GUI object one unit above; nothing happens
	/// without a pooler or a free object.
	/// </summary>
	public void GUIHelper( string teksti )
	{
		if( GUIPooler.current == null )
		{
			return;
		}
		GameObject dmgText = GUIPooler.current.GetHpNPC();
		if( dmgText != null )
		{
			dmgText.transform.position = transform.position + Vector3.up;
			dmgText.SetActive( true );
			dmgText.SendMessage( "Show", teksti );
		}
	}


}
