/*
 * Stands for one enemy component on the strategy hologram. Clicking it aims the currently selected
 * turret at that component.
 */
using UnityEngine;

public class HoloEnemyElement : MonoBehaviour
{
    /// <summary>
    /// The real object handed to the turret as its Target.
    /// </summary>
    public GameObject relatedComponent;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClick()
    {
        // Without a selected turret, the click does nothing.
        if (GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().usedTurret != null)
        {
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().targetReticle.transform.position = gameObject.transform.position;
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().targetReticle.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            // Sets both the hologram turret's marker target and the real turret's target.
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().usedTurret.GetComponent<HoloTurret>().currentTarget = gameObject;
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().usedTurret.GetComponent<HoloTurret>().actualTurret.GetComponent<TurretBehaviour>().Target = relatedComponent;
        }
    }
}
