/*
 * Shows and hides an enemy ship's tactical plan on the shared ship screens, finding them by object
 * name on each call. initPlans switches the com screen to combat, first closing an open cargo
 * screen through its back button. It then fills the shield and hull gauges, refreshes every ship
 * system's state effect and moves holoPlan under the HoloStrat plan slot. HidePlans collapses
 * HoloStrat, clears the player turrets' targets and destroys the plan in that slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyShip : MonoBehaviour
{
    public Sprite PlanImage;
    public Bouton[] Boutons;
    public GameObject holoPlan;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Test()
    {
        yield return new WaitForSeconds(1f);
        initPlans();
    }

    [System.Serializable]
    public struct Bouton
    {
        public GameObject BoutonPrefab;
        public Vector3 position;
        public GameObject Target;
    }

    public void initPlans()
    {
        if (GameObject.Find("GameManager").GetComponent<AttachedSystems>().cargoScreen.activeSelf)
        {
            GameObject.Find("GameManager").GetComponent<AttachedSystems>().cargoScreen.transform.Find("BackBtn").GetComponent<Button>().onClick.Invoke();
        }
        GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().combatBtn.SetActive(true);
        GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().cargoBtn.SetActive(false);
        // Stats are read on a 0-100 scale, so a shield of 50 fills half the gauge.
        GameObject.Find("ShieldJ").GetComponent<Image>().fillAmount = this.GetComponent<ShipStats>().shield / 100f;
        GameObject.Find("HullJ").GetComponent<Image>().fillAmount = GetComponent<ShipStats>().life / 100f;

        foreach (GameObject g in this.GetComponent<ShipStats>().Systems)
        {
            g.GetComponent<EnemySystems>().StateEffect();
        }

        holoPlan.transform.SetParent(GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().planPlace.transform);

        // SetParent keeps the world pose by default, so the local transform is reset to sit
        // exactly on the slot.
        holoPlan.transform.localScale = new Vector3(1f, 1f, 1f);
        holoPlan.transform.localPosition = new Vector3(0f, 0f, 0f);
        holoPlan.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        GameObject.Find("ShipDescription").transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void HidePlans()
    {
        GameObject.Find("HoloStrat").transform.localScale = new Vector3(0f, 0f, 0f);
        foreach (GameObject go in GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons)
        {
            go.GetComponent<TurretBehaviour>().Target = null;
        }
        // Only child 0 of the slot is destroyed, which is where initPlans puts holoPlan.
        Destroy(GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().planPlace.transform.GetChild(0).gameObject);
        
    }


}
