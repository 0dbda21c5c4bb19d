/*
 * Holds a star system's data and outgoing links and plays the system's music on Start. The A key
 * or a call to ActivateShip brings the system's enemy ship into combat.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemBehaviour : MonoBehaviour
{
    public string type = "";
    public string who = "";
    public string attitude = "";
    public bool hasBeenThere;
    public AudioClip systemMusic;
    public GameObject Ship;
    /// <summary>
    /// AttachedSystems fills this at run time with the systems, or the final scene, that can be
    /// reached from here.
    /// </summary>
    public List<GameObject> canGoTo;
    // Start is called before the first frame update
    void Start()
    {
        changeMusic();
    }

    // Update is called once per frame
    void Update()
    {
       // Trigger des vaisseaux
       if (Input.GetKeyDown(KeyCode.A))
       {
           ActivateShip();
       }
    }


    public void ActivateShip()
    {
        if (Ship != null)
        {
            // The plans come up before the turrets are initialised, and systems without a
            // TurretBehaviour are skipped.
            Ship.GetComponent<EnemyShip>().initPlans();
            foreach (GameObject turrets in Ship.GetComponent<ShipStats>().Systems)
            {
                if (turrets.GetComponent<TurretBehaviour>())
                {
                    turrets.GetComponent<TurretBehaviour>().initTurret();
                }
            }
        }
    }

    public void changeMusic()
    {
        // The clip is swapped only when it differs, so music that is already playing continues
        // without a restart.
        if (GameObject.Find("MusicManager").GetComponent<AudioSource>().clip != systemMusic)
        {
            GameObject.Find("MusicManager").GetComponent<AudioSource>().Stop();
            GameObject.Find("MusicManager").GetComponent<AudioSource>().clip = systemMusic;
            GameObject.Find("MusicManager").GetComponent<AudioSource>().Play();
        }
    }






}
