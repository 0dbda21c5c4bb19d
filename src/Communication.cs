using UnityEngine;

/// <summary>
/// Holds a message in English and in French, its sender and the objects for the reply actions.
/// </summary>
public class Communication : MonoBehaviour
{
    [TextArea]
    public string messageEN;
    [TextArea]
    public string messageFR;
    public string from;
    public GameObject[] actions;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
