/*
 * Lets a VR hand press a UI Button by touching its trigger collider. The button's onClick fires
 * only if the button is interactable and not scaled to zero. An optional random GUI sound plays,
 * and a 0.3 s cooldown follows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ButtonToVR : MonoBehaviour
{
    bool canUse = true;
    public bool useGenericGuiSound = true;

    void OnTriggerEnter(Collider other)
    {

        if(GetComponent<UnityEngine.UI.Button>().interactable == true && transform.lossyScale != new Vector3(0, 0, 0))
        {
            if(canUse)
            {
                if(useGenericGuiSound && GameObject.Find("GenericsSounds"))
                {
                    // Random.Range with ints excludes the upper bound, so i is 1, 2 or 3 and picks
                    // GUI1 to GUI3.
                    int i = Random.Range(1, 4);
                    GameObject.Find("GUI"+i).GetComponent<AudioSource>().Play();
                }

                GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

                // Screen-changing buttons and those named NextBtn, PreviousBtn or disconnect skip
                // the cooldown and can fire again at once.
                if(GetComponent<ChangeScreen>() == null && name != "NextBtn" && name != "PreviousBtn" && name != "disconnect")
                {
                    canUse = false;
                    StartCoroutine(changeUsage());
                }
                
            }
            
           
            
            
        }
    }  

    IEnumerator changeUsage()
    {
        yield return new WaitForSeconds(0.3f);
        canUse = true;
    }
}
