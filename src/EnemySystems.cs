/*
 * Keeps the health of one ship subsystem and applies hits to it and to the ship that owns it.
 * Damage takes a munition kind and lowers the system's life, the ship's hull and, for kind 0, the
 * ship's shield. It then refreshes the HUD bars, may kill the ship, and works out a state of 0, 1
 * or 2 from life, swapping the repaired and damaged visuals to match. StateEffect then passes that
 * state to the hologram material and to whichever sibling behaviour exists: oxygen, turret, shield
 * generator or engine.
 */
using UnityEngine;


public class EnemySystems : MonoBehaviour
{
    /// <summary>
    /// 0 means intact (life exactly 100), 1 means damaged (life between 0 and 100), 2 means broken
    /// (life at or below 0). Damage sets it, and StateEffect and Energy read it.
    /// </summary>
    public int state = 0;
    public float life = 100;
    public string thisName;
    /// <summary>
    /// Must carry a ShipStats component, because Damage reads and writes its shield and life on
    /// every call.
    /// </summary>
    public GameObject thisShip;

    /// <summary>
    /// Either empty, which skips the visual swap, or holding at least two entries, since indexes 0
    /// and 1 are switched; damaged must then have two entries as well.
    /// </summary>
    public GameObject[] repaired;
    public GameObject[] damaged;
    /// <summary>
    /// Optional; when set, its renderer material shows the current state on the hologram.
    /// </summary>
    public GameObject holoPlace;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only munition 0 and 1 deal damage; any other value still refreshes the HUD, the kill check
    /// and the state.
    /// </summary>
    public void Damage(int munition)
    {
        if (munition == 0)
        {
            // Any positive shield soaks up all 25 points. For example, shield 10 goes to -15, is
            // clamped to 0, and neither the system nor the hull loses anything from that shot.
            float remainingDamages = 25;
            if (thisShip.GetComponent<ShipStats>().shield > 0)
            {
                thisShip.GetComponent<ShipStats>().shield -= remainingDamages;
                remainingDamages = 0;
                if (thisShip.GetComponent<ShipStats>().shield < 0)
                {
                    thisShip.GetComponent<ShipStats>().shield = 0;
                }
                if (thisShip.GetComponent<ShipStats>().thisShieldGenerator != null)
                {
                    thisShip.GetComponent<ShipStats>().thisShieldGenerator.GetComponent<ShieldGenerator>().LaunchRegen();
                }
            }
            // The system loses the full remainder and the hull loses half of it: an unshielded hit
            // costs 25 life and 12.5 hull, and a fully absorbed hit costs nothing.
            life -= remainingDamages;
            thisShip.GetComponent<ShipStats>().life -= (remainingDamages / 2);
            Debug.Log("Laser");
            // repairObjects and repairPercent are read as parallel lists, so a hit resets the
            // repair progress stored at this system's index.
            if (thisShip.GetComponent<IaManager>() && thisShip.GetComponent<IaManager>().repairObjects.Contains(this.gameObject))
            {
                thisShip.GetComponent<IaManager>().repairPercent[thisShip.GetComponent<IaManager>().repairObjects.IndexOf(this.gameObject)] = 0;
            }
        }
        else if (munition == 1)
        {
            // This kind ignores the shield: it costs 15 life and 7.5 hull.
            float remainingDamages = 15;
            life -= remainingDamages;
            thisShip.GetComponent<ShipStats>().life -= (remainingDamages / 2);
            Debug.Log("Missile");
            if (thisShip.GetComponent<IaManager>() && thisShip.GetComponent<IaManager>().repairObjects.Contains(this.gameObject))
            {
                thisShip.GetComponent<IaManager>().repairPercent[thisShip.GetComponent<IaManager>().repairObjects.IndexOf(this.gameObject)] = 0;
            }
        }

        // An IaManager on the ship selects the shield and hull bars; otherwise only HULLJAUGE is
        // updated. Dividing by 100 maps a 0–100 value onto a 0–1 fill.
        if (thisShip.GetComponent<IaManager>())
        {
            GameObject.Find("ShieldJ").GetComponent<UnityEngine.UI.Image>().fillAmount = thisShip.GetComponent<ShipStats>().shield / 100;
            GameObject.Find("HullJ").GetComponent<UnityEngine.UI.Image>().fillAmount = thisShip.GetComponent<ShipStats>().life / 100;
        }
        else
        {
            GameObject.Find("HULLJAUGE").GetComponent<UnityEngine.UI.Image>().fillAmount = thisShip.GetComponent<ShipStats>().life / 100;
        }

        if (thisShip.GetComponent<ShipStats>().life <= 0)
        {
            thisShip.GetComponent<ShipStats>().KillShip("DEATH BY DESTRUCTION");
        }

        // Exact equality means state 0 is reached here only when no life was lost, for example
        // when the shield absorbed the hit.
        if (life == 100)
        {
            state = 0;
            if (repaired.Length != 0)
            {
                repaired[0].SetActive(true);
                repaired[1].SetActive(true);
                damaged[0].SetActive(false);
                damaged[1].SetActive(false);
            }
        }
        else if (life > 0)
        {
            // In the damaged look, slot 0 shows its damaged model while slot 1 keeps its repaired
            // one.
            state = 1;
            if (repaired.Length != 0)
            {
                repaired[0].SetActive(false);
                repaired[1].SetActive(true);
                damaged[0].SetActive(true);
                damaged[1].SetActive(false);
            }
        }
        else
        {
            if (repaired.Length != 0)
            {
                repaired[0].SetActive(false);
                repaired[1].SetActive(false);
                damaged[0].SetActive(true);
                damaged[1].SetActive(true);
            }
            state = 2;
        }
        // The clamp comes after the state is chosen, so life -10 first gives state 2 and is then
        // stored as 0.
        if (life < 0)
        {
            life = 0;
        }
        StateEffect();
    }

