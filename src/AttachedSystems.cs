/*
 * Builds the travel graph between star systems by filling each system's SystemBehaviour.canGoTo
 * list, then asks the HoloNav object, if one exists, to build its table from those links. In demo
 * mode a fixed graph over demoSystems replaces Attached. Otherwise each system draws one random
 * destination from a shared pool, or two with a one-in-ten chance, and a system that finds the
 * pool empty leads to finalScene.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachedSystems : MonoBehaviour
{
    public bool isDemo;
    public GameObject[] Attached;
    public GameObject[] demoSystems;
    public List<GameObject> NotAttributed;
    public GameObject finalScene;
    public GameObject activeSystem;
    public GameObject comScreen;
    public GameObject cargoScreen;
    public Material cableMaterial;
    // Start is called before the first frame update
    void Start()
    {
        if (isDemo)
        {
            // The demo graph needs at least six entries: 0 leads to 1, 1 to 2, 2 branches to 3 and
            // 4, and both of those rejoin at 5.
            Attached = demoSystems;
            demoSystems[0].GetComponent<SystemBehaviour>().canGoTo.Add(demoSystems[1]);
            demoSystems[1].GetComponent<SystemBehaviour>().canGoTo.Add(demoSystems[2]);
            demoSystems[2].GetComponent<SystemBehaviour>().canGoTo.Add(demoSystems[3]);
            demoSystems[2].GetComponent<SystemBehaviour>().canGoTo.Add(demoSystems[4]);
            demoSystems[3].GetComponent<SystemBehaviour>().canGoTo.Add(demoSystems[5]);
            demoSystems[4].GetComponent<SystemBehaviour>().canGoTo.Add(demoSystems[5]);
        } else
        {
            // The pool holds every system except "SMenu", so no system ever links to it.
            NotAttributed = new List<GameObject>();
            foreach (GameObject systeme in Attached)
            {
                if (systeme.name != "SMenu")
                {
                    NotAttributed.Add(systeme);
                }
            }
            foreach (GameObject systeme in Attached)
            {
                // The system leaves the pool while it picks, so it never links to itself.
                bool isInPool = NotAttributed.Remove(systeme);
                if (NotAttributed.Count > 0)
                {
                    if (systeme.name == "S1")
                    {
                        NotAttributed.Remove(systeme);
                    }
                    // Only a roll of 0 out of 0-9 grants a second destination.
                    int lol = Random.Range(0, 10);
                    int internArray = Random.Range(0, NotAttributed.Count);
                    Debug.Log(internArray);
                    Debug.Log(NotAttributed[internArray]);
                    systeme.GetComponent<SystemBehaviour>().canGoTo.Add(NotAttributed[internArray]);
                    // A picked system leaves the pool for good, so each system is a destination of
                    // at most one other. For example, with Attached [SMenu, S1, S2], SMenu picks
                    // S1, S1 picks S2, and S2 finds the pool empty and gets finalScene.
                    NotAttributed.RemoveAt(internArray);

                    if (lol == 0 && NotAttributed.Count > 0)
                    {
                        internArray = Random.Range(0, NotAttributed.Count);
                        Debug.Log(internArray);
                        Debug.Log(NotAttributed[internArray]);
                        systeme.GetComponent<SystemBehaviour>().canGoTo.Add(NotAttributed[internArray]);
                        NotAttributed.RemoveAt(internArray);
                    }
                    
                }
                else
                {
                    // Once the pool holds no other system, the system leads to the final scene.
                    systeme.GetComponent<SystemBehaviour>().canGoTo.Add(finalScene);
                }
                // S1 is never returned to the pool, so once its own turn passes, no later system
                // can pick it.
                if (isInPool && systeme.name != "S1")
                {
                    NotAttributed.Add(systeme);
                }
            }
        }

        if (GameObject.Find("HoloNav"))
        {
            GameObject.Find("HoloNav").GetComponent<HoloNavBehaviour>().InitTable();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
