/*
 * Swaps UI panels on click: activates newScreen, then deactivates parentScreen.
 */
using UnityEngine;

public class ChangeScreen : MonoBehaviour
{
    public GameObject parentScreen;
    public GameObject newScreen;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnClick()
    {

        newScreen.SetActive(true);
        parentScreen.SetActive(false);

    }
}
