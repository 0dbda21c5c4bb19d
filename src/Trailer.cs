/*
 * Snaps this object to one of three fixed position and rotation presets when 1, 2 or 3 is pressed.
 */
using UnityEngine;

public class Trailer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The else-if chain applies only the first matching key when several keys go down in the
        // same frame.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            transform.position = new Vector3(-1.03f, 1.18f, 1.03f);
            transform.eulerAngles = new Vector3(-8.22f, 147.16f, 0f);
        } else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            transform.position = new Vector3(0, 1.164f, 1.351f);
            transform.eulerAngles = new Vector3(9.24f, 180.0f, 0f);
        } else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            transform.position = new Vector3(-0.406f, 1.675f, 0.0f);
            transform.eulerAngles = new Vector3(0f, 90.0f, 0f);
        }
    }
}
