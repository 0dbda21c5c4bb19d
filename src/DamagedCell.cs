using UnityEngine;

/// <summary>
/// Pairs a damaged system with its repaired object; no behaviour of its own.
/// </summary>
public class DamagedCell : MonoBehaviour
{
    public GameObject thisRepaired;
    public GameObject thisSystem;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
