using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class ReticleBehaviour : MonoBehaviour
{
    public GameObject currentChoice;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
    

    /// <summary>
    /// Follows the chosen object; a chosen object scaled to zero counts as hidden, so the choice is
    /// dropped and the reticle hidden.
    /// </summary>
    public void RefreshReticle()
    {
        if (currentChoice!=null){
            if (currentChoice.transform.localScale==new Vector3(0f,0f,0f))
            {
                currentChoice = null;
                transform.localScale=new Vector3(0f,0f,0f);
            }
            else
            {
                transform.position = currentChoice.transform.position;
            }
        }
    }

}
