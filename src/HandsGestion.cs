/*
 * Chooses each frame between showing the tracked OVRHand models and a fallback avatar. Hands with
 * low tracking confidence are hidden by zero scale, and the avatar appears only when neither hand
 * is tracked. The public tracked flags are recomputed every frame and drive the final block.
 */
using UnityEngine;

public class HandsGestion : MonoBehaviour
{
    public GameObject leftHand;
    public GameObject rightHand;

    public bool isLeftTracked = true;
    public bool isRightTracked = true;


    public GameObject avatar;


    void Start()
    {

    }

    void Update()
    {

        // A hand tracked with low confidence still counts as tracked and is only hidden, so it
        // keeps the avatar hidden.
        if(leftHand.GetComponent<OVRHand>().IsTracked == true && leftHand.GetComponent<OVRHand>().HandConfidence == OVRHand.TrackingConfidence.Low)
        {
            leftHand.transform.localScale = new Vector3(0, 0, 0);

            isLeftTracked = true;

        }
        else if(leftHand.GetComponent<OVRHand>().IsTracked == true)
        {
            leftHand.transform.localScale = new Vector3(1, 1, 1);

            isLeftTracked = true;
        }
        else
        {
            // An untracked hand keeps its previous scale until the final block below sets it.
            isLeftTracked = false;
        }


        if(rightHand.GetComponent<OVRHand>().IsTracked == true && rightHand.GetComponent<OVRHand>().HandConfidence == OVRHand.TrackingConfidence.Low)
        {
            rightHand.transform.localScale = new Vector3(0, 0, 0);

            isRightTracked = true;
                    
        }
        else if(rightHand.GetComponent<OVRHand>().IsTracked == true)
        {
            rightHand.transform.localScale = new Vector3(1, 1, 1);

            isRightTracked = true;
        }
        else
        {
            isRightTracked = false;
        }


        // This block runs last; while either hand is tracked, a hand tracked with low confidence
        // stays hidden and the other hands show at full scale.
        if(isLeftTracked == false && isRightTracked == false)
        {
            // Avatar and hands are never visible together: the avatar is scaled up here while both
            // hands are zeroed, and the other branch zeroes the avatar.
            avatar.transform.localScale = new Vector3(1, 1, 1);
            leftHand.transform.localScale = new Vector3(0, 0, 0);
            rightHand.transform.localScale = new Vector3(0, 0, 0);
        }
        else
        {
            avatar.transform.localScale = new Vector3(0, 0, 0);
            if(leftHand.GetComponent<OVRHand>().HandConfidence != OVRHand.TrackingConfidence.Low)
            {
                leftHand.transform.localScale = new Vector3(1, 1, 1);
            }
            if(rightHand.GetComponent<OVRHand>().HandConfidence != OVRHand.TrackingConfidence.Low)
            {
                rightHand.transform.localScale = new Vector3(1, 1, 1);
            }
        }

    }
    
}
