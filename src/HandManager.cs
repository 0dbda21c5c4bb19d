/*
 * Drives custom controller hand models each frame from Touch input. Index-trigger values curl four
 * finger joints per hand. Grip buttons swap between open and closed hand meshes by scaling them.
 * Each hand's HoverPoint sphere collider is moved and resized from its grip and trigger state.
 * Scene objects are looked up by name until found, so hands that appear after start are picked up
 * later. The primary thumbstick, pushed up or down, also raises or lowers OVRPlayerController.
 */
using UnityEngine;

public class HandManager : MonoBehaviour
{
    public OVRInput.Controller Lftcontroller;
    public OVRInput.Controller Rgtcontroller;

    /// <summary>
    /// These flags are set at the end of Update from the grip buttons, so the HoverPoint code
    /// earlier in Update sees the previous frame's grip state.
    /// </summary>
    private bool isLeftHandClosed;
    private bool isLeftFingerClosed;

    private bool isRightHandClosed;
    private bool isRightFingerClosed;

    /// <summary>
    /// Trigger values run from 0 to 1. The left hand reads the Primary axis and the right hand the
    /// Secondary axis.
    /// </summary>
    private float TriggeredLft;
    private float TriggeredRgt;

    private GameObject F1L;
    private GameObject F2L;
    private GameObject F3L;
    private GameObject F4L;

    private GameObject F1R;
    private GameObject F2R;
    private GameObject F3R;
    private GameObject F4R;

    private GameObject LftHoverPoint;
    private GameObject LeftHand;

    private GameObject RgtHoverPoint;
    private GameObject RightHand;

    void Start()
    {
    }

