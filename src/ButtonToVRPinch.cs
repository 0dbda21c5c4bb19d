/*
 * Lets a tracked hand's index pinch, or a Touch controller's grip, take a UI Button. The button's
 * onClick fires, and the hand's PinchTrajectory either receives objectToBuild to carry or, for
 * non-building buttons, starts a cable anchored at this button. The same checks run in
 * OnTriggerStay and OnTriggerExit. isAlreadyTaken latches after the first take and nothing in this
 * class clears it. A hand whose PinchTrajectory already has an object cannot take a button.
 */
using UnityEngine;


public class ButtonToVRPinch : MonoBehaviour
{
    public GameObject objectToBuild;
    public bool isBuildingItem = true;
    public bool isAlreadyTaken = false;

    void Start()
    {
        
    }

    void Update()
    {

    }

    void OnTriggerStay(Collider other)
    {
        // Colliders without OvrAvatarHand are treated as hand-tracking bones, whose OVRHand and
        // PinchTrajectory sit on the object three parents up.
        if(other.GetComponent<OvrAvatarHand>() == null && isAlreadyTaken == false)
        {
            // The null-conditional chain stops safely when the hierarchy has fewer than three
            // parents. Only the OVRHand lookup is guarded, so the PinchTrajectory is expected on
            // that same ancestor.
            if(other.transform.parent?.parent?.parent?.GetComponent<OVRHand>() != null && other.transform.parent.parent.parent.GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index) && other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().hasObject == false)
            {
                // Latching here keeps later Stay frames and the Exit callback from taking this
                // button a second time.
                isAlreadyTaken = true;
                GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                

                Debug.Log("HOUZAAA");

                if(isBuildingItem)
                {
                    other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().hasObject = true;
                    other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().build = objectToBuild;
                }
                else
                {
                    // A cable is started only if the hand is not already dragging one. Both ends
                    // begin at this button's position, and cableFrom records this button as the
                    // source.
                    if(other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().cableFrom == null)
                    {
                        other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().cable = cable2.DrawCable(transform.position, transform.position);
                        other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().cableFrom = gameObject;
                    }
                }
            }
        }
        else if(other.GetComponent<OvrAvatarHand>() != null && isAlreadyTaken == false)
        {
            Debug.Log("CONTROLLER");
            // Because && binds tighter than ||, this reads: left grip over 0.9 on hand_left, or
            // right grip over 0.9 on hand_right, and in both cases the hand holds nothing. Here
            // the PinchTrajectory sits on the collider itself.
            if((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) > 0.9f && other.name == "hand_left" || OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && other.name == "hand_right") && other.transform.GetComponent<PinchTrajectory>().hasObject == false)
            {
                isAlreadyTaken = true;
                GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

                Debug.Log("HOUZAAA");

                if(isBuildingItem)
                {
                    other.GetComponent<PinchTrajectory>().hasObject = true;
                    other.GetComponent<PinchTrajectory>().build = objectToBuild;
                }
                else
                {
                    if(other.GetComponent<PinchTrajectory>().cableFrom == null)
                    {
                        other.GetComponent<PinchTrajectory>().cable = cable2.DrawCable(transform.position, transform.position);
                        other.GetComponent<PinchTrajectory>().cableFrom = gameObject;
                    }
                }
            }
        }
        else
        {
            // Reached by any other collider, and also by every collider once the button is already
            // taken.
            Debug.Log("meeeeeeeeeeeeeeeeeeeeeeeeeeeeh");
            Debug.Log(other.name);
        }   
    }

    void OnTriggerExit(Collider other)
    {
        // Repeats the Stay logic, so a pinch or grip still held as the collider leaves also takes
        // the button. Unlike Stay, there is no logging branch for other colliders.
        if(other.GetComponent<OvrAvatarHand>() == null && isAlreadyTaken == false)
        {
            if(other.transform.parent?.parent?.parent?.GetComponent<OVRHand>() != null && other.transform.parent.parent.parent.GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index) && other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().hasObject == false)
            {
                isAlreadyTaken = true;

                GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

                Debug.Log("HOUZAAA");
                
                if(isBuildingItem)
                {
                    other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().hasObject = true;
                    other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().build = objectToBuild;
                }
                else
                {
                    if(other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().cableFrom == null)
                    {
                        other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().cable = cable2.DrawCable(transform.position, transform.position);
                        other.transform.parent.parent.parent.GetComponent<PinchTrajectory>().cableFrom = gameObject;
                    }
                }   
            }
        }
        
        else if(other.GetComponent<OvrAvatarHand>() != null && isAlreadyTaken == false)
        {
            if((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) > 0.9f && other.name == "hand_left" || OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && other.name == "hand_right") && other.transform.GetComponent<PinchTrajectory>().hasObject == false)
            {
                isAlreadyTaken = true;
                GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                
                Debug.Log("HOUZAAA");
                if(isBuildingItem)
                {
                    other.GetComponent<PinchTrajectory>().hasObject = true;
                    other.GetComponent<PinchTrajectory>().build = objectToBuild;
                }
                else
                {
                    if(other.GetComponent<PinchTrajectory>().cableFrom == null)
                    {
                        other.GetComponent<PinchTrajectory>().cable = cable2.DrawCable(transform.position, transform.position);
                        other.GetComponent<PinchTrajectory>().cableFrom = gameObject;
                    }
                }
            }
        }
    }
}
