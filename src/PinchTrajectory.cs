/*
 * Lets a tracked hand or a Touch controller, once per frame, aim a held object at a WALL surface
 * and drop it there, or drag a cable from a source to a PRISE socket. With isController false, the
 * OVRHand index pinch drives everything and aim comes from PointerPose. With it true, the hand
 * trigger of the controller matching this object's name drives it and aim comes from this
 * transform. While held, a ray moves the trajectory line, the build pose and the cable end. On
 * release the build is committed to the ship and the cargo, or the cable is wired into the
 * EnergyRepartition panel and the socket's Energy, with hasObject, build, cableFrom and cableTo
 * carrying that state between frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PinchTrajectory : MonoBehaviour
{
    /// <summary>
    /// Chooses the input path in Update: false uses OVRHand pinch and PointerPose, true uses the
    /// Touch hand trigger and this transform.
    /// </summary>
    public bool isController = true;
    /// <summary>
    /// Its LineRenderer uses two points: the start at the aim origin and the end at the hit, or 20
    /// units ahead. Both are moved to (-5,-5,-5) on release.
    /// </summary>
    public GameObject trajectory;
    /// <summary>
    /// While true, the build follows the aim each frame; release clears it, which ends placement.
    /// </summary>
    public bool hasObject = false;
    public GameObject build;
    /// <summary>
    /// Source end of a cable being dragged. Its name is parsed as a 1-based panel index, so a
    /// source named "2" maps to panels[1] of its parent's EnergyRepartition.
    /// </summary>
    public GameObject cableFrom;
    /// <summary>
    /// Socket last aimed at while dragging; it is cleared when the aim hits a wall and after a
    /// connection is made.
    /// </summary>
    public GameObject cableTo;
    public cable2.cable cable;
    /// <summary>
    /// Surface normal from the latest wall hit, used to turn the build.
    /// </summary>
    Vector3 angles;

    /// <summary>
    /// Pose from the last frame the ray met a wall. Release restores it, so the build ends at the
    /// last valid wall spot even if the final aim missed.
    /// </summary>
    public Vector3 lastValidPosition;
    public Quaternion lastValidQ;
    public Vector3 lastValidRotation;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Hand-tracking path; every read below comes from this object's OVRHand.
        if(!isController)
        {
            // Pinching while holding: cast from the pointer pose each frame and move the build
            // onto the wall it hits.
            if (hasObject && GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index))
            {
                trajectory.GetComponent<LineRenderer>().SetPosition(0, GetComponent<OVRHand>().PointerPose.position);
                // Default end point 20 units along the pointer, left in place when the ray hits
                // nothing.
                trajectory.GetComponent<LineRenderer>().SetPosition(1, GetComponent<OVRHand>().PointerPose.forward * 20 + GetComponent<OVRHand>().PointerPose.position);

                RaycastHit hit;
                int layerMask = LayerMask.GetMask("WALL");
                // Only WALL-layer colliders up to 718 units away can be hit, and the tag check
                // below also requires the WALL tag.
                if (Physics.Raycast(GetComponent<OVRHand>().PointerPose.position, GetComponent<OVRHand>().PointerPose.forward, out hit, 718, layerMask))
                {

                    if (hit.collider.gameObject.tag == "WALL")
                    {
                        trajectory.GetComponent<LineRenderer>().SetPosition(1, hit.point);
                        angles = hit.normal;
                        Debug.Log("NORMAL / " + angles);
                        // GetPosition(1) is the hit point just written above.
                        build.transform.position = trajectory.GetComponent<LineRenderer>().GetPosition(1);
                        build.transform.localScale = new Vector3(1, 1, 1);
                        // FromToRotation turns local left onto the wall normal. The next line
                        // keeps only that yaw plus 90, with pitch and roll at zero, so the object
                        // stays upright. For example, a normal of (0,0,1) gives yaw 90, stored as
                        // 180.
                        build.transform.rotation = Quaternion.FromToRotation(Vector3.left, angles);
                        build.transform.eulerAngles = new Vector3(0, build.transform.eulerAngles.y + 90, 0);

                        // Saved so the release step can put the build back here.
                        lastValidPosition = build.transform.position;
                        lastValidQ = build.transform.rotation;
                        lastValidRotation = build.transform.eulerAngles;

                    }
                }
            }
            else if (hasObject && !GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index))
            {
                // Not pinching while holding: the first such frame commits the placement.
                if (build != null)
                {
                    build.transform.position = lastValidPosition;
                    build.transform.localScale = new Vector3(1, 1, 1);
                    build.transform.rotation = lastValidQ;
                    build.transform.eulerAngles = lastValidRotation;
                    // Objects with EnemySystems join the player ship's Systems list.
                    if (build.GetComponent<EnemySystems>())
                    {
                        GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems.Add(build);
                    }
                    // Turrets join HoloStrat's weapons, and their model shrinks to half size and
                    // moves into the next InstallationWeapons slot.
                    if (build.GetComponent<TurretBehaviour>() && GameObject.Find("HoloStrat"))
                    {
                        GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons.Add(build);
                        build.GetComponent<TurretBehaviour>().model.transform.localScale = new Vector3(.5f,.5f, .5f);
                        // Slot children are named by number from 1: with installedWeapons at 0 the
                        // model goes under the child named "1". The count rises only after the
                        // lookup, so the next turret uses "2".
                        build.GetComponent<TurretBehaviour>().model.transform.SetParent(GameObject.Find("InstallationWeapons").transform.Find((GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().installedWeapons + 1).ToString()).transform);
                        build.GetComponent<TurretBehaviour>().model.transform.localPosition = new Vector3(0, 0, 0);
                        build.GetComponent<TurretBehaviour>().model.transform.localEulerAngles = new Vector3(0, 0, 0);
                        GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().installedWeapons += 1;
                    }
                    // Placing an O2 object hides WARNINGO2PLACED by scaling it to zero.
                    if (build.GetComponent<O2Behaviour>() && GameObject.Find("WARNINGO2PLACED"))
                    {
                        GameObject.Find("WARNINGO2PLACED").transform.localScale = new Vector3(0,0,0);
                    }

                    // Putting both points at the same spot collapses the trajectory so nothing
                    // visible is drawn.
                    trajectory.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-5, -5, -5));
                    trajectory.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-5, -5, -5));
                }
                // Cleared so later frames skip both placement branches until a new object is held.
                hasObject = false;

                // Every build except one named ComScreen is handed to Cargo's BuildBehaviour
                // together with this hand.
                if(build.name != "ComScreen") GameObject.Find("Cargo").GetComponent<BuildBehaviour>().Build(build, gameObject);


            }
            // Pinching with a cable: the ray may hit walls or sockets, and the cable end follows
            // the hit each frame.
            if (cableFrom != null && GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index))
            {
                trajectory.GetComponent<LineRenderer>().SetPosition(0, GetComponent<OVRHand>().PointerPose.position);
                trajectory.GetComponent<LineRenderer>().SetPosition(1, GetComponent<OVRHand>().PointerPose.forward * 20 + GetComponent<OVRHand>().PointerPose.position);

                RaycastHit hit;
                // Bitwise OR combines the two layer masks so both kinds of collider stop the ray.
                int layerMask = LayerMask.GetMask("WALL") | LayerMask.GetMask("PRISE");
                if (Physics.Raycast(GetComponent<OVRHand>().PointerPose.position, GetComponent<OVRHand>().PointerPose.forward, out hit, 718, layerMask))
                {
                    // Called on every hit, before the tag check, so the cable tracks the aim
                    // whether it is over a wall or a socket.
                    cable2.ChangeCable(cable, cableFrom.transform.position, hit.point);
                    // Aiming back at a wall drops any socket chosen so far and returns both ends
                    // to the disconnected material.
                    if (hit.collider.gameObject.tag == "WALL")
                    {
                        if (cableTo != null)
                        {
                            cableTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                            cableFrom.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;

                        }
                        cableTo = null;
                        return;
                    }
                    else if (hit.collider.gameObject.tag == "PRISE")
                    {
                        Debug.Log("PRISE");
                        // A socket aimed at before this one goes back to showing disconnected.
                        if (cableTo != null)
                        {
                            cableTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                        }
                        // The socket comes from the hit transform, and both it and the source show
                        // the connected material until the aim moves away.
                        cableTo = hit.transform.gameObject;
                        cableTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableConnected", typeof(Material)) as Material;
                        cableFrom.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableConnected", typeof(Material)) as Material;

                    }

                }
            }
            else if (cableFrom != null && !GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index))
            {
                // Pinch released with a cable: hide the trajectory, then either wire the cable
                // into the chosen socket or discard it.
                trajectory.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-5, -5, -5));
                trajectory.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-5, -5, -5));

                // Wiring pins the cable between both ends, plays the socket's sound and FX child,
                // and fills in the source's panel entry.
                if(cableTo != null)
                {
                    //deplacement du cable
                    cable2.ChangeCable(cable, cableFrom.transform.position, cableTo.transform.position);

                    //effets sons + partiles
                    cableTo.GetComponent<AudioSource>().Play();
                    cableTo.transform.Find("FX").GetComponent<ParticleSystem>().Play();
                    // The connected panel's "con" text shows the name of the socket's parent.
                    cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].connectedPanel.transform.Find("con").GetComponent<Text>().text = cableTo.transform.parent.name;


                    // The socket's parent gains one unit of Energy for each cable wired to it,
                    // then refreshes its cable state.
                    cableTo.transform.parent.GetComponent<Energy>().energy += 1;
                    cableTo.transform.parent.GetComponent<Energy>().ChangeCableState();
                    // The panel entry keeps the socket and the cable so they can be reached from
                    // the source later.
                    cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].connectedTo = cableTo;
                    cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].cable = cable;
                    cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].connectedPanel.SetActive(true);
                    cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].disconnectedPanel.SetActive(false);
                    // The new tag no longer matches "PRISE", so the aim step can never choose this
                    // socket again, though its layer still stops the ray.
                    cableTo.tag = "PRISEPRISE";
                    cable2.setParentofCable(cable);
                    // The source's collider stops being a trigger once connected.
                    cableFrom.GetComponent<BoxCollider>().isTrigger = false;
                    cableFrom = null;
                    cableTo = null;
                }
                else
                {
                    // No socket on release: the source is marked free again and the cable is
                    // deleted through cable2.
                    cableFrom.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
                    cable2.DeleteCable(cable);
                }

                    // The source is cleared on both outcomes, which ends the cable drag.
                    cableFrom = null;

            }
        }

        //IS CONTROLLER
        else
        {
            //IS HOLDING OBJECT
            if(hasObject)
            {
                //IS HOLDING TRIGGER
                if ((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) > 0.9f && name == "hand_left") || (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && name == "hand_right"))
                {
                    // Trigger held past 0.9 on the controller matching this object's name
                    // (hand_left uses LTouch, hand_right uses RTouch). The wall placement is the
                    // same as the pinch path, but it is aimed from this transform.
                    trajectory.GetComponent<LineRenderer>().SetPosition(0, transform.position);
                    trajectory.GetComponent<LineRenderer>().SetPosition(1, gameObject.transform.forward * 20 + transform.position);

                    RaycastHit hit;
                    int layerMask = LayerMask.GetMask("WALL");
                    // Same 718-unit, WALL-only cast as the hand path.
                    if (Physics.Raycast(transform.position, gameObject.transform.forward, out hit, 718, layerMask))
                    {
                        if (hit.collider.gameObject.tag == "WALL")
                        {
                            trajectory.GetComponent<LineRenderer>().SetPosition(1, hit.point);
                            angles = hit.normal;
                            Debug.Log("NORMAL / " + angles);
                            build.transform.position = trajectory.GetComponent<LineRenderer>().GetPosition(1);
                            build.transform.localScale = new Vector3(1, 1, 1);
                            build.transform.rotation = Quaternion.FromToRotation(Vector3.left, angles);
                            build.transform.eulerAngles = new Vector3(0, build.transform.eulerAngles.y + 90, 0);
                            // Remembered for release, as in the hand path.
                            lastValidPosition = build.transform.position;
                            lastValidQ = build.transform.rotation;
                            lastValidRotation = build.transform.eulerAngles;
                        }
                    }
                }
            }

            //IS HOLDING OBJECT
            if (hasObject)
            {
                //IS RELEASING TRIGGER
                if ((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) < 0.1f && name == "hand_left") || (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) < 0.1f && name == "hand_right"))
                {
                    // Trigger below 0.1 releases. Between 0.1 and 0.9 neither block runs, so a
                    // half-pressed trigger leaves the build where it was last placed.
                    if (build != null)
                    {
                        build.transform.position = lastValidPosition;
                        build.transform.localScale = new Vector3(1, 1, 1);
                        build.transform.rotation = lastValidQ;
                        build.transform.eulerAngles = lastValidRotation;
                        if (build.GetComponent<EnemySystems>())
                        {
                            GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems.Add(build);
                        }
                        if (build.GetComponent<TurretBehaviour>() && GameObject.Find("HoloStrat"))
                        {
                            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons.Add(build);
                            build.GetComponent<TurretBehaviour>().model.transform.localScale = new Vector3(.5f, .5f, .5f);
                            // Slot lookup uses installedWeapons + 1 before the increment below, as
                            // in the hand path.
                            build.GetComponent<TurretBehaviour>().model.transform.SetParent(GameObject.Find("InstallationWeapons").transform.Find((GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().installedWeapons + 1).ToString()).transform);
                            build.GetComponent<TurretBehaviour>().model.transform.localPosition = new Vector3(0, 0, 0);
                            build.GetComponent<TurretBehaviour>().model.transform.localEulerAngles = new Vector3(0, 0, 0);
                            GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().installedWeapons += 1;
                        }
                        if (build.GetComponent<O2Behaviour>() && GameObject.Find("WARNINGO2PLACED"))
                        {
                            GameObject.Find("WARNINGO2PLACED").transform.localScale = new Vector3(0, 0, 0);
                        }

                        trajectory.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-5, -5, -5));
                        trajectory.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-5, -5, -5));
                    }
                    // The hold check runs earlier in the same frame and the two thresholds cannot
                    // both hold, so a frame either updates the build or commits it, never both.
                    hasObject = false;

                    if (build.name != "ComScreen") GameObject.Find("Cargo").GetComponent<BuildBehaviour>().Build(build, gameObject);

                }
            }

            // Cable dragging from the controller, mirroring the pinch path with this transform as
            // the ray origin.
            if (cableFrom != null)
            {
                //IS HOLDING TRIGGER
                if ((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) > 0.9f && name == "hand_left") || (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && name == "hand_right"))
                {
                    trajectory.GetComponent<LineRenderer>().SetPosition(0, transform.position);
                    trajectory.GetComponent<LineRenderer>().SetPosition(1, transform.forward * 20 + transform.position);

                    RaycastHit hit;
                    // Walls and sockets both stop the ray.
                    int layerMask = LayerMask.GetMask("WALL") | LayerMask.GetMask("PRISE");
                    if (Physics.Raycast(transform.position, transform.forward, out hit, 718, layerMask))
                    {
                        // The cable end follows each hit before the tag is checked.
                        cable2.ChangeCable(cable, cableFrom.transform.position, hit.point);
                        if (hit.collider.gameObject.tag == "WALL")
                        {
                            if (cableTo != null)
                            {
                                cableTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                                cableFrom.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;

                            }
                            cableTo = null;
                            return;
                        }
                        else if (hit.collider.gameObject.tag == "PRISE")
                        {
                            Debug.Log("PRISE");
                            // A socket aimed at before this one goes back to showing disconnected.
                            if (cableTo != null)
                            {
                                cableTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableDisconnected", typeof(Material)) as Material;
                            }
                            // The chosen socket and the source switch to the connected material.
                            cableTo = hit.transform.gameObject;
                            cableTo.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableConnected", typeof(Material)) as Material;
                            cableFrom.GetComponent<MeshRenderer>().material = Resources.Load("Materials/CableConnected", typeof(Material)) as Material;

                        }

                    }
                }
            }

            //IS HOLDING OBJECT
            if (cableFrom != null)
            {
                //IS RELEASING TRIGGER
                if ((OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch) < 0.1f && name == "hand_left") || (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) < 0.1f && name == "hand_right"))
                {
                    // Trigger released with a cable: hide the line, then wire or discard the cable
                    // as in the hand path.
                    trajectory.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-5, -5, -5));
                    trajectory.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-5, -5, -5));

                    if (cableTo != null)
                    {
                        //deplacement du cable
                        cable2.ChangeCable(cable, cableFrom.transform.position, cableTo.transform.position);

                        //effets sons + partiles
                        cableTo.GetComponent<AudioSource>().Play();
                        cableTo.transform.Find("FX").GetComponent<ParticleSystem>().Play();
                        // The panel index is the source's name minus one.
                        cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].connectedPanel.transform.Find("con").GetComponent<Text>().text = cableTo.transform.parent.name;


                        // The socket's parent gains one Energy and refreshes its cable state.
                        cableTo.transform.parent.GetComponent<Energy>().energy += 1;
                        cableTo.transform.parent.GetComponent<Energy>().ChangeCableState();
                        cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].connectedTo = cableTo;
                        cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].cable = cable;
                        cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].connectedPanel.SetActive(true);
                        cableFrom.transform.parent.GetComponent<EnergyRepartition>().panels[int.Parse(cableFrom.name) - 1].disconnectedPanel.SetActive(false);
                        // Retagged so the aim step's "PRISE" check skips this socket from now on.
                        cableTo.tag = "PRISEPRISE";
                        cable2.setParentofCable(cable);
                        cableFrom.GetComponent<BoxCollider>().isTrigger = false;
                        cableFrom = null;
                        cableTo = null;
                    }
                    else
                    {
                        // No socket chosen: the source is freed and the cable removed.
                        cableFrom.GetComponent<ButtonToVRPinch>().isAlreadyTaken = false;
                        cable2.DeleteCable(cable);
                    }

                    // The source is cleared either way, so the release check does nothing on later
                    // frames.
                    cableFrom = null;

                    }
                }
            }
    }
}
