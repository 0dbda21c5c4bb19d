/*
 * Mirrors the local player's headset camera and tracked hands onto a networked avatar whose first
 * three children are the head, left hand and right hand. Start caches those children, the scene
 * anchors and every transform under each avatar hand, and it places the owner's copy at the player
 * controller. Each frame the owner copies the head position and, for each avatar hand bone, the
 * position of the tracked bone with the same name.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UIElements;

public class Synchronise : MonoBehaviourPun
{
    public Material invisible;
    private GameObject Cam;
    private GameObject Lft;
    private GameObject Rght;

    private GameObject Scam;
    private GameObject Slft;
    private GameObject Srght;

    private Transform[] SlftParts;
    private Transform[] SrghtParts;
    void Start()
    {
        Cam = GameObject.Find("CenterEyeAnchor");

        Scam = transform.GetChild(0).gameObject;
        Slft = transform.GetChild(1).gameObject;
        Srght = transform.GetChild(2).gameObject;

        Lft = GameObject.Find("LeftHandAnchor").transform.Find("OVRHandPrefab").gameObject;
        Rght = GameObject.Find("RightHandAnchor").transform.Find("OVRHandPrefab").gameObject;

        // GetComponentsInChildren includes the hand root itself, so the root is matched by name
        // too.
        SlftParts = Slft.GetComponentsInChildren<Transform>();
        SrghtParts = Srght.GetComponentsInChildren<Transform>();

        if (photonView.IsMine)
        {
            transform.position = GameObject.Find("OVRPlayerController").gameObject.transform.position;
            transform.rotation = GameObject.Find("OVRPlayerController").gameObject.transform.rotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!photonView.IsMine && PhotonNetwork.IsConnected == true)
        {
            return;
        }

        if (photonView.IsMine)
        {
            Scam.transform.position = Cam.transform.position;
            foreach(Transform t in SlftParts)
            {
                // The tracked hierarchy is rescanned every frame and every bone pair is compared,
                // so the cost grows with the product of both bone counts. Only positions are
                // copied, not rotations.
                foreach (Transform t2 in Lft.GetComponentsInChildren<Transform>())
                {
                    if (t2.gameObject.name == t.name)
                    {
                        t.position = t2.position;
                    }
                }
            }
            foreach (Transform t in SrghtParts)
            {
                foreach (Transform t2 in Rght.GetComponentsInChildren<Transform>())
                {
                    if (t2.gameObject.name == t.name)
                    {
                        t.position = t2.position;
                    }
                }
            }
        }
    }
}
