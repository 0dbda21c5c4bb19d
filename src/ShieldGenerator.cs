/*
 * Regenerates the owning ship's shield in 25-point steps and unlocks power sockets on upgrade.
 * LaunchRegen starts RegenShield only if no pass is running and the generator works. Each pass
 * waits cooldown seconds, adds 25 while the shield is below maxShield, refreshes showShield and
 * restarts itself until the shield reaches maxShield or isWorking turns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShieldGenerator : MonoBehaviour
{
    public int level;
    public int maxShield;
    public GameObject[] prises;
    public float initCooldown = 3.5f;
    public float cooldown = 3.5f;
    public Text showShield;
    public bool isWorking = true;

    public GameObject lowEnergy;
    public bool isRegenRunning;
    public Material prise;

    void Start()
    {

    }
    void Update()
    {

    }

    public void LaunchRegen()
    {
        if (!isRegenRunning && isWorking)
        {
            StartCoroutine(RegenShield());
        }
    }

    IEnumerator RegenShield()
    {
        isRegenRunning = true;
        showShield.text = GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield + "/" + maxShield;
        yield return new WaitForSeconds(cooldown);
        // The check uses the value before adding: from 90 with maxShield 100, one pass gives 115,
        // which ends the chain.
        if (GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield < maxShield)
        {
            GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield += 25;
            GetComponent<AudioSource>().Play();
        }
        showShield.text = GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield + "/" + maxShield;
        isRegenRunning = false;
        if (GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield < maxShield && isWorking)
        {
            StartCoroutine(RegenShield());
        }
    }


    /// <summary>
    /// Each level activates the next socket; once the last socket is active nothing changes.
    /// </summary>
    public void Upgrade()
    {
        if (level + 1 >= prises.Length)
        {
            return;
        }
        level += 1;
        prises[level].tag = "PRISE";
        prises[level].GetComponent<MeshRenderer>().material = prise;
        // Example: reaching level 2 requires at least 3 energy, otherwise lowEnergy is shown.
        if (GetComponent<Energy>().energy < level + 1)
        {
            lowEnergy.SetActive(true);
        }
    }
}
