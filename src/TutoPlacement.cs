/*
 * Places the tutorial stations around the player's play area once, 5.5 seconds after start, and
 * records in PlayerPrefs that the tutorial has been played. Eight points come from the play-area
 * size, or from a 3 by 3 fallback when no boundary is configured. The com screen and stations F1
 * to F5 are moved onto these points, and F2 to F5 are then deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutoPlacement : MonoBehaviour
{
    Vector3[] positions;
    void Start()
    {
        positions = new Vector3[8];        
        StartCoroutine(PlaceObjects());
        // Save writes the flag to disk at once instead of waiting for quit.
        PlayerPrefs.SetString("hasPlayedTuto", "true");
        PlayerPrefs.Save();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator PlaceObjects() {
        yield return new WaitForSeconds(5.5f);
        if(OVRManager.boundary.GetConfigured()) {
            Vector3 totalDimension = OVRManager.boundary.GetDimensions(OVRBoundary.BoundaryType.PlayArea);

            // Points sit at height 1, a quarter and a half of the width and depth from the centre;
            // with the 3 by 3 fallback, positions[0] is (0.75, 1, 1.5) and positions[4] is (1.5,
            // 1, 0.75).
            positions[0] = new Vector3(totalDimension.x/4,1, totalDimension.z/2);
            positions[1] = new Vector3(-totalDimension.x/4,1, totalDimension.z/2);
            positions[2] = new Vector3(totalDimension.x/4,1, -totalDimension.z/2);
            positions[3] = new Vector3(-totalDimension.x/4,1, -totalDimension.z/2);
            positions[4] = new Vector3(totalDimension.x/2,1, totalDimension.z/4);
            positions[5] = new Vector3(totalDimension.x/2,1, -totalDimension.z/4);
            positions[6] = new Vector3(-totalDimension.x/2,1, totalDimension.z/4);
            positions[7] = new Vector3(-totalDimension.x/2,1, -totalDimension.z/4);
        } else {
            Vector3 totalDimension = new Vector3(3f,0f,3f);

            positions[0] = new Vector3(totalDimension.x/4,1, totalDimension.z/2);
            positions[1] = new Vector3(-totalDimension.x/4,1, totalDimension.z/2);
            positions[2] = new Vector3(totalDimension.x/4,1, -totalDimension.z/2);
            positions[3] = new Vector3(-totalDimension.x/4,1, -totalDimension.z/2);
            positions[4] = new Vector3(totalDimension.x/2,1, totalDimension.z/4);
            positions[5] = new Vector3(totalDimension.x/2,1, -totalDimension.z/4);
            positions[6] = new Vector3(-totalDimension.x/2,1, totalDimension.z/4);
            positions[7] = new Vector3(-totalDimension.x/2,1, -totalDimension.z/4);
        }

        // The screen and F5 take the eye anchor's height instead of 1, so they sit at eye level.
        GameObject.Find("ComScreen").transform.position = new Vector3(positions[0].x, GameObject.Find("CenterEyeAnchor").transform.position.y , positions[0].z);
        GameObject.Find("F1").transform.position = positions[3];
        GameObject.Find("F2").transform.position = positions[2] - new Vector3(0, 1.0604f, -0.336f);
        // Each station is moved before it is deactivated, because GameObject.Find only returns
        // active objects and would not find it afterwards.
        GameObject.Find("F2").SetActive(false);
        GameObject.Find("F3").transform.position = positions[4];
        GameObject.Find("F3").SetActive(false);
        GameObject.Find("F4").transform.position = positions[5];
        GameObject.Find("F4").SetActive(false);
        GameObject.Find("F5").transform.position = new Vector3(positions[1].x, GameObject.Find("CenterEyeAnchor").transform.position.y , positions[1].z);
        GameObject.Find("F5").SetActive(false);
    }
}
