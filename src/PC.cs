/*
 * Drives the player's car each frame. It reads gamepad, keyboard and mouse input into CarControl
 * and turns GameManager's heal flags into health gains. It compares Hitpoints with last frame's
 * value to trigger damage feedback, an extra-life respawn or the final crash. Update handles the
 * heal flags, then PlayerDamage, then stops on game over before the stillness check, steering and
 * Kontrolli. The class also owns a translucent copy of the car mesh, shown while the player is not
 * visible. It also owns a crosshair object and a gun temperature that blocks item use while
 * cooling down.
 */
using UnityEngine;

public class PC : MonoBehaviour
{

    public GameObject crosshairPrefab;
    GameObject crosshair;

    public CarControl carCtrl;
    public Hitpoints hp;
    float tmpAccel, tmpBrake, tmpSteer, tmpRightStickX, tmpRightStickY;

    public bool smoothSteer = true;
    public float steerSensibility = 8f;

    public bool maxGear;

    bool crashed;
    bool damaged;
    int prevHitpoints;
    /// <summary>
    /// Cap used only by BonusHP; the other heal paths leave limits to Hitpoints and GameManager.
    /// </summary>
    int maxHP = 10;
    /// <summary>
    /// Seconds the car may move slower than 3 units per second during a chase before
    /// PlayerStillCheck alerts helicopters.
    /// </summary>
    float maxStillTime = 10f;
    float currentStillTime;
    int bombCount = 10;

    float myMousePosX;
    float myMousePosY;
    /// <summary>
    /// Pixels the mouse must move on either axis between two frames before the cursor is shown
    /// again.
    /// </summary>
    float mouseMoveTreshold = 10f;

    // car copy material
    public MeshFilter myMesh;
    public Material copyMat;
    public Texture copyTex;
    GameObject cc;
    MeshRenderer ccRend;

    // for overheat calculations
    float minTemp;
    float maxTemp = 1.7f;
    /// <summary>
    /// Heating and cooling rates are divided by Time.timeScale in GunHeating. This keeps them per
    /// real second during bullet time: at timeScale 0.5 deltaTime halves and the divisor doubles it
    /// back.
    /// </summary>
    float overheatingSpeed = 1.15f;
    float coolingSpeed = 0.95f;
    float gunTemperature;
    bool coolingDown;

    // for bullets
    float missileFireRate = 2.9f;
    /// <summary>
    /// Time.time before which ShootHelicopter refuses to fire; it is set 2.9 seconds ahead after
    /// each missile.
    /// </summary>
    float nextMissile;
    /// <summary>
    /// Mechanic heals at most once per 20 seconds.
    /// </summary>
    float mechanicDelay = 20f;
    float lastMechanic;

    /// <summary>
    /// Time until which the mesh copy stays enabled. Update pushes it 0.58 seconds ahead on every
    /// frame the player is not visible.
    /// </summary>
    float ccRendTimer;

    // kun viimeksi item käytettiin
    float lastUse;
    float useRate = 5f;

    // compass target
    CompassTarget kompassi;

    // charpindicator
    int damageValue;

    // shoot behaviour
    int lastDir;

    // nudge check time
    float lastNudge;

    // joystick
    float gamepadTreshold = 0.15f;

    // cycle direction
    Vector3 cycleDir = Vector3.forward;

