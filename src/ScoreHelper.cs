using UnityEngine;

using Photon.Pun;
using Photon.Pun.UtilityScripts;


public class ScoreHelper : MonoBehaviour {

    public int Score;
    private int _currentScore;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (PhotonNetwork.LocalPlayer != null)
        {
            // Sends only changed values. While LocalPlayer is null, _currentScore stays stale, so
            // the change is retried next frame.
            if (this.Score != this._currentScore)
            {
                this._currentScore = this.Score;
                PhotonNetwork.LocalPlayer.SetScore(this.Score);
            }
        }
    }
}
