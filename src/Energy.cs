/*
 * Turns the number of energy units given to a system into that system's performance.
 * ChangeCableState checks which sibling behaviour is present and recomputes its output from
 * energy: the maximum shield, turret readiness, engine dodge, or the start of oxygen regeneration.
 * It should be called after each change to energy, as EnergyRepartition does after unplugging.
 */
using UnityEngine;

public class Energy : MonoBehaviour
{
    /// <summary>
    /// Count of units currently supplied. EnergyRepartition lowers it when a cable is removed.
    /// </summary>
    public int energy;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeCableState()
    {
        if (GetComponent<ShieldGenerator>())
        {
            // Each unit gives 25 shield, so 3 units give 75, and a shield above the new maximum is
            // cut down to it.
            GetComponent<ShieldGenerator>().maxShield = energy * 25;
            if(GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield > GetComponent<ShieldGenerator>().maxShield)
            {
                GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield = GetComponent<ShieldGenerator>().maxShield;
            }
            GetComponent<ShieldGenerator>().showShield.text = GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield + "/" + GetComponent<ShieldGenerator>().maxShield;
            // Each upgrade level needs one more unit: level 0 needs 1 and level 2 needs 3. Below
            // that, the warning is shown.
            if(energy < GetComponent<ShieldGenerator>().level + 1)
            {
                GetComponent<ShieldGenerator>().lowEnergy.SetActive(true);
            }
            else
            {
                GetComponent<ShieldGenerator>().lowEnergy.SetActive(false);
            }
            // Regeneration is restarted so it works toward the new maximum.
            GetComponent<ShieldGenerator>().LaunchRegen();
        }
        else if (GetComponent<TurretBehaviour>())
        {
            // Only an exact match counts: both too few and too many units leave the turret without
            // enough energy. The warning is hidden by scaling it to zero.
            if (energy == GetComponent<TurretBehaviour>().energyNeeded)
            {
                GetComponent<TurretBehaviour>().hasEnoughEnergy = true;
                GetComponent<TurretBehaviour>().lowEnergy.transform.localScale = new Vector3(0, 0, 0);
            }
            else
            {
                GetComponent<TurretBehaviour>().hasEnoughEnergy = false;
                GetComponent<TurretBehaviour>().lowEnergy.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
            }
        }
        else if (GetComponent<Engine>())
        {
            // Each unit gives 7.5 dodge, so 4 units give 30. The state then scales it as
            // StateEffect does: full, half, or zero.
            GetComponent<Engine>().initEsquive = energy * 7.5f;
            if (GetComponent<EnemySystems>().state == 0)
            {
                GetComponent<Engine>().esquive = GetComponent<Engine>().initEsquive;
            }
            else if (GetComponent<EnemySystems>().state == 1)
            {
                GetComponent<Engine>().esquive = GetComponent<Engine>().initEsquive / 2;
            }
            else
            {
                GetComponent<Engine>().esquive = 0;
            }
            GetComponent<Engine>().updateEsquive();
            // The label shows the unscaled value, so a damaged engine on 4 units still reads 30%.
            GetComponent<Engine>().percentage.text = (energy * 7.5f) + "%";
            if (energy < GetComponent<Engine>().level + 1)
            {
                GetComponent<Engine>().lowEnergy.SetActive(true);
            }
            else
            {
                GetComponent<Engine>().lowEnergy.SetActive(false);
            }
        }
        else if(GetComponent<O2Behaviour>() && energy == 1 && gameObject.GetComponent<EnemySystems>().state == 0)
        {
            GetComponent<O2Behaviour>().BeginO2Regen();
        }
    }
}
