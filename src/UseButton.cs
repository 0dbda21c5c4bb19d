/*
 * Turns a physically pushed object into a button that slides along its local y between maxPos and
 * minPos. Collisions track the pressed state and fire OnEnter once the button sinks past the
 * engage height. The touching hand's controller vibrates while the button moves down. LateUpdate
 * pins x and z, clamps y while the button is touched and snaps it back to maxPos when released.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Animations;
using static OVRInput;
using UnityEngine.UI;

public class UseButton : MonoBehaviour
{
    public Vector3 minPos = new Vector3(0, 0, 0);
    public Vector3 maxPos = new Vector3(0, 0, 0);
    public int PercentToEngage = 80;
    public UnityEvent OnEnter;
    public UnityEvent OnStay;
    public UnityEvent OnExit;
    private bool isCollided = false;
    private bool isAlreadyPressed = false;
    private float yEngaged;

    float oldY;
    
    // Start is called before the first frame update
    void Start()
    {
        float dist = maxPos.y - minPos.y;

        // The engage height sits PercentToEngage of the travel below maxPos: with minPos.y 0,
        // maxPos.y 0.1 and 80, it is 0.1 - 0.8 * 0.1 = 0.02.
        yEngaged = maxPos.y - ((PercentToEngage/100f) * dist);
    }

    void OnCollisionEnter(Collision collision)
    {
        isCollided = true;
    }

    void OnCollisionStay(Collision collision)
    {
        if (OnEnter != null && !isAlreadyPressed && transform.localPosition.y < yEngaged)
        {
            OnEnter.Invoke();
            // The flag limits OnEnter to one call per press until OnCollisionExit clears it.
            isAlreadyPressed = true;
        }

        // oldY is the world height written in the last LateUpdate, so this compares against the
        // previous frame's position.
        if(transform.position.y < oldY)
        {
            // The name of the colliding object's parent, if any, selects the controller to vibrate.
            if(collision.collider.gameObject.transform.parent?.name == "LeftHand")
            {
                SetControllerVibration(0.1f, 0.1f, Controller.LTouch);
            }
            if (collision.collider.gameObject.transform.parent?.name == "RightHand")
            {
                SetControllerVibration(0.1f, 0.1f, Controller.RTouch);
            }
        } else
        {
            SetControllerVibration(0f, 0f, Controller.LTouch);
            SetControllerVibration(0f, 0f, Controller.RTouch);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (OnExit != null)
        {
            OnExit.Invoke();
        }
        isCollided = false;
        isAlreadyPressed = false;
        SetControllerVibration(0f, 0f, Controller.LTouch);
        SetControllerVibration(0f, 0f, Controller.RTouch);
    }

    void LateUpdate()
    {
        transform.localPosition = new Vector3(0, transform.localPosition.y, 0);

        oldY = transform.position.y;
        if (transform.localPosition.y < minPos.y && isCollided)
        {
            // The clamp assigns the whole minPos or maxPos vector, not just its y.
            transform.localPosition = minPos;
        } else if (transform.localPosition.y > maxPos.y && isCollided)
        {
            transform.localPosition = maxPos;
        }

        if (!isCollided && transform.localPosition.y != maxPos.y)
        {
            gameObject.transform.localPosition = maxPos;
        }
    }
}
