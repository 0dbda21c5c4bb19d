using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RestYToHMD : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(resetY());
    }

    IEnumerator resetY()
    {
        // The 2-second delay gives the headset time to report a real head height before the object
        // is raised to eye level.
        yield return new WaitForSeconds(2);
        transform.position = new Vector3(transform.position.x, GameObject.Find("CenterEyeAnchor").transform.position.y, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
