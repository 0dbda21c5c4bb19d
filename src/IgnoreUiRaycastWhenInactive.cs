/*
 * UI raycasts count hits on this object only while it is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;


public class IgnoreUiRaycastWhenInactive : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return base.gameObject.activeInHierarchy;
    }
}
