using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuLoad : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(EndLoad());
    }

    // Update is called once per frame
    void Update()
    {

    }
    IEnumerator EndLoad()
    {
        // Waits a fixed 5 seconds rather than for any load event, then restores the full culling
        // mask and skybox.
        yield return new WaitForSeconds(5);
        GameObject.Find("LoadingScreen").SetActive(false);
        // A mask of -1 sets every bit, so all layers render again.
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = -1;
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
    }
}
