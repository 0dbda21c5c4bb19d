/*
 * Tracks the cable plugs that send energy to systems and undoes those connections. Each
 * EnergyPanel pairs a plug with its connected and disconnected panels, the socket it is plugged
 * into, and the cable drawn between them. Unplugging deletes the cable, resets both materials,
 * takes one unit from the socket parent's Energy and reapplies it, then makes the socket and the
 * plug usable again.
 */
using UnityEngine;

public class EnergyRepartition : MonoBehaviour
{
    /// <summary>
    /// Serializable, so the array can be filled in the inspector.
    /// </summary>
    [System.Serializable]
    public struct EnergyPanel
    {
        public GameObject prise;
        public GameObject connectedPanel;
        public GameObject disconnectedPanel;
        /// <summary>
        /// The socket the plug sits in, whose parent carries Energy. Null means the plug is free.
        /// </summary>
        public GameObject connectedTo;
        public cable2.cable cable;
    }

    public EnergyPanel[] panels;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Frees every plug that is connected and skips those that are not.
    /// </summary>
    public void DisconnectAll()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            // EnergyPanel is a struct, so edits are made to a copy and written back into the array
            // at the end; without that write-back, clearing connectedTo would be lost.
            EnergyPanel panel = panels[i];
            if(panel.connectedTo != null)
            {
                EnergyPanel aPanel = panel;
                cable2.DeleteCable(aPanel.cable);

                aPanel.prise.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                aPanel.connectedTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                // The count is lowered before ChangeCableState so that the system recomputes with
                // the new value.
                aPanel.connectedTo.transform.parent.GetComponent<Energy>().energy--;
                aPanel.connectedTo.transform.parent.GetComponent<Energy>().ChangeCableState();
                // The tag lets the socket accept a plug again.
                aPanel.connectedTo.tag = "PRISE";
                aPanel.connectedTo = null;

                aPanel.connectedPanel.SetActive(false);
                aPanel.disconnectedPanel.SetActive(true);

                // Turning the trigger back on and clearing isAlreadyTaken lets the plug be picked
                // up again.
                aPanel.prise.GetComponent<BoxCollider>().isTrigger = true;
                aPanel.prise.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
                panels[i] = aPanel;
            }
        }
    }

    /// <summary>
    /// Unplugs the entries whose connectedPanel is the given object. Unlike DisconnectAll, it does
    /// not first check connectedTo.
    /// </summary>
    public void disconnectCable(GameObject thisPanel)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            EnergyPanel panel = panels[i];
            if (panel.connectedPanel == thisPanel)
            {
                EnergyPanel aPanel = panel;
                cable2.DeleteCable(aPanel.cable);

                aPanel.prise.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                aPanel.connectedTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                aPanel.connectedTo.transform.parent.GetComponent<Energy>().energy--;
                aPanel.connectedTo.transform.parent.GetComponent<Energy>().ChangeCableState();
                aPanel.connectedTo.tag = "PRISE";
                aPanel.connectedTo = null;
                aPanel.connectedPanel.SetActive(false);
                aPanel.disconnectedPanel.SetActive(true);

                aPanel.prise.GetComponent<BoxCollider>().isTrigger = true;
                aPanel.prise.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
                // Write-back needed for the same struct-copy reason as in DisconnectAll.
                panels[i] = aPanel;
            }
        }
    }
}
