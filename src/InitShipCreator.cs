/*
 * At start, if a Ship is assigned, initialises its EnemyShip plans and then every system in its
 * ShipStats list that has a TurretBehaviour.
 */
using UnityEngine;

public class InitShipCreator : MonoBehaviour
{
    public GameObject Ship;

    // Use this for initialization
    void Start()
    {
        if(Ship != null){
            Ship.GetComponent<EnemyShip>().initPlans();
            foreach(GameObject ele in Ship.GetComponent<ShipStats>().Systems){
                if(ele.GetComponent<TurretBehaviour>()){
                    ele.GetComponent<TurretBehaviour>().initTurret();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
