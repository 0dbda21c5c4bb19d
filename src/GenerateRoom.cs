/*
 * Builds the physical room around the player when the scene starts. A coroutine chooses a wall
 * mode, waits five seconds, then reads the headset boundary. In "Walls" mode it builds a mesh
 * along the outer boundary; otherwise it scales a box to the play area. Without a configured
 * boundary it uses a 3 by 3 box. Outside the "Tuto" scene it also places the weapon mounts and the
 * start screen from the play-area size, and after one more second it hides the loading screen and
 * restores the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenerateRoom : MonoBehaviour
{
    /// <summary>
    /// "Walls" selects the boundary mesh; every other value produces the box.
    /// </summary>
    private string mode = "";
    public GameObject myPrefab;
    public GameObject box;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GenerateWalls());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator GenerateWalls()
    {
        // The "Tuto" scene always uses the box; elsewhere the saved WallsMode is used when
        // present.
        if (PlayerPrefs.HasKey("WallsMode") && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Tuto")
        {
            mode = PlayerPrefs.GetString("WallsMode");
            Debug.Log(mode);
        }
        else
        {
            mode = "Box";
        }
        Vector3[] points = new Vector3[4];
        points[0] = new Vector3(-1f, 0f, -1f);
        points[1] = new Vector3(-1f, 0f, 1f);
        points[2] = new Vector3(1f, 0f, 1f);
        points[3] = new Vector3(1f, 0f, -1f);

        Vector3[] rev_point = new Vector3[5];
        for (int i = 4, j =0; i > 0; i--, j++)
        {
            rev_point[i] = points[j];
        }
        // Boundary data is read only after this delay.
        yield return new WaitForSeconds(5f);
        // Reports whether a boundary has been set up on the headset.
        if (OVRManager.boundary.GetConfigured())
        {
            if (mode == "Walls")
            {
                Vector3[] point = OVRManager.boundary.GetGeometry(OVRBoundary.BoundaryType.OuterBoundary);
                Vector3[] rev_point2 = new Vector3[point.Length];
                // Copies the boundary in reverse order.
                for (int i = point.Length - 1, j = 0; i >= 0; i--, j++)
                {
                    // j counts up while i counts down, so point[0] ends in the last slot and the
                    // last point lands in slot 0.
                    rev_point2[i] = point[j];
                }
                

                // isInRift decides whether the mesh gets the boundary in its own order or
                // reversed.
                if (GetComponent<MeshGeneration>().isInRift)
                {
                    GetComponent<MeshGeneration>().GenerateShipMesh(point);
                }
                else
                {
                    GetComponent<MeshGeneration>().GenerateShipMesh(rev_point2);
                }
            }
            else
            {
                // Only x and z are used: width and depth of the play area.
                Vector3 dimension = OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea);

                box.SetActive(true);
                // Children 0 and 1 are scaled to the play-area footprint with height 3 and centred
                // at height 1.25.
                box.transform.GetChild(0).localScale = new Vector3(dimension.x, 3, dimension.z);
                box.transform.GetChild(0).localPosition = new Vector3(0, 1.25f, 0);

                box.transform.GetChild(1).localScale = new Vector3(dimension.x, 3, dimension.z);
                box.transform.GetChild(1).localPosition = new Vector3(0, 1.25f, 0);

                // Children 2 to 5 are 0.01-thick colliders, 2 high, placed at plus and minus half
                // the width and depth. A 3 m wide area puts the side walls at x = ±1.5.
                box.transform.GetChild(2).GetComponent<BoxCollider>().size = new Vector3(0.01f, 2, dimension.z);
                box.transform.GetChild(2).localPosition = new Vector3(dimension.x / 2, 1.25f, 0);

                box.transform.GetChild(3).GetComponent<BoxCollider>().size = new Vector3(0.01f, 2, dimension.z);
                box.transform.GetChild(3).localPosition = new Vector3(-dimension.x / 2, 1.25f, 0);

                box.transform.GetChild(4).GetComponent<BoxCollider>().size = new Vector3(dimension.x, 2, 0.01f);
                box.transform.GetChild(4).localPosition = new Vector3(0, 1.25f, dimension.z / 2);

                box.transform.GetChild(5).GetComponent<BoxCollider>().size = new Vector3(dimension.x, 2, 0.01f);
                box.transform.GetChild(5).localPosition = new Vector3(0, 1.25f, -dimension.z / 2);
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Tuto")
            {
                // Mounts "1" to "4" sit 0.5 m in from the two +z corners. Mounts 1 and 2 are at
                // height 2.71 and mounts 3 and 4 at -0.21; odd numbers are on +x and even numbers
                // on -x.
                GameObject.Find("InstallationWeapons").transform.Find("1").transform.position = new Vector3(OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).x / 2 - 0.5f, 2.71f, OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).z / 2 - 0.5f);
                GameObject.Find("InstallationWeapons").transform.Find("2").transform.position = new Vector3(-(OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).x / 2) + 0.5f, 2.71f, OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).z / 2 - 0.5f);
                GameObject.Find("InstallationWeapons").transform.Find("3").transform.position = new Vector3(OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).x / 2 - 0.5f, -0.21f, OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).z / 2 - 0.5f);
                GameObject.Find("InstallationWeapons").transform.Find("4").transform.position = new Vector3(-(OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).x / 2) + 0.5f, -0.21f, OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).z / 2 - 0.5f);

                // The start screen goes 0.13 m inside the -z edge.
                GameObject.Find("InitScreen").transform.position = new Vector3(0, -0.2f, -(OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea).z / 2) + 0.13f);
            }

        }
        else
        {
            // Fallback footprint of 3 by 3 when no boundary is configured.
            Vector3 dimension = new Vector3(3, 0, 3);

            box.SetActive(true);
            box.transform.GetChild(0).localScale = new Vector3(dimension.x, 3, dimension.z);
            box.transform.GetChild(0).localPosition = new Vector3(0, 1.25f, 0);

            box.transform.GetChild(1).localScale = new Vector3(dimension.x, 3, dimension.z);
            box.transform.GetChild(1).localPosition = new Vector3(0, 1.25f, 0);

            box.transform.GetChild(2).GetComponent<BoxCollider>().size = new Vector3(0.01f, 2, dimension.z);
            box.transform.GetChild(2).localPosition = new Vector3(dimension.x / 2, 1.25f, 0);

            box.transform.GetChild(3).GetComponent<BoxCollider>().size = new Vector3(0.01f, 2, dimension.z);
            box.transform.GetChild(3).localPosition = new Vector3(-dimension.x / 2, 1.25f, 0);

            box.transform.GetChild(4).GetComponent<BoxCollider>().size = new Vector3(dimension.x, 2, 0.01f);
            box.transform.GetChild(4).localPosition = new Vector3(0, 1.25f, dimension.z / 2);

            box.transform.GetChild(5).GetComponent<BoxCollider>().size = new Vector3(dimension.x, 2, 0.01f);
            box.transform.GetChild(5).localPosition = new Vector3(0, 1.25f, -dimension.z / 2);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Tuto")
            {
                // -1.37 is what the boundary formula gives for a depth of 3: -(3/2) + 0.13.
                GameObject.Find("InitScreen").transform.position = new Vector3(0, -0.2f, -1.37f);
            }
        }

        yield return new WaitForSeconds(1f);
        GameObject.Find("LoadingScreen").SetActive(false);
        // A mask of -1 turns on every layer, and the skybox replaces the previous clear mode.
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().cullingMask = -1;
        GameObject.Find("CenterEyeAnchor").GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
    }
    
}
