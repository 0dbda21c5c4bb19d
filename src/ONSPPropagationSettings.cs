/*
 * Each frame sends quality as a fraction, so 100 becomes 1.0.
 */
using UnityEngine;

public class ONSPPropagationSettings : MonoBehaviour
{
    private void Update()
    {
        ONSPPropagation.Interface.SetPropagationQuality(quality / 100f);
    }

    public float quality = 100;
}
