/*
 * Shows an incoming message on a communication screen. It sets the message and sender text, plays
 * a sound, and places up to four action objects in actionZone as a two-by-two grid. HideActions
 * destroys whatever sits in that zone.
 */
using UnityEngine;

public class ComScreenbehaviour : MonoBehaviour
{
    public GameObject comMessage;
    public GameObject from;
    public GameObject NewMessageSound;
    public GameObject actionZone;
    public GameObject cargoBtn;
    public GameObject combatBtn;

    public void NewMessage(string message, string fromMessage, GameObject[] Actions)
    {
        comMessage.GetComponent<UnityEngine.UI.Text>().text = message;
        from.GetComponent<UnityEngine.UI.Text>().text = fromMessage;
        NewMessageSound.GetComponent<AudioSource>().Play();
        // An empty array leaves the earlier actions in place; only the text and sound change.
        if (Actions.Length != 0)
        {
            int index = 0;
            foreach (GameObject act in Actions)
            {
                act.SetActive(true);
                act.transform.SetParent(actionZone.transform);
                // Indices 0 and 1 form the top row and 2 and 3 the bottom row, left at x -0.1706
                // and right at +0.1706. A fifth action keeps the local position SetParent gave it,
                // which preserves its world position.
                if (index == 0)
                {
                    act.transform.localPosition = new Vector3(-0.1706f, -0.1691f, -0.0585f);
                } else if (index == 1) {
                    act.transform.localPosition = new Vector3(0.1706f, -0.1691f, -0.0585f);
                } else if (index == 2) {
                    act.transform.localPosition = new Vector3(-0.1706f, -0.2182999f, -0.0585f);
                } else if (index == 3) {
                    act.transform.localPosition = new Vector3(0.1706f, -0.2182999f, -0.0585f);
                }
                act.transform.localScale = new Vector3(0.0005f, 0.0005f, 0.0005f);
                act.transform.localEulerAngles = new Vector3(0, 0, 0);
                index++;
            }
        }
    }

    public void HideActions()
    {
        foreach(Transform act in actionZone.transform) {
            if(act != actionZone.transform) {
                // Destroy is deferred to the end of the frame, so the children can be iterated
                // while they are being removed.
                Destroy(act.gameObject);
            }
        }
    }
}