    /// <summary>
    /// Uses only the current state, so it can be called apart from Damage to reapply it.
    /// </summary>
    public void StateEffect()
    {
        if (holoPlace != null)
        {
            if (state == 0)
            {
                // HoloStrat is looked up by name on each call to get its three state materials.
                holoPlace.GetComponent<Renderer>().material = GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().WorkingMat;
            }
            else if (state == 1)
            {
                holoPlace.GetComponent<Renderer>().material = GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().DamagedMat;
            }
            else if (state == 2)
            {
                holoPlace.GetComponent<Renderer>().material = GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().BrokenMat;
            }
        }

        // Only the first matching behaviour in the order oxygen, turret, shield generator, engine
        // receives the state.
        if (GetComponent<O2Behaviour>())
        {
            GetComponent<O2Behaviour>().newState(state);
        }
        else if (GetComponent<TurretBehaviour>())
        {
            Debug.Log("TURRETEFFECT");
            if (state == 0)
            {
                GetComponent<TurretBehaviour>().cooldown = GetComponent<TurretBehaviour>().initCooldown;
                GetComponent<TurretBehaviour>().isWorking = true;
            }
            if (state == 1)
            {
                // A damaged turret takes twice its initial cooldown and reloads. A broken one is
                // only switched off, and its cooldown is left as it was.
                GetComponent<TurretBehaviour>().cooldown = GetComponent<TurretBehaviour>().initCooldown * 2;
                GetComponent<TurretBehaviour>().isWorking = true;
                GetComponent<TurretBehaviour>().ReloadFct();
            }
            if (state == 2)
            {
                GetComponent<TurretBehaviour>().isWorking = false;
            }
        }
        else if (GetComponent<ShieldGenerator>())
        {
            if (state == 0)
            {
                GetComponent<ShieldGenerator>().cooldown = GetComponent<ShieldGenerator>().initCooldown;
                GetComponent<ShieldGenerator>().isWorking = true;
            }
            if (state == 1)
            {
                // A damaged generator also doubles its cooldown but stays working.
                GetComponent<ShieldGenerator>().cooldown = GetComponent<ShieldGenerator>().initCooldown * 2;
                GetComponent<ShieldGenerator>().isWorking = true;

            }
            if (state == 2)
            {
                GetComponent<ShieldGenerator>().isWorking = false;
            }


        }
        else if (GetComponent<Engine>())
        {
            if (state == 0)
            {
                GetComponent<Engine>().esquive = GetComponent<Engine>().initEsquive;
            }
            if (state == 1)
            {
                // A damaged engine halves its dodge and a broken one sets it to zero.
                // updateEsquive then copies the value onto the ship's stats.
                GetComponent<Engine>().esquive = GetComponent<Engine>().initEsquive / 2;
            }
            if (state == 2)
            {
                GetComponent<Engine>().esquive = 0;
            }
            GetComponent<Engine>().updateEsquive();
        }
    }
}
