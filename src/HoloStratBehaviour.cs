/*
 * Shows and hides the strategy hologram by scaling this object to one or zero, and relabels every
 * WEAPONPLAN-tagged text to match. Showing it closes the HoloShow view if that is open and hides
 * InitScreen during the SMenu system. It then docks the holoStratPlace of up to four weapons in
 * myWeapons onto numbered emplacements. Finally it selects the first through its HoloTurret, which
 * records it as usedTurret and moves the choice and target reticles held here onto it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HoloStratBehaviour : MonoBehaviour
{
    public List<GameObject> myWeapons;
    public GameObject targetReticle;
    public GameObject choiceReticle;
    public GameObject holoEmplacements;
    public GameObject planPlace;
    public GameObject usedTurret;
    public bool isShown;
    public Material WorkingMat;
    public Material DamagedMat;
    public Material BrokenMat;
    // Start is called before the first frame update
    void Start()
    {
        // Start replaces any list set in the Inspector with an empty one, so weapons must be added
        // at runtime.
        myWeapons = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void showStrat()
    {
        
        isShown = !isShown;
        GameObject[] holobtns = GameObject.FindGameObjectsWithTag("WEAPONPLAN");
        if (isShown)
        {
            if (GameObject.Find("showholo").GetComponent<HoloShow>().isShown){
                GameObject.Find("showholo").GetComponent<HoloShow>().OnClick();
            }
            foreach (GameObject btn in holobtns)
            {
                Debug.Log(btn.name);
                btn.GetComponent<Text>().text="HIDE HOLOSTRAT";
            }
            if ((GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem).name=="SMenu" && GameObject.Find("InitScreen")){
                GameObject.Find("InitScreen").transform.localScale = new Vector3(0f,0f,0f);
            }
            transform.localScale = new Vector3(1f,1f,1f);
            // num counts docked weapons and names the emplacement child: the first weapon goes
            // under "1" and the fourth under "4". From the fifth weapon on, num stays at 5 and the
            // rest are skipped.
            int num=1;
            foreach (GameObject weapon in myWeapons)
            {
                if (num<5){
                    weapon.GetComponent<TurretBehaviour>().holoStratPlace.transform.SetParent(holoEmplacements.transform.Find(num.ToString()));
                    weapon.GetComponent<TurretBehaviour>().holoStratPlace.transform.localPosition = new Vector3(0f,0f,0f);
                    weapon.GetComponent<TurretBehaviour>().holoStratPlace.transform.localEulerAngles = new Vector3(0f,0f,0f);
                    weapon.GetComponent<TurretBehaviour>().holoStratPlace.transform.localScale = new Vector3(1f,1f,1f);
                    if (num==1){
                        weapon.GetComponent<TurretBehaviour>().holoStratPlace.transform.GetChild(0).Find("ModelAndScript").GetComponent<HoloTurret>().OnClick();
                    }
                    num++;
                }
            }
        }
        else
        {
            foreach (GameObject btn in holobtns)
            {
                btn.GetComponent<Text>().text="SHOW HOLOSTRAT";
            }
            if ((GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem).name=="SMenu" && GameObject.Find("InitScreen")){
                GameObject.Find("InitScreen").transform.localScale = new Vector3(1f,1f,1f);
            }
            transform.localScale = new Vector3(0f,0f,0f);
        }
    }
}
