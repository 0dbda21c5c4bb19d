/*
 * At start, if the Oculus guardian boundary is configured, spawns myPrefab at each play-area
 * boundary point and writes the points into the Text on the Bnd object; otherwise it shows NO
 * BOUNDARIES!. Update only logs while button Two is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class calibration : MonoBehaviour {

    public GameObject myPrefab;

    // Use this for initialization
    void Start () {
        GenerateWalls();
    }
	
	// Update is called once per frame
	void Update () {
        if(OVRInput.Get(OVRInput.Button.Two))
        {
            Debug.Log("B");
        }
	}

    private void GenerateWalls()
    {
        string text;
        text = "";
        if (OVRManager.boundary.GetConfigured())
        {
            Vector3[] geometryPoints = OVRManager.boundary.GetGeometry(OVRBoundary.BoundaryType.PlayArea);

            int pointAmount = geometryPoints.Length;

            Debug.Log(pointAmount.ToString());

            foreach (var point in geometryPoints)
            {
                // Points are concatenated with no separator between them.
                text += "point " + point;
                Debug.Log("point " + point);
                Instantiate(myPrefab, point, Quaternion.identity);
            }
        }
        else
        {
            text = "NO BOUNDARIES!";
        }

        GameObject.Find("Bnd").GetComponent<Text>().text = text;
    }
}