    void Start()
    {
        // copy current mesh
        if (myMesh != null
            && copyMat != null
            && copyTex != null
        ) {
            // create hollow game objects
            cc = new GameObject("MeshCopy");
            cc.layer = 5;
            cc.transform.position = myMesh.transform.position - Vector3.up * 0.1f;
            cc.transform.rotation = myMesh.transform.rotation;
            cc.transform.localScale = myMesh.transform.localScale * 0.95f;

            // hierarkian pitäminen kunnossa
            cc.transform.parent = transform;

            cc.AddComponent<MeshFilter>();
            cc.GetComponent<MeshFilter>().mesh = myMesh.mesh;

            cc.AddComponent<MeshRenderer>();
            ccRend = cc.GetComponent<MeshRenderer>();
            ccRend.material.shader = Shader.Find("Mobile/Particles/Additive");
            ccRend.material = copyMat;
            ccRend.material.mainTexture = copyTex; // mist_c_sprite
            ccRend.material.SetTexture("_ParticleTex", copyTex); // mist_c_sprite
            ccRend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            ccRend.receiveShadows = false;
            // Starts hidden; Update turns it on only while ccRendTimer is running.
            ccRend.enabled = false;
        }

        // test
        currentStillTime = 0f;
        crashed = false;

        hp.silentKill = true;

        // tutorial
        if (GameManager.Instance.isTutorial()) {
            GameManager.Instance.setExtraLife(4);
        }

        // crosshair
        if (crosshairPrefab != null) {
            // Spawned 999 units up. Kontrolli hides it at the start of every frame, and mouse aim
            // moves and shows it.
            crosshair = Instantiate(
                crosshairPrefab,
                Vector3.up * 999,
                Quaternion.identity
            );
            crosshair.name = "crosshair_player_mouse";
        }

        // give name
        gameObject.name = "PELAAJA";

        // Reports every second after a 1.5 second delay, but ReportPos sends only grounded
        // positions.
        InvokeRepeating("ReportPos", 1.5f, 1f);
    }

    void ReportPos() {
        if (carCtrl.grounded) {
            GameManager.Instance.TrackPlayer(transform.position);
        }
    }

    void LoadCar()
    {
        // Hit points are armor plus extra HP from GameManager, passed to SetMinMagnitude after
        // SetupHP.
        int hitP = UpgradeManager.Instance.getCVArmor() + 
            GameManager.Instance.getExtraHP();

        hp.SetupHP();
        hp.SetMinMagnitude(hitP);
    }

    void PlayerStillCheck()
    {
        // Skipped outside a chase and while helicopters are alerted, so the alert below fires once
        // until that state clears.
        if (!GameManager.Instance.getChaseStatus() || GameManager.Instance.isHelicopterAlerted()) { return; }

        if (carCtrl.velMag < 3f)
        {
            currentStillTime += Time.deltaTime;
        }
        else
        {
            // Any frame at 3 units per second or faster restarts the count. The counter is not
            // cleared after alerting.
            currentStillTime = 0f;
        }

        // maximum inaction time expended
        if (currentStillTime > maxStillTime && !GameManager.Instance.isHelicopterAlerted())
        {
            MyDebug.Log("player too long time still. alert helicopter.");
            // helicopter control
            GameManager.Instance.AlertHelicopters(true);
        }
    }

    /// <summary>
    /// Maps H to healing 3, J to losing 1 HP, T to a teleport to the compass goal and N to a
    /// helicopter missile.
    /// </summary>
    void Developer() {
        if (Input.GetKeyDown(KeyCode.H)) {
            PlayerGainHealth(3);
        }

        if (Input.GetKeyDown(KeyCode.J)) {
            PlayerLoseHealth();
        }

        if (Input.GetKeyDown(KeyCode.T)) {
            TeleportPosition();
        }

        if (Input.GetKeyDown(KeyCode.N)) {
            ShootHelicopter();
        }
    }

    /// <summary>
    /// Needs item 2 active and the reload time passed. Spawns a new instance of the heli-killer
    /// prefab 10 units above the car, pointing straight up, and activates it.
    /// </summary>
    void ShootHelicopter() {
        // item on
        if (!UpgradeManager.Instance.isItemActive(2)) { return; }

        // time treshold
        if (Time.time < nextMissile) { return; }

        if (BulletPooler.current != null) {
            if (BulletPooler.current.getHeliKiller() != null) {
                GameObject missile = Instantiate(
                    BulletPooler.current.getHeliKiller(),
                    transform.position + Vector3.up * 10,
                    Quaternion.identity
                    );

                // orientate
                missile.transform.rotation = Quaternion.LookRotation(Vector3.up);

                // debug name
                missile.name = "DEBUG_MISSILE_OHJUS";

                // activate bullet
                missile.SetActive(true);

                // update reload counter
                nextMissile = Time.time + missileFireRate;
            }
        }
    }

