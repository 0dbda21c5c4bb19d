/*
 * On click, clears the actions on the ComScreen object and hands it this component's message,
 * sender and action objects to show as a new message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeDialogue : MonoBehaviour
{

    [TextArea]
    public string message;

    public string from;

    public GameObject[] actions;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
		GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().HideActions();
		GameObject.Find("ComScreen").GetComponent<ComScreenbehaviour>().NewMessage(message, from, actions);


    }


}
