/*
 * Keeps a paged cargo menu of buildable objects and a record of the objects already placed. Each
 * entry pairs a menu button with the object it builds. Build moves an entry from inCargo to builts
 * and hides its button. Undo (the newest placement) and Delete (a given pair) move an entry back
 * and undo what the placed object was linked into: energy cable links, the ship's system list and
 * the holo weapon list. Each of these ends with RefreshPages, which lays inCargo's buttons out six
 * per page into slots named P1 to P6 and parks the rest under "Buildables".
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildBehaviour : MonoBehaviour
{
    /// <summary>
    /// This is a value type, so each list holds copies, and List.Remove finds an entry by comparing
    /// its button and object fields.
    /// </summary>
    [System.Serializable]
    public struct BuildObject
    {
        public GameObject btn;
        public GameObject objectToBuild;
    }

    /// <summary>
    /// Placed entries in placement order; Undo always takes the last one, so the list works as a
    /// stack.
    /// </summary>
    public List<BuildObject> builts;
    /// <summary>
    /// Entries that can be built; their order decides which page and slot each button lands in.
    /// </summary>
    public List<BuildObject> inCargo;
    
    public List<BuildObject> NotInCargo;

    public GameObject nextBtn;
    public GameObject previousBtn;
    /// <summary>
    /// Page count, used only to decide when the next button hides; it is not derived from the size
    /// of inCargo.
    /// </summary>
    private int nbrPage = 2;

    /// <summary>
    /// The current page, counted from 1; RefreshPages shows inCargo indices (thisPage-1)*6 through
    /// thisPage*6-1.
    /// </summary>
    public int thisPage = 1;
    /// <summary>
    /// Whether the delete canvases on placed buildings are visible; ShowDelete flips it.
    /// </summary>
    public bool isShown;

    // Start is called before the first frame update
    void Start()
    {
        // This replaces any list set in the inspector, so the game starts with nothing placed.
        builts = new List<BuildObject>();
        RefreshPages();
    }

    // Update is called once per frame
    void Update()
    {

    }
    
    /// <summary>
    /// Reverts the most recent placement; does nothing when builts is empty.
    /// </summary>
    public void Undo() {
        if(builts.Count > 0) {
            BuildObject bobj = builts[builts.Count-1];
            // The button's collider is turned back on so it can be picked again once RefreshPages
            // puts it on a page.
            bobj.btn.GetComponent<BoxCollider>().enabled = true;
            inCargo.Add(bobj);
            builts.Remove(bobj);

            // An object carrying EnergyRepartition has DisconnectAll called before the panel scan
            // below.
            if(bobj.objectToBuild.GetComponent<EnergyRepartition>()) {
                bobj.objectToBuild.GetComponent<EnergyRepartition>().DisconnectAll();
            }
            if(bobj.objectToBuild.GetComponent<Energy>()) {
                // Only an object with energy above zero is scanned for links; the loop checks
                // every EnergyMonitor panel for a plug (connectedTo) that is a direct child of
                // this object.
                if(bobj.objectToBuild.GetComponent<Energy>().energy > 0) {
                    foreach (EnergyRepartition.EnergyPanel ep in GameObject.Find("EnergyMonitor").GetComponent<EnergyRepartition>().panels)
                    {
                        if(ep.connectedTo != null) {
                            Debug.LogError("DISCONNECT " + ep.connectedTo.transform.parent.name + bobj.objectToBuild.gameObject.name);
                            if(ep.connectedTo.transform.parent.gameObject == bobj.objectToBuild.gameObject) {
                                Debug.LogError("INSIDE");
                                // Edits go through a local copy, which is written back below into
                                // the array slot that System.Array.IndexOf finds, because the
                                // foreach variable itself cannot be assigned.
                                EnergyRepartition.EnergyPanel oneEnergyPanel = ep;
                                cable2.DeleteCable(oneEnergyPanel.cable);
                                oneEnergyPanel.prise.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                                oneEnergyPanel.connectedTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                                // Each unplugged panel takes one unit of energy from the object,
                                // so two linked panels take it from 2 to 0.
                                oneEnergyPanel.connectedTo.transform.parent.GetComponent<Energy>().energy -= 1;
                                oneEnergyPanel.connectedTo.transform.parent.GetComponent<Energy>().ChangeCableState();
                                // The socket is retagged so it counts as free again.
                                oneEnergyPanel.connectedTo.tag = "PRISE";
                                oneEnergyPanel.connectedTo = null;
                                oneEnergyPanel.connectedPanel.SetActive(false);
                                oneEnergyPanel.disconnectedPanel.SetActive(true);
                                oneEnergyPanel.prise.GetComponent<BoxCollider>().isTrigger = true;
                                oneEnergyPanel.prise.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
                                GameObject.Find("EnergyMonitor").GetComponent<EnergyRepartition>().panels[System.Array.IndexOf(GameObject.Find("EnergyMonitor").GetComponent<EnergyRepartition>().panels, ep)] = oneEnergyPanel;
                            }
                        }
                    }
                }
            }

            if(bobj.objectToBuild.GetComponent<EnemySystems>()) {
                GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems.Remove(bobj.objectToBuild);
            }

            // Turret cleanup needs HoloStrat in the scene; without it, the model and the
            // installedWeapons count are left as they are.
            if(bobj.objectToBuild.GetComponent<TurretBehaviour>() && GameObject.Find("HoloStrat")) {
                GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons.Remove(bobj.objectToBuild);
                // The turret model is shrunk to zero and put back under the turret object at local
                // (10,10,10), so it moves with the object.
                bobj.objectToBuild.GetComponent<TurretBehaviour>().model.transform.localScale = new Vector3(0f,0f,0f);
                bobj.objectToBuild.GetComponent<TurretBehaviour>().model.transform.SetParent(bobj.objectToBuild.transform);
                bobj.objectToBuild.GetComponent<TurretBehaviour>().model.transform.localPosition = new Vector3(10f,10f,10f);
                bobj.objectToBuild.GetComponent<TurretBehaviour>().model.transform.localEulerAngles = new Vector3(0f,0f,0f);
                GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().installedWeapons --;
            }
            

            // The object is hidden by zero scale rather than destroyed, so the same entry, now
            // back in cargo, can be built again.
            bobj.objectToBuild.transform.localScale = new Vector3(0f,0f,0f);
            bobj.objectToBuild.transform.localPosition = new Vector3(0f,0f,0f);

            RefreshPages();
        }
    }

    /// <summary>
    /// Hides the delete canvases only when they are up; calling ShowDelete directly would toggle
    /// them on instead.
    /// </summary>
    public void CheckShowDelete() {
        if(isShown) {
            ShowDelete();
        }
    }

    /// <summary>
    /// Toggles the DeleteCanvas child of every object tagged BUILDING: a scale of 0.001 shows it
    /// and zero hides it.
    /// </summary>
    public void ShowDelete() {
        isShown = !isShown;
        if(isShown) {
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("BUILDING"))
            {
                if(go.transform.Find("DeleteCanvas")) {
                    go.transform.Find("DeleteCanvas").transform.localScale = new Vector3(0.001f,0.001f,0.001f);
                }
            }
        } else {
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("BUILDING"))
            {
                if(go.transform.Find("DeleteCanvas")) {
                    go.transform.Find("DeleteCanvas").transform.localScale = new Vector3(0f,0f,0f);
                }
            }            
        }
    }

    /// <summary>
    /// Removes the builts entry that matches both the object and the button, then does the same
    /// cleanup as Undo on the given object.
    /// </summary>
    public void Delete(GameObject build, GameObject buildPlace) {
        bool stop = false;
        int index = 0;
        int toRemove = 0;
        // Removal waits until after the loop because changing a List inside foreach throws;
        // toRemove keeps the index of the last match.
        foreach (BuildObject bobj in builts)
        {
            if(bobj.objectToBuild == build && bobj.btn == buildPlace) {
                stop = true;
                toRemove = index;
                inCargo.Add(bobj);
                bobj.btn.GetComponent<BoxCollider>().enabled = true;
            }
            index ++;
        }
        if(stop) { builts.RemoveAt(toRemove); }

        // The cleanup below runs even when no entry matched, so the object is hidden either way.
        if(build.GetComponent<EnergyRepartition>()) {
            build.GetComponent<EnergyRepartition>().DisconnectAll();
        }
        if(build.GetComponent<Energy>()) {
            if(build.GetComponent<Energy>().energy > 0) {
                foreach (EnergyRepartition.EnergyPanel ep in GameObject.Find("EnergyMonitor").GetComponent<EnergyRepartition>().panels)
                {
                    if(ep.connectedTo != null) {
                        Debug.LogError("DISCONNECT " + ep.connectedTo.transform.parent.name + build.gameObject.name);
                        if(ep.connectedTo.transform.parent.gameObject == build.gameObject) {
                            Debug.LogError("INSIDE");
                            EnergyRepartition.EnergyPanel oneEnergyPanel = ep;
                            cable2.DeleteCable(oneEnergyPanel.cable);
                            oneEnergyPanel.prise.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                            oneEnergyPanel.connectedTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                            oneEnergyPanel.connectedTo.transform.parent.GetComponent<Energy>().energy -= 1;
                            oneEnergyPanel.connectedTo.transform.parent.GetComponent<Energy>().ChangeCableState();
                            oneEnergyPanel.connectedTo.tag = "PRISE";
                            oneEnergyPanel.connectedTo = null;
                            oneEnergyPanel.connectedPanel.SetActive(false);
                            oneEnergyPanel.disconnectedPanel.SetActive(true);
                            oneEnergyPanel.prise.GetComponent<BoxCollider>().isTrigger = true;
                            oneEnergyPanel.prise.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
                            GameObject.Find("EnergyMonitor").GetComponent<EnergyRepartition>().panels[System.Array.IndexOf(GameObject.Find("EnergyMonitor").GetComponent<EnergyRepartition>().panels, ep)] = oneEnergyPanel;
                        }
                    }
                }
            }
        }

        if(build.GetComponent<EnemySystems>()) {
            GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems.Remove(build);
        }

        if(build.GetComponent<TurretBehaviour>() && GameObject.Find("HoloStrat")) {
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons.Remove(build);
            build.GetComponent<TurretBehaviour>().model.transform.localScale = new Vector3(0f,0f,0f);
            build.GetComponent<TurretBehaviour>().model.transform.SetParent(build.transform);
            build.GetComponent<TurretBehaviour>().model.transform.localPosition = new Vector3(10f,10f,10f);
            build.GetComponent<TurretBehaviour>().model.transform.localEulerAngles = new Vector3(0f,0f,0f);
            GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().installedWeapons --;
        }

        build.transform.localScale = new Vector3(0f,0f,0f);
        build.transform.localPosition = new Vector3(0f,0f,0f);

        RefreshPages();
    }
    /// <summary>
    /// Moves the cargo entry whose object is obj into builts and hides its button; if several
    /// entries match, the last one wins.
    /// </summary>
    public void Build(GameObject obj, GameObject hand) {
        BuildObject temp = new BuildObject();
        bool stop = false;
        foreach (BuildObject bobj in inCargo)
        {
            if(bobj.objectToBuild == obj) {
                temp = bobj;
                stop = true;
            }
        }
        Debug.LogWarning("BUILD " + obj.name + " || " + stop);
        // Remove matches by field values, so it takes out the first inCargo entry equal to temp.
        inCargo.Remove(temp);
        builts.Add(temp);
        temp.btn.GetComponent<BoxCollider>().enabled = false;
        // The button is parked under Buildables at zero scale, the same as buttons that are off
        // the current page.
        temp.btn.transform.SetParent(GameObject.Find("Buildables").transform);
        temp.btn.transform.localScale = new Vector3(0f,0f,0f);
        // The hand's build reference is cleared; TutoMat treats a null build on the holding hand
        // as the release.
        hand.GetComponent<PinchTrajectory>().build = null;
        temp.btn.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
        
        RefreshPages();
    }
    /// <summary>
    /// Example: on page 2, indices 6 to 11 are shown, and index 7 goes to slot "P" + (7%6+1) = P2;
    /// indices 0 to 5 and 12 onward are parked hidden with their colliders off.
    /// </summary>
    public void RefreshPages() {
        int index = 0;
        foreach (BuildObject bobj in inCargo)
        {
            if(index >= ((thisPage-1) * 6 ) && index < (thisPage * 6)) {
                bobj.btn.transform.SetParent(GameObject.Find("P" + ((index % 6)+1)).transform);
                bobj.btn.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
                bobj.btn.transform.localPosition = new Vector3(0f,0f,-40f);
                bobj.btn.transform.localEulerAngles = new Vector3(0f,0f,0f);
                bobj.btn.GetComponent<BoxCollider>().enabled = true;
            } else {
                bobj.btn.transform.SetParent(GameObject.Find("Buildables").transform);
                bobj.btn.transform.localScale = new Vector3(0f,0f,0f);
                bobj.btn.GetComponent<BoxCollider>().enabled = false;
            }
            index ++;
        }
    }

    /// <summary>
    /// With nbrPage at 2, moving from page 1 to page 2 hides the next button; the previous button
    /// is always shown after moving forward.
    /// </summary>
    public void goNextPage() {
        thisPage++;
        if(thisPage == nbrPage) {
            nextBtn.SetActive(false);
        } else {
            nextBtn.SetActive(true);
        }
        previousBtn.SetActive(true);
        RefreshPages();
    }
    /// <summary>
    /// Reaching page 1 hides the previous button; the next button is always shown again.
    /// </summary>
    public void goPreviousPage() {
        thisPage--;
        if(thisPage == 1) {
            previousBtn.SetActive(false);
        } else {
            previousBtn.SetActive(true);
        }
        nextBtn.SetActive(true);
        RefreshPages();
    }
}
