// The host's part, not engine or SDK API: what the engine, the headset, the store and the network
// service would do from outside the game. It runs frames for a span of game time, presses a key
// for one frame, sets the headset's controllers, hands and play area, registers assets by path
// for Resources.Load, and stands in for the user at the store and for other network clients.
using System;
using System.Collections.Generic;
using System.IO;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public static class Host
{
    // A new run of the game: an empty scene at time 0, and what PlayerPrefs saved in its file.
    public static void NewRun(string scene = "")
    {
        Loop.Reset();
        Physics.Reset();
        PlayerPrefs.Reload();
        UnityEngine.SceneManagement.SceneManager.active = scene;
        Resources.assets.Clear();
        Debug.log.Clear();
        OVRInput.Reset();
        OVRManager.boundary = new OVRBoundary();
        Oculus.Platform.Request.pending.Clear();
        Oculus.Platform.Core.initialized = false;
        Oculus.Platform.Entitlements.entitled = false;
        PhotonNetwork.Reset();
        ONSPPropagation.Interface.quality = 1;
    }

    // A new run on a fresh machine: nothing saved either.
    public static void Reset(string scene = "")
    {
        File.Delete(PlayerPrefs.file);
        NewRun(scene);
    }

    public static void Frame()
    {
        Oculus.Platform.Request.Deliver();
        Loop.Frame();
        OVRInput.EndFrame();
    }

    // Runs frames until that much game time has passed or the game quits.
    public static void Run(float seconds)
    {
        double end = Loop.time + seconds - 1e-6;
        while (Loop.time < end && !Application.quit) Frame();
    }

    public static void PressKey(KeyCode key)
    {
        Input.pressed.Add(key);
        Frame();
    }

    public static bool HasQuit => Application.quit;
    public static IReadOnlyList<string> Log => Debug.log;

    // A prefab is an asset, not part of the scene: the host builds it, then takes it out.
    public static void Register(string path, UnityEngine.Object asset)
    {
        if (asset is GameObject prefab) foreach (var g in prefab.Subtree()) World.objects.Remove(g);
        Resources.assets[path] = asset;
    }

    // An asset such as an AudioClip, a Mesh or a Sprite; missing art is a blank placeholder.
    public static T Asset<T>(string name) where T : UnityEngine.Object
    {
        var asset = typeof(T) == typeof(Material) ? (T)(object)new Material((Shader)null) : (T)Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }

    public static void SetController(OVRInput.Controller side, float index = 0, float grip = 0, float thumbY = 0, bool one = false, bool two = false)
    {
        var pad = OVRInput.pads[side];
        pad.index = index; pad.grip = grip; pad.thumbY = thumbY; pad.one = one; pad.two = two;
    }

    public static float Vibration(OVRInput.Controller side) => OVRInput.pads[side].amplitude;

    public static void SetHand(OVRHand hand, bool tracked = true, bool pinching = false, OVRHand.TrackingConfidence confidence = OVRHand.TrackingConfidence.High)
    {
        hand.IsTracked = tracked;
        hand.pinching = pinching;
        hand.HandConfidence = confidence;
    }

    public static void SetPlayArea(Vector3[] playArea, Vector3[] outerBoundary = null)
    {
        OVRManager.boundary.playArea = playArea;
        OVRManager.boundary.outer = outerBoundary ?? playArea;
    }

    public static float PropagationQuality => ONSPPropagation.Interface.quality;

    // The user's answer at the store: not entitled unless a test says so.
    public static void SetEntitled(bool entitled) => Oculus.Platform.Entitlements.entitled = entitled;

    // Another client joins the room the local player is in.
    public static Player JoinOtherPlayer(string nickName)
    {
        var player = PhotonNetwork.NewPlayer(nickName);
        PhotonNetwork.CurrentRoom.players.Add(player);
        return player;
    }

    public static void SetOwner(PhotonView view, Player owner) => view.Owner = owner;
}
