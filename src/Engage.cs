using UnityEngine;
using UnityEngine.SceneManagement;

public class Engage : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick () {
		GameObject.FindGameObjectWithTag("SYSTEM").GetComponent<SystemBehaviour>().ActivateShip();
		// Depends on this button sitting exactly four levels below the ComScreen component.
		transform.parent.parent.parent.parent.GetComponent<ComScreenbehaviour>().HideActions();
	}
}
