/*
 * Shows txt for four seconds per click, restarting the four seconds if it is clicked again while
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ShowCombatCom : MonoBehaviour
{
    // Start is called before the first frame update
    private IEnumerator showEdit;
    public GameObject txt;
    bool isCouroutineRunning;
    private void Start()
    {
        showEdit = ShowCombatEdit();
    }

    public void OnClick()
    {
        if (isCouroutineRunning)
        {
            // Starting the stopped iterator again would resume it mid-wait, so a fresh one is
            // created to restart the full four seconds.
            StopCoroutine(showEdit);
            isCouroutineRunning = false;
            showEdit = ShowCombatEdit();
        }

        StartCoroutine(showEdit);
    }

    IEnumerator ShowCombatEdit()
    {
        isCouroutineRunning = true;
        txt.transform.localScale = new Vector3(0.0005f, 0.0005f, 0.0005f);
        yield return new WaitForSeconds(4);
        txt.transform.localScale = new Vector3(0, 0, 0);
        isCouroutineRunning = false;
        // A completed iterator has nothing left to run, so the next click needs a new one.
        showEdit = ShowCombatEdit();
    }
}
