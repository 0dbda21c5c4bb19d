/*
 * Holds which of four effects is selected and applies it when the index trigger is released while
 * this object's forward ray hits a collider. Effects 1 to 3 spawn Obj1, Obj2 or Obj3 at the hit
 * point, parented to the hit object so they move with it. Effect 4 destroys every object tagged
 * "Effect". ButtonHandler sets the selection through SelectEffect.
 */
using UnityEngine;

public class ButtonMenu : MonoBehaviour
{

    /// <summary>
    /// SelectEffect keeps at most one of these flags true. All start false, so a trigger release
    /// does nothing until a button has been touched.
    /// </summary>
    bool Effect1 = false;
    bool Effect2 = false;
    bool Effect3 = false;
    bool Effect4 = false;

    Ray myRay;
    RaycastHit hit;

    public GameObject Obj1;
    public GameObject Obj2;
    public GameObject Obj3;

    void Start()
    {
        
    }

    void Update()
    {
        // The raycast is evaluated first, so hit is valid whenever the block runs. GetUp is true
        // only on the frame the trigger is let go, so one release spawns one object.
        if (Physics.Raycast (transform.position, transform.forward, out hit) && OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger))
                {
                    
                    if (Effect1)
                    {
                        GameObject newWater = Instantiate(Obj1, hit.point, Quaternion.identity);
                        newWater.transform.parent = hit.transform;
                    }
                    
                    if (Effect2)
                    {
                        GameObject newWater = Instantiate(Obj2, hit.point, Quaternion.identity);
                        newWater.transform.parent = hit.transform;
                    }
                    
                    if (Effect3)
                    {
                        GameObject newWater = Instantiate(Obj3, hit.point, Quaternion.identity);
                        newWater.transform.parent = hit.transform;
                    }

                    if (Effect4)
                    {
                        foreach (GameObject effect in GameObject.FindGameObjectsWithTag("Effect"))
                        {
                            Destroy(effect);
                        }
                    }
                    
                }
    }

    /// <summary>
    /// Any number other than 1 to 4 leaves the current selection unchanged.
    /// </summary>
    public void SelectEffect(int effectNumber)
    {
        if (effectNumber == 1)
        {
            Effect1 = true;
            Effect2 = false;
            Effect3 = false;
            Effect4 = false;
        }
        else if (effectNumber == 2)
        {
            Effect1 = false;
            Effect2 = true;
            Effect3 = false;
            Effect4 = false;
        }
        else if (effectNumber == 3)
        {
            Effect1 = false;
            Effect2 = false;
            Effect3 = true;
            Effect4 = false;
        }
        else if (effectNumber == 4)
        {
            Effect1 = false;
            Effect2 = false;
            Effect3 = false;
            Effect4 = true;
        }
    }
}
