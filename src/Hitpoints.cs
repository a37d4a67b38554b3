/*
 * Tracks a game object's hit points and turns bullets, collisions, falls and triggers into lost
 * health, smoke and fire, flying body parts, floating damage text and, at zero, a death sequence.
 * Damage enters through GotShot or GotHit (directly, or via OnCollisionEnter, FallDamage,
 * PartialFallDamage and InstaKill); both lower hp and update healthPercent and particle rates,
 * then Damage detaches parts and spawns effects. Kill, SilentKill, Disintegrate and RemoveEnemy
 * set the shared dead flag, so later damage and kill calls return early, and Update deactivates a
 * dead non-player object. For the player, hp is pushed to and read back from GameManager each
 * frame, and UpgradeManager items change hp, collision thresholds and hit effects.
 * ExplosionPooler, ScorePooler and GUIPooler supply the explosions, coins and text.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// This script is used to give gameobjects hitpoints.
/// </summary>

public class Hitpoints : MonoBehaviour {	
    public bool punishPlayer = false;
    /// <summary>
    /// When true, coins fly on each hit that gets past GotHit's cooldown while the object is
    /// visible, and a burst of coins spawns when Kill or Disintegrate finishes it.
    /// </summary>
    public bool giveMoney = false;
    /// <summary>
    /// When true, Kill hands over to SilentKill, which only marks the object dead: no body copy,
    /// coins or health-bonus roll.
    /// </summary>
    public bool silentKill = false;
    /// <summary>
    /// Set by Drowned and cleared in OnEnable; while true, smoke and fire are not raised, death
    /// explosions are skipped and the dead body copy keeps only 40% of the velocity.
    /// </summary>
    bool drowned = false;

    public enum AlertMode {none, raiders, cops};
    /// <summary>
    /// GotShot calls the matching GameManager alert on every shot that deals damage; GotHit never
    /// alerts.
    /// </summary>
    public AlertMode alertMode = AlertMode.none;
    /// <summary>
    /// Half-width of the square around the object where coins are placed, also used as the radius
    /// of the force that throws them.
    /// </summary>
    private float spawnArea = 3.0f;
    private float exploForce = 3000.0f;
    /// <summary>
    /// Number of coins ExplodeMoney tries to spawn and the divisor for valuePerCoin.
    /// </summary>
    private int count = 5;
    [SerializeField]
    private bool crashed = false;
    [SerializeField]
    private bool dead = false;
    /// <summary>
    /// Damage and kill paths ignore the object while this is set; OnEnable clears it.
    /// </summary>
    public bool deactivated = false;
    private Rigidbody myRb;

    public int value = 1;
    private int valuePerCoin = 1;
    public int hp = 1;
    /// <summary>
    /// Captured from the inspector value in Awake and used as the 100% mark for healthPercent and
    /// for Reset.
    /// </summary>
    private int initHp = 1;
    /// <summary>
    /// SetMinMagnitude turns this into the collision speed needed for damage: toughness 4 gives a
    /// base of 20.
    /// </summary>
    public int toughness = 4;
    /// <summary>
    /// GotShot and GotHit divide by initHp, but GainHP divides by GameManager's current max HP.
    /// </summary>
    public float healthPercent = 1f;

    public Transform particleSpot;
    private bool disableParticles = false;
    private ParticleSystem smoke;
    private ParticleSystem fire;
    private float flameEmissionRate = 0;
    /// <summary>
    /// Each damaging hit adds this to smokeRate until maxSmokeRate; ten hits would give 9.187,
    /// capped to 9.
    /// </summary>
    private float smokeThickness = 0.9187f;
    private float smokeRate = 0;
    private float maxSmokeRate = 9;
    private float timer = 0;
    /// <summary>
    /// Collisions with a relative speed below this deal no damage; for the player it is recomputed
    /// every frame from upgrades.
    /// </summary>
    private float minMagnitude = 20f;
    private bool upsidedown = false;
    /// <summary>
    /// Time.time after which an object that is still tilted over gets killed.
    /// </summary>
    private float gotStuckTime = 0;

    private CarControl myCtrl;
    public float exploPower = 80.0f;
    /// <summary>
    /// Detached one by one, in the order left by reshuffle in Start, as Damage consumes them;
    /// currentIndex points at the next one.
    /// </summary>
    public Transform[] parts;
    private int currentIndex = 0;
    public GameObject bumpExplosion;
    /// <summary>
    /// Their physics materials are cleared on Kill and Disintegrate.
    /// </summary>
    private CapsuleCollider[] capCols;
    /// <summary>
    /// Chooses the larger death explosion (index 2 instead of 1); set when hp falls below -20.
    /// </summary>
    private bool strongKill = false;
    /// <summary>
    /// With isPlayer, makes Update, GotShot and GotHit return before doing anything else.
    /// </summary>
    private bool godmode = false;
    [SerializeField]
    private int debugPlayerDamage = 0;

    private float lastDamage = 0;
    /// <summary>
    /// Shared cooldown for GotHit and collision damage. GotShot writes lastDamage too, so a shot
    /// also blocks bump damage for the next 0.7 seconds.
    /// </summary>
    private float damageRate = 0.7f;
    private float lastShot = 0;
    /// <summary>
    /// GotShot's own cooldown, much shorter than damageRate.
    /// </summary>
    private float gotShotRate = 0.01f;
    [SerializeField]
    private GameObject lastCollider;
    /// <summary>
    /// While set, the next collision that passes the early filters is turned into fall damage
    /// instead of bump damage, and the flag is consumed.
    /// </summary>
    private bool terminalVelocity = false;

    /// <summary>
    /// Name of the child looked up in the kopio copy; Start replaces it with myMesh's object name
    /// when myMesh is set.
    /// </summary>
    private string carBodyName = "kori";

    /// <summary>
    /// Contact point of the last damaging collision; Bleed does nothing while it is still
    /// Vector3.zero.
    /// </summary>
    private Vector3 bumpPos = Vector3.zero;

    /// <summary>
    /// Flames start when hp drops below this, so a 10 hp object burns once it is down to 5.
    /// </summary>
    private int igniteFlamesAt = 6;
    /// <summary>
    /// Set by OnCollisionEnter just before InstaKill so GotHit takes its instant-death branch;
    /// cleared by OnEnable.
    /// </summary>
    private bool deathTouch = false;

    /// <summary>
    /// Pooled objects come back through here, so all per-life state is reset. hp is restored only
    /// if it reached zero or below, so a damaged but living object keeps its hp.
    /// </summary>
    public void OnEnable(){
        debugPlayerDamage = 0;
        drowned = false;
        strongKill = false;
        deathTouch = false;
        smokeRate = 0;
        if (smoke != null)
            smoke.SetEmissionRate (smokeRate);
        if (fire != null)
            fire.SetEmissionRate (0);
        dead = false;
        deactivated = false;
        if (hp <= 0)
            hp = initHp;
    }

    /// <summary>
    /// Integer division: value 12 with 5 coins gives 2 per coin, value 3 gives 0, which the next
    /// check raises to 1.
    /// </summary>
    void Awake(){
        valuePerCoin = value / count;
        if (valuePerCoin < 1)
            valuePerCoin = 1;
        if (!myRb)
            myRb = GetComponent<Rigidbody>();

        // Must be taken before any damage, since healthPercent and Reset depend on it.
        initHp = hp;
        smokeRate = 0;

        SetupParticles ();

        if(smoke != null)
            smoke.SetEmissionRate(smokeRate);
        if (fire != null)
            fire.SetEmissionRate(0);        
    }

    /// <summary>
    /// Smoke and fire are parented to particleSpot's parent so they move with the vehicle; fire
    /// sits 0.6 units back along world forward. If particleSpot or the pooler's templates are
    /// missing, smoke and fire stay null, and every later use checks for that.
    /// </summary>
    private void SetupParticles(){
        if (particleSpot && ExplosionPooler.current && ExplosionPooler.current.getVehicleSmoke() != null && ExplosionPooler.current.getVehicleFire() != null) {
            GameObject thesmoke = Instantiate (ExplosionPooler.current.getVehicleSmoke ());
            thesmoke.transform.position = particleSpot.position;
            thesmoke.transform.parent = particleSpot.parent;
            GameObject thefire = Instantiate (ExplosionPooler.current.getVehicleFire ());
            thefire.transform.position = particleSpot.position - Vector3.forward * 0.6f;
            thefire.transform.parent = particleSpot.parent;
            if (thesmoke.GetComponent<ParticleSystem> () && thefire.GetComponent<ParticleSystem> ()) {
                smoke = thesmoke.GetComponent<ParticleSystem> ();
                fire = thefire.GetComponent<ParticleSystem> ();
                thesmoke.transform.parent = particleSpot.parent;
            } else {
                thesmoke.SetActive (false);
                thefire.SetActive (false);
                disableParticles = true;
            }
        }
    }

    void Start(){
		// Adds an Osuma component pointed at this damage module when the object has none.
		if (!GetComponent<Osuma>()) {
			Osuma osuma = gameObject.AddComponent<Osuma>();
			osuma.myModule = Osuma.DamageModule.Hitpoints;
		}

        if (isPlayer) {
            // Player hp comes from upgrades rather than the inspector value.
            SetupHP();
        }
        if (GetComponent<CarControl>() != null && myCtrl == null)
            myCtrl = GetComponent<CarControl>();
        currentIndex = 0;
        // A single part needs no shuffling.
        if (parts.Length > 1)
            reshuffle(parts);
        capCols = GetComponentsInChildren<CapsuleCollider>();
        if(myMesh != null){
            carBodyName = myMesh.gameObject.name;
        }
    }

    public CurrentVisibility myMesh;
    public bool curVisibility = false;
    public GameObject kopio;
    public bool isPlayer = false;
    /// <summary>
    /// Order matters: godmode exits first, dead non-players are deactivated, the player's hp is
    /// reloaded, then zero hp, tilt and the stuck timeout are checked.
    /// </summary>
    void Update(){

        if (isPlayer && godmode)
            return;

        // Deaths from RemoveEnemy or SilentKill end here. Kill finds dead already set and stops
        // before its effects, so only the deactivation takes effect.
        if (dead && isPlayer == false){
            Kill();
            gameObject.SetActive(false);
            return;
        }

        if (isPlayer == true) {
            // GameManager's value overwrites the local hp every frame, so player hp changes must
            // also reach GameManager.PlayerHealth.
            UpdatePlayerHP ();
        }

        if (hp <= 0)
            Kill();

        // Dot(up, down) is minus the cosine of the tilt from upright: upright gives -1, lying on
        // its side gives 0. So more than 60 degrees of tilt counts as stuck.
        if(Vector3.Dot(transform.up, Vector3.down) > -0.5f)
            GotStuck();
        else{
            GotFree();
        }

        // The timeout is 60 seconds for the player and 3 for others, set once in GotStuck; no
        // stuck kills happen after game over.
        if (dead == false && upsidedown == true && Time.time > gotStuckTime && GameManager.Instance.isGameOver() == false){
			MyDebug.Log(gameObject.name + "got stuck for 5 seconds, destroying..");
            Kill();
        }

        if(myMesh != null){
            curVisibility = myMesh.isVisible;
        }
    }

    void TerminalVelocity(){
        MyDebug.Log(gameObject.name + " terminal velocity activated.");
        terminalVelocity = true;
    }

    /// <summary>
    /// Example: base 10, armor level 2 and extra 3 give 10 + 10 + 3 = 23. The result is pushed to
    /// GameManager, which UpdatePlayerHP reads back next frame.
    /// </summary>
    public void SetupHP(){
        int currentArmor = UpgradeManager.Instance.getCVArmor ();
        int armorHealth = currentArmor * 5;
        hp = UpgradeManager.Instance.getCurrentMinArmor () + armorHealth + GameManager.Instance.getExtraHP ();

        GameManager.Instance.PlayerHealth (hp);
        MyDebug.Log ("XXXXXXX " + gameObject.name + " HP set to: " + hp + " [baseValue:" + UpgradeManager.Instance.getCurrentMinArmor () + " upgrade:" + armorHealth + "(Extra: " + GameManager.Instance.getExtraHP () + ")]");

    }

    public void UpdatePlayerHP () {
        hp = GameManager.Instance.getPlayerHP ();
        int hpBonus = UpgradeManager.Instance.getCVArmor () + GameManager.Instance.getExtraHP();
        SetMinMagnitude (hpBonus);
    }

    public float getMinMagnitude(){
        return minMagnitude;
    }

    /// <summary>
    /// Integer division drops remainders: a bonus of 7 adds 1, so toughness 4 gives 20 + 1 = 21,
    /// and a bonus under 5 adds nothing.
    /// </summary>
    public void SetMinMagnitude(int upgrade){
        upgrade /= 5;
        float amount = toughness * 5.0f;
        minMagnitude = amount + upgrade;
    }

    /// <summary>
    /// The upsidedown guard makes this run once per tip-over, starting the timer and forcing fire
    /// 25 and smoke 10 whatever the damage.
    /// </summary>
    void GotStuck(){
        if (upsidedown)
            return;
        upsidedown = true;

        if (isPlayer)
            gotStuckTime = Time.time + 60;
        else
            gotStuckTime = Time.time + 3;

        if (disableParticles == false){
            if (fire != null && drowned == false)
                fire.SetEmissionRate(25);
            if (smoke != null && drowned == false)
                smoke.SetEmissionRate(10);
        }
    }

    /// <summary>
    /// Returns smoke and fire to the damage-based rates saved by the last hit.
    /// </summary>
    void GotFree(){
        if (upsidedown == false)
            return;
        upsidedown = false;

        gotStuckTime = 0;

        if (disableParticles == false){
            if (fire != null && drowned == false)
                fire.SetEmissionRate(flameEmissionRate);
            if (smoke != null && drowned == false)
                smoke.SetEmissionRate(smokeRate);
        }
    }

    /// <summary>
    /// smokeRate itself is not cleared, so the next hit adds to the old value even though emission
    /// was set to zero here.
    /// </summary>
    public void Reset(){
        hp = initHp;
        healthPercent = (float)hp / (float)initHp;
        terminalVelocity = false;
        dead = false;
        if (disableParticles == false){
            if (fire != null)
                fire.SetEmissionRate(0);
            if (smoke != null)
                smoke.SetEmissionRate(0);
        }
    }

    /// <summary>
    /// Compared with GotHit: a 0.01 second cooldown, alerts, no debris, coins or death-touch
    /// branch. The debug counter runs before the godmode exit so ignored shots are still counted.
    /// </summary>
    public void GotShot(int damage){
        lastCollider = null;

        if (isPlayer) {
            debugPlayerDamage += damage;
        }
        
        if (isPlayer && godmode)
		  return;
        
        if (deactivated || dead)
            return;
        
        // limit getting shot
        if (Time.time < gotShotRate + lastShot)
            return;

        if (isPlayer == true && UpgradeManager.Instance.isItemActive (14)) {
            // full reflective armor
            if (Random.value < 0.5f)
                damage = 0;
        }

        lastShot = Time.time;
        lastDamage = Time.time;
        if (damage > 0){
            switch (alertMode){
                case AlertMode.raiders:
                    GameManager.Instance.AlertRaiders();
                    break;
                case AlertMode.cops:
                    GameManager.Instance.AlertCops();
                    break;
            }
            // hp can go negative; Kill treats anything below -20 as a strong kill.
            hp -= damage;


            healthPercent = (float)hp / (float)initHp;
            smokeRate += smokeThickness;
            if (smokeRate > maxSmokeRate)
                smokeRate = maxSmokeRate;

            // A hit that leaves hp at or above igniteFlamesAt switches flames back off.
            if (hp < igniteFlamesAt)
                flameEmissionRate = 50;
            else
                flameEmissionRate = 0;
            if (disableParticles == false){
                if (smoke != null)
                    smoke.SetEmissionRate(smokeRate);
                if (fire != null && drowned == false)
                    fire.SetEmissionRate(flameEmissionRate);
            }
        }
        if (hp <= 0){
			// Civilians alert the cops once, on the hit that kills them, because dead is still
			// false here.
			if (gameObject.tag == "Civilian") {
				if (dead == false) {
                    GameManager.Instance.AlertCops();
                }
			}
			
            Kill();
        }
        // Runs even after Kill has deactivated the object, so the killing shot still shows its
        // text, puff and loose parts.
        Damage(damage);
    }

    /// <summary>
    /// Does nothing when the pool is missing or has no free text object; the text appears one unit
    /// above the object.
    /// </summary>
    public void GUIHelper(string teksti){
        if (GUIPooler.current == null)
            return;
        GameObject hpGUI = null;
        if (isPlayer)
            hpGUI = GUIPooler.current.GetTiny();
        else
            hpGUI = GUIPooler.current.GetHpNPC();
        if (hpGUI != null){
            hpGUI.transform.position = transform.position + Vector3.up;
            hpGUI.SetActive(true);
            hpGUI.SendMessage("Show", teksti);
        }
    }

    /// <summary>
    /// Player only. Healing clears smoke and flames completely, whatever hp remains.
    /// </summary>
    public void GainHP(int amount){
        if (isPlayer == false || deactivated == true)
            return;
        if (dead)
            return;
        hp += amount;
        if (hp > GameManager.Instance.getCurrentMaxHP())
            hp = GameManager.Instance.getCurrentMaxHP();
        smokeRate = 0;
        flameEmissionRate = 0;
        if (disableParticles == false){
            if (smoke != null)
                smoke.SetEmissionRate(smokeRate);
            if (fire != null && drowned == false)
                fire.SetEmissionRate(flameEmissionRate);
        }
        healthPercent = (float)hp / (float)GameManager.Instance.getCurrentMaxHP();

        if (isPlayer == true) {
            string guiTeksti = "<color=#35A4C9FF>+" + amount + "HP</color>";
            // 1000 or more counts as an extra life: SetupHP replaces the capped hp with the full
            // upgrade-based value.
            if (amount >= 1000) {
                guiTeksti = "<color=#35A4C9FF>EXTRA LIFE!</color>";
                SetupHP ();
            }
            GUIHelper(guiTeksti);
        }
        // Pushed to GameManager so the next UpdatePlayerHP reads the healed value instead of the
        // old one.
        GameManager.Instance.PlayerHealth (hp);

        MyDebug.Log("HP gained. HP:" + hp + "/" + GameManager.Instance.getCurrentMaxHP() + " -- " + healthPercent + "%");
    }

    public void GotHit(int damage){
        if (isPlayer){
            debugPlayerDamage += damage;
        }

        if (isPlayer && godmode)
		  return;
        
        if (deactivated)
            return;

        if (dead)
            return;

        // Dies at once without Kill: no body copy, coins, parts or Damage call, just one fiery
        // explosion and deactivation.
        if (deathTouch == true && isPlayer == false){
            dead = true;
            hp = 0;
            healthPercent = 0;
            MyDebug.Log("deathTouch. HP:" + hp + "/" + GameManager.Instance.getCurrentMaxHP() + " -- " + healthPercent + "%");
            GUIHelper("<color=#330000FF>DEATH TOUCH</color>");
            if (drowned == false){
                GameObject expo = ExplosionPooler.current.getFiery(1);
                if (expo != null){
                    expo.transform.position = transform.position - Vector3.up * 0.1f;
                    expo.SetActive(true);
                }
            }
            gameObject.SetActive(false);
            return;
        }

        // One shared cooldown gates collisions and falls. A call that lands inside the 0.7 second
        // window does nothing at all; InstaKill clears it first, so its 999 damage always lands.
        if (Time.time > damageRate + lastDamage){
            if (myCtrl != null)
                myCtrl.Unground();
            if (isPlayer == true) {
                GameObject pack = ExplosionPooler.current.getVehicleDebris(0);
                if (pack != null){
                    pack.transform.position = transform.position;
                    pack.SetActive(true);
                }
            }
            if (damage > 0){
                if (SoundManager.Instance != null){
                    // The hit sound plays only for the player or an object myMesh reports as
                    // visible.
                    if (isPlayer == true || curVisibility){
                        SoundManager.Instance.SomethingGotHit();
                    }
                }
                hp -= damage;
                healthPercent = (float)hp / (float)initHp;
                smokeRate += smokeThickness;
                if (smokeRate > maxSmokeRate)
                    smokeRate = maxSmokeRate;
                if (hp < igniteFlamesAt && drowned == false)
                    flameEmissionRate = 50;
                else
                    flameEmissionRate = 0;
                if (disableParticles == false){
                    if (smoke != null && drowned == false)
                        smoke.SetEmissionRate(smokeRate);
                    if (fire != null && drowned == false)
                        fire.SetEmissionRate(flameEmissionRate);
                }
            }

            if (hp <= 0)
                Kill();

            // Each hit that gets past the cooldown drops one single-value coin, independent of the
            // damage dealt.
            if (giveMoney == true && curVisibility == true){
                GameObject money = ScorePooler.current.GetMoney(1);
                // With no free money object in the pool, no coin flies, but Damage and the
                // cooldown timestamps below still run.
                if (money != null){
                    money.transform.position = transform.position + Random.Range(-spawnArea, spawnArea) * Vector3.right + Random.Range(-spawnArea, spawnArea) * Vector3.forward;
                    money.SetActive(true);
                    Rigidbody rb = money.GetComponent<Rigidbody>();
                    if (rb != null){
                        rb.AddExplosionForce(2500.0f, transform.position - Vector3.up * 0.5f, spawnArea, 3.0f);
                    }
                }
            }
            Damage(damage);
            // Timestamps are written last, so the cooldown starts only when a call actually got
            // through.
            lastDamage = Time.time;
            lastShot = Time.time;
        }
    }

    /// <summary>
    /// Example: value 12 spawns five coins worth 2 each, 10 in total; an empty pool slot skips that
    /// coin.
    /// </summary>
    private void ExplodeMoney(){
        for (int i = 0; i < count; i++){
            GameObject obj = ScorePooler.current.GetMoney(valuePerCoin);
            if (obj == null)
                continue;
            obj.transform.position = transform.position + Vector3.right * Random.Range(-spawnArea, spawnArea) + Vector3.forward * Random.Range(-spawnArea, spawnArea);
            obj.SetActive(true);
            Rigidbody rb = obj.GetComponent<Rigidbody>();
            if (rb != null)
                rb.AddExplosionForce(exploForce, transform.position - Vector3.up * 0.5f, spawnArea, 3.0f);
        }
    }

    // bump explosion at the point of collision
    public void Bleed(){
        // Creates a new bumpExplosion instance (not pooled) at the contact point; until a damaging
        // collision has set bumpPos it does nothing.
        if (deactivated || dead || bumpPos == Vector3.zero || bumpExplosion == null)
            return;
        GameObject bleeding = Instantiate (bumpExplosion, bumpPos, Quaternion.identity);
        bleeding.name = "raha";
    }

    /// <summary>
    /// Player with extra lives is ignored. Non-players get only the dead flag and hp 0, and Update
    /// deactivates them next frame.
    /// </summary>
    public void SilentKill(){
        if (isPlayer == true && GameManager.Instance.getExtraLife() > 0)
            return;
        if (deactivated || dead)
            return;
        dead = true;
        MyDebug.Log(gameObject.name + " death (silentKill)");
        hp = 0;
        if (isPlayer == true && drowned == false && ExplosionPooler.current != null){
            // Random.Range with ints excludes the upper bound, so r is 0 or 1; 40% dusty, 60%
            // fiery.
            int r = Random.Range(0, 2);
            if (Random.value < 0.4f){
                GameObject expo = ExplosionPooler.current.getDusty(r);
                if (expo != null){
                    expo.transform.position = transform.position;
                    expo.SetActive(true);
                }
            }
            else{
    	    	GameObject expo = ExplosionPooler.current.getFiery(r);
                if (expo != null){
                    expo.transform.position = transform.position;
                    expo.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Marks the object dead without any effect; Update deactivates it next frame.
    /// </summary>
    public void RemoveEnemy(){
        if (deactivated || dead)
            return;

        dead = true;
        MyDebug.Log(gameObject.name + " removed");
        hp = 0;
    }

    /// <summary>
    /// Like Kill but always the strong explosion, with no body copy, headlights or health-bonus
    /// roll. hp and collider materials are reset even if the object is already dead or deactivated.
    /// </summary>
    public void Disintegrate(){
        if (isPlayer == true && GameManager.Instance.getExtraLife() > 0)
            return;
        strongKill = true;
        if (capCols != null){
            foreach (CapsuleCollider col in capCols)
                col.material = null;
        }
        hp = 0;
        if (deactivated == true)
            return;
        if (dead)
            return;
        dead = true;
        MyDebug.Log(gameObject.name + " DEATH by disintegrate");
        if (drowned == false){
            int r = 1;
            if (strongKill)
                r = 2;
            GameObject expo = ExplosionPooler.current.getFiery(r);
            if (expo != null){
                expo.transform.position = transform.position - Vector3.up * 0.1f;
                expo.SetActive(true);
            }
        }
        if (giveMoney == true){
            gameObject.layer = 14;
            ExplodeMoney();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Can be called repeatedly: the dead guard keeps explosions, copies and coins to one run,
    /// while the extra-life check, headlights and collider materials run every time.
    /// </summary>
    public void Kill(){
        if (isPlayer == true && GameManager.Instance.getExtraLife() > 0)
            return;

        if (myCtrl != null)
            myCtrl.HeadLights(false);
        // Example: InstaKill's 999 on a 5 hp object leaves -994, giving the larger explosion.
        if (hp < -20) {
            strongKill = true;
        }
        if (capCols != null){
            foreach (CapsuleCollider col in capCols)
                col.material = null;
        }

        // Placed before hp = 0 and the dead checks, so SilentKill decides everything for these
        // objects.
        if (silentKill == true){
            SilentKill();
            return;
        }

        hp = 0;

        if (deactivated == true)
            return;

        if (dead)
            return;

        dead = true;
		if (lastCollider) {
			MyDebug.Log (gameObject.name + "<color=#FF4411> DEATH</color> by: " + lastCollider + ", on layer:" + lastCollider.layer);
		} else {
			MyDebug.Log (gameObject.name + "<color=#FF4411> DEATH </color> by unknown or bullet.");	
		}
        // Non-player killed by a layer 16 collider with item 22 active: 30% chance of a health
        // bonus.
        if (isPlayer == false && UpgradeManager.Instance.isItemActive(22) && lastCollider != null && lastCollider.layer == 16 && Random.value <= 0.3f) {
            MyDebug.Log("Health Thief");
            GameManager.Instance.setHealthBonus(true);
        }

        ////////////////////////////////////////////////
        //
        //  Copy & Duplicate
        //
        ////////////////////////////////////////////////
        if (kopio != null){
            // Taken before the object is deactivated so the wreck keeps its motion.
            Vector3 currentVelocity = myCtrl.getVelocity();
            if (drowned == true)
                currentVelocity *= 0.4f;
            // Duplicate body and make it self-destroy after a while
            GameObject copy = Object.Instantiate(kopio, kopio.transform.position, transform.rotation);
            copy.SetActive(false);
            copy.name = "duplikaatti";
            GameObject body = null;
            // If no child has that name, the copy stays inactive without any of the added
            // components.
            if (copy.transform.Find(carBodyName) != null){
                body = copy.transform.Find(carBodyName).gameObject;
                Rigidbody bodyB = null;
                body.AddComponent<BoxCollider>();
                body.AddComponent<Rigidbody>();
                bodyB = body.GetComponent<Rigidbody>();
                bodyB.mass = 300.0f;
                copy.gameObject.AddComponent<NavMeshObstacle>();
                copy.gameObject.GetComponent<NavMeshObstacle>().carving = true;
                copy.gameObject.AddComponent<ObjectDestroyer>();
                copy.gameObject.GetComponent<ObjectDestroyer>().lifespan = 10;
                copy.gameObject.AddComponent<CurrentVisibility>();
                copy.gameObject.GetComponent<CurrentVisibility>().removeNotVisible = true;
                if (copy.gameObject.GetComponent<MeshRenderer>() == null){
                    copy.gameObject.AddComponent<MeshRenderer>();
                }
                copy.SetActive(true);
                if (bodyB != null){
                    // Not drowned: an upward impulse of 3500 at a point up to one unit to the
                    // world right, so the wreck flips. Drowned: 40% velocity and 0.4 drag instead.
                    bodyB.velocity = currentVelocity;
                    if (drowned == false){
                        Vector3 randomExtra = Vector3.right * Random.value;
                        bodyB.AddForceAtPosition(Vector3.up * 3500, transform.position + randomExtra, ForceMode.Impulse);
                    }
                    else
                        bodyB.drag = 0.4f;
                    
                }
            }

        }

        if (drowned == false){
            int r = 1;
            if (strongKill)
                r = 2;
            GameObject expo = ExplosionPooler.current.getFiery(r);
            if (expo != null){
                expo.transform.position = transform.position - Vector3.up * 0.1f;
                expo.SetActive(true);
            }
        }
        if (giveMoney == true){
            gameObject.layer = 14;
            ExplodeMoney();
        }
        
        // The object is only deactivated, so OnEnable can bring it back from a pool.
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Filter order: death touch, dead or layer 2 end it; layer 17 kills instantly; then upgrade
    /// effects for non-players hit by layer 16; then fall damage; then ordinary bump damage.
    /// </summary>
    void OnCollisionEnter(Collision collision)
	{
        lastCollider = collision.gameObject;

        float amount = collision.relativeVelocity.magnitude;

        if (deathTouch == true)
            return;

        if (dead == true || lastCollider.layer == 2)
            return;

        if (lastCollider.layer == 17) {
            InstaKill();
            return;
        }
        if (isPlayer == false && lastCollider.layer == 16 && GameManager.Instance .isGameOver() == false) {
            // Only the first active item in this chain applies. With item 16 but no turbo, nothing
            // fires here and the hit falls through to normal damage.
            if (UpgradeManager.Instance.isItemActive(16) == true) { // deathTouch
                // if turbo is active, make the enemy car explode.
                if (GameManager.Instance.getTurbo() == true) {                    
                    MyDebug.Log("<color=#FF4400>DEATH TOUCH!</color>");
                    deathTouch = true;
                    InstaKill();
                    return;
                }
            } else if(UpgradeManager.Instance.isItemActive(21) == true) { // electroShield
                GameObject shockExplo = ExplosionPooler.current.getElectroShock (0);
                if (shockExplo != null) {
                    shockExplo.transform.position = transform.position;
                    shockExplo.SetActive (true);
                }
                if (SoundManager.Instance != null)
                    SoundManager.Instance.ForcefieldHit ();
                // GotHit sets lastDamage, so the ordinary damage check below fails its cooldown
                // and the shock replaces bump damage.
                GotHit (3);
            } else if (UpgradeManager.Instance.isItemActive(17) == true) { // bumpSmash
                if (myRb != null) {
                    // Example: relative speed 30 gives 1.5; below 20 clamps to 1, above 40 to 2.
                    float sizemodifier = amount / 20;
                    sizemodifier = Mathf.Clamp (sizemodifier, 1.0f, 2.0f);

                    myRb.isKinematic = true;
                    myRb.isKinematic = false;

                    ContactPoint contact = collision.contacts [0];
                    Quaternion rot = Quaternion.FromToRotation (Vector3.up, contact.normal);
                    Vector3 pos = contact.point;
                    if (ExplosionPooler.current != null) {
                        GameObject flasho = ExplosionPooler.current.getFlash (0);
                        if (flasho != null) {
                            flasho.transform.position = pos + Vector3.up;
                            flasho.SetActive (true);
                        }
                    }
                    // Push direction points from the object's centre toward the contact, tilted
                    // upward by half a unit, as a velocity change applied at the contact.
                    Vector3 direction = (pos - transform.position);
                    direction.Normalize ();
                    direction += Vector3.up * 0.5f;

                    if (myCtrl != null)
                        myCtrl.Unground (2);
                    myRb.AddForceAtPosition (direction * 10 * sizemodifier, pos, ForceMode.VelocityChange);
                }
                return;
            }
        }
        
		if(terminalVelocity == true){
            // Player with at least one wheel on the ground takes half the fall damage.
            if (isPlayer && myCtrl != null && myCtrl.groundedWheels > 0)
                PartialFallDamage();
            else
    			FallDamage();
			return;
		}

        if (lastCollider != null && lastCollider.layer != 1 && lastCollider.layer != 8 && lastCollider.layer != 11
            && lastCollider.layer != 12 && lastCollider.layer != 15 && amount >= minMagnitude && Time.time > damageRate + lastDamage){
            // Example: relative speed 47 gives 2, speed 130 gives 6 clamped to 5. If minMagnitude
            // is under 20, hits between it and 20 give 0 and do nothing.
            int damage = (int)(amount / 20);
            damage = Mathf.Clamp(damage, 0, 5);

            if (damage > 0){
                // Turbo adds 3 for non-players hit by layer 16, so a 2 becomes 5.
                if (isPlayer == false && lastCollider != null && GameManager.Instance.getTurbo() == true && lastCollider.layer == 16){
                    // enemy car hitting player car while turbo is active.
                    damage += 3;
                }
                bumpPos = collision.contacts[0].point;
                Bleed();
                GotHit(damage);
                lastDamage = Time.time;
            }
        }
    }

    /// <summary>
    /// Half the fall damage, rounded down: a fall damage of 1 deals nothing. The flag is cleared
    /// and other components are told through ResetTerminalVelocity; DontRequireReceiver avoids an
    /// error when none listens.
    /// </summary>
    public void PartialFallDamage(){
        if (dead == false && terminalVelocity == true){
            MyDebug.Log("partial fall damage, because tires touched ground first");
            terminalVelocity = false;
            SendMessage("ResetTerminalVelocity",SendMessageOptions.DontRequireReceiver);
            int dmg = GameManager.Instance.getFallDamage();
            dmg = dmg/2;
            if (dmg > 0)
                GotHit(dmg);   
        }
    }

    private void FallDamage(){
        if (dead == false && terminalVelocity == true){
            terminalVelocity = false;
            SendMessage("ResetTerminalVelocity",SendMessageOptions.DontRequireReceiver);
            int dmg = GameManager.Instance.getFallDamage();
            if (dmg > 0)
                GotHit(dmg);
        }
    }

    /// <summary>
    /// Moving lastDamage back by damageRate passes GotHit's cooldown at any time after start. 999
    /// drives hp far below -20, so Kill picks the strong explosion.
    /// </summary>
    public void InstaKill(){
        if (dead == false){
            MyDebug.Log(gameObject.name + " instaKill");
            lastDamage = -damageRate;
            GotHit(999);
        }
    }

    void OnTriggerEnter(Collider other){

        if (other.gameObject.layer == 21 && dead == false){ // SpikeMat
            // Sent with the default options, so Unity logs an error if no component has a SpikeMat
            // method.
            SendMessage ("SpikeMat");
        }

        if (other.gameObject.layer == 17 && dead == false){
            MyDebug.Log(gameObject.name + " death because of " + other.gameObject.name);
            // Drowned runs first so the death skips explosions and slows the body copy.
            Drowned();
            InstaKill();
        }
    }

    //-----------------------------------------------------------------------------------------------------
    //-- used for parts of broken body.
    //-----------------------------------------------------------------------------------------------------
    void reshuffle(Transform[] items) {
        for (int t = 0; t < items.Length; t++)
        {
            Transform tmp = items[t];
            int r = Random.Range(t, items.Length);
            items[t] = items[r];
            items[r] = tmp;
        }
    }

    /// <summary>
    /// Always spawns a small puff, even for zero damage; text and parts need damage above zero and
    /// no death touch.
    /// </summary>
    void Damage(int damage){
        string guiTeksti = "<color=#F2093EFF>-" + damage + "</color>";
        if(isPlayer == false)
            guiTeksti = "<color=#FF3300FF>-" + damage + "</color>";
        if (deathTouch == true)
            guiTeksti = "<color=#330000FF>DEATH TOUCH</color>";
        if (damage > 0 && deathTouch == false)
            GUIHelper(guiTeksti);
        // Collision damage tops out at 8 (5 plus turbo), so this mostly catches falls and instant
        // kills.
        if (isPlayer == false && damage > 5 && myCtrl != null)
            myCtrl.HeadLights(false);
        if (ExplosionPooler.current != null) {
            GameObject puf = ExplosionPooler.current.getFiery (0);
            if (puf != null) {
                puf.transform.position = transform.position;
                puf.SetActive (true);
            }
        }
        if (damage > 0 && deathTouch == false){
            // Example: 5 parts, index 3, damage 4 is clamped to 2, so parts 3 and 4 fly off. An
            // empty array clamps damage to 0 and the loop never runs.
            if (damage > parts.Length - currentIndex)
                damage = parts.Length - currentIndex;
            int max = damage + currentIndex;
            for (int i = currentIndex; i < max; i++){
                if (parts.Length > 0 && parts[i] != null)
                {
                    // Each part becomes its own physics body with mass 50, gets thrown and spun,
                    // and is removed once not visible; the slot is nulled so it is never detached
                    // twice.
                    parts[i].gameObject.layer = 14; // wreckyard
                    parts[i].gameObject.AddComponent<MeshCollider>();
                    parts[i].gameObject.AddComponent<Rigidbody>();
                    parts[i].gameObject.GetComponent<MeshCollider>().convex = true;
                    parts[i].parent = null;
                    Rigidbody rBody = parts[i].gameObject.GetComponent<Rigidbody>();
                    rBody.mass = 50.0f;
                    rBody.AddExplosionForce(exploPower, transform.position - Vector3.up * 0.4f, 6.0f, 3.0f, ForceMode.Impulse);
                    rBody.AddTorque(exploPower * rBody.transform.right, ForceMode.Impulse);
                    parts[i].gameObject.AddComponent<CurrentVisibility>();
                    parts[i].gameObject.GetComponent<CurrentVisibility>().removeNotVisible = true;
                    parts[i] = null;
                }
                // The index stops at the last slot, so later calls revisit that slot, find null
                // and skip it.
                if (currentIndex < parts.Length - 1)
                    currentIndex += 1;
            }
        }
    }

    public void Drowned(){
        MyDebug.Log("<color=#0055FFFF>" + gameObject.name + " drowned</color>");
        drowned = true;
        // Player without extra lives triggers PlayerDrowned; raising drag to 0.4 also keeps it
        // from firing twice.
        if (isPlayer == true && GameManager.Instance.getExtraLife() < 1 && myRb.drag < 0.4f){
            GameManager.Instance.PlayerDrowned();
            myRb.drag = 0.4f;
        }
        // Particles are stopped, not just muted, so GotFree and later hits cannot revive them
        // while drowned.
        if (disableParticles == false){
            if (smoke != null){
                smoke.SetEmissionRate(0);
                smoke.Stop();
            }
            if (fire != null){
                fire.SetEmissionRate(0);
                fire.Stop();
            }
        }
    }
}
