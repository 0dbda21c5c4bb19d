/*
 * Carries the ship to the destination picked in Navigation when the go button is pressed. GoTo
 * goes ahead only with a destination set and OxygenGenerator at unit scale; otherwise it shows the
 * O2 warning. ChangeSystem then plays the travel animation and swaps which system GameObject is
 * active and recorded in AttachedSystems. It also closes an open cargo screen, refreshes
 * Navigation and deactivates this button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavButton : MonoBehaviour
{
    public GameObject Navigation;
    bool isInMovement;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GoTo()
    {
        if (Navigation.GetComponent<Navigation>().destination!=null){
            // Unity's Vector3 equality is approximate, so scales within a tiny tolerance of one
            // also pass.
            if (GameObject.Find("OxygenGenerator").transform.localScale == new Vector3(1f,1f,1f)){
                StartCoroutine(ChangeSystem());
            }
            else{
                GameObject.Find("WARNINGO2PLACED").transform.localScale = new Vector3(1f,1f,1f);
            }
        }
    }

    IEnumerator ChangeSystem()
    {
        // isInMovement makes a second press during travel start a coroutine that ends at once.
        if (!isInMovement)
        {
            isInMovement=true;
            GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().HideActions();
            float wait = 0f;
            if ((GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem).name=="SMenu"){
               
                GameObject.Find("SHIP").GetComponent<Animator>().Play("FirstShipTravel");
                // Leaving the SMenu system waits 11 seconds for the longer first travel animation,
                // while later jumps wait 4.
                wait=11f;
            }
            else{
                GameObject.Find("SHIP").GetComponent<Animator>().Play("ShipTravel");
                wait=4f;
            }
            yield return new WaitForSeconds(wait);
            GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem.SetActive(false);
            Navigation.GetComponent<Navigation>().destination.SetActive(true);
            GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem = Navigation.GetComponent<Navigation>().destination;
            // SHIP is put back at its parent's origin after the travel animation.
            GameObject.Find("SHIP").transform.localPosition = new Vector3(0f,0f,0f);
            Debug.Log(GameObject.Find("SHIP").transform.eulerAngles.y);
            if (GameObject.Find("GameManager").GetComponent<AttachedSystems>().cargoScreen.activeSelf){
                GameObject.Find("GameManager").GetComponent<AttachedSystems>().cargoScreen.transform.Find("BackBtn").GetComponent<Button>().onClick.Invoke();
            }
            GameObject.Find("SHIP").GetComponent<Animator>().Play("ShowSystem");
            yield return new WaitForSeconds(1f);
            Navigation.GetComponent<Navigation>().ChangeDestinations();
            isInMovement=false;
            gameObject.SetActive(false);
        }
    }
}
