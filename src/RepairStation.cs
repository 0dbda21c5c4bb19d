/*
 * Hands a repair tool to a hand, or takes it back, while the hand is held at this station.
 * OnTriggerStay records the first matching hand in Hand and col, and starts ChangeCharge when the
 * tool and station states allow a transfer. ChangeCharge steps currentCharge by 0.1 every 0.1 s
 * and mirrors it on JL and JR. At 0 the hand's RepairTool is activated and repairEst hidden; at 1
 * the reverse happens. isInContact turns away other contacts until the transfer ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepairStation : MonoBehaviour
{

    public Image JL, JR;
    public GameObject repairEst;
    /// <summary>
    /// Stays between 0 and 1 and is copied directly into the fill of JL and JR.
    /// </summary>
    public float currentCharge = 1;

    public bool isInContact;

    public GameObject Hand, col;

    void Start()
    {
       
    }
    void Update()
    {

    }

    void OnTriggerStay(Collider other)
    {
       
        if (!isInContact)
        {
            
            if (!other.GetComponent<OvrAvatarHand>())
            {
                
                if (other.transform.parent?.parent?.parent?.GetComponent<OVRHand>())
                {
                    isInContact = true;
                    Hand = other.transform.parent.parent.parent.gameObject;
                    col = other.gameObject;
                    // Charging starts only from 0, with repairEst hidden and the tool in hand.
                    // Discharging starts only from 1, with repairEst shown and the hand empty.
                    if (currentCharge == 0 && !repairEst.activeSelf && (other.transform.parent.parent.parent.GetComponent<PinchRepair>().RepairTool.activeSelf))
                    {
                        Debug.Log("AHAHA");
                        StartCoroutine(ChangeCharge(true));

                    }
                    else if (currentCharge == 1 && repairEst.activeSelf && !(other.transform.parent.parent.parent.GetComponent<PinchRepair>().RepairTool.activeSelf))
                    {
                        Debug.Log("BBBB");
                        StartCoroutine(ChangeCharge(false));
                    }
                    else if (!repairEst.activeSelf && !(other.transform.parent.parent.parent.GetComponent<PinchRepair>().RepairTool.activeSelf))
                    {
                        isInContact = false;
                        Hand = null;
                        col = null;

                    }
                }
            }
            else
            {
                isInContact = true;
                if (other.name == "hand_left")
                {
                    // For avatar hands, the object holding PinchRepair is the sibling
                    // controller_left or controller_right under the collider's parent, chosen by
                    // the collider's name.
                    Hand = other.transform.parent.Find("controller_left").gameObject;
                }
                else if (other.name == "hand_right")
                {
                    Hand = other.transform.parent.Find("controller_right").gameObject;
                }
                col = other.gameObject;
                if (currentCharge == 0 && !repairEst.activeSelf && Hand.GetComponent<PinchRepair>().RepairTool.activeSelf)
                {
                    Debug.Log("AHAHA");
                    StartCoroutine(ChangeCharge(true));

                }
                else if (currentCharge == 1 && repairEst.activeSelf && !Hand.GetComponent<PinchRepair>().RepairTool.activeSelf)
                {
                    Debug.Log("BBBB");
                    StartCoroutine(ChangeCharge(false));
                }
                else if (!repairEst.activeSelf && !Hand.GetComponent<PinchRepair>().RepairTool.activeSelf)
                {
                    isInContact = false;
                    Hand = null;
                    col = null;

                }
            }
            
        }

    }

    IEnumerator ChangeCharge(bool isCharging)
    {
        // This wait sets the pace: ten 0.1 steps move the charge from one bound to the other in
        // about one second.
        yield return new WaitForSeconds(0.1f);
        if(Hand != null)
        {
            // If the collider moves more than 0.2 from the station, the transfer is abandoned. The
            // charge returns to 0 if the tool is still in hand, or to 1 otherwise, and Hand is
            // cleared, so the stepping below is skipped.
            if (Vector3.Distance(col.transform.position, transform.position) > 0.2f)
            {
                if (Hand.GetComponent<PinchRepair>().RepairTool.activeSelf)
                {
                    currentCharge = 0;
                }
                else
                {
                    currentCharge = 1;
                }



                JL.fillAmount = currentCharge;
                JR.fillAmount = currentCharge;
                Debug.Log("EXIT");
                isInContact = false;
                Hand = null;
                col = null;
            }
        }


        if (Hand != null)
        {


            if (isCharging)
            {
                
                Debug.Log("CHARGE");
                // Repeated 0.1 steps need not land exactly on a bound, so a value that reaches or
                // passes one is snapped to it on the next step, letting the equality tests below
                // match.
                if (currentCharge < 1)
                {
                    currentCharge += 0.1f;
                }
                else
                {
                    currentCharge = 1;
                }
            }
            else
            {
                Debug.Log("DECHARGE");
                if (currentCharge > 0)
                {
                    currentCharge -= 0.1f;
                }
                else
                {
                    currentCharge = 0;
                }
            }
            JL.fillAmount = currentCharge;
            JR.fillAmount = currentCharge;
            // Each in-range step schedules the next one. At a bound the tool and repairEst swap
            // visibility and the station is freed for a new contact.
            if (isInContact && currentCharge != 0 && currentCharge != 1)
            {
                StartCoroutine(ChangeCharge(isCharging));
            }
            else if (isInContact && currentCharge == 0 && Hand != null)
            {
                Hand.GetComponent<PinchRepair>().RepairTool.SetActive(true);
                repairEst.SetActive(false);
                isInContact = false;
                Hand = null;
                col = null;
            }
            else if (isInContact && currentCharge == 1 && Hand != null)
            {
                Hand.GetComponent<PinchRepair>().RepairTool.SetActive(false);
                repairEst.SetActive(true);
                isInContact = false;
                Hand = null;
                col = null;
            }
        }

    }


}