    void Update()
    {
        // game manager not found
        if (GameManager.Instance == null || GamepadManager.Instance == null) {
            // Both managers are needed; everything below calls them without further checks.
            return;
        }

        // match photo mode
        if (GameManager.Instance.isPhotoMode()) { return; }

        // gun heat
        if (coolingDown) {
            // Cooling happens here every frame while coolingDown is set; heating happens only in
            // Kontrolli while item use is held.
            GunHeating(false);
        }

        // shoot chopper if on sight
        if (GameManager.Instance.isHelicopterOnSight()) {
            ShootHelicopter();
        }

        // heist end bonus
        if (GameManager.Instance.getHeistEnd()) {
            // Each bonus flag is cleared before healing, so every flag heals once.
            GameManager.Instance.setHeistEnd(false);
            PlayerGainHealth(1);
        }

        // bonus pc
        if (GameManager.Instance.getHealthBonus()) {
            GameManager.Instance.setHealthBonus(false);
            PlayerGainHealth(1);
        }

        // point heal
        if (GameManager.Instance.getPointHeal()) {
            GameManager.Instance.setPointHeal(false, GameManager.Instance.getHealthBonusPoint());
            PlayerGainHealth(GameManager.Instance.getHealthBonusPoint());
        }

        // percentual heal
        if (GameManager.Instance.getPercentualHeal()) {
            GameManager.Instance.setPercentualHeal(false);
            PlayerGainHealthPercent(GameManager.Instance.getHealthBonusPercent());
        }

        // full restore
        if (GameManager.Instance.getHealthRestore()) {
            GameManager.Instance.setHealthRestore(false);
            PlayerHealthRestored();
        }


        // Runs before the game-over check, so GameManager keeps getting the HP value after the
        // game ends. The heals above also update prevHitpoints before this comparison.
        PlayerDamage();

        // game over?
        if (GameManager.Instance.isGameOver()) {
            return;
        }

        PlayerStillCheck();

        float h;

        if (GamepadManager.Instance != null) {
            h = GamepadManager.Instance.Steering();
        } else {
            h = Input.GetAxis("Horizontal");
        }

        // controller smoothness
        if (smoothSteer) {
            // With steerSensibility 8 at 60 fps the blend factor is about 0.133 a frame. Pushing
            // from 0 to full input gives 0.133, then 0.249, and about 0.88 after 15 frames (a
            // quarter second).
            tmpSteer = Mathf.Lerp(tmpSteer, h, Time.deltaTime * steerSensibility);
        } else {
            tmpSteer = h;
        }

        carCtrl.tmpSteer = tmpSteer;

        Kontrolli();

        // Kontrolli fills tmpAccel and tmpBrake before any of its early returns, so these values
        // are this frame's input.
        carCtrl.accel = tmpAccel;
        carCtrl.brake = tmpBrake;

        // car copy on/off
        if (ccRend) {
            // visible? for 0.58 seconds
            if (!GameManager.Instance.getPlayerVisibility()) {
                // The timer is renewed every invisible frame, so the copy lingers 0.58 seconds
                // after the player becomes visible again.
                ccRendTimer = Time.time + 0.58f;
            }

            // enable?
            if (Time.time < ccRendTimer
                && !GameManager.Instance.isGameOver()
                && GameManager.Instance.currentPhase != GameManager.GamePhase.Escape
                && GameManager.Instance.currentPhase != GameManager.GamePhase.EscapeTop) {
                // Kept hidden during game over and both escape phases even while the timer runs.
                ccRend.enabled = true;
            } else {
                ccRend.enabled = false;
            }
        }
    }

