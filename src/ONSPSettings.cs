/*
 * These are lazily cached shared settings. The first read of Instance loads the ONSPSettings asset
 * from Resources; if that asset is absent, it creates an in-memory default with voiceLimit 64.
 */
using UnityEngine;

public sealed class ONSPSettings : ScriptableObject
{
    [SerializeField] public int voiceLimit = 64;
    private static ONSPSettings instance;
    public static ONSPSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<ONSPSettings>("ONSPSettings");
                if (instance == null)
                {
                    instance = CreateInstance<ONSPSettings>();
                }
            }
            return instance;
        }
    }
}
