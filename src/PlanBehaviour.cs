using UnityEngine;

/// <summary>
/// Holds a reference to its weapon.
/// </summary>
public class PlanBehaviour : MonoBehaviour
{
    public GameObject thisWeapon;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
