/*
 * Holds the chosen travel destination and refreshes the holographic map for the active system.
 * ChangeDestinations runs 0.2 seconds after start and again after each jump. It posts the active
 * system's Communication message to the com screen and colours each HOLOELEMENT by whether that
 * system's canGoTo lists it. It then marks the element for the current system and recenters the
 * HoloNav table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Navigation : MonoBehaviour
{
    public GameObject destination;
    public GameObject goBtn;
    public GameObject ltxt;
    public GameObject ComScreen;
    public Material linked;
    public Material notLinked;
    void Start()
    {
        StartCoroutine(Debug());
    }

    // Update is called once per frame
    void Update()
    {
    }
    IEnumerator Debug(){
        yield return new WaitForSeconds(0.2f);
        ChangeDestinations();

    }
    public void ChangeDestinations()
    {
        GameObject thissystem = GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem;
        
        ComScreen.GetComponent<ComScreenbehaviour>().NewMessage(thissystem.GetComponent<Communication>().messageEN,thissystem.GetComponent<Communication>().from,thissystem.GetComponent<Communication>().actions);
        GameObject[] destinations = GameObject.FindGameObjectsWithTag("HOLOELEMENT");
        foreach (GameObject dest in destinations)
        {
            if (thissystem.GetComponent<SystemBehaviour>().canGoTo.Contains(dest.GetComponent<HoloElement>().system)){
                dest.GetComponent<Renderer>().material = linked;
            }
            else{
                dest.GetComponent<Renderer>().material = notLinked;
            }
            if (dest.GetComponent<HoloElement>().system==thissystem){
                dest.GetComponent<HoloElement>().isThisSystemIndicator.transform.localScale = dest.GetComponent<HoloElement>().arrowScale;
            }else{
                dest.GetComponent<HoloElement>().isThisSystemIndicator.transform.localScale = new Vector3(0f,0f,0f);
            }
        }
        GameObject.Find("HoloNav").GetComponent<HoloNavBehaviour>().RecenterTable();
    }

    public void ChooseDestination(GameObject dest)
    {
        // The choice is only stored here. NavButton reads it on GoTo and never clears it, so the
        // last choice stays set after a jump.
        destination = dest;
    }
}
