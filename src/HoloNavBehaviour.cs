/*
 * Builds and pans the navigation hologram. InitTable makes one marker per attached system, places
 * each on a random walk of grid cells, and then applies visibility. addX, addZ and RecenterTable
 * shift every marker through RefreshTable, which hides markers outside a 0.8-wide square and
 * refreshes the reticle.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoloNavBehaviour : MonoBehaviour
{
    /// <summary>
    /// Pan offset, added to in addX and addZ and again in RefreshTable.
    /// </summary>
    public float x;
    public float z;
    public GameObject manager;
    public GameObject reticle;
    public List<GameObject> systems;
    public List<string> taken;
    // Start is called before the first frame update
    void Start()
    {
        // Start replaces the list, so InitTable has to run after Start.
        systems = new List<GameObject>();
    }

    public void InitTable()
    {
        foreach (GameObject system in manager.GetComponent<AttachedSystems>().Attached)
        {
            // The prefab is loaded from Resources under HoloElements/ followed by the system's
            // type.
            GameObject go = Instantiate(Resources.Load<GameObject>("HoloElements/" + system.GetComponent<SystemBehaviour>().type));

            go.transform.SetParent(transform.Find("Systems").transform);
            go.GetComponent<HoloElement>().system = system;
            systems.Add(go);
            
        }

        taken = new List<string>();

        // The walk starts at cell (0,0). After each placement the next start moves by (+1,+1).
        int really_x = 0;
        int really_z = 0;
        foreach (GameObject go in systems)
        {
            int x = really_x;
            int z = really_z;
            // A candidate is redrawn while it equals the start cell or is already taken. Integer
            // Random.Range excludes its maximum, so each offset is between -2 and +1.
            while ((x == really_x && z == really_z) || taken.Contains(x + "-" + z))
            {
                x = Random.Range(really_x - 2, really_x + 2);
                z = Random.Range(really_z - 2, really_z + 2);
                if (taken.Contains(x + "-" + z))
                {
                    Debug.Log("Contains");
                }


            }
            // Cells are recorded as "x-z" strings, so taken holds one key per placed marker.
            taken.Add(x + "-" + z);
            really_x = x;
            really_z = z;
            // Cells are 0.12 apart, with 0.05–0.119 of jitter on x and z and a height of
            // 0.1–0.299.
            go.transform.localPosition = new Vector3((0.12f * really_x) + (Random.Range(50, 120) / 1000f), (Random.Range(100, 300) / 1000f), (0.12f * really_z) + (Random.Range(50, 120) / 1000f));
            Debug.Log(x + "-" + z);
            really_x += 1;
            really_z += 1;
        }

        // A zero shift applies visibility without moving anything.
        RefreshTable(0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void addX(float newX)
    {
        x += newX;
        RefreshTable(newX, 0);
    }

    public void addZ(float newZ)
    {
        z += newZ;
        RefreshTable(0, newZ);
    }

    public void ShowHidden(GameObject sys)
    {
        sys.GetComponent<HoloElement>().isHidden = false;
        RecenterTable();
    }



    /// <summary>
    /// Finds the marker of the active system and shifts every marker by its negative position,
    /// which puts that marker at the origin. One marker is expected to match.
    /// </summary>
    public void RecenterTable()
    {
        GameObject newReference = null;
        foreach (var sys in systems)
        {
            if (sys.GetComponent<HoloElement>().system == GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem)
            {
                newReference = sys;
            }
        }
        RefreshTable(-newReference.transform.localPosition.x, -newReference.transform.localPosition.z);
    }

    public void RefreshTable(float plusx, float plusz)
    {
        x += plusx;
        z += plusz;
        foreach (GameObject go in systems)
        {
            go.transform.localPosition = new Vector3(go.transform.localPosition.x + plusx, go.transform.localPosition.y, go.transform.localPosition.z + plusz);
            // Markers beyond ±0.4 on x or z, or flagged hidden, are scaled to zero; the rest get
            // their initial scale back.
            if (go.transform.localPosition.x < -0.4f || go.transform.localPosition.x > 0.4f || go.transform.localPosition.z < -0.4f || go.transform.localPosition.z > 0.4f || go.GetComponent<HoloElement>().isHidden)
            {
                go.transform.localScale = new Vector3(0, 0, 0);
            }
            else
            {
                go.transform.localScale = go.GetComponent<HoloElement>().initScale;
            }
        }
        // The reticle is refreshed after the markers move.
        reticle.GetComponent<ReticleBehaviour>().RefreshReticle();
    }
}
