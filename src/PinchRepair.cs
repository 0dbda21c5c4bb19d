/*
 * Lets a tracked hand or a controller repair damaged cells by holding a pinch or grip on them for
 * repairTime seconds while RepairTool is active. With OVRHand the ray comes from the pointer pose.
 * Otherwise it runs along RepairEffect's negative up axis, under the grip of the controller whose
 * name matches this object. A hit on a DAMAGED object starts the Repair coroutine and its sound,
 * and aiming away stops them. Releasing clears the target so another repair can begin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PinchRepair : MonoBehaviour
{
    public GameObject RepairTool;
    public GameObject RepairEffect;
    public float repairTime = 3.5f;
    public GameObject CurrentDamageObject;
    bool isRepairing;
    /// <summary>
    /// Kept so StopCoroutine can cancel the running timer when the aim or grip is lost.
    /// </summary>
    IEnumerator Repaircoroutine;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (RepairTool.activeSelf){
            if (GetComponent<OVRHand>()){
            RepairEffect.transform.position=GetComponent<OVRHand>().PointerPose.position;
            if (GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index)){
                RepairEffect.GetComponent<ParticleSystem>().Play();
                RaycastHit hit;
                int mask = LayerMask.GetMask("DAMAGED");
                // The ray reaches 0.5 units and tests only the DAMAGED layer; the tag is checked
                // again below.
                if (Physics.Raycast(GetComponent<OVRHand>().PointerPose.position,GetComponent<OVRHand>().PointerPose.forward,out hit,0.5f,mask))
                {
                    if (hit.collider.gameObject.tag=="DAMAGED" && !isRepairing){
                       CurrentDamageObject = hit.collider.gameObject;
                       isRepairing = true;
                       CurrentDamageObject.GetComponent<AudioSource>().Play();
                       Repaircoroutine = Repair();
                       StartCoroutine(Repaircoroutine);
                    }
                }
                else
                {
                    // A missed ray stops the timer and sound but keeps CurrentDamageObject and
                    // isRepairing, so the same pinch cannot start a new repair until it is
                    // released.
                    if (CurrentDamageObject!=null){
                        StopCoroutine(Repaircoroutine);
                        CurrentDamageObject.GetComponent<AudioSource>().Stop();
                    }
                }
            }
            else
            {
                if (CurrentDamageObject!=null){
                    StopCoroutine(Repaircoroutine);
                    CurrentDamageObject.GetComponent<AudioSource>().Stop();
                }
                RepairEffect.GetComponent<ParticleSystem>().Stop();
                CurrentDamageObject=null;
                isRepairing = false;
            }
            }
            else
            {
                RepairEffect.transform.localPosition=new Vector3(0f,0f,0f);
                // && binds tighter than ||, so this reads as the left grip on controller_left or
                // the right grip on controller_right; the 0.9 threshold needs an almost full
                // squeeze.
                if (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger,OVRInput.Controller.LTouch)>0.9f && this.name=="controller_left" ||  OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger,OVRInput.Controller.RTouch)>0.9f && this.name=="controller_right"){
                    RepairEffect.GetComponent<ParticleSystem>().Play();
                    RaycastHit hit;
                    int mask = LayerMask.GetMask("DAMAGED");
                    if (Physics.Raycast(transform.GetComponent<PinchRepair>().RepairEffect.transform.position,-transform.GetComponent<PinchRepair>().RepairEffect.transform.up ,out hit,0.5f,mask))
                    {
                        if (hit.collider.gameObject.tag=="DAMAGED" && !isRepairing){
                           CurrentDamageObject = hit.collider.gameObject;
                           isRepairing = true;
                            CurrentDamageObject.GetComponent<AudioSource>().Play();
                           Repaircoroutine = Repair();
                           StartCoroutine(Repaircoroutine);
                        }
                    }
                    else
                    {
                        if (CurrentDamageObject!=null){
                            StopCoroutine(Repaircoroutine);
                            CurrentDamageObject.GetComponent<AudioSource>().Stop();
                        }
                    }
                }
                else
                {
                    if (CurrentDamageObject!=null){
                        StopCoroutine(Repaircoroutine);
                        CurrentDamageObject.GetComponent<AudioSource>().Stop();
                    }
                    RepairEffect.GetComponent<ParticleSystem>().Stop();
                    CurrentDamageObject=null;
                    isRepairing = false;
                }
            }
        }
    }
   

    IEnumerator Repair()
    {
        // Finishes only if aim and pinch hold for the whole wait; a cancel before the wait ends
        // leaves the cell unchanged.
        yield return new WaitForSeconds(repairTime);
        CurrentDamageObject.GetComponent<DamagedCell>().thisRepaired.SetActive(true);
        CurrentDamageObject.GetComponent<AudioSource>().Stop();
        // Lowers the owning system's state by one and adds 50 life, then lets StateEffect apply
        // the change.
        CurrentDamageObject.GetComponent<DamagedCell>().thisSystem.GetComponent<EnemySystems>().state--;
        CurrentDamageObject.GetComponent<DamagedCell>().thisSystem.GetComponent<EnemySystems>().life+=50;
        CurrentDamageObject.GetComponent<DamagedCell>().thisSystem.GetComponent<EnemySystems>().StateEffect();
        CurrentDamageObject.SetActive(false);
        // isRepairing stays true afterwards, so each pinch or grip repairs at most one cell.
        CurrentDamageObject = null;
    }
}
