/*
 * Passes a hit on to one damage component on the same object, picked in the inspector through
 * myModule. Start caches only the component that matches that choice. Hit then sends projectiles
 * to GotShot and other hits to GotHit. Non-flammable projectiles also play the shot sound for
 * Breakable, and for Hitpoints while its curVisibility is set.
 */
using UnityEngine;

public class Osuma : MonoBehaviour
{

    public enum DamageModule
    {
        Hitpoints,
        Breakable,
        Walker,
        WalkerCop,
        Helicopter
    }

    /// <summary>
    /// Only the field that matches myModule is assigned in Start; the other four stay null.
    /// </summary>
    Hitpoints hitpointsScript;
    Breakable breakableScript;
    Walker walkerScript;
    WalkerCop walkerCopScript;
    Helicopter helicopterScript;

    public DamageModule myModule;

    // Use this for initialization
    void Start()
    {
        // myModule must be set before Start runs. If it is changed later, the new case's field is
        // still null and Hit skips that handler.
        switch (myModule) {
            case DamageModule.Hitpoints:
                hitpointsScript = GetComponent<Hitpoints>();
                break;
            case DamageModule.Breakable:
                breakableScript = GetComponent<Breakable>();
                break;
            case DamageModule.Walker:
                walkerScript = GetComponent<Walker>();
                break;
            case DamageModule.WalkerCop:
                walkerCopScript = GetComponent<WalkerCop>();
                break;
            case DamageModule.Helicopter:
                helicopterScript = GetComponent<Helicopter>();
                break;
        }
    }

    public void Hit(int damage, bool projectile, bool flammable) {
        MyDebug.Log(gameObject.name + " got hit for " + damage + "HP. Projectile: " + projectile + ", Flammable: " + flammable);

        // small hax
        if (damage <= 0) { return; }

        // Each case tests its cached component first, so with the component missing a hit does
        // nothing beyond the log line above.
        switch (myModule) {
            case DamageModule.Hitpoints:
                if (hitpointsScript) {
                    if (projectile) {
                        if (!flammable) {
                            if (hitpointsScript.curVisibility) {
                                SoundManager.Instance.SomethingGotShot();
                            }
                        }
                        hitpointsScript.GotShot(damage);
                    } else {
                        hitpointsScript.GotHit(damage);
                    }
                }
                break;
            case DamageModule.Breakable:
                if (breakableScript) {
                    // Breakable reacts only to projectiles; a hit with projectile false is dropped
                    // without sound or damage.
                    if (projectile) {
                        if (!flammable) {
                            SoundManager.Instance.SomethingGotShot();
                        }
                        breakableScript.GotShot(damage);
                    }
                }
                break;
            case DamageModule.Walker:
                if (walkerScript) {
                    if (projectile) {
                        walkerScript.GotShot(damage);
                    } else {
                        walkerScript.GotHit(damage);
                    }
                }
                break;
            case DamageModule.WalkerCop:
                if (walkerCopScript) {
                    if (projectile) {
                        walkerCopScript.GotShot(damage);
                    } else {
                        walkerCopScript.GotHit(damage);
                    }
                }
                break;
            // A WalkerCop or Helicopter gets GotShot or GotHit with the same damage value, and Hit
            // plays no shot sound for these modules.
            case DamageModule.Helicopter:
                if (helicopterScript) {
                    if (projectile) {
                        helicopterScript.GotShot(damage);
                    } else {
                        helicopterScript.GotHit(damage);
                    }
                }
                break;
            default:

                break;
        }
    }
}
