/*
 * Stores the WallsMode choice in PlayerPrefs and shows it on two buttons, GURADIANW and GURADIANB:
 * the chosen one gets the brighter teal and the other the darker one. Start restores the colours
 * from a saved value, and setGuardian saves a new value before recolouring.
 */
using UnityEngine;
using UnityEngine.UI;
using Oculus.Platform;

public class SetGuardianMode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // With no saved key, the colours set in the scene stay as they are.
        if (PlayerPrefs.HasKey("WallsMode"))
        {
            if (PlayerPrefs.GetString("WallsMode") == "Walls")
            {
                GameObject.Find("GURADIANW").GetComponent<Image>().color = new Color(0, 166f / 255, 162f / 255);
                GameObject.Find("GURADIANB").GetComponent<Image>().color = new Color(0, 106f / 255, 103f / 255);

            }
            else
            {
                GameObject.Find("GURADIANB").GetComponent<Image>().color = new Color(0, 166f / 255, 162f / 255);
                GameObject.Find("GURADIANW").GetComponent<Image>().color = new Color(0, 106f / 255, 103f / 255);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setGuardian(string mode)
    {
        PlayerPrefs.SetString("WallsMode", mode);
        PlayerPrefs.Save();

        // Any mode other than "Walls" highlights GURADIANB, so an unknown string counts as the
        // other mode.
        if (mode == "Walls")
        {
            {
                GameObject.Find("GURADIANW").GetComponent<Image>().color = new Color(0, 166f / 255, 162f / 255);
                GameObject.Find("GURADIANB").GetComponent<Image>().color = new Color(0, 106f / 255, 103f / 255);

            }
            
        }
        else
        {
            GameObject.Find("GURADIANB").GetComponent<Image>().color = new Color(0, 166f / 255, 162f / 255);
            GameObject.Find("GURADIANW").GetComponent<Image>().color = new Color(0, 106f / 255, 103f / 255);
        }
    }
}
