/*
 * Draws a joint line from this avatar part to attachedTo on other players' copies, while the
 * owner's own copy hides its mesh and line.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UIElements;

public class SkeletonSync : MonoBehaviourPun
{
    private LineRenderer jointure;
    public GameObject attachedTo;

    void Start()
    {
        // The LineRenderer is optional, and without one only the mesh is handled.
        if (GetComponent<LineRenderer>())
        {
            jointure = GetComponent<LineRenderer>();
        }

        if (photonView.IsMine)
        {
            GetComponent<MeshRenderer>().enabled = false;
            if (jointure != null)
            {
                jointure.enabled = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (jointure != null && !photonView.IsMine)
        {
            jointure.SetPosition(0, this.transform.position);
            jointure.SetPosition(1, attachedTo.transform.position);
        }
    }
}
