/*
 * Tests VR hand and controller interaction: repairing damaged cells by pinching or gripping,
 * charging a repair station that swaps the tool, rigging avatar hands, posing fingers and moving
 * the rig from controller input, showing the avatar only while no hand is tracked, touch, press
 * and push buttons, an effect menu, and frame resizing handles. Static helpers build small
 * kinematic sphere hands and box triggers. RepairScene builds a damaged cell tied to a system
 * whose shield is off, plus a repairer on either a tracked hand or the left controller, and Hold
 * then sets pinch or grip through Host. Tests move colliders, advance frames or simulated seconds,
 * and assert on scales, positions, states and counts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = OVRInput.Controller;

public class HandTests : GameTest
{
    /// <summary>
    /// (3, 3, 3) lies outside every trigger built here, which are at most 0.2 wide at the origin.
    /// Moving a collider to Far ends a contact, and moving it back starts a new one.
    /// </summary>
    static readonly Vector3 Far = Vector3.one * 3;

    static void Near(Vector3 e, Vector3 a) => Assert.True(e == a, $"{e} != {a}");

    static GameObject Hand(string name, Vector3 at, GameObject parent = null)
    {
        var h = Make(name, parent);
        // A kinematic Rigidbody lets Unity report trigger contacts for this collider without
        // physics forces moving it.
        h.AddComponent<SphereCollider>().radius = 0.02f;
        h.AddComponent<Rigidbody>().isKinematic = true;
        h.transform.position = at;
        return h;
    }

    /// <summary>
    /// Builds a box trigger of the given edge length centred on a new object.
    /// </summary>
    static GameObject Trigger(string name, float size, GameObject parent = null)
    {
        var g = Make(name, parent);
        var c = g.AddComponent<BoxCollider>();
        c.size = Vector3.one * size;
        c.isTrigger = true;
        return g;
    }

    // A tracked hand's bone collider sits three levels under its OVRHand.
    static GameObject Bone(OVRHand h, Vector3 at) => Hand("Bone", at, Make("Body", Make("Capsules", h.gameObject)));

    // A controller hand: hand_left with OvrAvatarHand beside controller_left.
    static GameObject AvatarHand(Vector3 at, GameObject rig = null)
    {
        var h = Hand("hand_left", at, rig);
        h.AddComponent<OvrAvatarHand>();
        return h;
    }

    /// <summary>
    /// The particle effect is a child of the tool, and the tool is a child of the repairer's
    /// object.
    /// </summary>
    static PinchRepair Repairer(GameObject g)
    {
        var p = g.AddComponent<PinchRepair>();
        p.RepairTool = Make("Tool", g);
        p.RepairEffect = Make<ParticleSystem>("Effect", p.RepairTool).gameObject;
        return p;
    }

    OVRHand hand;
    PinchRepair rep;
    GameObject cell, repaired;
    EnemySystems sys;
    ShieldGenerator shield;

    /// <summary>
    /// The cell at z = 0.3 is tagged and layered DAMAGED, and its repaired counterpart starts
    /// inactive. The linked system starts in state 1 with 50 life and a non-working shield. A
    /// successful repair is expected to change all three.
    /// </summary>
    void RepairScene(bool tracked)
    {
        cell = Make("Cell", null, typeof(BoxCollider), typeof(AudioSource));
        cell.tag = "DAMAGED";
        cell.layer = LayerMask.NameToLayer("DAMAGED");
        cell.transform.position = new Vector3(0, 0, 0.3f);
        cell.transform.localScale = Vector3.one * 0.1f;
        var dc = cell.AddComponent<DamagedCell>();
        dc.thisRepaired = repaired = Make("Repaired");
        repaired.SetActive(false);
        sys = Make<EnemySystems>("Sys");
        sys.state = 1; sys.life = 50;
        shield = sys.gameObject.AddComponent<ShieldGenerator>();
        shield.isWorking = false;
        dc.thisSystem = sys.gameObject;
        // A tracked scene puts the repairer on an OVRHand. Otherwise the repairer goes on
        // controller_left and its effect's up axis is turned to -z.
        if (tracked) rep = Repairer((hand = Make<OVRHand>("HandR")).gameObject);
        else (rep = Repairer(Make("controller_left"))).RepairEffect.transform.up = Vector3.back;
        Hold(tracked, true);
    }

    void Hold(bool tracked, bool on)
    {
        // A tracked hand uses a pinch; a controller uses the left grip at 0.95 to hold and 0 to
        // release.
        if (tracked) Host.SetHand(hand, pinching: on);
        else Host.SetController(C.LTouch, grip: on ? 0.95f : 0);
    }

    /// <summary>
    /// After 1 s of aiming, the effect and the cell's sound are playing but the repair is not done.
    /// By 3.6 s the repaired object replaces the cell, and the system returns to state 0 with 100
    /// life and a working shield.
    /// </summary>
    [Theory, InlineData(true), InlineData(false)]
    public void AimingAtDamagedCellRepairsIt(bool tracked)
    {
        RepairScene(tracked);
        Host.Run(1);
        Assert.True(rep.RepairEffect.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(cell.GetComponent<AudioSource>().isPlaying);
        Assert.False(repaired.activeSelf);
        Host.Run(2.6f);
        Assert.True(repaired.activeSelf);
        Assert.False(cell.activeSelf);
        Assert.Equal((0, 100f), (sys.state, sys.life));
        Assert.True(shield.isWorking);
    }

    [Theory, InlineData(true, false), InlineData(true, true), InlineData(false, false), InlineData(false, true)]
    public void AimingAwayOrLettingGoStopsRepair(bool tracked, bool letGo)
    {
        RepairScene(tracked);
        Host.Run(1);
        // Letting go is expected to stop the effect. Pointing away, with the pointer pose or
        // controller moved to (1, 0, 0), keeps the effect but silences the cell. In both cases the
        // system is left at state 1 and life 50 after 5 s.
        if (letGo) Hold(tracked, false);
        else (tracked ? hand.PointerPose : rep.transform).position = Vector3.right;
        Host.Run(4);
        Assert.False(cell.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(letGo, !rep.RepairEffect.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(repaired.activeSelf);
        Assert.Equal((1, 50f), (sys.state, sys.life));
    }

    /// <summary>
    /// The hand collider starts at Far and is moved onto the station after one frame, so the
    /// contact begins inside the test. After 0.5 s JL is expected to be partly filled.
    /// </summary>
    [Theory, InlineData(true), InlineData(false)]
    public void StationSwapsToolWhileHandStaysClose(bool tracked)
    {
        var st = Trigger("Station", 0.2f).AddComponent<RepairStation>();
        st.JL = Make<Image>("JL");
        st.JR = Make<Image>("JR");
        (st.repairEst = Make("repairEst")).SetActive(false);
        st.currentCharge = 0;
        GameObject col;
        var rig = Make("Rig");
        if (tracked) { var h = Make<OVRHand>("HandL"); rep = Repairer(h.gameObject); col = Bone(h, Far); }
        else { col = AvatarHand(Far, rig); rep = Repairer(Make("controller_left", rig)); }
        Host.Frame();
        col.transform.position = Vector3.zero;
        Host.Run(0.5f);
        Assert.InRange(st.JL.fillAmount, 0.29f, 0.51f);
        // Leaves, re-enters for s seconds, then leaves again, so each call is one separate visit.
        void Visit(float s) { col.transform.position = Far; Host.Run(0.2f); col.transform.position = Vector3.zero; Host.Run(s); col.transform.position = Far; Host.Run(0.2f); }
        // A visit of 0 s is expected to reset JL and the charge to 0 and keep the tool. A 1.3 s
        // visit fills both gauges and the charge, hides the tool and shows repairEst. The next 1.3
        // s visit empties them and restores the tool.
        Visit(0);
        Assert.Equal((0f, 0f), (st.JL.fillAmount, st.currentCharge));
        Assert.True(rep.RepairTool.activeSelf);
        Visit(1.3f);
        Assert.Equal((1f, 1f, 1f), (st.JL.fillAmount, st.JR.fillAmount, st.currentCharge));
        Assert.False(rep.RepairTool.activeSelf);
        Assert.True(st.repairEst.activeSelf);
        Visit(1.3f);
        Assert.Equal((0f, 0f), (st.JR.fillAmount, st.currentCharge));
        Assert.True(rep.RepairTool.activeSelf);
        Assert.False(st.repairEst.activeSelf);
    }

    /// <summary>
    /// Nothing is rigged at 4.9 s. By 5.1 s each hand has a PinchTrajectory: the left hand gets the
    /// first trajectory and a 0.01 collider, the right the second and 0.05. Each has a kinematic
    /// body without gravity. Each repair tool is moved under its controller with a fixed local pose
    /// and 0.1 scale, and the controller's PinchRepair uses the tool and its first child.
    /// </summary>
    [Fact]
    public void AvatarRigsHandsAndControllersAfterFiveSeconds()
    {
        foreach (var n in new[] { "hand_left", "hand_right", "controller_left", "controller_right" }) Make(n);
        var av = Make<AvatarBehaviour>("Avatar");
        av.firstTrajectory = Make("T1");
        av.secondTrajectory = Make("T2");
        av.RepairLeft = Make("RL");
        av.RepairRight = Make("RR");
        Make<ParticleSystem>("FxL", av.RepairLeft);
        Make<ParticleSystem>("FxR", av.RepairRight);
        Host.Run(4.9f);
        Assert.Null(GameObject.Find("hand_left").GetComponent<PinchTrajectory>());
        Host.Run(0.2f);
        foreach (var (side, traj, r, tool) in new[] { ("left", av.firstTrajectory, 0.01f, av.RepairLeft), ("right", av.secondTrajectory, 0.05f, av.RepairRight) })
        {
            var h = GameObject.Find("hand_" + side);
            Assert.Same(traj, h.GetComponent<PinchTrajectory>().trajectory);
            Assert.Equal(r, h.GetComponent<SphereCollider>().radius);
            Assert.True(h.GetComponent<Rigidbody>().isKinematic);
            Assert.False(h.GetComponent<Rigidbody>().useGravity);
            var c = GameObject.Find("controller_" + side);
            Assert.Same(c.transform, tool.transform.parent);
            Near(new Vector3(0.0157f, 0.0829f, -0.0023f), tool.transform.localPosition);
            Assert.True(tool.transform.localRotation == Quaternion.Euler(-51.802f, 147.681f, -165.834f));
            Near(Vector3.one * 0.1f, tool.transform.localScale);
            Assert.Same(tool, c.GetComponent<PinchRepair>().RepairTool);
            Assert.Same(tool.transform.GetChild(0).gameObject, c.GetComponent<PinchRepair>().RepairEffect);
        }
    }

    /// <summary>
    /// Worked rig motion: thumbstick Y = 1 for 1 s raises the rig to y = 0.2. Y = -1 for 0.5 s
    /// lowers it to 0.1, a rate of 0.2 per second each way. Grip decides which of the open and
    /// closed hand models has unit scale. Index and grip values set the finger rotations, the hover
    /// point positions and the 0.01 hover radius.
    /// </summary>
    [Fact]
    public void ControllerHandsFollowTriggersGripsAndThumbstick()
    {
        var rig = Make("OVRPlayerController");
        var hp = new[] { "LeftHand", "RightHand" }.Select(n => Make<SphereCollider>("HoverPoint", Make(n, rig))).ToArray();
        for (int i = 1; i < 5; i++) { Make("F" + i + "L"); Make("F" + i + "R"); }
        foreach (var s in new[] { "LeftHandOpen", "LeftHandClosed", "RightHandOpen", "RightHandClosed" }) Make(s);
        Make<HandManager>("HandManager");
        Host.SetController(C.LTouch, index: 1, grip: 1, thumbY: 1);
        Host.SetController(C.RTouch, index: 0.5f);
        Host.Run(1);
        Assert.Equal(0.2f, rig.transform.position.y, 3);
        Assert.True(GameObject.Find("F4L").transform.localRotation == Quaternion.Euler(0, 0, -57.016f));
        Assert.True(GameObject.Find("F1R").transform.localRotation == Quaternion.Euler(0, 0, 56.501f - 3.323f));
        Near(Vector3.zero, GameObject.Find("LeftHandOpen").transform.localScale);
        Near(Vector3.one, GameObject.Find("LeftHandClosed").transform.localScale);
        Near(Vector3.one, GameObject.Find("RightHandOpen").transform.localScale);
        Near(Vector3.zero, GameObject.Find("RightHandClosed").transform.localScale);
        Near(new Vector3(0.0214f, 0.008f, -0.0191f), hp[0].transform.localPosition);
        Near(new Vector3(-0.0221f, 0.0052f, -0.0418f), hp[1].transform.localPosition);
        Host.SetController(C.LTouch, grip: 1, thumbY: -1);
        Host.SetController(C.RTouch, grip: 1);
        Host.Run(0.5f);
        Assert.Equal(0.1f, rig.transform.position.y, 3);
        Near(new Vector3(0.0301f, 0.04f, 0.0444f), hp[0].transform.localPosition);
        Near(new Vector3(-0.03203f, 0.04f, 0.0444f), hp[1].transform.localPosition);
        Assert.Equal((0.01f, 0.01f), (hp[0].radius, hp[1].radius));
    }

    /// <summary>
    /// The left hand is set to low tracking confidence. No tracked hand shows the avatar and hides
    /// both hands. A tracked hand hides the avatar and shows the hands, except that a
    /// low-confidence hand is expected at zero scale. Lowering the right hand's confidence hides it
    /// too.
    /// </summary>
    [Theory, InlineData(false, false, true), InlineData(true, false, false), InlineData(false, true, false)]
    public void AvatarShowsOnlyWhileNoHandIsTracked(bool left, bool right, bool avatar)
    {
        var g = Make<HandsGestion>("HG");
        var l = Make<OVRHand>("L");
        var r = Make<OVRHand>("R");
        (g.leftHand, g.rightHand, g.avatar) = (l.gameObject, r.gameObject, Make("Avatar"));
        Host.SetHand(l, left, confidence: OVRHand.TrackingConfidence.Low);
        Host.SetHand(r, right);
        Host.Frame();
        Near(avatar ? Vector3.one : Vector3.zero, g.avatar.transform.localScale);
        Near(avatar || left ? Vector3.zero : Vector3.one, l.transform.localScale);
        Near(avatar ? Vector3.zero : Vector3.one, r.transform.localScale);
        Host.SetHand(r, confidence: OVRHand.TrackingConfidence.Low);
        Host.Frame();
        Near(Vector3.zero, r.transform.localScale);
    }

    /// <summary>
    /// Touch leaves, then re-enters, so each call is a new entry. A plain "Btn" ignores a second
    /// touch straight after the first and clicks again only after 0.5 s. "NextBtn", or a button
    /// with ChangeScreen, clicks on every entry.
    /// </summary>
    [Theory, InlineData("Btn", false, 1), InlineData("NextBtn", false, 2), InlineData("Btn", true, 2)]
    public void HandEnteringUiButtonClicksItOnce(string name, bool changeScreen, int again)
    {
        var b = Trigger(name, 0.1f).AddComponent<Button>();
        b.gameObject.AddComponent<ButtonToVR>();
        if (changeScreen) b.gameObject.AddComponent<ChangeScreen>();
        int clicks = 0;
        b.onClick.AddListener(() => clicks++);
        var h = Hand("hand_right", Far);
        Host.Frame();
        void Touch() { h.transform.position = Far; Host.Frame(); h.transform.position = Vector3.zero; Host.Frame(); }
        Touch();
        Assert.Equal(1, clicks);
        Touch();
        Assert.Equal(again, clicks);
        Host.Run(0.5f);
        Assert.Equal(again, clicks);
        Touch();
        Assert.Equal(again + 1, clicks);
    }

    /// <summary>
    /// B0 at x = 0 is clickable and B1 at x = 1 is not interactable. B2 sits at x = 2 under a Menu
    /// scaled to zero. Touching all three in turn must give exactly one click and exactly one GUI
    /// sound playing.
    /// </summary>
    [Fact]
    public void TouchPlaysGuiSoundAndSkipsHiddenOrDisabledButtons()
    {
        Make("GenericsSounds");
        var gui = new[] { 1, 2, 3 }.Select(i => Make<AudioSource>("GUI" + i)).ToArray();
        int clicks = 0;
        var hidden = Make("Menu");
        hidden.transform.localScale = Vector3.zero;
        hidden.transform.position = Vector3.right * 2;
        for (int i = 0; i < 3; i++)
        {
            var b = Trigger("B" + i, 0.1f, i == 2 ? hidden : null).AddComponent<Button>();
            b.gameObject.AddComponent<ButtonToVR>();
            b.onClick.AddListener(() => clicks++);
            b.interactable = i != 1;
            if (i < 2) b.transform.position = Vector3.right * i;
        }
        var h = Hand("hand_right", Far);
        Host.Frame();
        for (int i = 0; i < 3; i++) { h.transform.position = Vector3.right * i; Host.Frame(); }
        Assert.Equal(1, clicks);
        Assert.Single(gui, s => s.isPlaying);
    }

    /// <summary>
    /// While the finger is inside, the cap sits at DownPos and OnEnter has fired once. Leaving
    /// fires OnExit once and returns the cap to its original local height of 0.05.
    /// </summary>
    [Fact]
    public void HandButtonPressesWhileTouchedAndReleasesOnExit()
    {
        var hb = Trigger("HB", 0.1f).AddComponent<HandButton>();
        var cap = Make("Cap", hb.gameObject);
        cap.transform.localPosition = Vector3.up * 0.05f;
        hb.DownPos = Vector3.up * 0.01f;
        int enter = 0, exit = 0;
        hb.OnEnter.AddListener(() => enter++);
        hb.OnExit.AddListener(() => exit++);
        var h = Hand("Finger", Vector3.zero);
        Host.Run(0.5f);
        Near(hb.DownPos, cap.transform.localPosition);
        Assert.Equal((1, 0), (enter, exit));
        h.transform.position = Far;
        Host.Frame();
        Near(Vector3.up * 0.05f, cap.transform.localPosition);
        Assert.Equal((1, 1), (enter, exit));
    }

    [Fact]
    public void UseButtonFollowsPushEngagesOnceAndVibrates()
    {
        var btn = Make<UseButton>("Btn", Make("Base"));
        btn.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        btn.gameObject.AddComponent<Rigidbody>();
        // maxPos is the rest height the button returns to once the finger leaves.
        btn.transform.localPosition = btn.maxPos = Vector3.up * 0.1f;
        int enter = 0, exit = 0;
        btn.OnEnter.AddListener(() => enter++);
        btn.OnExit.AddListener(() => exit++);
        var f = Hand("HoverPoint", Far, Make("LeftHand"));
        Host.Frame();
        // The engine's solver pushes the button's body: the test puts it where the finger pushes it.
        void Push(float y) { btn.transform.localPosition = new Vector3(0.03f, y, 0); f.transform.position = new Vector3(0, y + 0.02f, 0); Host.Frame(); }
        // Trace: at 0.05 the button holds its height, with x forced from 0.03 back to 0. At 0.03
        // the controller vibrates at 0.1 and OnEnter has not fired yet. Pushing to 0.01 and then
        // -0.05 fires OnEnter once and clamps the button at local zero.
        Push(0.05f);
        Near(Vector3.up * 0.05f, btn.transform.localPosition);
        Push(0.03f);
        Assert.Equal(0, enter);
        Assert.Equal(0.1f, Host.Vibration(C.LTouch));
        Push(0.01f);
        Push(-0.05f);
        Assert.Equal(1, enter);
        Near(Vector3.zero, btn.transform.localPosition);
        f.transform.position = Far;
        Host.Frame();
        Assert.Equal(1, exit);
        Assert.Equal(0, Host.Vibration(C.LTouch));
        Near(btn.maxPos, btn.transform.localPosition);
    }

    /// <summary>
    /// Each handler lists all four inner cubes, starting with its own, so every choice rescales
    /// them all. Choose hovers over a cube, then presses and releases the left index trigger.
    /// Effect 2 sets its inner cube to 1 and the others to 0.6, and clones Obj2 under the table 0.5
    /// short of its z = 2. Effect 4 is expected to remove every Effect-tagged object, the originals
    /// included.
    /// </summary>
    [Fact]
    public void EffectMenuPlacesSelectedEffectOrClearsAll()
    {
        var menu = Make<ButtonMenu>("HandMenu");
        var table = Make<BoxCollider>("Table").transform;
        table.position = Vector3.forward * 2;
        var objs = new[] { 1, 2, 3 }.Select(i => Make("Obj" + i)).ToArray();
        foreach (var o in objs) o.tag = "Effect";
        (menu.Obj1, menu.Obj2, menu.Obj3) = (objs[0], objs[1], objs[2]);
        var cubes = new GameObject[4];
        var ins = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            cubes[i] = Trigger("Cube" + i, 0.1f);
            cubes[i].transform.position = new Vector3(i, 1, 0);
            ins[i] = Make("In", cubes[i]);
        }
        for (int i = 0; i < 4; i++)
        {
            var bh = cubes[i].AddComponent<ButtonHandler>();
            (bh.HandMenu, bh.effectNumber) = (menu.gameObject, i + 1);
            (bh.InsideCube, bh.InsideCube2, bh.InsideCube3, bh.InsideCube4) = (ins[i], ins[(i + 1) % 4], ins[(i + 2) % 4], ins[(i + 3) % 4]);
        }
        var h = Hand("hand_right", Far);
        void Choose(int i) { h.transform.position = cubes[i].transform.position; Host.Frame(); Host.SetController(C.LTouch, index: 1); Host.Frame(); Host.SetController(C.LTouch); Host.Frame(); }
        Choose(1);
        for (int i = 0; i < 4; i++) Near(Vector3.one * (i == 1 ? 1 : 0.6f), ins[i].transform.localScale);
        var clone = GameObject.Find("Obj2(Clone)").transform;
        Assert.Same(table, clone.parent);
        Near(Vector3.forward * 1.5f, clone.position);
        Choose(3);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Effect"));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void DraggedHandleResizesFrame(bool tracked)
    {
        var panel = Make("Panel");
        foreach (var n in "TOP BTM LFT RGHT TL TR BL BR Texture".Split(' ')) Make(n, panel);
        var at = new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down };
        // The four handles get Poignee 0 to 3 and sit at local right, left, up and down.
        var hs = new[] { "PL", "PR", "PT", "PB" }.Select((n, i) => Trigger(n, 0.2f, panel).AddComponent<DimensionWindow>()).ToArray();
        for (int i = 0; i < 4; i++) (hs[i].Poignee, hs[i].parent, hs[i].transform.localPosition) = (i, panel, at[i]);
        GameObject col;
        if (tracked) { hand = Make<OVRHand>("HandL"); col = Bone(hand, Vector3.right); }
        else col = AvatarHand(Vector3.right);
        Hold(tracked, true);
        // The held hand drags the handle from x = 1 to x = 2 in 0.05 steps over 21 frames.
        for (int i = 0; i <= 20; i++) { col.transform.position = new Vector3(1 + 0.05f * i, 0.01f, 0); Host.Frame(); }
        Hold(tracked, false);
        // After release, moving to 2.05 must not drag the handle any further.
        col.transform.position = new Vector3(2.05f, 0, 0);
        Host.Frame();
        Transform T(string n) => panel.transform.Find(n);
        Near(new Vector3(2, 0, 0), T("PL").localPosition);
        // PL and PR each size TOP from their side: the sign follows the last to update.
        Assert.Equal(3, Mathf.Abs(T("TOP").localScale.x), 3);
        // Worked frame: the left side is at x = 2 and the right at x = -1, so the width is 3 and
        // the centre x is 0.5. That puts BTM, PT and Texture at x 0.5 and gives Texture a scale of
        // (3, 2, 0.05).
        Near(new Vector3(0.5f, -1, 0), T("BTM").localPosition);
        foreach (var n in new[] { "LFT", "TL", "BL" }) Assert.Equal(2, T(n).localPosition.x, 3);
        Near(new Vector3(3, 2, 0.05f), T("Texture").localScale);
        Near(new Vector3(0.5f, 0, 0), T("Texture").localPosition);
        Near(new Vector3(0.5f, 1, 0), T("PT").localPosition);
    }
}
