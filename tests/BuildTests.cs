/*
 * Tests that build a small ship scene in code and drive it through Host frames. Scene sets up a
 * square play area with walls at ±10, a cargo with six page slots, three power-panel sockets and a
 * pinching hand. Mod then adds modules, each with a cargo button that is registered in
 * BuildBehaviour.inCargo. The tests move the fingertip or a controller onto buttons, aim the
 * pointer, pinch or grip and release. They then assert placement, cable ends and materials, energy
 * counts and ship stats, so Scene must run before Mod, because Mod reads bb and ship.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildTests : GameTest
{
    /// <summary>
    /// P0 is the pointer origin set at the end of Scene, and Wall lies on the x = 10 wall of the
    /// play area at the same height, so aiming from P0 at Wall points straight along +x.
    /// </summary>
    static readonly Vector3 P0 = V(0, 1.5f, 0), Wall = V(10, 1.5f, 0), Zero = Vector3.zero;
    GameObject ship, tip, trail;
    OVRHand ovr;
    PinchTrajectory pt;
    BuildBehaviour bb;
    EnergyRepartition er;
    ShipStats st;
    /// <summary>
    /// mat is both the cable material and the modules' socket material, while con and dis are
    /// registered under the material paths the game loads, so Mat(x) == con checks that a socket
    /// shows as connected.
    /// </summary>
    Material mat = Host.Asset<Material>("m"), con = Host.Asset<Material>("c"), dis = Host.Asset<Material>("d");
    /// <summary>
    /// Counts onClick calls on every button made by Btn, which shows how many times a pinch or grip
    /// actually took something.
    /// </summary>
    int clicks;

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    /// <summary>
    /// Passes when the two vectors are within 0.001 of each other, and the failure message shows
    /// both.
    /// </summary>
    static void Eq(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 1e-3f, e + " != " + a);
    static LineRenderer L(GameObject g) => g.GetComponent<LineRenderer>();
    static GameObject S(GameObject m, int i = 1) => m.transform.Find("S" + i).gameObject;
    static Material Mat(GameObject g) => g.GetComponent<MeshRenderer>().sharedMaterial;
    static int En(GameObject m) => m.GetComponent<Energy>().energy;
    /// <summary>
    /// Searches the whole scene by name, so module names must be unique or the wrong button can be
    /// found.
    /// </summary>
    GameObject B(GameObject m) => GameObject.Find("B" + m.name);

    // Walls from the play area (Walls mode), cargo, a power panel of three sockets, a tracked hand.
    void Scene()
    {
        // Registered before any component is made, so the cable materials can be loaded by path.
        Host.Register("Materials/CableConnected", con); Host.Register("Materials/CableDisconnected", dis);
        Make<AttachedSystems>("GameManager").cableMaterial = mat;
        Make("SHIP"); Make<Text>("DS"); Make<Text>("O2STATS");
        st = Make<ShipStats>("PLAYERSHIP");
        ship = st.gameObject;
        // The ship sits at (1,0,2) rather than the origin, so cable ends parented to it show up as
        // offset local positions.
        ship.tag = "PLAYERSHIP"; ship.transform.position = V(1, 0, 2);
        Make<HoloStratBehaviour>("HoloStrat");
        var iw = Make("InstallationWeapons");
        // Creates four empty slots named "1" to "4"; a placed turret's model is later found under
        // slot "1".
        for (int i = 1; i < 5; i++) Make(i + "", iw);
        Make("InitScreen"); Make("LoadingScreen"); Make<Camera>("CenterEyeAnchor");
        PlayerPrefs.SetString("WallsMode", "Walls");
        // The corner list repeats the first point to close the 20 by 20 square.
        Host.SetPlayArea(new[] { V(-10, 0, -10), V(10, 0, -10), V(10, 0, 10), V(-10, 0, 10), V(-10, 0, -10) });
        Make("Room", null, typeof(MeshGeneration), typeof(GenerateRoom));
        bb = Make<BuildBehaviour>("Cargo");
        // Page slots P1 to P6 sit at x = -3 … 2, y = 1, z = 40, so a button with local position
        // (0,0,-40) under P6 ends up at (2,1,0) in world space.
        for (int i = 1; i < 7; i++) Make("P" + i, bb.gameObject).transform.position = V(i - 4, 1, 40);
        Make("Buildables", bb.gameObject);
        bb.nextBtn = Make("Next"); bb.previousBtn = Make("Prev");
        er = Make<EnergyRepartition>("EnergyMonitor");
        er.panels = new EnergyRepartition.EnergyPanel[3];
        for (int i = 0; i < 3; i++)
        {
            var p = Btn(i + 1 + "", er.gameObject);
            // Panel sockets sit at x = -1, 1 and 3 (y 1, z -5); panel 0's socket at (-1,1,-5) is
            // where the left controller is placed in the first test.
            p.transform.position = V(2 * i - 1, 1, -5);
            p.AddComponent<MeshRenderer>();
            p.GetComponent<ButtonToVRPinch>().isBuildingItem = false;
            var cp = Make("CP" + i); Make<Text>("con", cp);
            er.panels[i] = new EnergyRepartition.EnergyPanel { prise = p, connectedPanel = cp, disconnectedPanel = Make("DP" + i) };
        }
        pt = Make<PinchTrajectory>("Hand");
        ovr = pt.gameObject.AddComponent<OVRHand>();
        pt.isController = false;
        pt.trajectory = trail = Make<LineRenderer>("Trail").gameObject;
        // The fingertip is nested two levels under the hand, and because it has a parent, Hand
        // does not give it an OvrAvatarHand.
        tip = Hand("Tip", Make("b", Make("a", pt.gameObject)));
        ovr.PointerPose.position = P0;
    }

    static GameObject Hand(string n, GameObject parent = null)
    {
        var t = Make(n, parent, typeof(SphereCollider), typeof(Rigidbody));
        t.GetComponent<SphereCollider>().radius = .05f; t.GetComponent<Rigidbody>().isKinematic = true;
        // Parks the sphere at y = -3, below every button and socket, so it touches nothing until a
        // test moves it.
        t.transform.position = V(0, -3, 0);
        if (parent == null) t.AddComponent<OvrAvatarHand>();
        return t;
    }

    GameObject Btn(string n, GameObject parent)
    {
        var b = Make(n, parent, typeof(Button), typeof(BoxCollider), typeof(ButtonToVRPinch));
        // The trigger collider is what the fingertip sphere overlaps to take the button.
        b.GetComponent<BoxCollider>().isTrigger = true;
        b.GetComponent<Button>().onClick.AddListener(() => clicks++);
        return b;
    }

    // A module with PRISE socket S1, locked socket S2, warning W, and its cargo button B<name>.
    GameObject Mod<T>(string n, Vector3 at) where T : Component
    {
        var m = Make(n, null, typeof(EnemySystems), typeof(Energy), typeof(AudioSource), typeof(Text), typeof(T));
        m.transform.position = at;
        m.GetComponent<EnemySystems>().thisShip = ship;
        var w = Make("W", m);
        var s = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            s[i] = Make("S" + (i + 1), m, typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource));
            // S1 sits at the module's origin and S2 two units along local z, both on layer 12;
            // only S1 gets the PRISE tag below, so S2 stays locked until a test retags it.
            s[i].transform.localPosition = V(0, 0, 2 * i); s[i].layer = 12;
            Make<ParticleSystem>("FX", s[i]);
        }
        s[0].tag = "PRISE";
        var txt = m.GetComponent<Text>();
        // Hooks up the fields each module type needs; O2 only gets its percentage text.
        switch (m.GetComponent<T>())
        {
            case TurretBehaviour t: t.model = Make("Model", m); t.reloadJauge = Make<Image>("J", m).gameObject; t.lowEnergy = w; break;
            case ShieldGenerator g: g.showShield = txt; g.lowEnergy = w; g.prises = s; g.prise = mat; break;
            case Engine e: e.percentage = txt; e.lowEnergy = w; e.prises = s; e.prise = mat; break;
            case O2Behaviour o: o.percentage = txt; break;
        }
        // Made without a parent so that BuildBehaviour can move it into its page slots.
        var b = Btn("B" + n, null);
        b.GetComponent<ButtonToVRPinch>().objectToBuild = m;
        bb.inCargo.Add(new BuildBehaviour.BuildObject { btn = b, objectToBuild = m });
        return m;
    }

    /// <summary>
    /// Turns the pointer so that its forward axis runs from P0 to the target; aiming at Wall gives
    /// the direction (10,0,0), a yaw of 90°.
    /// </summary>
    void Aim(Vector3 at) => ovr.PointerPose.rotation = Quaternion.FromToRotation(Vector3.forward, at - P0);

    void Take(GameObject b)
    {
        // The tip touches the button for two pinched frames and is then parked, so from then on
        // only the held pinch keeps the object.
        tip.transform.position = b.transform.position;
        Host.SetHand(ovr, true, true);
        Host.Frame(); Host.Frame();
        tip.transform.position = V(0, -3, 0);
    }

    void Release() { Host.SetHand(ovr, true, false); Host.Frame(); }

    void Plug(int panel, GameObject socket) { Aim(socket.transform.position); Take(er.panels[panel].prise); Release(); }

    /// <summary>
    /// Runs the action as a real onClick through a throwaway button, then one frame so that its
    /// effects apply.
    /// </summary>
    static void Click(UnityEngine.Events.UnityAction a) { var b = new GameObject().AddComponent<Button>(); b.onClick.AddListener(a); b.onClick.Invoke(); Host.Frame(); }

    [Fact]
    public void PinchOrGripTakesButtonOnce()
    {
        Scene();
        var m = Mod<O2Behaviour>("O2", V(5, 1.5f, 5));
        Host.Run(6);
        tip.transform.position = B(m).transform.position;
        Host.SetHand(ovr, true, true);
        // The pinch is held for 0.1 s, yet clicks must be exactly 1, so a held pinch takes only
        // once.
        Host.Run(.1f);
        Assert.True(clicks == 1 && pt.hasObject);
        Assert.Same(m, pt.build);
        // A second, parentless hand driven by the LTouch grip, placed on panel 0's socket and
        // pitched down.
        var lp = Hand("hand_left").AddComponent<PinchTrajectory>();
        lp.trajectory = trail;
        Host.SetController(OVRInput.Controller.LTouch, grip: 1);
        lp.transform.position = V(-1, 1, -5);
        lp.transform.rotation = Quaternion.Euler(-90, 0, 0);
        Host.Run(.1f);
        Assert.Equal(2, clicks);
        Assert.Same(er.panels[0].prise, lp.cableFrom);
        // The new cable's first line starts, and its third line ends, at the gripping hand.
        Eq(V(-1, 1, -5), L(lp.cable.firstLine).GetPosition(0));
        Eq(V(-1, 1, -5), L(lp.cable.thirdLine).GetPosition(1));
    }

    [Fact]
    public void TakeNeedsAFreeHandAndAPinchOrFirmGrip()
    {
        Scene();
        var a = Mod<O2Behaviour>("A", V(5, 1.5f, 5));
        var b = Mod<O2Behaviour>("B", V(5, 1.5f, -5));
        Host.Run(6);
        Hand("hand_right").AddComponent<PinchTrajectory>().transform.position = B(a).transform.position;
        // A 0.9 grip on the right controller over A's button takes nothing, and no pinch is on
        // yet, so clicks stay 0.
        Host.SetController(OVRInput.Controller.RTouch, grip: .9f);
        Host.SetController(OVRInput.Controller.LTouch, grip: 1);
        tip.transform.position = B(b).transform.position;
        Host.Run(.1f);
        Assert.Equal(0, clicks);
        tip.transform.position = V(0, -3, 0);
        // Pinching after the tip has left B's button still takes B.
        Host.SetHand(ovr, true, true);
        Host.Frame();
        Assert.Equal(1, clicks);
        Assert.Same(b, pt.build);
        // While the hand holds B, touching A's button clicks nothing more.
        tip.transform.position = B(a).transform.position;
        Host.Run(.1f);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void PinchedModuleFollowsPointerOntoWallAndStaysOnRelease()
    {
        Scene();
        var m = Mod<TurretBehaviour>("Turret", V(5, 1.5f, 5));
        var o = Mod<O2Behaviour>("O2", V(5, 1.5f, 5));
        Host.Run(6);
        var b = B(m);
        Aim(Wall);
        Take(b);
        Eq(Wall, m.transform.position);
        Eq(Wall, L(trail).GetPosition(1));
        // The yaw of 90° comes from aiming along +x at Wall.
        Eq(V(0, 90, 0), m.transform.eulerAngles);
        // Aiming straight up before release must leave the module on the wall, with the trail end
        // expected at (-5,-5,-5).
        Aim(V(0, 10, 0));
        Host.Frame();
        Release();
        Eq(Wall, m.transform.position);
        Eq(V(-5, -5, -5), L(trail).GetPosition(1));
        Assert.Contains(m, st.Systems);
        Assert.Contains(m, GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons);
        // The turret's model is moved under weapon slot "1" and counted once in installedWeapons.
        Assert.Equal("1", m.GetComponent<TurretBehaviour>().model.transform.parent.name);
        Assert.Equal(1, st.installedWeapons);
        Assert.Same(m, bb.builts[0].objectToBuild);
        Assert.Equal("Buildables", b.transform.parent.name);
        // The used cargo button is moved to Buildables and hidden by zero scale.
        Eq(Zero, b.transform.localScale);
        // Aiming at the x = -10 wall gives the direction (-10,0,0), a yaw of 270°.
        Aim(V(-10, 1.5f, 0));
        Take(B(o));
        Eq(V(0, 270, 0), o.transform.eulerAngles);
        Release();
        Assert.Empty(bb.inCargo);
    }

    [Fact]
    public void GrippedModuleIsPlacedByController()
    {
        Scene();
        var m = Mod<O2Behaviour>("O2", V(5, 1.5f, 5));
        var warn = Make("WARNINGO2PLACED");
        Host.Run(6);
        var rp = Hand("hand_right").AddComponent<PinchTrajectory>();
        rp.trajectory = trail;
        rp.transform.position = B(m).transform.position;
        // A yaw of 180° on the controller carries over to the placed module.
        rp.transform.rotation = Quaternion.Euler(0, 180, 0);
        Host.SetController(OVRInput.Controller.RTouch, grip: 1);
        Host.Run(.1f);
        Eq(V(-3, 1, -10), m.transform.position);
        Host.SetController(OVRInput.Controller.RTouch);
        Host.Frame();
        Eq(V(-3, 1, -10), m.transform.position);
        Eq(V(0, 180, 0), m.transform.eulerAngles);
        // Placing an O2 module hides the WARNINGO2PLACED object by zero scale.
        Eq(Zero, warn.transform.localScale);
        Assert.Contains(m, st.Systems);
        Assert.Same(m, bb.builts[0].objectToBuild);
    }

    [Fact]
    public void CablePulledOntoModuleSocketConnects()
    {
        Scene();
        var m = Mod<TurretBehaviour>("Turret", V(5, 1.5f, 0));
        Host.Run(6);
        GameObject s = S(m), p = er.panels[0].prise;
        Aim(s.transform.position);
        Take(p);
        var c = pt.cable;
        // While the cable is held, its end sits half a unit short of the socket at (5,1.5,0).
        Eq(V(4.5f, 1.5f, 0), L(c.thirdLine).GetPosition(1));
        Assert.True(Mat(s) == con && Mat(p) == con);
        Release();
        Assert.True(s.GetComponent<AudioSource>().isPlaying && s.transform.Find("FX").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("Turret", er.panels[0].connectedPanel.transform.Find("con").GetComponent<Text>().text);
        Assert.Equal(1, En(m));
        Assert.True(m.GetComponent<TurretBehaviour>().hasEnoughEnergy);
        Assert.Same(s, er.panels[0].connectedTo);
        Assert.True(er.panels[0].connectedPanel.activeSelf && !er.panels[0].disconnectedPanel.activeSelf);
        // A connected socket's tag becomes PRISEPRISE, and unplugging sets it back to PRISE.
        Assert.Equal("PRISEPRISE", s.tag);
        Assert.True(c.thirdLine.transform.parent == ship.transform && !L(c.thirdLine).useWorldSpace);
        // After connection the third line is parented to the ship at (1,0,2) in local space, so
        // the socket at (5,1.5,0) becomes (4,1.5,-2).
        Eq(V(4, 1.5f, -2), L(c.thirdLine).GetPosition(1));
    }

    [Fact]
    public void CableReleasedOffSocketIsDeleted()
    {
        Scene();
        var m = Mod<TurretBehaviour>("Turret", V(5, 1.5f, 0));
        Host.Run(6);
        GameObject s = S(m), p = er.panels[1].prise;
        Aim(s.transform.position);
        Take(p);
        // Unlocks S2 mid-drag, so moving the aim shows the cable switching its connected material
        // from S1 to S2.
        S(m, 2).tag = "PRISE";
        Aim(S(m, 2).transform.position);
        Host.Frame();
        Assert.True(Mat(s) == dis && Mat(S(m, 2)) == con);
        // This point is one unit past S2 and on no socket, so releasing here must delete all three
        // lines, free the panel socket and leave the module's energy at 0.
        Aim(V(5, 1.5f, 3));
        Host.Frame();
        var c = pt.cable;
        Eq(V(10, 1.5f, 6), L(c.thirdLine).GetPosition(1));
        Assert.True(Mat(s) == dis && Mat(p) == dis);
        Release();
        Assert.True(c.firstLine == null && c.secondLine == null && c.thirdLine == null);
        Assert.False(p.GetComponent<ButtonToVRPinch>().isAlreadyTaken);
        Assert.Equal(0, En(m));
    }

    [Fact]
    public void CablesRunUpAcrossAndDown()
    {
        // No Scene here: only the cable material and SHIP are needed.
        Make<AttachedSystems>("GameManager").cableMaterial = mat;
        var sh = Make("SHIP");
        var c2 = Make<cable2>("C2");
        c2.OriginCable = V(1, 0, 3); c2.DestinationCable = V(4, 1, 0);
        var cb = Make<Cablage>("Cb");
        (cb.OriginCable = Make("O").transform).position = c2.OriginCable;
        (cb.DestinationCable = Make("D").transform).position = c2.DestinationCable;
        Host.Frame();
        // Expected route from (1,0,3) to (4,1,0): up to y = 2.5, across, then down, as three
        // segments.
        var pts = new[] { V(1, 0, 3), V(1, 2.5f, 3), V(4, 2.5f, 0), V(4, 1, 0) };
        // Only one of the two cable components makes its lines under SHIP.
        Assert.Equal(3, sh.transform.childCount);
        // SHIP is deactivated and each checked line is switched off, so each later search returns
        // one of the remaining three lines, which are compared with the same segments.
        sh.SetActive(false);
        for (int i = 0; i < 6; i++)
        {
            var l = i < 3 ? L(sh.transform.GetChild(i).gameObject) : Object.FindObjectOfType<LineRenderer>();
            if (i < 3) Assert.Same(mat, l.sharedMaterial);
            Eq(pts[i % 3], l.GetPosition(0));
            Eq(pts[i % 3 + 1], l.GetPosition(1));
            l.gameObject.SetActive(false);
        }
    }

    [Fact]
    public void CablesPowerShield()
    {
        Scene();
        var m = Mod<ShieldGenerator>("Shield", V(5, 1.5f, 0));
        Host.Run(6);
        var g = m.GetComponent<ShieldGenerator>();
        // Level 1 with one cable gives a max shield of 25, shown as 25/25 and with the low-energy
        // warning on; a second cable raises the max to 50 and clears the warning.
        st.shield = 60;
        g.level = 1;
        S(m, 2).tag = "PRISE";
        Plug(0, S(m));
        Assert.Equal(25, g.maxShield);
        Assert.Equal("25/25", g.showShield.text);
        Assert.True(g.lowEnergy.activeSelf && g.isRegenRunning);
        Plug(1, S(m, 2));
        Assert.Equal(50, g.maxShield);
        Assert.False(g.lowEnergy.activeSelf);
        // Four seconds of regeneration bring the shown shield up to 50/50.
        Host.Run(4);
        Assert.Equal("50/50", g.showShield.text);
    }

    [Fact]
    public void CablesPowerTurretAndOxygen()
    {
        Scene();
        var t = Mod<TurretBehaviour>("Turret", V(5, 1.5f, 0));
        var o = Mod<O2Behaviour>("O2", V(-5, 1.5f, 0));
        Host.Run(6);
        var tb = t.GetComponent<TurretBehaviour>();
        S(t, 2).tag = "PRISE";
        Plug(0, S(t));
        Assert.True(tb.hasEnoughEnergy);
        Eq(Zero, tb.lowEnergy.transform.localScale);
        // A second cable on the turret turns hasEnoughEnergy off and shows the warning at scale
        // 0.15.
        Plug(1, S(t, 2));
        Assert.False(tb.hasEnoughEnergy);
        Eq(Vector3.one * .15f, tb.lowEnergy.transform.localScale);
        o.GetComponent<O2Behaviour>().currentO2 = 50;
        Plug(2, S(o));
        // One second with the O2 module powered raises the ship's o2 from 50 to about 50.2.
        Host.Run(1);
        Assert.InRange(st.o2, 50.1f, 50.3f);
    }

    /// <summary>
    /// Engine states 0, 1 and 2 give dodge values 7.5, 3.75 and 0, while the shown percentage stays
    /// 7.5% in every case.
    /// </summary>
    [Theory]
    [InlineData(0, 7.5f)]
    [InlineData(1, 3.75f)]
    [InlineData(2, 0f)]
    public void CablesPowerEngineByState(int state, float esquive)
    {
        Scene();
        var m = Mod<Engine>("Engine", V(5, 1.5f, 0));
        Host.Run(6);
        m.GetComponent<EnemySystems>().state = state;
        Plug(0, S(m));
        Assert.Equal(esquive, st.esquive);
        Assert.Equal("7.5%", m.GetComponent<Text>().text);
        Assert.False(m.transform.Find("W").gameObject.activeSelf);
    }

    [Fact]
    public void UnplugFreesSocketsAndEnergy()
    {
        Scene();
        var m = Mod<Engine>("Engine", V(5, 1.5f, 0));
        Host.Run(6);
        S(m, 2).tag = "PRISE";
        Plug(0, S(m));
        Plug(1, S(m, 2));
        var c = er.panels[0].cable;
        // Unplugging panel 0 alone leaves one cable, so energy stays 1 and the dodge value stays
        // 7.5.
        Click(() => er.disconnectCable(er.panels[0].connectedPanel));
        Assert.True(c.firstLine == null && Mat(S(m)) == dis && Mat(er.panels[0].prise) == dis);
        Assert.Equal(1, En(m));
        Assert.Equal(7.5f, st.esquive);
        Assert.Equal("PRISE", S(m).tag);
        Assert.Null(er.panels[0].connectedTo);
        Assert.True(!er.panels[0].connectedPanel.activeSelf && er.panels[0].disconnectedPanel.activeSelf);
        Click(er.DisconnectAll);
        Assert.Equal(0, En(m));
        Assert.Equal("PRISE", S(m, 2).tag);
        Assert.Null(er.panels[1].connectedTo);
        // Both sockets and both panels must be usable again after DisconnectAll.
        Plug(0, S(m));
        Plug(1, S(m, 2));
        Assert.Equal(2, En(m));
    }

    [Fact]
    public void CargoPagesAndDeleteCanvases()
    {
        Scene();
        // Seven modules against six page slots push the seventh button onto a second page.
        for (int i = 0; i < 7; i++) Mod<O2Behaviour>("M" + i, V(0, -20, i));
        Host.Frame();
        var b = bb.inCargo.ConvertAll(o => o.btn.transform);
        Assert.Equal("P6", b[5].parent.name);
        Eq(V(0, 0, -40), b[5].localPosition);
        Eq(Vector3.one * .2f, b[5].localScale);
        Assert.Equal("Buildables", b[6].parent.name);
        Eq(Zero, b[6].localScale);
        // On the last page Next is hidden and Previous shown; going back reverses this.
        Click(bb.goNextPage);
        Assert.Equal("P1", b[6].parent.name);
        Assert.False(bb.nextBtn.activeSelf || !bb.previousBtn.activeSelf);
        Click(bb.goPreviousPage);
        Assert.Equal("P1", b[0].parent.name);
        Assert.False(!bb.nextBtn.activeSelf || bb.previousBtn.activeSelf);
        var m = bb.inCargo[0].objectToBuild;
        // Only the BUILDING-tagged module's DeleteCanvas is expected to show, at scale 0.001; two
        // CheckShowDelete clicks hide it again.
        m.tag = "BUILDING";
        var dc = Make("DeleteCanvas", m).transform;
        Click(bb.ShowDelete);
        Eq(Vector3.one * .001f, dc.localScale);
        Click(bb.CheckShowDelete);
        Click(bb.CheckShowDelete);
        Eq(Zero, dc.localScale);
    }

    [Fact]
    public void UndoAndDeleteTakeModulesBackAndFreeTheirCables()
    {
        Scene();
        var a = Mod<TurretBehaviour>("A", V(0, -20, 0));
        var d = Mod<O2Behaviour>("D", V(0, -20, 5));
        Host.Run(6);
        // D is placed before A, so Undo takes back A, the last one placed.
        foreach (var m in new[] { d, a }) { Aim(m == a ? Wall : V(10, 1.5f, 5)); Take(B(m)); Release(); }
        Plug(0, S(a));
        Plug(1, S(d));
        Click(bb.Undo);
        Assert.Equal(0, En(a));
        Assert.Equal("PRISE", S(a).tag);
        Assert.DoesNotContain(a, st.Systems);
        Assert.Empty(GameObject.Find("HoloStrat").GetComponent<HoloStratBehaviour>().myWeapons);
        Assert.Equal(0, st.installedWeapons);
        // Undo moves the turret model back under its module and returns its button to page slot
        // P1.
        Assert.Same(a.transform, a.GetComponent<TurretBehaviour>().model.transform.parent);
        Eq(Zero, a.transform.localScale);
        Assert.Equal("P1", B(a).transform.parent.name);
        var del = Make<DeleteBuilding>("Del");
        del.thisBuilding = d; del.thisPlace = B(d); del.cargo = bb.gameObject;
        Click(del.OnClick);
        Assert.Equal(0, En(d));
        Assert.Empty(bb.builts);
        Assert.Empty(st.Systems);
        Eq(Zero, d.transform.localScale);
        Assert.True(er.panels[0].connectedTo == null && er.panels[1].connectedTo == null);
        // A fresh engine getting energy 2 from panels 0 and 1 shows that Undo and delete freed
        // both panels.
        var e = Mod<Engine>("E", V(5, 1.5f, 0));
        S(e, 2).tag = "PRISE";
        Plug(0, S(e));
        Plug(1, S(e, 2));
        Assert.Equal(2, En(e));
    }

    [Fact]
    public void UpgradeUnlocksNextSocket()
    {
        Scene();
        var e = Mod<Engine>("E", V(5, 1.5f, 0));
        var g = Mod<ShieldGenerator>("G", V(-5, 1.5f, 0));
        Host.Frame();
        // After pressing A and clicking the generator's Upgrade, both the engine and the generator
        // must show S2 unlocked, with its material and warning.
        Host.PressKey(KeyCode.A);
        Click(g.GetComponent<ShieldGenerator>().Upgrade);
        foreach (var m in new[] { e, g })
        {
            Assert.Equal("PRISE", S(m, 2).tag);
            Assert.Same(mat, Mat(S(m, 2)));
            Assert.True(m.transform.Find("W").gameObject.activeSelf);
        }
    }

    [Fact]
    public void HandlesFollowCargo()
    {
        var h = Make<ShowHandles>("H");
        var hs = new[] { h.handleLeft = Make("L"), h.handleRight = Make("R"), h.handleTop = Make("T"), h.handleBottom = Make("Bo") };
        h.cargo = Make("Cargo");
        foreach (var x in hs) x.SetActive(false);
        Host.Frame();
        Assert.All(hs, x => Assert.True(x.activeSelf));
        h.cargo.SetActive(false);
        Host.Frame();
        Assert.All(hs, x => Assert.False(x.activeSelf));
        // A handle switched back on while the cargo is inactive must stay on after the next frame.
        hs[1].SetActive(true);
        Host.Frame();
        Assert.True(hs[1].activeSelf);
    }
}
