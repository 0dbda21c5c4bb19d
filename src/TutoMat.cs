/*
 * Runs one tutorial step in which a held object must be released over a target zone. Each frame it
 * polls either tracked hands, when LocalAvatar is at zero scale, or controllers. While a hand
 * holds something and pinches or grips, a ray on the TUTO layer decides whether the object snaps
 * to positionLock and the zone tint turns to inColor. On release, the tint left from the last held
 * frame decides the outcome. A hit sets the HUD text, adds the next cargo item, opens the next
 * step and hides this one; a miss calls BuildBehaviour.Undo.
 */
using UnityEngine;

public class TutoMat: MonoBehaviour
{
    public Material material;
    public PinchTrajectory[] hands;
    public GameObject thisObject;
    /// <summary>
    /// The object taken from the current hand; non-null means a hold is in progress.
    /// </summary>
    private GameObject build;
    public GameObject cargo;
    public string txtToChange;

    /// <summary>
    /// A default entry with a null btn means this step adds no new cargo item.
    /// </summary>
    public BuildBehaviour.BuildObject nextObj;
    public GameObject nextTuto;
    /// <summary>
    /// The hand that started the hold; only its release ends the hold.
    /// </summary>
    private PinchTrajectory currentHand;
    /// <summary>
    /// The tint while the ray misses the zone, and inColor while it hits; the material's current
    /// tint is read back at release as the hit state.
    /// </summary>
    private Color outColor;
    private Color inColor;
    private GameObject av;
    public GameObject positionLock;
    /// <summary>
    /// Controller hands, found by name once they exist in the scene.
    /// </summary>
    PinchTrajectory[] controls;
    void Start()
    {
        outColor = new Color(0f , 250f / 255f, 1f, 9f/255f);
        inColor = new Color(0f, 1f, 25f / 255f, 9f / 255f);
        material.SetColor("_TintColor", outColor);
        av = GameObject.Find("LocalAvatar");
        controls = new PinchTrajectory[2];
    }

    // Update is called once per frame
    void Update()
    {
        // Zero avatar scale selects the hand-tracking branch; any other scale selects controllers.
        if (av.transform.localScale == new Vector3(0, 0, 0))
        {
            foreach (PinchTrajectory hand in hands)
            {
                if (hand.GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index) && hand.build != null)
                {
                    currentHand = hand;

                    build = hand.build;
                    RaycastHit hit;
                    int layerMask = LayerMask.GetMask("TUTO");
                    // The ray starts at the pinch pointer pose and reaches up to 718 units,
                    // hitting only colliders on the TUTO layer.
                    if (Physics.Raycast(hand.GetComponent<OVRHand>().PointerPose.position, hand.GetComponent<OVRHand>().PointerPose.forward, out hit, 718, layerMask))
                    {
                        material.SetColor("_TintColor", inColor);
                        // Snapping on every frame that hits keeps the held object locked to the
                        // target while it is aimed there.
                        build.transform.position = positionLock.transform.position;
                        build.transform.eulerAngles = positionLock.transform.eulerAngles;
                    }
                    else
                    {
                        material.SetColor("_TintColor", outColor);
                    }
                }
                else if (build != null && hand.build == null && currentHand == hand)
                {
                    // A release is when the hand's build has been cleared (BuildBehaviour.Build
                    // does this) and this is the hand that began the hold.
                    if (material.GetColor("_TintColor") == inColor)
                    {
                        build.transform.position = positionLock.transform.position;
                        build.transform.eulerAngles = positionLock.transform.eulerAngles;

                        GameObject.Find("HUDTXT").GetComponent<UnityEngine.UI.Text>().text = txtToChange;
                        if (nextObj.btn != null)
                        {
                            cargo.GetComponent<BuildBehaviour>().inCargo.Add(nextObj);
                            cargo.GetComponent<BuildBehaviour>().RefreshPages();
                        }
                        if (nextTuto != null)
                        {
                            nextTuto.SetActive(true);
                        }
                        material.SetColor("_TintColor", outColor);
                        thisObject.SetActive(false);
                    }
                    else
                    {
                        // Released away from the target, so the most recent placement goes back to
                        // cargo.
                        cargo.GetComponent<BuildBehaviour>().Undo();
                    }

                    build = null;
                }

            }
        }
        else
        {
            // The lookup repeats each frame until it succeeds, since GameObject.Find returns null
            // until the object exists and is active.
            if(controls[0]==null && GameObject.Find("hand_left")) {
               controls[0] = GameObject.Find("hand_left").GetComponent<PinchTrajectory>();
            }
            if(controls[1]==null && GameObject.Find("hand_right")) {
               controls[1] = GameObject.Find("hand_right").GetComponent<PinchTrajectory>();
            }
            if(controls[0]!=null && controls[1]!=null) {
                
                foreach (PinchTrajectory hand in controls)
                {
                    // The left trigger only counts for hand_left and the right one for hand_right;
                    // a value above 0.9 needs an almost full squeeze.
                    if(((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) > 0.9f && hand.name=="hand_left") ||
                    (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && hand.name=="hand_right")) && hand.build != null)
                    {
                        currentHand = hand;

                        build = hand.build;
                        RaycastHit hit;
                        int layerMask = LayerMask.GetMask("TUTO");
                        // Controllers aim along the hand object's own forward axis instead of a
                        // pointer pose.
                        if (Physics.Raycast(hand.transform.position, hand.gameObject.transform.forward, out hit, 718, layerMask))
                        {
                            material.SetColor("_TintColor", inColor);
                            build.transform.position = positionLock.transform.position;
                            build.transform.eulerAngles = positionLock.transform.eulerAngles;
                        }
                        else
                        {
                            material.SetColor("_TintColor", outColor);
                        }
                    }
                    else if (build != null && hand.build == null && currentHand == hand)
                    {
                        // Same hit-or-Undo outcome as in the hand-tracking branch.
                        if (material.GetColor("_TintColor") == inColor)
                        {
                            build.transform.position = positionLock.transform.position;
                            build.transform.eulerAngles = positionLock.transform.eulerAngles;

                            GameObject.Find("HUDTXT").GetComponent<UnityEngine.UI.Text>().text = txtToChange;
                            if (nextObj.btn != null)
                            {
                                cargo.GetComponent<BuildBehaviour>().inCargo.Add(nextObj);
                                cargo.GetComponent<BuildBehaviour>().RefreshPages();
                            }
                            if (nextTuto != null)
                            {
                                nextTuto.SetActive(true);
                            }
                            material.SetColor("_TintColor", outColor);
                            thisObject.SetActive(false);
                        }
                        else
                        {
                            cargo.GetComponent<BuildBehaviour>().Undo();
                        }

                        build = null;
                    }
                }
            }
        }
    }
}
