/*
 * Starts the Oculus Platform SDK on Awake and asks whether the user is entitled to the
 * application. An error result, or a UnityException thrown while starting, quits the application.
 */
using UnityEngine;
using Oculus.Platform;

public class InitSDK : MonoBehaviour
{
    void Awake()
    {
        try
        {
            Core.AsyncInitialize();
            Entitlements.IsUserEntitledToApplication().OnComplete(EntitlementCallback);
        }
        catch (UnityException e)
        {
            Debug.LogError("Platform failed to initialize due to exception.");
            Debug.LogException(e);
            // Immediately quit the application.
            UnityEngine.Application.Quit();
        }
    }

    private void EntitlementCallback(Oculus.Platform.Message msg)
    {
        // Only IsError is checked, so a successful message needs no payload here.
        if (msg.IsError)
        {
            Debug.LogError("You are NOT entitled to use this app.");
            UnityEngine.Application.Quit();
        }
        else
        {
            Debug.Log("You are entitled to use this app.");
        }
    }
}
