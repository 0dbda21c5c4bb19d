/*
 * Shows only the LOADING layer on the CenterEyeAnchor camera over a solid colour, then loads the
 * MainMenu scene when OnClick is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadMainMenu : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("LOADING");
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        SceneManager.LoadScene("MainMenu");
    }
}
