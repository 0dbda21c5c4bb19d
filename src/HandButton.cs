/*
 * Turns trigger contact into a button press: while a collider stays inside, the first child sits
 * at DownPos and OnEnter fires once; leaving restores the child and fires OnExit.
 */
using UnityEngine;
using UnityEngine.Events;

public class HandButton : MonoBehaviour
{
    public UnityEvent OnEnter;

    public UnityEvent OnExit;

    private Vector3 Origin;
    public Vector3 DownPos;

    bool isAlreadyActivated;
    // Use this for initialization
    void Start()
    {
        Origin = transform.GetChild(0).localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }



    void OnTriggerStay(Collider other)
    {
        
        transform.GetChild(0).localPosition = DownPos;
        if (!isAlreadyActivated)
        {
            isAlreadyActivated = true;
            OnEnter.Invoke();
        }
    }

    void OnTriggerExit(Collider other)
    {
        transform.GetChild(0).localPosition = Origin;
        // Any collider leaving resets the flag, so one still inside fires OnEnter again on its
        // next stay.
        isAlreadyActivated = false;

        OnExit.Invoke();
    }

}
