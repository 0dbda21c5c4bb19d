/*
 * Drives a turret that reloads, fires and resolves hits on a target system. Reload is a 0.1 s
 * chain that raises actualReload to cooldown, then enables FireBtn or, in auto mode, calls Shoot.
 * Shoot resets the reload, plays effects and restarts the chain, and ShootCoroutine decides one
 * second later whether the target ship dodges before calling Damage. Player turrets start
 * reloading in Start; IA turrets wait for initTurret, which picks their target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurretBehaviour : MonoBehaviour
{
    public bool isIA;
    public string reference;
    public float initCooldown;
    // Start is called before the first frame update
    public int energyNeeded = 1;
    public float cooldown;
    public int munition;
    /// <summary>
    /// Shoot requires this as well as a Target and isWorking; initTurret sets it for IA turrets.
    /// </summary>
    public bool hasEnoughEnergy;

    public bool isWorking = true;
    public GameObject model;
    public GameObject[] effects;
    public AudioSource soundShoot, soundOnShield, soundOnHull, soundOnEsquive;
    public GameObject EffectOnShield, EffectOnHull, Target;
    public GameObject reloadJauge;
    public bool isInAutoFire;
    public GameObject FireBtn, AutoBtn, lowEnergy,holoStratPlace;
    public float actualReload;
    bool canShoot;
    bool isReloading;


    void Start()
    {
        if (!isIA)
        {
            StartCoroutine(Reload());
        }
    }

    public void initTurret()
    {
        // Random.Range with int bounds excludes the upper one, so i runs from 0 to Count minus 1.
        int i = Random.Range(0, GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems.Count);
        if (GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems.Count > 1)
        {
            Target = GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems[i];
        }
        else
        {
            Target = GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems[0];
        }
       
        hasEnoughEnergy = true;
        StartCoroutine(Reload());
    }

    public void ReloadFct()
    {
        StartCoroutine(Reload());
    }

    // Update is called once per frame
    void Update()
    {

    }



    public void ChangeAutoMode()
    {
        isInAutoFire = !isInAutoFire;
        if (isInAutoFire)
        {
            holoStratPlace.transform.GetChild(0).GetChild(0).gameObject.GetComponent<HoloTurret>().autoIndicator.SetActive(true);
        }
        else
        {
            holoStratPlace.transform.GetChild(0).GetChild(0).gameObject.GetComponent<HoloTurret>().autoIndicator.SetActive(false);
        }

        // Turning auto mode on while a shot is ready fires at once instead of waiting for the next
        // reload.
        if (isInAutoFire && canShoot)
        {
            Shoot();
        }
    }

    /// <summary>
    /// Adds 0.1 every 0.1 s, so a cooldown of 3 takes about 30 steps; the jauge shows actualReload
    /// / cooldown. isReloading stops a second chain from doubling the reload rate.
    /// </summary>
    IEnumerator Reload()
    {
        if (isReloading)
        {
            yield break;
        }
        isReloading = true;
        yield return new WaitForSeconds(0.1f);
        // The flag is cleared before the next link starts, so the chain's own continuation is not
        // turned away.
        isReloading = false;
        if (isWorking)
        {
            if (actualReload < cooldown)
            {
                actualReload += 0.1f;
                StartCoroutine(Reload());
                if (FireBtn != null)
                {
                    FireBtn.GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // Any overshoot from the 0.1 steps is clipped to cooldown, so the jauge ends at
                // exactly full.
                actualReload = cooldown;
                canShoot = true;
                if (!isInAutoFire && FireBtn != null)
                {
                    FireBtn.GetComponent<Button>().interactable = true;
                }
                if (isInAutoFire)
                {
                    Shoot();
                }
            }
        }
        reloadJauge.GetComponent<Image>().fillAmount = actualReload / cooldown;
    }

    public void Shoot()
    {
        if (Target != null && isWorking && hasEnoughEnergy)
        {
            canShoot = false;
            actualReload = 0;
            foreach (GameObject i in effects)
            {
                i.GetComponent<ParticleSystem>().Play();
            }
            soundShoot.Play();

            StartCoroutine(Reload());
            // Ships run by IaManager also play Tir, unless AttaqueAutour is playing.
            if (GetComponent<EnemySystems>().thisShip.GetComponent<IaManager>())
            {
                if (!GetComponent<EnemySystems>().thisShip.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("AttaqueAutour"))
                {
                    GetComponent<EnemySystems>().thisShip.GetComponent<Animator>().Play("Tir");
                }


            }
            // The argument is the delay in seconds before the hit is resolved.
            StartCoroutine(ShootCoroutine(1));
        }
    }


    IEnumerator ShootCoroutine(float distance)
    {
        yield return new WaitForSeconds(distance);
        soundOnHull.transform.position = Target.transform.position;
        soundOnShield.transform.position = Target.transform.position;
        soundOnEsquive.transform.position = Target.transform.position;

        // Random.Range(0, 100) yields 0 to 99, so with esquive 20 the values 21 to 99 hit, 79
        // chances in 100. Other rolls only play the dodge sound.
        if (Random.Range(0, 100) > Target.GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().esquive)
        {
            // Munition 1 always shows the hull effect; other munitions show the shield effect
            // while the target ship has shield left. Damage receives munition in both cases.
            if (Target.GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().shield > 0 && munition != 1)
            {
                soundOnShield.Play();
                EffectOnShield.transform.parent = Target.transform;
                EffectOnShield.transform.position = Target.transform.position;
                EffectOnShield.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                soundOnHull.Play();
                EffectOnHull.transform.parent = Target.transform;
                EffectOnHull.transform.position = Target.transform.position;
                EffectOnHull.GetComponent<ParticleSystem>().Play();
            }
            Target.GetComponent<EnemySystems>().Damage(munition);
        }
        else
        {
            soundOnEsquive.Play();
        }

    }
}
