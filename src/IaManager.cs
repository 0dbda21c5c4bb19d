/*
 * Runs an enemy ship's AI from three coroutines started in Start. A one-second scan queues damaged
 * systems for repair, up to crewNumber at once. A 0.3-second tick advances each queued repair. An
 * action loop keeps picking weighted random actions by name. Each action holds IAActionInProgress
 * for its whole wait, which paces the loop, and Difficulty sets how long that wait is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class IaManager : MonoBehaviour
{
    public float Difficulty = 3f;
    public int crewNumber = 1;

    /// <summary>
    /// Entries are picked uniformly by index, so Idle has 7 in 10 odds, ChangeTarget 2 in 10 and
    /// AttackArround 1 in 10.
    /// </summary>
    private string[] IAActionList = new string[10] {
        "Idle",
        "Idle",
        "Idle",
        "Idle",
        "ChangeTarget",
        "ChangeTarget",
        "Idle",
        "Idle",
        "Idle",
        "AttackArround",
    };

    public bool IAAlive;
    public int IAActionIndex;

    /// <summary>
    /// repairPercent[i] is the progress of repairObjects[i]; tryToRepair adds an entry to both
    /// together.
    /// </summary>
    public List<float> repairPercent;
    public List<GameObject> repairObjects;
    
    public bool IAActionInProgress = false;

    void Start()
    {
        repairPercent = new List<float>();
        repairObjects = new List<GameObject>();

        StartCoroutine(IAActionCycle());
        StartCoroutine(tryToRepair());
        StartCoroutine(RepairQueue());
    }

    IEnumerator tryToRepair()
    {
        foreach(GameObject system in transform.GetComponent<ShipStats>().Systems)
        {
            // A system counts as damaged when its state is above 0. It is queued at most once, and
            // only while fewer than crewNumber repairs are queued.
            if(system.GetComponent<EnemySystems>().state > 0 && !repairObjects.Contains(system) && repairObjects.Count < crewNumber)
            {
                repairObjects.Add(system);
                repairPercent.Add(0f);
            }
        }

        

        yield return new WaitForSeconds(1f);
        // Restarts itself after one second instead of looping, so the scan keeps repeating.
        StartCoroutine(tryToRepair());
    }

    IEnumerator RepairQueue()
    {
        yield return new WaitForSeconds(0.3f);

        List<GameObject> repairToRemove = new List<GameObject>();
        List<float> percentToRemove = new List<float>();

        for(int i = 0; i< repairPercent.Count; i++)
        {
            // Progress gains one point per 0.3 s tick, so a repair starting at 0 reaches 100 after
            // 100 ticks, about 30 seconds.
            repairPercent[i] += 1;

            if(repairPercent[i] >= 100)
            {
                repairToRemove.Add(repairObjects[i]);
                percentToRemove.Add(repairPercent[i]);
            }
        }


        foreach(GameObject systemToRepair in repairToRemove)
        {
            // A finished repair lowers the system's state by one and adds 50 life. A system still
            // above state 0 can be queued again by the next scan.
            systemToRepair.GetComponent<EnemySystems>().state -= 1;
            systemToRepair.GetComponent<EnemySystems>().life += 50f;

            systemToRepair.GetComponent<EnemySystems>().StateEffect();

            repairObjects.Remove(systemToRepair);
        }

        foreach(float DelPercent in percentToRemove)
        {
            repairPercent.Remove(DelPercent);
        }

        StartCoroutine(RepairQueue());
    }

    IEnumerator IAActionCycle()
    {
        IAAlive = true;
        while (IAAlive == true)
        {

            while(IAActionInProgress == true)
            {
                yield return new WaitForSeconds(0.1f);
            }

            IAActionIndex = Random.Range(0, IAActionList.Length);

            string functionName = IAActionList[IAActionIndex].ToString();
            Debug.Log(functionName);

            // StartCoroutine runs the action up to its first yield immediately, so
            // IAActionInProgress is already true when the loop checks again. An action that did
            // not set the flag before yielding would let this loop spin without ever yielding.
            StartCoroutine(functionName);

        }
    }

    /// ACTIONS LIST ////

    IEnumerator ChangeTarget()
    {
        IAActionInProgress = true;
        yield return new WaitForSeconds(Difficulty);
        IAActionInProgress = false;

        Debug.Log("Changez la cible !!");

        foreach(GameObject system in transform.GetComponent<ShipStats>().Systems)
        {
            if(system.GetComponent<TurretBehaviour>() != null)
            {
                // Only turrets whose current target has state 2 retarget, to a random system of
                // that target's ship, which can be the same system again.
                if(system.GetComponent<TurretBehaviour>().Target.GetComponent<EnemySystems>().state == 2)
                {
                    int target = Random.Range(0, system.GetComponent<TurretBehaviour>().Target.GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().Systems.Count);
                    system.GetComponent<TurretBehaviour>().Target = system.GetComponent<TurretBehaviour>().Target.GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().Systems[target];
                }
            }
        }


    }

    IEnumerator Idle()
    {
        IAActionInProgress = true;
        yield return new WaitForSeconds(Difficulty);
        IAActionInProgress = false;

        Debug.Log("Attendez, Attendez...");
    }

    IEnumerator AttackArround()
    {
        IAActionInProgress = true;
        // Waits 20 seconds beyond Difficulty, which is 23 s with the default of 3. It then plays
        // AttaqueAutour only if the ship's life is above 0.
        yield return new WaitForSeconds(Difficulty + 20f);
        IAActionInProgress = false;

        if(transform.GetComponent<ShipStats>().life > 0)
        {
            transform.GetComponent<Animator>().Play("AttaqueAutour");
        }

        Debug.Log("TURNIN ROUND RIGHT ROUND !!");
    }
}
