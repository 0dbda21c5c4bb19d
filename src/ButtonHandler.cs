/*
 * On any trigger contact, sets InsideCube to full scale and the three other cubes to 0.6, so this
 * button's cube stands out. It then passes effectNumber to the ButtonMenu on HandMenu.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour
{
    public GameObject HandMenu;

    public GameObject InsideCube;
    public GameObject InsideCube2;
    public GameObject InsideCube3;
    public GameObject InsideCube4;


    public int effectNumber;

    void Start()
    {
        
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        InsideCube.transform.localScale = new Vector3(1, 1, 1);
        InsideCube2.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        InsideCube3.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        InsideCube4.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        

        HandMenu.GetComponent<ButtonMenu>().SelectEffect(effectNumber);

        

    }
}
