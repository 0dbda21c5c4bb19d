/*
 * Handles one of three rotating puzzle pieces. OnTriggerStay grabs it with a pinching tracked hand
 * or a gripping controller hand, while no piece is rotating. Update then turns the parent in 11.25
 * degree steps as the hand sweeps around it. On release it plays the lowering feedback and checks
 * whether all three are aligned. Victory reveals the hidden system found in Start.
 */
using UnityEngine;

public class Pyramide : MonoBehaviour {

    /// <summary>
    /// Hand position projected onto this object's local x/z plane; each rotation step is measured
    /// from it, and it is reset after every step.
    /// </summary>
    public Vector2 posRef;
    public bool isRotating = false;

    public GameObject hand;
    /// <summary>
    /// False until the first Update after a grab, so the up sound and animation play once per grab;
    /// cleared on release.
    /// </summary>
    public bool init;
    /// <summary>
    /// Must hold the two other pieces: indices 0 and 1 are read for both the grab lock and the
    /// solved check.
    /// </summary>
    public GameObject[] others;
    public AudioSource UpSound;
    public AudioSource DownSound;
    public AudioSource VictorySound;

    public GameObject systemToShow;
    public GameObject thisMainObject;
    // Use this for initialization
    void Start () {
		// Looks among the systems reachable from the active one for a HIDDEN type; the last match
		// is kept, and tObj stays null if none match.
		GameObject tObj = null;
         foreach(GameObject ele in GameObject.Find("GameManager").GetComponent<AttachedSystems>().activeSystem.GetComponent<SystemBehaviour>().canGoTo){
             if(ele.GetComponent<SystemBehaviour>().type == "HIDDEN"){
                 tObj = ele;
             }
         }
		
		foreach(GameObject ele in GameObject.FindGameObjectsWithTag("HOLOELEMENT")){
			if(ele.GetComponent<HoloElement>().system == tObj){
				systemToShow = ele;
			}
		}
    }
	
