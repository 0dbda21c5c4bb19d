/*
 * Advances a tutorial step once this object's Energy rises above zero: it sets the HUD text, puts
 * nextObj in the cargo and enables the next tutorial object. On the ShieldGenerator it also calls
 * Damage(0) twice and then waits for EnemySystems life to pass 99. It then shows a closing message
 * and returns to MainMenu five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutoConnected : MonoBehaviour
{
    bool isConnected;
    public string txtToChange;
    public BuildBehaviour.BuildObject nextObj;
    public GameObject nextTuto;
    public GameObject cargo;
    int repairStatus;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // isConnected makes this block run once, on the first frame with energy above zero.
        if(!isConnected && GetComponent<Energy>().energy > 0)
        {
            isConnected = true;
            GameObject.Find("HUDTXT").GetComponent<Text>().text = txtToChange;
            // A nextObj with no btn adds nothing to the cargo.
            if(nextObj.btn != null)
            {
                cargo.GetComponent<BuildBehaviour>().inCargo.Add(nextObj);
                cargo.GetComponent<BuildBehaviour>().RefreshPages();
            }
            
            if (nextTuto != null)
            {
                nextTuto.SetActive(true);
            }
            if(name == "ShieldGenerator")
            {
                GetComponent<EnemySystems>().Damage(0);
                GetComponent<EnemySystems>().Damage(0);
                repairStatus = 1;
            }
        }

        if(repairStatus == 1 && GetComponent<EnemySystems>().life > 99)
        {
            GameObject.Find("HUDTXT").GetComponent<Text>().text = "Well, we're good to go! Let's jump to the real world!";
            StartCoroutine(BackToMenu());
        }
    }

    IEnumerator BackToMenu()
    {
        yield return new WaitForSeconds(5);

        SceneManager.LoadScene("MainMenu");
    }

}
