/*
 * Switches the CenterEyeAnchor camera to render only the LOADING layer over a solid colour, then
 * loads the scene whose name is passed to GoToScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class ChangeScene : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GoToScene(string Scene)
    {
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("LOADING");
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        SceneManager.LoadScene(Scene);
    }
}