    /// <summary>
    /// Heals 1 HP when item 5 is active, at most once per mechanicDelay. The first call heals at
    /// once because lastMechanic starts at 0.
    /// </summary>
    void Mechanic() {
        // voima treshold
        if (!UpgradeManager.Instance.isItemActive(5)) { return; }

        // aikaero ollut riittävä
        if (Time.time > lastMechanic) {
            // uusi treshold
            lastMechanic = Time.time + mechanicDelay;

            // positiiviset vibat
            PlayerGainHealth(1);
        }
    }

    /// <summary>
    /// Returns early if paused, if the current mod is not ready or if it is not usable. Mods 1 to 4
    /// each trigger their action. Any mod number that passes the gates has its last-used time
    /// recorded, even one matching no action.
    /// </summary>
    public void UseItem() {
        // paused?
        if (GameManager.Instance.getPauseStatus()) { return; }

        // item not ready
        if (!UpgradeManager.Instance.getCurrentModReadiness()) { return; }

        // item off
        if (!UpgradeManager.Instance.isCurrentModUsable()) {
            return;
        }

        MyDebug.Log("USING ITEM. Current item no: " + UpgradeManager.Instance.getCurrentMod());

        // BULLETTIME
        if (UpgradeManager.Instance.getCurrentMod() == 1) {
            GameManager.Instance.BulletTime(4f);
        }

        // SHOCKWAVE
        if (UpgradeManager.Instance.getCurrentMod() == 2) {
            Shockwave();
        }

        // TNT
        if (UpgradeManager.Instance.getCurrentMod() == 3) {
            DropMine();
        }

        // ROCKET
        if (UpgradeManager.Instance.getCurrentMod() == 4) {
            // Kontrolli calls GunHeating(true) just before UseItem. If that pushes the temperature
            // past maxTemp, coolingDown is set, Shoot returns without a rocket, and the use is
            // still recorded below.
            Shoot(0, transform.forward, false);
        }

        // nyt
        UpgradeManager.Instance.setCurrentModLastUsed(Time.time);
    }

    /// <summary>
    /// The camera root is parented to the car during the move so it keeps its offset from the car,
    /// then given back its old parent.
    /// </summary>
    void ResetPosition() {
        // debug target find
        GameObject cam = null;
        Transform camParent = null;
        if (GameObject.Find("maincamRoot") != null) {
            cam = GameObject.Find("maincamRoot");
            camParent = cam.transform.parent;
            cam.transform.parent = transform;
        }

        // new place
        transform.position = GameManager.Instance.getSpawnPos(5f);

        // debug reparent kamera
        if (cam) {
            cam.transform.parent = camParent;
        }

        // reset
        transform.rotation = Quaternion.identity;

        // kill velocity
        if (GetComponent<Rigidbody>() != null) {
            Rigidbody rig = GetComponent<Rigidbody>();
            if (rig) {
                rig.isKinematic = true;
                rig.isKinematic = false;
            }
        }
    }

    /// <summary>
    /// Moves the car 5 units above the compass goal. The camera root is carried along the same way
    /// as in ResetPosition, but rotation and velocity are kept.
    /// </summary>
    void TeleportPosition() {
        if (kompassi == null) {
            if (GetComponent<CompassTarget>() != null) {
                kompassi = GetComponent<CompassTarget>();
            }
        }

        // compass target
        Vector3 dest = kompassi.getCurrentGoal() + Vector3.up * 5;

        // debug target find
        GameObject cam = null;
        Transform camParent = null;
        if (GameObject.Find("maincamRoot") != null) {
            cam = GameObject.Find("maincamRoot");
            camParent = cam.transform.parent;
            cam.transform.parent = transform;
        }

        // new place
        transform.position = dest;
        
        // debug reparent kamera
        if (cam != null) {
            cam.transform.parent = camParent;
        }
    }

