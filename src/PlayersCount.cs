using UnityEngine;

public class PlayersCount : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Needs a joined room every frame; CurrentRoom is null outside one.
        GetComponent<UnityEngine.UI.Text>().text = Photon.Pun.PhotonNetwork.CurrentRoom.PlayerCount + " PLAYERS CONNECTED";
    }
}
