/*
 * Stands for one star system on the navigation hologram. OnClick moves the shared reticle onto
 * this marker, shows the info panels, and fills them from the linked system. It offers travel only
 * when the active system lists this one as reachable.
 */
using UnityEngine;

public class HoloElement : MonoBehaviour
{
    /// <summary>
    /// HoloNavBehaviour.InitTable sets this to an object carrying SystemBehaviour.
    /// </summary>
    public GameObject system;
    public GameObject isThisSystemIndicator;

    /// <summary>
    /// When true, RefreshTable shrinks the marker to zero; ShowHidden clears it.
    /// </summary>
    public bool isHidden;

    /// <summary>
    /// The scale restored when the marker is inside the visible window.
    /// </summary>
    public Vector3 initScale;
    public Vector3 arrowScale;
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
        GameObject.Find("Reticle").transform.position = gameObject.transform.position;
        GameObject.Find("Reticle").GetComponent<ReticleBehaviour>().currentChoice = gameObject;

        // Hidden panels have zero scale, and they are restored only when exactly zero, so any
        // other scale already set is kept.
        if (GameObject.Find("Reticle").transform.localScale == new Vector3(0, 0, 0))
        {
            GameObject.Find("Reticle").transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        if (GameObject.Find("SYSINFO").transform.localScale == new Vector3(0, 0, 0))
        {
            GameObject.Find("SYSINFO").transform.localScale = new Vector3(2, 2, 2);
        }

        if (GameObject.Find("SystemDescriptionPanel").transform.localScale == new Vector3(0, 0, 0))
        {
            GameObject.Find("SystemDescriptionPanel").transform.localScale = new Vector3(1, 1, 1);
        }
        

        GameObject.Find("Type").GetComponent<UnityEngine.UI.Text>().text = system.GetComponent<SystemBehaviour>().type;
        GameObject.Find("Who").GetComponent<UnityEngine.UI.Text>().text = system.GetComponent<SystemBehaviour>().who;
        if (system.GetComponent<SystemBehaviour>().hasBeenThere)
        {
            GameObject.Find("Clearance").GetComponent<UnityEngine.UI.Text>().text = "VISITED";
        }
        else
        {
            GameObject.Find("Clearance").GetComponent<UnityEngine.UI.Text>().text = "NOT VISITED";
        }
        
        

        // When this system is in the active system's canGoTo list, the notice is hidden, the
        // system is chosen as destination and the go button appears. Otherwise the notice shows
        // and the go button is hidden.
        if (GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem.GetComponent<SystemBehaviour>().canGoTo.Contains(system))
        {
            GameObject.Find("NavigationScreen").GetComponent<Navigation>().ltxt.SetActive(false);
            GameObject.Find("NavigationScreen").GetComponent<Navigation>().ChooseDestination(system);
            GameObject.Find("NavigationScreen").GetComponent<Navigation>().goBtn.SetActive(true);
        }
        else
        {
            GameObject.Find("NavigationScreen").GetComponent<Navigation>().ltxt.SetActive(true);
            GameObject.Find("NavigationScreen").GetComponent<Navigation>().goBtn.SetActive(false);
        }

        
    }
}
