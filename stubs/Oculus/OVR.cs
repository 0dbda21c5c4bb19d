// Stand-in for the headset SDK: OVRInput (the two Touch controllers), OVRManager.boundary with
// OVRBoundary (the play area), OVRHand (a tracked hand), OvrAvatarHand and ONSPPropagation.
// The device's state is what the host sets (see Host.cs); the SDK's mapping is kept: with one
// controller named, Primary means that controller; with none, Primary is left and Secondary right.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class OVRInput
{
    public enum Button { One, Two, Three, Four, PrimaryIndexTrigger, PrimaryHandTrigger, SecondaryIndexTrigger, SecondaryHandTrigger, PrimaryThumbstickUp, PrimaryThumbstickDown }
    public enum Axis1D { PrimaryIndexTrigger, PrimaryHandTrigger, SecondaryIndexTrigger, SecondaryHandTrigger }
    public enum Controller { None = 0, LTouch = 1, RTouch = 2, Touch = 3, Active = -1 }

    internal class Pad { public float index, grip, thumbY; public bool one, two; public float frequency, amplitude; }
    internal static Dictionary<Controller, Pad> pads, previous;
    static OVRInput() => Reset();
    internal static void Reset() { pads = NewPads(); previous = NewPads(); }
    static Dictionary<Controller, Pad> NewPads() => new Dictionary<Controller, Pad> { [Controller.LTouch] = new Pad(), [Controller.RTouch] = new Pad() };
    internal static void EndFrame() =>
        previous = pads.ToDictionary(p => p.Key, p => new Pad { index = p.Value.index, grip = p.Value.grip, thumbY = p.Value.thumbY, one = p.Value.one, two = p.Value.two });

    // Which physical controller a Primary (or Secondary) control reads.
    static Pad Side(Dictionary<Controller, Pad> state, bool secondary, Controller c)
    {
        if (c == Controller.LTouch || c == Controller.RTouch) return secondary ? null : state[c];
        return state[secondary ? Controller.RTouch : Controller.LTouch];
    }

    static float Axis(Dictionary<Controller, Pad> state, Axis1D axis, Controller c)
    {
        Pad p = Side(state, axis >= Axis1D.SecondaryIndexTrigger, c);
        if (p == null) return 0;
        return axis == Axis1D.PrimaryIndexTrigger || axis == Axis1D.SecondaryIndexTrigger ? p.index : p.grip;
    }

    static bool Pressed(Dictionary<Controller, Pad> state, Button b, Controller c)
    {
        switch (b)
        {
            case Button.PrimaryIndexTrigger: return Axis(state, Axis1D.PrimaryIndexTrigger, c) > 0.55f;
            case Button.PrimaryHandTrigger: return Axis(state, Axis1D.PrimaryHandTrigger, c) > 0.55f;
            case Button.SecondaryIndexTrigger: return Axis(state, Axis1D.SecondaryIndexTrigger, c) > 0.55f;
            case Button.SecondaryHandTrigger: return Axis(state, Axis1D.SecondaryHandTrigger, c) > 0.55f;
            case Button.PrimaryThumbstickUp: return Side(state, false, c).thumbY > 0.5f;
            case Button.PrimaryThumbstickDown: return Side(state, false, c).thumbY < -0.5f;
        }
        // With both controllers, One and Two are the right one's, Three and Four the left one's.
        Pad pad = c == Controller.LTouch || c == Controller.RTouch ? state[c] : state[b <= Button.Two ? Controller.RTouch : Controller.LTouch];
        return b == Button.One || b == Button.Three ? pad.one : pad.two;
    }

    public static float Get(Axis1D axis, Controller controller = Controller.Active) => Axis(pads, axis, controller);
    public static bool Get(Button button, Controller controller = Controller.Active) => Pressed(pads, button, controller);
    public static bool GetUp(Button button, Controller controller = Controller.Active) =>
        Pressed(previous, button, controller) && !Pressed(pads, button, controller);

    public static void SetControllerVibration(float frequency, float amplitude, Controller controller = Controller.Active)
    {
        foreach (var side in new[] { Controller.LTouch, Controller.RTouch })
            if (controller == side || controller == Controller.Active || controller == Controller.Touch)
            {
                pads[side].frequency = frequency;
                pads[side].amplitude = amplitude;
            }
    }
}

public class OVRBoundary
{
    public enum BoundaryType { OuterBoundary = 1, PlayArea = 256 }
    internal Vector3[] playArea = new Vector3[0], outer = new Vector3[0];

    public bool GetConfigured() => playArea.Length > 0;
    public Vector3[] GetGeometry(BoundaryType type) => (type == BoundaryType.PlayArea ? playArea : outer).ToArray();

    // Width, height and depth of the boundary's points.
    public Vector3 GetDimensions(BoundaryType type)
    {
        var p = GetGeometry(type);
        if (p.Length == 0) return Vector3.zero;
        return new Vector3(p.Max(v => v.x) - p.Min(v => v.x), p.Max(v => v.y) - p.Min(v => v.y), p.Max(v => v.z) - p.Min(v => v.z));
    }
}

public class OVRManager : MonoBehaviour
{
    public static OVRBoundary boundary { get; internal set; } = new OVRBoundary();
}

public class OVRHand : MonoBehaviour
{
    public enum HandFinger { Thumb, Index, Middle, Ring, Pinky }
    public enum TrackingConfidence { Low, High }

    internal bool pinching;
    public bool IsTracked { get; internal set; }
    public TrackingConfidence HandConfidence { get; internal set; } = TrackingConfidence.High;
    // The pointer's pose, which the device sets each frame: here the host moves it.
    public Transform PointerPose { get; private set; }

    void Awake() => PointerPose = new GameObject("PointerPose").transform;

    public bool GetFingerIsPinching(HandFinger finger) => IsTracked && finger == HandFinger.Index && pinching;
}

public class OvrAvatarHand : MonoBehaviour { }

public class ONSPPropagation
{
    public class PropagationInterface
    {
        internal float quality = 1;
        public void SetPropagationQuality(float quality) => this.quality = quality;
    }

    public static PropagationInterface Interface { get; } = new PropagationInterface();
}