    void FullRepair()
    {
        if (GameManager.Instance.isGameOver()) { return; }

        // The large gain and the resync of prevHitpoints mean PlayerDamage sees no drop on the
        // next frame after a respawn. Does nothing once the game is over.
        hp.GainHP(1000);
        damaged = false;
        prevHitpoints = hp.hp;

        if (GameManager.Instance.reBirth != null)
        {
            Instantiate(GameManager.Instance.reBirth, transform.position, Quaternion.identity);
        }

        MyDebug.Log("PLAYER-FULL-REPAIR Done.");
    }

    void PlayerLoseHealth() {
        hp.GotHit(1);
    }

    void PlayerGainHealth()
    {
        MyDebug.Log("PLAYER-GAIN-HEALTH");
        if (GameManager.Instance.isGameOver()) { return; }
        if (GameManager.Instance.isPlayerHealthMaxed()) { return; }
        if (SoundManager.Instance != null) {
            if (SoundManager.Instance.repairSFX != null) {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.repairSFX);
            }
        }
        
        MyDebug.Log("<color=#00FFFFFF>getCVArmor --</color>" + UpgradeManager.Instance.getCVArmor());
        hp.GainHP(1);
        damaged = false;
        prevHitpoints = hp.hp;
    }

    /// <summary>
    /// Skipped on game over or when GameManager reports full health. prevHitpoints is synced so
    /// that the next PlayerDamage measures any loss from the healed value.
    /// </summary>
    public void PlayerGainHealth(int amount) {
        MyDebug.Log("PLAYER GAINS " + amount + "HP");

        if (GameManager.Instance.isGameOver() || GameManager.Instance.isPlayerHealthMaxed()) { return; }
        
        if (SoundManager.Instance != null) {
            if (SoundManager.Instance.repairSFX != null) {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.repairSFX);
            }
        }

        hp.GainHP(amount);
        damaged = false;
        prevHitpoints = hp.hp;
    }

    void PlayerGainHealthPercent(float percent) {
        // percent is a fraction: 0.25 logs 25%. With 7 HP missing, Ceil(7 × 0.25) = Ceil(1.75)
        // gives a 2 HP gain.
        int perc = (int)(percent * 100);
        MyDebug.Log("Repair " + perc + "%");

        if (GameManager.Instance.isGameOver() || GameManager.Instance.isPlayerHealthMaxed()) { return; }

        if (SoundManager.Instance != null) {
            if (SoundManager.Instance.repairSFX != null) {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.repairSFX);
            }
        }

        // missing HP
        int missingHP = GameManager.Instance.getCurrentMaxHP() - GameManager.Instance.getPlayerHP();
        MyDebug.Log("missingHP: " + missingHP);

        // amount to gain
        int amount = (int)Mathf.Ceil(missingHP * percent);

        MyDebug.Log("adding: " + amount + "HP");

        // hist
        hp.GainHP(amount);
        damaged = false;
        prevHitpoints = hp.hp;
    }

    void PlayerHealthRestored() {
        MyDebug.Log("TO THE MAX");

        if (GameManager.Instance.isGameOver() || GameManager.Instance.isPlayerHealthMaxed()) { return; }

        if (SoundManager.Instance != null) {
            if (SoundManager.Instance.repairSFX != null) {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.repairSFX);
            }
        }

        // missing hp
        int missingHP = GameManager.Instance.getCurrentMaxHP() - GameManager.Instance.getPlayerHP();
        // Gains the gap between GameManager's current maximum and its stored player HP.
        hp.GainHP(missingHP);
        damaged = false;
        prevHitpoints = hp.hp;
    }

    void PlayerDamage()
    {
        // player health inside GameManager
        GameManager.Instance.PlayerHealth(hp.hp);

        // damaged
        if (hp.hp < prevHitpoints) {
            damaged = true;
            // Example: prevHitpoints 8 and hp 5 give damageValue 3, which sets the strength of the
            // screen shake below.
            damageValue = prevHitpoints - hp.hp;
        }

        // player got damaged
        if (damaged) {
            // color feedback
            GameManager.Instance.ColorDamage();

            // camera shake
            GameManager.Instance.ScreenShake(damageValue);
        }

        // reset
        damaged = false;
        // Resetting every frame means each loss triggers feedback once, on the frame it is seen.
        prevHitpoints = hp.hp;

        // crashed stops the crash path from repeating. With no extra lives left, CarCrash is
        // broadcast to this object's scripts and sent to GameManager. Otherwise one life is spent
        // and the car is respawned, repaired and has every item but the extra life reset.
        if (hp.hp <= 0 && !crashed) {

            if (GameManager.Instance.getExtraLife() <= 0) {
                crashed = true;
                BroadcastMessage("CarCrash");
                GameManager.Instance.CarCrash();
            } else {
                GameManager.Instance.useExtraLife();
                ResetPosition();
                FullRepair();
                // resetoi kaikki paitsi extralife
                UpgradeManager.Instance.ResetItemsExceptExtraLife();
            }
        }
    }

    // shockwave killaa kaikki lahelta
    void Shockwave(){
        Instantiate(GameManager.Instance.shockwave, transform.position, Quaternion.identity);
    }

    void Shoot(int bulletType, Vector3 direction, bool swap)
    {
        // skip if is cooling down
        if (coolingDown) { return; }

        // skip if heat is too low
        if (gunTemperature < minTemp) { return; }

        // swap shoot direction
        if (swap) {
            // With swap set, calls take turns. When lastDir is 0 the given direction is kept and
            // lastDir becomes 1; on the next call the direction is reversed and lastDir goes back
            // to 0.
            if (lastDir > 0) {
                direction *= -1f;
                lastDir = 0;
            } else {
                lastDir = 1;
            }
        }

        // spawn position
        Vector3 spot = transform.position + direction + Vector3.up;

        // flash
        if (ExplosionPooler.current != null)
        {
            // tuo ekaksi jotta ..
            GameObject flash = ExplosionPooler.current.getFlash(0);

            if (flash != null)
            {
                flash.transform.position = spot;
                flash.SetActive(true);
            }
        }

        // player bullet
        GameObject bullet = null;

        if (BulletPooler.current != null) {
            bullet = BulletPooler.current.getCarBullet(bulletType);

            if (bullet != null) {
                bullet.transform.position = spot;
                bullet.transform.rotation = Quaternion.LookRotation(direction);
                bullet.SetActive(true);

                // set origin
                if (bullet.GetComponent<BulletCS>() != null) {
                    // The spawn point is passed to BulletCS as the bullet's origin.
                    bullet.GetComponent<BulletCS>().SetOrigin(spot);
                }
            }
        }
    }

    void GunHeating(bool raiseTemperature) {
        // turn off cooling down
        if (!raiseTemperature) {
            // On a cooling call, a temperature already at 0 or below ends the cooldown and stops
            // here.
            if (gunTemperature <= 0f) {
                coolingDown = false;
                return;
            }
        }

        // shooting
        if (raiseTemperature) {
            if (!coolingDown) {
                // Example: holding use heats at 1.15 a second, reaching maxTemp 1.7 after about
                // 1.48 seconds. The cooldown then drains at 0.95 a second, taking about 1.79
                // seconds to reach 0.
                gunTemperature += Time.deltaTime * (overheatingSpeed / Time.timeScale);
            }
        }

        // maximum temperature reached?
        if (gunTemperature > maxTemp) {
            // Clamped to 1.7 and locked into cooldown. Kontrolli will not heat or use items until
            // the cooling calls in Update bring it down to 0.
            gunTemperature = maxTemp;
            coolingDown = true;
        }

        // cooling
        if (gunTemperature > 0) {
            if (!raiseTemperature) {
                gunTemperature -= Time.deltaTime * (coolingSpeed / Time.timeScale);
            }
        } else {
            // off
            gunTemperature = 0f;
            coolingDown = false;
        }
    }

    void DropMine()
    {
        // Mine count is firepower clamped to 1 to 10. Mine i sits one unit behind the car and one
        // up, then shifts i units along world -x and +z. Firepower 3 gives a short diagonal line
        // of three.
        int amount = 1;

        // bomb amount = firepower
        amount = UpgradeManager.Instance.getCVFirepower();
        if (amount < 1) {
            amount = 1;
        } else if (amount > 10) {
            amount = 10;
        }

        for (int i = 0; i < amount; i++) {
            Vector3 spot = transform.position 
                - transform.forward
                - Vector3.right * i 
                + Vector3.forward * i
                + Vector3.up;

            Instantiate(GameManager.Instance.mineBomb, spot, Quaternion.identity);
        }
    }

    void BonusHP()
    {
        // Adds 1 below maxHP; at or above 10 it sets hp to exactly 10.
        if (hp.hp < maxHP)
        {
            hp.hp++;
        }
        else
        {
            hp.hp = maxHP;
        }
    }

    // when tagged disable
    void Stop()
    {
        // Clears throttle and brake on carCtrl directly; Update writes them again from input on
        // every frame it runs.
        carCtrl.accel = 0f;
        carCtrl.brake = 0f;

        // set rightstick to zero (stop auto-shooting)
        if (GameManager.Instance != null) {
            GameManager.Instance.PlayerAim(0f, 0f);
        }
    }

    // Controls
    public void Kontrolli()
    {
        //crosshair visibility off
        if (crosshair != null) if (crosshair.activeSelf) crosshair.SetActive(false);

        // accelerating
        if (GamepadManager.Instance.Accelerate() > gamepadTreshold) {
            // 0.15 works as a dead zone. An input of 0.1 becomes 0, while 0.5 passes through
            // unscaled as 0.5.
            tmpAccel = GamepadManager.Instance.Accelerate();
        } else {
            tmpAccel = 0f;
        }

        // braking
        if (GamepadManager.Instance.BrakeReverse() > gamepadTreshold) {
            tmpBrake = GamepadManager.Instance.BrakeReverse();
        } else {
            tmpBrake = 0f;
        }

        // handbrake
        if (GamepadManager.Instance.Handbrake()) {
            carCtrl.setHandbrake(true);
        } else {
            carCtrl.setHandbrake(false);
        }

        // turbo
        if (GamepadManager.Instance.Boost() && carCtrl.accel > 0.1f) {
            // carCtrl.accel here is last frame's value, because Update assigns the new one after
            // Kontrolli returns.
            carCtrl.setTurbo(true);
            // turbo on? tuulieffecti
            GameManager.Instance.setTurbo(true);
        } else {
            carCtrl.setTurbo(false);
            GameManager.Instance.setTurbo(false);
        }

        // nudge - no spamming
        if (GamepadManager.Instance.Nudge()) {
            // These returns leave all of Kontrolli, so aiming, mouse handling and item use are
            // skipped on that frame.
            if (Time.time < lastNudge + 1f) { return; }

            // max vel for nudja
            if (carCtrl.velMag > GameManager.Instance.getMaximumVelocityForNudge()) { return; }

            carCtrl.Unground(1);

            // directional nudge
            carCtrl.rb.AddForce(
                (transform.up
                + transform.right * Input.GetAxis("Horizontal")
                + transform.forward * Input.GetAxis("Vertical")
                ) * GameManager.Instance.getNudgePower(),
                ForceMode.VelocityChange
                );
            // Random.Range with ints gives -1550 to 1549, so each nudge also spins the car by a
            // random yaw impulse.
            carCtrl.rb.AddTorque(transform.up * UnityEngine.Random.Range(-1550, 1550), ForceMode.Impulse);

            lastNudge = Time.time;
        }

        // aiming
        tmpRightStickX = GamepadManager.Instance.HorizontalRightStick();
        tmpRightStickY = GamepadManager.Instance.VerticalRightStick();

        // send aiming
        if (GameManager.Instance != null) {
            // Right-stick aim is sent before the device checks, so it reaches GameManager even
            // when the mouse path runs afterwards.
            GameManager.Instance.PlayerAim(tmpRightStickX, tmpRightStickY);
        }

        // not single device
        if (GamepadManager.Instance.getDeviceCount() != 1) {
            // anti shenannigans
            if (tmpRightStickX > gamepadTreshold
                || tmpRightStickY > gamepadTreshold
                || tmpRightStickX < -gamepadTreshold
                || tmpRightStickY < -gamepadTreshold){
                    // With a device count other than 1, moving the right stick past the dead zone
                    // hides the cursor. It then returns, skipping mouse aim and item use this
                    // frame.
                    Cursor.visible = false;
                return;
            }
        }

        // mouse visibility
        if (Input.mousePosition.x - myMousePosX > mouseMoveTreshold
            || Input.mousePosition.x - myMousePosX < -mouseMoveTreshold
            || Input.mousePosition.y - myMousePosY > mouseMoveTreshold
            || Input.mousePosition.y - myMousePosY < -mouseMoveTreshold
        ) {
            Cursor.visible = true;
        }
        // Stored every frame, so only movement within a single frame counts toward showing the
        // cursor.
        myMousePosX = Input.mousePosition.x;
        myMousePosY = Input.mousePosition.y;

        // mouse aim
        if (Input.GetMouseButton(0)) {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)) {
                GameManager.Instance.setMouseHit(hit.point);

                // crosshair?!             
                if (crosshair != null) {
                    // The crosshair floats one unit above the ray hit on the scene.
                    crosshair.transform.position = hit.point + Vector3.up;
                }
                CrosshairVisibility(true);
            } else {
                GameManager.Instance.setMouseHit(false);
                CrosshairVisibility(false);
            }
        } else {
            GameManager.Instance.setMouseHit(false);
            CrosshairVisibility(false);
        }

        // reserve methods for single player controller
        if (GameManager.Instance.getPauseStatus() == false
            && GamepadManager.Instance.UseItem()
            && !coolingDown) {
            // heat manager
            GunHeating(true);

            // order 66
            UseItem();
        } 
    }

    void CrosshairVisibility(bool status) {
        // not gamepad
        if (GamepadManager.Instance.getDeviceCount() != 1) {
            // visibility
            if (crosshair != null) {
                // With a device count other than 1, the crosshair follows status and aim is forced
                // to (1, 1) while the mouse hits something.
                crosshair.SetActive(status);
            }

            // player mouse aim at vector
            if (status) {
                // doublecheck
                if (GameManager.Instance != null) {
                    GameManager.Instance.PlayerAim(1f, 1f);
                }

                Vector3 crossPos = GameManager.Instance.getMouseHitPoint() - transform.position;
                // The y component is set to the car's own height rather than zeroed, before the
                // vector goes to PlayerMouseAim.
                crossPos.y = transform.position.y;

                if (GameManager.Instance != null) {
                    GameManager.Instance.PlayerMouseAim(crossPos);
                }
            } else {
                if (GameManager.Instance != null) {
                    GameManager.Instance.PlayerAim(0f, 0f);
                }
            }
        } else {
            // With exactly one device the crosshair is never shown, yet the stored mouse hit point
            // is still sent as aim on every call.
            Vector3 crossPos = GameManager.Instance.getMouseHitPoint() - transform.position;
            crossPos.y = transform.position.y;

            if (GameManager.Instance != null) {
                // tarkkaile tasot virtaa
                GameManager.Instance.PlayerMouseAim(crossPos);
            }
        }
    }
}
