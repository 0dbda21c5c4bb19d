/*
 * Checks the startup entitlement check. Without entitlement, a 3-second run logs the refusal and
 * quits; once the host marks the user entitled, it logs acceptance and keeps running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void RefusedEntitlementLogsAndQuits()
    {
        Make<InitSDK>("InitSDK");
        Host.Run(3);
        Assert.Contains("Error: You are NOT entitled to use this app.", Host.Log);
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void EntitledUserRunsOn()
    {
        Host.SetEntitled(true);
        Make<InitSDK>("InitSDK");
        Host.Run(3);
        Assert.Contains("You are entitled to use this app.", Host.Log);
        Assert.False(Host.HasQuit);
        Assert.Equal(150, Time.frameCount);
    }
}
