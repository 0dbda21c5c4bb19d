using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Engine of the ship; its esquive is copied into ShipStats as the ship's dodge.
/// </summary>
public class Engine : MonoBehaviour
{
    public Text percentage;
    public float initEsquive;
    public float esquive;
    public int level;
    public GameObject lowEnergy;
    public GameObject[] prises;
    public Material prise;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            // A key shortcut for upgrading.
            Upgrade();
        }
    }

    

    public void updateEsquive()
    {
        gameObject.GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().esquive = esquive;
    }

    /// <summary>
    /// Each level unlocks the next plug; once the last plug is unlocked nothing changes.
    /// </summary>
    public void Upgrade()
    {
        if(level + 1 >= prises.Length)
        {
            return;
        }
        level++;
        prises[level].tag = "PRISE";
        prises[level].GetComponent<MeshRenderer>().material = prise;
        if(GetComponent<Energy>().energy < level+1)
        {
            lowEnergy.SetActive(true);
        }
    }
}
