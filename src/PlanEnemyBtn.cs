/*
 * Sets the Main turret's Target to this button's Target when clicked and highlights this button by
 * enlarging it while shrinking the other target buttons beside it. The negative X scale mirrors
 * each of them. Siblings are matched by name, so AutoBtn and FireBtn keep their size.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanEnemyBtn : MonoBehaviour
{
    public GameObject Target;
    public GameObject Main;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Onclick()
    {
        Main.GetComponent<TurretBehaviour>().Target=Target;
        transform.localScale = new Vector3(-1.5f,1.5f,1f);
        foreach (Transform go in transform.parent)
        {
            if (go.name!=gameObject.name && go.name!="AutoBtn" && go.name!="FireBtn"){
                go.transform.localScale = new Vector3(-0.5f,0.5f,1f);
            }
        }
        if (transform.parent.Find("AutoBtn").GetComponent<Button>().interactable==false)
        {
            transform.parent.Find("AutoBtn").GetComponent<Button>().interactable=true;
        }
        // Fire is enabled only when actualReload has reached cooldown and auto fire is off, while
        // Auto is enabled on any target choice.
        if (transform.parent.Find("FireBtn").GetComponent<Button>().interactable==false && Main.GetComponent<TurretBehaviour>().actualReload==Main.GetComponent<TurretBehaviour>().cooldown && Main.GetComponent<TurretBehaviour>().isInAutoFire==false)
        {
            transform.parent.Find("FireBtn").GetComponent<Button>().interactable=true;
        }
    }
}