	// Update is called once per frame
	void Update () {
        if(hand != null && !init){
            posRef = new Vector2(this.transform.InverseTransformPoint(hand.transform.position).x, this.transform.InverseTransformPoint(hand.transform.position).z);
            Debug.Log(posRef);
            init = true;
            UpSound.Play();
            this.GetComponent<Animator>().Play("UpControl");
        }
        if(hand != null){
            // Tracked hands carry no OvrAvatarHand; their OVRHand is three parents above the
            // collider, and letting go of the index pinch ends the grab.
            if(!hand.GetComponent<OvrAvatarHand>()){
                if(hand.transform.parent.parent.parent.GetComponent<OVRHand>()){
                    if(!hand.transform.parent.parent.parent.GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index)){
                        isRotating = false;
                        hand = null;
                        init = false;
                        DownSound.Play();
                        this.GetComponent<Animator>().Play("DownControl");
                        // The puzzle is solved only when this piece and both others are within 1
                        // degree of a local y angle of 0, on either side of it.
                        if(Mathf.Abs(Mathf.DeltaAngle(0, this.transform.parent.localEulerAngles.y)) < 1 && Mathf.Abs(Mathf.DeltaAngle(0, others[0].transform.parent.localEulerAngles.y)) < 1 && Mathf.Abs(Mathf.DeltaAngle(0, others[1].transform.parent.localEulerAngles.y)) < 1){
                            Victory();
                        }
                    }
                }
            }else{
                // Controller hands: && binds tighter than ||, so this reads as left grip below 0.1
                // on hand_left, or right grip below 0.1 on hand_right. Grabbing needs above 0.9,
                // so a grip between the two keeps the current state.
                if(OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch)<0.1f && hand.name == "hand_left" || OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) < 0.1f && hand.name == "hand_right"){
                    isRotating = false;
                    hand = null;
                    init = false;
                    DownSound.Play();
                    this.GetComponent<Animator>().Play("DownControl");
                    if(Mathf.Abs(Mathf.DeltaAngle(0, this.transform.parent.localEulerAngles.y)) < 1 && Mathf.Abs(Mathf.DeltaAngle(0, others[0].transform.parent.localEulerAngles.y)) < 1 && Mathf.Abs(Mathf.DeltaAngle(0, others[1].transform.parent.localEulerAngles.y)) < 1){
                            Victory();
                    }
                }
            }
        }
        //Si on peut tourner, on tourne entre l'ancienne position et la nouvelle à chaque cran
        if (isRotating)
        {
            Vector2 from = new Vector2(posRef.x, posRef.y);
            Vector2 to = new Vector2(this.transform.InverseTransformPoint(hand.transform.position).x, this.transform.InverseTransformPoint(hand.transform.position).z);
            // SignedAngle is positive when the hand has swept counterclockwise from posRef.
            // Example: a 15 degree sweep exceeds 11.25, so the parent's y drops by 11.25 and
            // posRef is reset to the current hand, dropping the remaining 3.75; sweeps within
            // 11.25 either way do nothing yet.
            float angle = Vector2.SignedAngle(from,to);
            if(angle > 11.25f){
                this.transform.parent.localEulerAngles = new Vector3(this.transform.parent.localEulerAngles.x, this.transform.parent.localEulerAngles.y-11.25F, this.transform.parent.localEulerAngles.z);
                posRef = new Vector2(this.transform.InverseTransformPoint(hand.transform.position).x, this.transform.InverseTransformPoint(hand.transform.position).z);
            }else if(angle < -11.25f){
                this.transform.parent.localEulerAngles = new Vector3(this.transform.parent.localEulerAngles.x, this.transform.parent.localEulerAngles.y+11.25F, this.transform.parent.localEulerAngles.z);
                posRef = new Vector2(this.transform.InverseTransformPoint(hand.transform.position).x, this.transform.InverseTransformPoint(hand.transform.position).z);
            }

        }
    }

    //Si on touche un control, on le récupère s'il existe (pour la hand dans les mains)
    private void OnTriggerStay (Collider other)  {
        // A grab starts only when neither this piece nor either of the others is rotating, so only
        // one piece is held at a time.
        if(!isRotating && others[0].GetComponent<Pyramide>().isRotating != true && others[1].GetComponent<Pyramide>().isRotating != true){
            if(!other.GetComponent<OvrAvatarHand>()){
                // The null-conditional chain makes colliders with fewer than three ancestors yield
                // null, which the check treats as false.
                if(other.transform.parent?.parent?.parent?.GetComponent<OVRHand>()){
                    if(other.transform.parent.parent.parent.GetComponent<OVRHand>().GetFingerIsPinching(OVRHand.HandFinger.Index) == true )
                    {
                        hand = other.gameObject;
                        isRotating = true;
                        posRef = new Vector2(this.transform.InverseTransformPoint(hand.transform.position).x, this.transform.InverseTransformPoint(hand.transform.position).z);
                    }
                }
            }else{
                // Same left/right pairing as the release check, with the grip needing to be above
                // 0.9.
                if(OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch)> 0.9f && other.name == "hand_left" || OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.RTouch) > 0.9f && other.name == "hand_right"){
                    hand = other.gameObject;
                    isRotating = true;
                    posRef = new Vector2(this.transform.InverseTransformPoint(hand.transform.position).x, this.transform.InverseTransformPoint(hand.transform.position).z);
                }
            }
        }
    }

    /// <summary>
    /// Posts a message with an empty action array, so it carries no choices, then reveals
    /// systemToShow on the HoloNav, plays ArrivePyra and deactivates thisMainObject.
    /// </summary>
    public void Victory(){
        GameObject[] tab = new GameObject[0];
        GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().NewMessage("A new system has been added to your Holonav...", "Main system", tab);
        VictorySound.Play();
        GameObject.Find("HoloNav").GetComponent<HoloNavBehaviour>().ShowHidden(systemToShow);
        GameObject.Find("Element scene").GetComponent<Animator>().Play("ArrivePyra");
        thisMainObject.SetActive(false);
    }
}
