using UnityEngine;

/// <summary>
/// Holds an Animator reference for other scripts or the Inspector; it has no behaviour of its own.
/// </summary>
public class InterfaceAnimation : MonoBehaviour
{
    public Animator InterfaceAnimator;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
