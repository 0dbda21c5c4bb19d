/*
 * Decides what the new-game button does. The first time, from the object named NGBTN while
 * conseils is hidden, it hands over to ChangeScreen and hides itself. Otherwise it records the
 * tutorial as played and loads the Game scene behind a loading view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LaunchGame : MonoBehaviour
{
    public GameObject conseils;
    void Start()
    {
       
    }

    public void Launch()
    {
        // Only the key's presence counts; the stored "true" value is never read.
        bool hasPlayedTuto = PlayerPrefs.HasKey("hasPlayedTuto");
        bool areConseilsActive = conseils.activeSelf;
        bool isNgbtn = this.gameObject.name == "NGBTN";

        if(!hasPlayedTuto && !areConseilsActive && isNgbtn)
        {
            base.GetComponent<ChangeScreen>().OnClick();
            this.gameObject.SetActive(false);
        } 
        else
        {
            PlayerPrefs.SetString("hasPlayedTuto", "true");
            PlayerPrefs.Save();
            GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("LOADING");
            GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            SceneManager.LoadScene("Game");
        }
    }
}
