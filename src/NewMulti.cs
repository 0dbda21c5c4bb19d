/*
 * Spawns the local networked player after a delay: it shows a launch message, waits 25 seconds,
 * creates "PlayerNetworked" at the origin through Photon, then shows a done message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class NewMulti : MonoBehaviourPun
{   
    void Start()
    {
        StartCoroutine(StartGame()); 
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator StartGame() {
        GameObject.Find("INFOTEXT").GetComponent<UnityEngine.UI.Text>().text = "LANCEMENT !";
        yield return new WaitForSeconds(25f);
        PhotonNetwork.Instantiate("PlayerNetworked", new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 0);
        GameObject.Find("INFOTEXT").GetComponent<UnityEngine.UI.Text>().text = "DONE !";
    }
}
