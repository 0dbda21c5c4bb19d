/*
 * Holds a ship's combat and life-support values and ends the ship when it dies. KillShip branches
 * on IaManager. An enemy ship gives its atomium to the ship tagged PLAYERSHIP, switches ComScreen
 * from combat to cargo, sets each system to state 2 and plays Destruction before being disabled
 * after 15 s. The player ship instead shows GameOver with the cause and loads MainMenu after five
 * seconds. Suffocate is a 0.1 s loop that counts toward death while o2 stays below 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShipStats : MonoBehaviour
{
    public float life = 100;
    public float o2 = 100;
    public int atomium;
    public float shield;
    public float esquive;


    public int installedWeapons;
    public GameObject thisShieldGenerator;
    public List<GameObject> Systems;

    public bool isdead, isSuffocating;
    public float suffocatePercent;
    // Start is called before the first frame update
    void Start()
    {

        // Ships without IaManager start with an empty Systems list; ships with it keep the list
        // they already hold.
        if (!GetComponent<IaManager>())
        {
            Systems = new List<GameObject>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void KillShip(string cause)
    {
        if (GetComponent<IaManager>())
        {
            GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().atomium += atomium;
            GameObject.Find("MNEYSTATS").GetComponent<Text>().text = "ATM: " + GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().atomium;
            GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().combatBtn.SetActive(false);
            GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().cargoBtn.SetActive(true);
            foreach (GameObject i in Systems)
            {
                i.GetComponent<EnemySystems>().life = 0;
                i.GetComponent<EnemySystems>().state = 2;
                i.GetComponent<EnemySystems>().StateEffect();
            }
            StartCoroutine(AnimDeath());
        }
        else
        {
            StartCoroutine(BackToMainMenu(cause));
        }
    }

    IEnumerator BackToMainMenu(string cause)
    {
        // Restricting the camera to the LOADING layer on a solid background hides the scene while
        // GameOver is shown.
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("LOADING");
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        GameObject.Find("GameOver").transform.GetChild(0).Find("DeathBy").GetComponent<Text>().text = cause;
        GameObject.Find("GameOver").transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("MainMenu");
    }

    IEnumerator AnimDeath()
    {
        GetComponent<EnemyShip>().HidePlans();
        GetComponent<Animator>().Play("Destruction");
        yield return new WaitForSeconds(15);
        gameObject.SetActive(false);
    }

    public void StartSuffocating()
    {
        if (!isSuffocating)
        {
            StartCoroutine(Suffocate());
        }
    }

    IEnumerator Suffocate()
    {
        isSuffocating = true;
        yield return new WaitForSeconds(0.1f);
        if (o2 < 10)
        {


            // Each 0.1 s step below 10 oxygen adds 0.4, so death comes after 250 steps, about 25
            // seconds. isdead keeps KillShip from running twice, and once o2 is 10 or more the
            // chain ends and the percent resets to 0.
            suffocatePercent += 0.4f;
            if (suffocatePercent >= 100 && !isdead)
            {
                isdead = true;
                KillShip("DEATH BY SUFFOCATION");
            }
            else
            {

                StartCoroutine(Suffocate());
            }
        }
        else
        {
            isSuffocating = false;
            suffocatePercent = 0;
        }
    }
}
