using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HoloTurret : MonoBehaviour
{
    public GameObject actualTurret;
    public GameObject currentTarget;
    public GameObject autoIndicator;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.U)){
            OnClick();
        }
    }

    public void OnClick()
    {
        GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().usedTurret=this.gameObject;
        GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().choiceReticle.transform.localScale=new Vector3(0.18f,0.18f,0.18f);
        GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().choiceReticle.transform.position=this.transform.position;
        // With no target the target reticle is hidden by zero scale; otherwise it is shown on it.
        if (currentTarget==null){
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().targetReticle.transform.localScale = new Vector3(0f,0f,0f);
        }
        else{
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().targetReticle.transform.position=currentTarget.transform.position;
            GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().targetReticle.transform.localScale=new Vector3(0.3f,0.3f,0.3f);
        }
    }
}
