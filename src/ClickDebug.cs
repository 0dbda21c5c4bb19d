using UnityEngine;

public class ClickDebug : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.O))
		{
			Debug.Log("DEBUGFIRE");
			this.GetComponent<TurretBehaviour>().Shoot();

		}

	}


}
