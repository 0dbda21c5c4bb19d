using UnityEngine;

public class ShowBuildConsole : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logging an error forces the console to open in development builds.
        Debug.LogError("This message will make the console appear in Development Builds");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
