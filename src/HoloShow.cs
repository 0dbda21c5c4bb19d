/*
 * Toggles the holographic navigation display, from OnClick or the D key, by scaling its parts
 * between visible sizes and zero rather than enabling or disabling them. Showing it first closes
 * the HoloStrat view if that is open, so the two views stay exclusive. It also hides InitScreen
 * while the SMenu system is active, and hiding the display restores that screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HoloShow : MonoBehaviour
{
    public bool isShown;
    public GameObject holotable;
    public GameObject Sphere;
    public GameObject Canvas;
    public GameObject Systems;
    public GameObject Ray;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.D)){
            OnClick();
        }
    }

    public void OnClick()
    {
        isShown = !isShown;
        if (isShown)
        {
            // showStrat toggles its own flag, so this call hides the strategy view, and its hide
            // branch makes no call back here.
            if (GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().isShown){
                GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().showStrat();
            }
            if ((GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem).name=="SMenu" && GameObject.Find("InitScreen")){
                GameObject.Find("InitScreen").transform.localScale = new Vector3(0f,0f,0f);
            }
            transform.gameObject.transform.GetChild(0).GetComponent<Text>().text = "HIDE HOLONAV";
            // A Y scale of zero leaves the sphere flat on its X-Z plane.
            Sphere.transform.localScale = new Vector3(1.2f,0f,1.2f);
            Canvas.transform.localScale = new Vector3(0.0006f,0.0006f,0.0006f);
            Systems.transform.localScale = new Vector3(1f,1f,1f);
            Ray.transform.localScale = new Vector3(0.21f,0.2f,0.21f);
        }
        else
        {
            if ((GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem).name=="SMenu" && GameObject.Find("InitScreen")){
                GameObject.Find("InitScreen").transform.localScale = new Vector3(1f,1f,1f);
            }
            transform.gameObject.transform.GetChild(0).GetComponent<Text>().text = "SHOW HOLONAV";
            Sphere.transform.localScale = new Vector3(0f,0f,0f);
            Canvas.transform.localScale = new Vector3(0f,0f,0f);
            Systems.transform.localScale = new Vector3(0f,0f,0f);
            Ray.transform.localScale = new Vector3(0f,0f,0f);
        }
    }
}
