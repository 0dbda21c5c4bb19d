/*
 * Teleport activates the target object, closes the holo display and the strategy view when they
 * are shown by calling their own toggles, and clears the ComScreen actions.
 */
using UnityEngine;
using UnityEngine.Events;

public class TeleportIn : MonoBehaviour
{

	public GameObject ObjectTeleport;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Teleport()
	{
		ObjectTeleport.SetActive(true);
		if(GameObject.Find("showholo").GetComponent<HoloShow>().isShown){
			GameObject.Find("showholo").GetComponent<HoloShow>().OnClick();
		}
		if(GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().isShown){
			GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().showStrat();
		}
		GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().HideActions();


	}
}
