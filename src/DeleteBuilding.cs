using UnityEngine;

/// <summary>
/// Button handler that asks the cargo to delete this building from this place.
/// </summary>
public class DeleteBuilding : MonoBehaviour
{
    public GameObject thisBuilding;
    public GameObject thisPlace;
    public GameObject cargo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnClick() {
        cargo.GetComponent<BuildBehaviour>().Delete(thisBuilding, thisPlace);
    }
}
