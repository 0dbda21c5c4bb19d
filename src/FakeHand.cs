using UnityEngine;

/// <summary>
/// The name differs from the file name test.cs; Unity needs the two to match to attach this
/// component from the editor.
/// </summary>
public class FakeHand : MonoBehaviour
{
    public bool isPinching;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
