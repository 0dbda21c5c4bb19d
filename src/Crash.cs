/*
 * Ends the game when clicked or when F is pressed: plays ShipTravel on SHIP, waits four seconds,
 * limits the view to the LOADING layer, plays the end audio, shows the credits, then loads
 * MainMenu five seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Crash : MonoBehaviour {

	public GameObject credits;
	public GameObject endAudio;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Each press starts a further coroutine alongside any already running.
		if(Input.GetKeyDown(KeyCode.F)){
            OnClick();
        }

		
	}

	public void OnClick () {

		StartCoroutine(GG());
		
	}

	IEnumerator GG(){
		GameObject.Find("SHIP").GetComponent<Animator>().Play("ShipTravel");
		yield return new WaitForSeconds(4.0f);
		GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("LOADING");
		GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		endAudio.GetComponent<AudioSource>().Play();
		credits.SetActive(true);
		credits.transform.SetParent(null);
		yield return new WaitForSeconds(5.0f);
		SceneManager.LoadScene("MainMenu");

	}
}
