/*
 * Five seconds after start, this sets up the scene objects named hand_left, hand_right,
 * controller_left and controller_right for interaction. Each hand gets a PinchTrajectory that
 * points at one of the two trajectory objects. Each hand also gets a small sphere collider and a
 * kinematic rigidbody with gravity off. Each controller gets one repair object as a child at a
 * fixed local pose, plus a PinchRepair that holds that object and its first child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarBehaviour : MonoBehaviour
{
    public GameObject firstTrajectory;
    public GameObject secondTrajectory;
    public GameObject RepairLeft;
    public GameObject RepairRight;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(addScript());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator addScript(){

        // The wait gives the named objects time to appear. GameObject.Find returns null for any
        // object that is still missing or inactive, and the calls below need all four objects.
        yield return new WaitForSeconds(5);

        GameObject l_hand = GameObject.Find("hand_left");
        GameObject r_hand = GameObject.Find("hand_right");
        GameObject l_controller = GameObject.Find("controller_left");
        GameObject r_controller = GameObject.Find("controller_right");
        
        l_hand.AddComponent<PinchTrajectory>();
        l_hand.GetComponent<PinchTrajectory>().trajectory = firstTrajectory;
        l_hand.AddComponent<SphereCollider>();
        l_hand.GetComponent<SphereCollider>().radius = 0.01f;
        // A rigidbody lets this collider report contacts. Because it is kinematic and has gravity
        // off, physics never moves the hand; only its own pose does.
        l_hand.AddComponent<Rigidbody>();
        l_hand.GetComponent<Rigidbody>().useGravity = false;
        l_hand.GetComponent<Rigidbody>().isKinematic = true;
      
        r_hand.AddComponent<PinchTrajectory>();
        r_hand.GetComponent<PinchTrajectory>().trajectory = secondTrajectory;
        r_hand.AddComponent<SphereCollider>();
        r_hand.GetComponent<SphereCollider>().radius = 0.05f;
        r_hand.AddComponent<Rigidbody>();
        r_hand.GetComponent<Rigidbody>().useGravity = false;
        r_hand.GetComponent<Rigidbody>().isKinematic = true;
        
        // The parent is set before the local values, so the pose below is relative to each
        // controller.
        RepairLeft.transform.SetParent(l_controller.transform);
        RepairRight.transform.SetParent(r_controller.transform);
    
    
        RepairLeft.transform.localPosition = new Vector3(0.0157f, 0.0829f, -0.0023f);
        RepairLeft.transform.localEulerAngles = new Vector3(-51.802f, 147.681f, -165.834f);
        RepairLeft.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
      
        RepairRight.transform.localPosition = new Vector3(0.0157f, 0.0829f, -0.0023f);
        RepairRight.transform.localEulerAngles = new Vector3(-51.802f, 147.681f, -165.834f);
        RepairRight.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        l_controller.AddComponent<PinchRepair>();
        r_controller.AddComponent<PinchRepair>();

        l_controller.GetComponent<PinchRepair>().RepairTool = RepairLeft;
        r_controller.GetComponent<PinchRepair>().RepairTool = RepairRight;
      
      
        // GetChild(0) requires each repair object to have at least one child.
        l_controller.GetComponent<PinchRepair>().RepairEffect = RepairLeft.transform.GetChild(0).gameObject;
        r_controller.GetComponent<PinchRepair>().RepairEffect = RepairRight.transform.GetChild(0).gameObject;
    }
}
