/*
 * Keeps the four cargo handles active exactly while the cargo object is active, checking every
 * frame.
 */
using UnityEngine;

public class ShowHandles : MonoBehaviour
{
    public GameObject handleLeft;
    public GameObject handleRight;
    public GameObject handleTop;
    public GameObject handleBottom;

    public GameObject cargo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (cargo.activeSelf)
        {
            handleLeft.SetActive(true);
            handleRight.SetActive(true);
            handleTop.SetActive(true);
            handleBottom.SetActive(true);
        } else
        {
            // The left handle stands in for all four, so the hide calls run only while the handles
            // are shown.
            if (handleLeft.activeSelf)
            {
                handleLeft.SetActive(false);
                handleRight.SetActive(false);
                handleTop.SetActive(false);
                handleBottom.SetActive(false);
            }
        }
    }
}
