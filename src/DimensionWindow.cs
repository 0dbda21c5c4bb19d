/*
 * Resizes a rectangular frame built from parts under parent when one of its four handles is
 * dragged. OnTriggerStay moves this handle to a hand that grabs it. Update then reads the handle's
 * local position and, according to Poignee, stretches the two edges along the moved axis and
 * slides the opposite edge and its corners to the handle. Finally it rebuilds Texture from the
 * handles PL, PR, PT and PB and recenters those handles. Every part is looked up by name on each
 * frame.
 */
using UnityEngine;

public class DimensionWindow : MonoBehaviour
{
    // Start is called before the first frame update
    public bool isBeingModified=true;

    /// <summary>
    /// Selects which handle this object is: 0 measures against PR on x, 1 against PL on x, 2
    /// against PB on y and 3 against PT on y. Any other value skips the edge updates and only
    /// rebuilds Texture and recenters the handles.
    /// </summary>
    public int Poignee;
    /// <summary>
    /// Its direct children must carry every name passed to Transform.Find below, since each lookup
    /// result is used without a check.
    /// </summary>
    public GameObject parent;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isBeingModified)
        {
            // TOP and BTM span from PR to this handle: the width is the x difference and the
            // centre is the x midpoint. Example: handle x 2 and PR x -1 give scale x 3 at position
            // x 0.5. LFT, TL and BL then take the handle's x and keep their y and z.
            if (Poignee == 0)
            {
                parent.transform.Find("TOP").transform.localScale = new Vector3(transform.localPosition.x - parent.transform.Find("PR").transform.localPosition.x, parent.transform.Find("TOP").transform.localScale.y, parent.transform.Find("TOP").transform.localScale.z);
                parent.transform.Find("BTM").transform.localScale = new Vector3(transform.localPosition.x - parent.transform.Find("PR").transform.localPosition.x, parent.transform.Find("BTM").transform.localScale.y, parent.transform.Find("BTM").transform.localScale.z);
                parent.transform.Find("TOP").transform.localPosition = new Vector3((transform.localPosition.x + parent.transform.Find("PR").transform.localPosition.x) / 2, parent.transform.Find("TOP").transform.localPosition.y, parent.transform.Find("TOP").transform.localPosition.z);
                parent.transform.Find("BTM").transform.localPosition = new Vector3((transform.localPosition.x + parent.transform.Find("PR").transform.localPosition.x) / 2, parent.transform.Find("BTM").transform.localPosition.y, parent.transform.Find("BTM").transform.localPosition.z);
                parent.transform.Find("LFT").transform.localPosition = new Vector3(transform.localPosition.x, parent.transform.Find("LFT").transform.localPosition.y, parent.transform.Find("LFT").transform.localPosition.z);
                parent.transform.Find("TL").transform.localPosition = new Vector3(transform.localPosition.x, parent.transform.Find("TL").transform.localPosition.y, parent.transform.Find("TL").transform.localPosition.z);
                parent.transform.Find("BL").transform.localPosition = new Vector3(transform.localPosition.x, parent.transform.Find("BL").transform.localPosition.y, parent.transform.Find("BL").transform.localPosition.z);
            }
            // Mirror of handle 0 measured against PL, with RGHT, TR and BR following the handle on
            // x.
            if (Poignee == 1)
            {
                parent.transform.Find("TOP").transform.localScale = new Vector3(transform.localPosition.x - parent.transform.Find("PL").transform.localPosition.x, parent.transform.Find("TOP").transform.localScale.y, parent.transform.Find("TOP").transform.localScale.z);
                parent.transform.Find("BTM").transform.localScale = new Vector3(transform.localPosition.x - parent.transform.Find("PL").transform.localPosition.x, parent.transform.Find("BTM").transform.localScale.y, parent.transform.Find("BTM").transform.localScale.z);
                parent.transform.Find("TOP").transform.localPosition = new Vector3((transform.localPosition.x + parent.transform.Find("PL").transform.localPosition.x) / 2, parent.transform.Find("TOP").transform.localPosition.y, parent.transform.Find("TOP").transform.localPosition.z);
                parent.transform.Find("BTM").transform.localPosition = new Vector3((transform.localPosition.x + parent.transform.Find("PL").transform.localPosition.x) / 2, parent.transform.Find("BTM").transform.localPosition.y, parent.transform.Find("BTM").transform.localPosition.z);
                parent.transform.Find("RGHT").transform.localPosition = new Vector3(transform.localPosition.x, parent.transform.Find("RGHT").transform.localPosition.y, parent.transform.Find("RGHT").transform.localPosition.z);
                parent.transform.Find("TR").transform.localPosition = new Vector3(transform.localPosition.x, parent.transform.Find("TR").transform.localPosition.y, parent.transform.Find("TR").transform.localPosition.z);
                parent.transform.Find("BR").transform.localPosition = new Vector3(transform.localPosition.x, parent.transform.Find("BR").transform.localPosition.y, parent.transform.Find("BR").transform.localPosition.z);

            }
            // Vertical case against PB: LFT and RGHT take the height from PB to this handle as y
            // scale and sit at the y midpoint, while TOP, TR and TL move to the handle's y.
            // Example: handle y 1.5 and PB y -0.5 give height 2 and centre 0.5.
            if (Poignee == 2)
            {
                parent.transform.Find("LFT").transform.localScale = new Vector3(parent.transform.Find("LFT").transform.localScale.x, transform.localPosition.y - parent.transform.Find("PB").transform.localPosition.y, parent.transform.Find("RGHT").transform.localScale.z);
                parent.transform.Find("RGHT").transform.localScale = new Vector3(parent.transform.Find("RGHT").transform.localScale.x, transform.localPosition.y - parent.transform.Find("PB").transform.localPosition.y, parent.transform.Find("RGHT").transform.localScale.z);
                parent.transform.Find("LFT").transform.localPosition = new Vector3(parent.transform.Find("LFT").transform.localPosition.x, (transform.localPosition.y + parent.transform.Find("PB").transform.localPosition.y) / 2, parent.transform.Find("LFT").transform.localPosition.z);
                parent.transform.Find("RGHT").transform.localPosition = new Vector3(parent.transform.Find("RGHT").transform.localPosition.x, (transform.localPosition.y + parent.transform.Find("PB").transform.localPosition.y) / 2, parent.transform.Find("RGHT").transform.localPosition.z);
                parent.transform.Find("TOP").transform.localPosition = new Vector3(parent.transform.Find("TOP").transform.localPosition.x, transform.localPosition.y, parent.transform.Find("TOP").transform.localPosition.z);
                parent.transform.Find("TR").transform.localPosition = new Vector3(parent.transform.Find("TR").transform.localPosition.x, transform.localPosition.y, parent.transform.Find("TR").transform.localPosition.z);
                parent.transform.Find("TL").transform.localPosition = new Vector3(parent.transform.Find("TL").transform.localPosition.x, transform.localPosition.y, parent.transform.Find("TL").transform.localPosition.z);
            }
            // Same as handle 2 but measured against PT, moving BTM, BR and BL to the handle's y.
            if (Poignee == 3)
            {
                parent.transform.Find("LFT").transform.localScale = new Vector3(parent.transform.Find("LFT").transform.localScale.x, transform.localPosition.y - parent.transform.Find("PT").transform.localPosition.y, parent.transform.Find("RGHT").transform.localScale.z);
                parent.transform.Find("RGHT").transform.localScale = new Vector3(parent.transform.Find("RGHT").transform.localScale.x, transform.localPosition.y - parent.transform.Find("PT").transform.localPosition.y, parent.transform.Find("RGHT").transform.localScale.z);
                parent.transform.Find("LFT").transform.localPosition = new Vector3(parent.transform.Find("LFT").transform.localPosition.x, (transform.localPosition.y + parent.transform.Find("PT").transform.localPosition.y) / 2, parent.transform.Find("LFT").transform.localPosition.z);
                parent.transform.Find("RGHT").transform.localPosition = new Vector3(parent.transform.Find("RGHT").transform.localPosition.x, (transform.localPosition.y + parent.transform.Find("PT").transform.localPosition.y) / 2, parent.transform.Find("RGHT").transform.localPosition.z);
                parent.transform.Find("BTM").transform.localPosition = new Vector3(parent.transform.Find("BTM").transform.localPosition.x, transform.localPosition.y, parent.transform.Find("BTM").transform.localPosition.z);
                parent.transform.Find("BR").transform.localPosition = new Vector3(parent.transform.Find("BR").transform.localPosition.x, transform.localPosition.y, parent.transform.Find("BR").transform.localPosition.z);
                parent.transform.Find("BL").transform.localPosition = new Vector3(parent.transform.Find("BL").transform.localPosition.x, transform.localPosition.y, parent.transform.Find("BL").transform.localPosition.z);
            }

            // Runs after the edge updates, so Texture uses this frame's handle positions. Its
            // width is PL x minus PR x, its height is PT y minus PB y, its depth is fixed at 0.05,
            // and it is centred on the midpoints at z 0. Example: PL x 2, PR x -1, PT y 1.5 and PB
            // y -0.5 give scale (3, 2, 0.05) at (0.5, 0.5, 0).
            parent.transform.Find("Texture").transform.localScale = new Vector3(parent.transform.Find("PL").transform.localPosition.x - parent.transform.Find("PR").transform.localPosition.x, parent.transform.Find("PT").transform.localPosition.y - parent.transform.Find("PB").transform.localPosition.y, 0.05f);
            parent.transform.Find("Texture").transform.localPosition = new Vector3((parent.transform.Find("PR").transform.localPosition.x + parent.transform.Find("PL").transform.localPosition.x) / 2, (parent.transform.Find("PT").transform.localPosition.y + parent.transform.Find("PB").transform.localPosition.y) / 2,0);

            // PT and PB are recentred on x between PL and PR, then PL and PR on y between PT and
            // PB, so each handle stays mid-edge; all four are flattened to z 0. The PT and PB
            // steps change only x, so the later steps read unchanged heights.
            parent.transform.Find("PT").transform.localPosition = new Vector3((parent.transform.Find("PL").transform.localPosition.x + parent.transform.Find("PR").transform.localPosition.x) / 2, parent.transform.Find("PT").transform.localPosition.y, 0);
            parent.transform.Find("PB").transform.localPosition = new Vector3((parent.transform.Find("PL").transform.localPosition.x + parent.transform.Find("PR").transform.localPosition.x) / 2, parent.transform.Find("PB").transform.localPosition.y, 0);
            parent.transform.Find("PL").transform.localPosition = new Vector3(parent.transform.Find("PL").transform.localPosition.x, (parent.transform.Find("PT").transform.localPosition.y + parent.transform.Find("PB").transform.localPosition.y) / 2, 0);
            parent.transform.Find("PR").transform.localPosition = new Vector3(parent.transform.Find("PR").transform.localPosition.x, (parent.transform.Find("PT").transform.localPosition.y + parent.transform.Find("PB").transform.localPosition.y) / 2, 0);
        }
    }
    void OnTriggerStay(Collider other)
    {
        // A collider without OvrAvatarHand is treated as part of a tracked hand whose
        // great-grandparent may hold OVRHand; the ?. chain stops at a missing parent level.
        if (!other.GetComponent<OvrAvatarHand>())
        {
            if (other.transform.parent?.parent?.parent?.GetComponent<OVRHand>())
            {
                // While the index finger pinches inside the trigger, the handle snaps to the
                // collider's world position on every physics step.
                if (other.transform.parent.parent.parent.GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index))
                {
                    transform.position = other.transform.position;
                }
            }
        }
        else
        {
            if (other.transform.GetComponent<OvrAvatarHand>())
            {
                // For avatar hands the matching Touch controller's grip must be above 0.9, and the
                // collider's name selects the side, so the right grip does not move a left hand's
                // handle.
                if ((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) > 0.9f && other.name == "hand_left") || (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && other.name == "hand_right"))
                {
                    transform.position = other.transform.position;
                }
            }
        }
    }
}