    void Update()
    {
        TriggeredLft = OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger);
        TriggeredRgt = OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger);

        // Only a full press of exactly 1 counts as a closed finger; a partial pull such as 0.99
        // leaves it open.
        if(TriggeredLft == 1)
        {
            isLeftFingerClosed = true;
        }
        else
        {
            isLeftFingerClosed = false;
        }

        if(TriggeredRgt == 1)
        {
            isRightFingerClosed = true;
        }
        else
        {
            isRightFingerClosed = false;
        }

       if(OVRInput.Get(OVRInput.Button.PrimaryThumbstickUp))
       {
            // Moves at 0.2 units per second in local space, made frame-rate independent by
            // deltaTime. GameObject.Find runs on every frame the stick is held.
            GameObject.Find("OVRPlayerController").transform.localPosition +=  new Vector3(0, 0.2f, 0) * Time.deltaTime;
       }
       else if(OVRInput.Get(OVRInput.Button.PrimaryThumbstickDown))
       {
            GameObject.Find("OVRPlayerController").transform.localPosition -= new Vector3(0, 0.2f, 0) * Time.deltaTime;
       }

       if(OVRInput.Get(OVRInput.Button.Two))
       {
            Debug.Log("TWO!!");
       }

        // While the HoverPoint is unknown, each frame searches for LeftHand and its HoverPoint
        // child. Because of the else-if chain, positioning starts only on the frame after it is
        // found.
        if (LftHoverPoint == null)
        {
            if (GameObject.Find("LeftHand"))
            {
                LeftHand = GameObject.Find("LeftHand");

                GameObject HoverPointObj = (GameObject)LeftHand.transform.Find("HoverPoint").gameObject;
                LftHoverPoint = HoverPointObj;
            }
        }
        else if(LftHoverPoint != null && !isLeftFingerClosed && isLeftHandClosed)
        {
            // Only an open index finger with a closed grip gets the small 0.01 radius at the
            // forward offset. The three other combinations below share one position and the 0.04
            // radius.
            LftHoverPoint.transform.localPosition = new Vector3(0.0301f, 0.04f, 0.0444f);
            LftHoverPoint.GetComponent<SphereCollider>().radius = 0.01f;
        }
        else if(LftHoverPoint != null && isLeftFingerClosed && isLeftHandClosed)
        {
            LftHoverPoint.transform.localPosition = new Vector3(0.0214f, 0.008f, -0.0191f);
            LftHoverPoint.GetComponent<SphereCollider>().radius = 0.04f;
        }
        else if(LftHoverPoint != null && isLeftFingerClosed && !isLeftHandClosed)
        {
            LftHoverPoint.transform.localPosition = new Vector3(0.0214f, 0.008f, -0.0191f);
            LftHoverPoint.GetComponent<SphereCollider>().radius = 0.04f;
        }
        else if(LftHoverPoint != null && !isLeftFingerClosed && !isLeftHandClosed)
        {
            LftHoverPoint.transform.localPosition = new Vector3(0.0214f, 0.008f, -0.0191f);
            LftHoverPoint.GetComponent<SphereCollider>().radius = 0.04f;
        }



        if (RgtHoverPoint == null)
        {
            if (GameObject.Find("RightHand"))
            {

                RightHand = GameObject.Find("RightHand");
                GameObject HoverPointObj = (GameObject)RightHand.transform.Find("HoverPoint").gameObject;

                RgtHoverPoint = HoverPointObj;
            }
        }
        else if(RgtHoverPoint != null && !isRightFingerClosed && isRightHandClosed)
        {
            // Same rules as the left hand, with the right hand's own offsets.
            RgtHoverPoint.transform.localPosition = new Vector3(-0.03203f, 0.04f, 0.0444f);
            RgtHoverPoint.GetComponent<SphereCollider>().radius = 0.01f;
        }
        else if(RgtHoverPoint != null && isRightFingerClosed && isRightHandClosed)
        {
            RgtHoverPoint.transform.localPosition = new Vector3(-0.0221f, 0.0052f, -0.0418f);
            RgtHoverPoint.GetComponent<SphereCollider>().radius = 0.04f;
        }
        else if(RgtHoverPoint != null && isRightFingerClosed && !isRightHandClosed)
        {
            RgtHoverPoint.transform.localPosition = new Vector3(-0.0221f, 0.0052f, -0.0418f);
            RgtHoverPoint.GetComponent<SphereCollider>().radius = 0.04f;
        }
        else if(RgtHoverPoint != null && !isRightFingerClosed && !isRightHandClosed)
        {
            RgtHoverPoint.transform.localPosition = new Vector3(-0.0221f, 0.0052f, -0.0418f);
            RgtHoverPoint.GetComponent<SphereCollider>().radius = 0.04f;
        }

        // Only F1L is checked; once it is found, F2L to F4L are assumed to exist as well.
        if(F1L == null)
        {
            if(GameObject.Find("F1L"))
            {
                F1L = GameObject.Find("F1L");
                F2L = GameObject.Find("F2L");
                F3L = GameObject.Find("F3L");
                F4L = GameObject.Find("F4L");
            }
        }
        else if(F1L != null)
        {
            // Each joint's z angle is a base angle plus the trigger value times a bend, and x and
            // y are kept. For F4L, a trigger of 0 gives -8.770 degrees and a full pull gives
            // -8.770 - 48.246 = -57.016.
            F1L.transform.localEulerAngles = new Vector3(F1L.transform.localEulerAngles.x, F1L.transform.localEulerAngles.y, -123.499f + (TriggeredLft * -5.610f));

            F2L.transform.localEulerAngles = new Vector3(F2L.transform.localEulerAngles.x, F2L.transform.localEulerAngles.y, -27.895f + (TriggeredLft * -17.221f));

            F3L.transform.localEulerAngles = new Vector3(F3L.transform.localEulerAngles.x, F3L.transform.localEulerAngles.y, -21.294f + (TriggeredLft * -35.651f));

            F4L.transform.localEulerAngles = new Vector3(F4L.transform.localEulerAngles.x, F4L.transform.localEulerAngles.y, -8.770f + (TriggeredLft * -48.246f));
        }

        if(F1R == null)
        {
            if(GameObject.Find("F1R"))
            {
                F1R = GameObject.Find("F1R");
                F2R = GameObject.Find("F2R");
                F3R = GameObject.Find("F3R");
                F4R = GameObject.Find("F4R");
            }
        }
        else if(F1R != null)
        {
            // Only F1R differs from its left counterpart in base and bend; at a full pull it sits
            // at 56.501 - 6.646 = 49.855 degrees.
            F1R.transform.localEulerAngles = new Vector3(F1R.transform.localEulerAngles.x, F1R.transform.localEulerAngles.y, 56.501f + (TriggeredRgt * -6.646f));

            F2R.transform.localEulerAngles = new Vector3(F2R.transform.localEulerAngles.x, F2R.transform.localEulerAngles.y, -27.895f + (TriggeredRgt * -17.221f));

            F3R.transform.localEulerAngles = new Vector3(F3R.transform.localEulerAngles.x, F3R.transform.localEulerAngles.y, -21.294f + (TriggeredRgt * -35.651f));

            F4R.transform.localEulerAngles = new Vector3(F4R.transform.localEulerAngles.x, F4R.transform.localEulerAngles.y, -8.770f + (TriggeredRgt * -48.246f));

        }

        // The meshes are hidden by zero scale rather than deactivation, so GameObject.Find, which
        // skips inactive objects, still locates both every frame. LeftHandClosed is expected to
        // exist whenever LeftHandOpen does.
        if(OVRInput.Get(OVRInput.Button.PrimaryHandTrigger) && GameObject.Find("LeftHandOpen"))
        {

            GameObject.Find("LeftHandOpen").transform.localScale = new Vector3(0, 0, 0);
            GameObject.Find("LeftHandClosed").transform.localScale = new Vector3(1, 1, 1);

            isLeftHandClosed = true;

        }
        else if(GameObject.Find("LeftHandOpen"))
        {
            GameObject.Find("LeftHandOpen").transform.localScale = new Vector3(1, 1, 1);
            GameObject.Find("LeftHandClosed").transform.localScale = new Vector3(0, 0, 0);

            isLeftHandClosed = false;

        }


        // The right hand repeats this with the Secondary grip button.
        if(OVRInput.Get(OVRInput.Button.SecondaryHandTrigger) && GameObject.Find("RightHandOpen"))
        {
            GameObject.Find("RightHandOpen").transform.localScale = new Vector3(0, 0, 0);
            GameObject.Find("RightHandClosed").transform.localScale = new Vector3(1, 1, 1);

            isRightHandClosed = true;

            

        }
        else if(GameObject.Find("RightHandOpen"))
        {
            GameObject.Find("RightHandOpen").transform.localScale = new Vector3(1, 1, 1);
            GameObject.Find("RightHandClosed").transform.localScale = new Vector3(0, 0, 0);

            isRightHandClosed = false;

        }
    }
}
