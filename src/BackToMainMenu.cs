/*
 * On click, limits the CenterEyeAnchor camera to the LOADING layer over a solid colour, shows and
 * unparents the credits, then loads MainMenu five seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class BackToMainMenu : MonoBehaviour {

	public GameObject credits;

	public void OnClick () {

		StartCoroutine(GG());
		
	}

	IEnumerator GG(){
		GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("LOADING");
		GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		credits.SetActive(true);
		credits.transform.SetParent(null);
		yield return new WaitForSeconds(5.0f);
		SceneManager.LoadScene("MainMenu");

	}

}
