/*
 * Checks room setup driven by the play area: GenerateRoom sizing a six-collider box,
 * MeshGeneration building walls along the outer boundary, calibration markers and tutorial station
 * placement. It then checks the tutorial steps driven by hands, controllers and power. PlayerPrefs
 * and the play area are set before the components are created, and Host.Run steps time across each
 * delay. Cargo, Step and Powered build a cargo holding one module plus a next tutorial object. A
 * step's completion then shows in the cargo list, the HUD text and the next object's activation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests : GameTest
{
    /// <summary>
    /// Tints read from _TintColor: InColor while the held module points at the tutorial marker, and
    /// OutColor otherwise and once the step is done. Both have alpha 9/255.
    /// </summary>
    static readonly Color InColor = new Color(0f, 1f, 25f / 255f, 9f / 255f), OutColor = new Color(0f, 250f / 255f, 1f, 9f / 255f);
    /// <summary>
    /// Shared between a test and its builder helpers. xUnit creates a new instance for each test,
    /// so these never carry over between tests.
    /// </summary>
    GameObject box, iw, init, ship, module, next, step, lockAt;
    Camera cam;
    Material mat;
    BuildBehaviour cargo;
    Text hud;

    /// <summary>
    /// Unity's Vector3 == tolerates about 1e-5, so derived values such as W / 2 still compare
    /// equal.
    /// </summary>
    static void Near(Vector3 e, Vector3 a) => Assert.True(e == a, $"{e} != {a}");
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    /// <summary>
    /// The four floor corners of a w by d rectangle centred on the origin. For example, Rect(4, 2)
    /// gives (-2,0,-1), (-2,0,1), (2,0,1), (2,0,-1).
    /// </summary>
    static Vector3[] Rect(float w, float d) => new[] { V(-w / 2, 0, -d / 2), V(-w / 2, 0, d / 2), V(w / 2, 0, d / 2), V(w / 2, 0, -d / 2) };

    void Room(bool rift = false)
    {
        box = Make("Box");
        // Six children in order. Children 0 and 1 are scaled to the whole room, and children 2 to
        // 5 get thin wall colliders.
        for (int i = 0; i < 6; i++) Make("W" + i, box, typeof(BoxCollider));
        box.SetActive(false);
        iw = Make("InstallationWeapons");
        // Children are named 1 to 4; the tests check the positions of 4 and 1.
        for (int i = 1; i < 5; i++) Make("" + i, iw);
        init = Make("InitScreen"); Make("LoadingScreen"); ship = Make("SHIP"); Make<Text>("DS");
        // The camera starts in the loading state, which Shown expects to be undone.
        cam = Make<Camera>("CenterEyeAnchor"); cam.cullingMask = 256; cam.clearFlags = CameraClearFlags.SolidColor;
        var mg = Make<MeshGeneration>("Room");
        // Named materials let the wall material be identified as In later.
        mg.isInRift = rift; mg.ShipMaterial = Host.Asset<Material>("In"); mg.ShipOutside = Host.Asset<Material>("Out");
        mg.gameObject.AddComponent<GenerateRoom>().box = box;
    }

    void Shown()
    {
        // GameObject.Find skips inactive objects, so null means the loading screen is hidden or
        // gone.
        Assert.Null(GameObject.Find("LoadingScreen"));
        Assert.Equal(-1, cam.cullingMask);
        Assert.Equal(CameraClearFlags.Skybox, cam.clearFlags);
    }

    [Theory]
    [InlineData(null, "", 4f, 2f)]
    [InlineData("Box", "", 4f, 2f)]
    [InlineData("Walls", "Tuto", 4f, 2f)]
    [InlineData("Walls", "", 0f, 0f)]
    [InlineData(null, "Tuto", 0f, 0f)]
    public void BoxFitsPlayArea(string mode, string scene, float w, float d)
    {
        // Resetting with a scene name makes the Tuto cases run as if inside that scene.
        Host.Reset(scene);
        if (mode != null) PlayerPrefs.SetString("WallsMode", mode);
        if (w > 0) Host.SetPlayArea(Rect(w, d));
        Room();
        // The box appears between 4.9 and 5.2 seconds, while the loading screen is still up.
        Host.Run(4.9f);
        Assert.False(box.activeSelf);
        Host.Run(0.3f);
        Assert.True(box.activeSelf);
        Assert.NotNull(GameObject.Find("LoadingScreen"));
        // With no play area the room falls back to a 3 by 3 square.
        float W = w > 0 ? w : 3, D = w > 0 ? d : 3;
        var t = box.transform;
        // For Rect(4, 2): children 0 and 1 scale to (4, 3, 2). Side walls are 0.01 thick at x = ±2
        // and end walls at z = ±1, all 2 high and centred at y 1.25.
        for (int i = 0; i < 2; i++) { Near(V(W, 3, D), t.GetChild(i).localScale); Near(V(0, 1.25f, 0), t.GetChild(i).localPosition); }
        Vector3[] sizes = { V(0.01f, 2, D), V(0.01f, 2, D), V(W, 2, 0.01f), V(W, 2, 0.01f) };
        Vector3[] at = { V(W / 2, 1.25f, 0), V(-W / 2, 1.25f, 0), V(0, 1.25f, D / 2), V(0, 1.25f, -D / 2) };
        for (int i = 0; i < 4; i++) { Near(sizes[i], t.GetChild(i + 2).GetComponent<BoxCollider>().size); Near(at[i], t.GetChild(i + 2).localPosition); }
        // Weapon 4 moves only with a real play area outside the tutorial, to half a metre inside
        // the -x, +z corner: w 4, d 2 gives (-1.5, -0.21, 0.5).
        bool placed = w > 0 && scene != "Tuto";
        Near(placed ? V(-(w / 2 - 0.5f), -0.21f, d / 2 - 0.5f) : Vector3.zero, iw.transform.Find("4").position);
        // InitScreen sits 0.13 inside the -z edge, so d 2 gives z -0.87 and no area gives -1.37,
        // the same offset from the 3 m fallback. In Tuto it stays at the origin.
        Near(scene == "Tuto" ? Vector3.zero : V(0, -0.2f, w > 0 ? 0.13f - d / 2 : -1.37f), init.transform.position);
        Host.Run(1);
        Shown();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WallsFollowOuterBoundary(bool rift)
    {
        PlayerPrefs.SetString("WallsMode", "Walls");
        // An irregular five-point outer boundary, separate from the 4 by 2 play area that still
        // places the weapons and init screen.
        var outer = new[] { V(-3, 0, -2), V(-3, 0, 2), V(2, 0, 3), V(3, 0, -2), V(0, 0, -3) };
        Host.SetPlayArea(Rect(4, 2), outer);
        Room(rift);
        // In Walls mode the box stays hidden, and two wall meshes are added under SHIP instead.
        Host.Run(6.1f);
        Assert.False(box.activeSelf);
        var walls = ship.GetComponentsInChildren<MeshFilter>();
        Assert.Equal(2, walls.Length);
        Mesh m = walls[0].sharedMesh, rev = walls[1].sharedMesh;
        // Point order is reversed unless isInRift. The vertices give each point twice, top (y +
        // 2.5) then floor.
        var pts = rift ? outer : Enumerable.Reverse(outer).ToArray();
        Assert.Equal(pts.SelectMany(p => new[] { p + V(0, 2.5f, 0), p }), m.vertices);
        // 30 indices make 10 triangles, which matches two per segment for the five segments of a
        // closed loop.
        Assert.Equal(30, m.triangles.Length);
        // DS shows the points in the order used, concatenating each Vector3.ToString.
        Assert.Equal(string.Concat(pts.Select(p => p.ToString())), GameObject.Find("DS").GetComponent<Text>().text);
        Assert.NotSame(m, rev);
        // The second mesh swaps the first two indices of every triangle, reversing the winding so
        // that copy faces the other way.
        Assert.Equal(m.triangles.Select((v, i) => m.triangles[i % 3 == 0 ? i + 1 : i % 3 == 1 ? i - 1 : i]), rev.triangles);
        Assert.All(walls, f => Assert.True(f.name == "Mesh" && f.tag == "WALL" && f.gameObject.layer == 9 && f.GetComponent<MeshCollider>()));
        // Exactly one wall has SetRenderQueue. Its material is In at queue 3019, on wall 1 in rift
        // mode and wall 0 otherwise.
        var queued = walls.Single(f => f.GetComponent<SetRenderQueue>()).GetComponent<MeshRenderer>().material;
        Assert.Equal(("In", 3019), (queued.name, queued.renderQueue));
        Assert.Same(walls[rift ? 1 : 0].GetComponent<MeshRenderer>().material, queued);
        // With w 4 and d 2, weapon 1 sits half a metre inside the +x, +z corner, at x 1.5, z 0.5.
        Near(V(1.5f, 2.71f, 0.5f), iw.transform.Find("1").position);
        Near(V(0, -0.2f, -0.87f), init.transform.position);
        Shown();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CalibrationMarksBoundaryPoints(bool area)
    {
        // With an area, a marker is placed at each boundary point in order and the text lists them
        // as "point (x, y, z)". Without one, no markers appear and the text says NO BOUNDARIES!.
        var pts = Rect(4, 2);
        if (area) Host.SetPlayArea(pts);
        var bnd = Make<Text>("Bnd");
        var prefab = Make("Marker");
        prefab.tag = "Effect";
        Make<calibration>("Calibration").myPrefab = prefab;
        Host.Frame();
        // Filtering on the clone name leaves out the prefab, which also carries the Effect tag.
        var clones = GameObject.FindGameObjectsWithTag("Effect").Where(g => g.name == "Marker(Clone)").Select(g => g.transform.position);
        Assert.Equal(area ? pts : new Vector3[0], clones);
        Assert.Equal(area ? string.Concat(pts.Select(p => "point " + p)) : "NO BOUNDARIES!", bnd.text);
    }

    [Theory]
    [InlineData(4f, 2f)]
    [InlineData(0f, 0f)]
    public void TutorialStationsFitPlayArea(float w, float d)
    {
        if (w > 0) Host.SetPlayArea(Rect(w, d));
        float W = w > 0 ? w : 3, D = w > 0 ? d : 3;
        var com = Make("ComScreen");
        Make("CenterEyeAnchor").transform.position = V(0, 1.6f, 0);
        var f = Enumerable.Range(1, 5).Select(i => Make("F" + i).transform).ToArray();
        Make<TutoPlacement>("Tuto");
        // The stations move between 5.4 and 5.6 seconds.
        Host.Run(5.4f);
        Near(Vector3.zero, com.transform.position);
        Host.Run(0.2f);
        // ComScreen keeps the eye height 1.6 and goes to (W/4, D/2), so 4 by 2 gives (1, 1.6, 1).
        Near(V(W / 4, 1.6f, D / 2), com.transform.position);
        // Only F1 stays active. F2 is lowered by 1.0604 and sits 0.336 inside the -z edge.
        Vector3[] at = { V(-W / 4, 1, -D / 2), V(W / 4, 1 - 1.0604f, 0.336f - D / 2), V(W / 2, 1, D / 4), V(W / 2, 1, -D / 4), V(-W / 4, 1.6f, D / 2) };
        for (int i = 0; i < 5; i++) { Near(at[i], f[i].position); Assert.Equal(i == 0, f[i].gameObject.activeSelf); }
        // The tutorial-played preference must still be present after a new run.
        Host.NewRun();
        Assert.Equal("true", PlayerPrefs.GetString("hasPlayedTuto"));
    }

    static GameObject Btn(string n) => Make(n, null, typeof(BoxCollider), typeof(ButtonToVRPinch));

    void Cargo()
    {
        hud = Make<Text>("HUDTXT");
        Make("Buildables");
        // P1 to P6 are slots; a finished step moves the next object's button under P1.
        for (int i = 1; i < 7; i++) Make("P" + i);
        cargo = Make<BuildBehaviour>("Cargo");
        module = Make("Module");
        // The cargo starts with only the module. A finished TutoMat step replaces it with the next
        // object, while TutoConnected appends the next object.
        cargo.inCargo.Add(new BuildBehaviour.BuildObject { btn = Btn("B1"), objectToBuild = module });
        next = Make("Next");
        next.SetActive(false);
    }

    BuildBehaviour.BuildObject NextObj() => new BuildBehaviour.BuildObject { btn = Btn("B2"), objectToBuild = Make("Other") };

    TutoMat Step(float avatarScale)
    {
        Cargo();
        Make("LocalAvatar").transform.localScale = Vector3.one * avatarScale;
        var marker = Make("Marker", null, typeof(BoxCollider));
        // The marker is on the TUTO layer, and pointing at it is what counts as on target.
        marker.layer = LayerMask.NameToLayer("TUTO");
        marker.transform.position = V(0, 1, 2);
        lockAt = Make("Lock");
        // A successful drop puts the module here, with y rotation 90.
        lockAt.transform.position = V(0.5f, 1.5f, 2);
        lockAt.transform.eulerAngles = V(0, 90, 0);
        var tm = Make<TutoMat>("Step");
        step = tm.gameObject;
        tm.material = mat = Host.Asset<Material>("Mat");
        (tm.thisObject, tm.cargo, tm.txtToChange, tm.nextTuto, tm.positionLock, tm.nextObj) = (step, cargo.gameObject, "Next!", next, lockAt, NextObj());
        return tm;
    }

    PinchTrajectory Holding(string name, bool controller, params System.Type[] more)
    {
        var h = Make(name, null, more).AddComponent<PinchTrajectory>();
        (h.isController, h.trajectory, h.hasObject, h.build) = (controller, Make("Line", null, typeof(LineRenderer)), true, module);
        h.transform.position = V(0, 1, 0);
        return h;
    }

    void Advanced(TutoMat tm)
    {
        // A finished step has the module snapped to the lock, the HUD showing the step text and
        // cargo holding only the next object under P1. The next step is shown, this step hidden
        // and the tint back to OutColor.
        Near(lockAt.transform.position, module.transform.position);
        Assert.Equal(90, module.transform.eulerAngles.y, 3);
        Assert.Equal("Next!", hud.text);
        Assert.Equal(tm.nextObj, cargo.inCargo.Single());
        Assert.Equal("P1", tm.nextObj.btn.transform.parent.name);
        Assert.True(next.activeSelf);
        Assert.False(step.activeSelf);
        Assert.Equal(OutColor, mat.GetColor("_TintColor"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PinchDropOnTutorialMarker(bool onMarker)
    {
        var tm = Step(0);
        var hand = Holding("Hand", false, typeof(OVRHand)).GetComponent<OVRHand>();
        tm.hands = new[] { hand.GetComponent<PinchTrajectory>() };
        hand.PointerPose.position = V(0, 1, 0);
        // Turning 180° about y points away from the marker at +z, so the tint stays OutColor and
        // nothing snaps.
        if (!onMarker) hand.PointerPose.eulerAngles = V(0, 180, 0);
        Host.SetHand(hand, pinching: true);
        Host.Frame();
        Assert.Equal(onMarker ? InColor : OutColor, mat.GetColor("_TintColor"));
        // While pinching over the marker, the module already follows to the lock position.
        Assert.Equal(onMarker, lockAt.transform.position == module.transform.position);
        Host.SetHand(hand, pinching: false);
        // Release, then 0.06 s for the drop to finish.
        Host.Run(0.06f);
        if (onMarker) { Advanced(tm); return; }
        // A miss leaves the module in cargo, unbuilt and at zero scale, with no HUD text and the
        // step still active.
        Assert.Equal(module, cargo.inCargo.Single().objectToBuild);
        Assert.Empty(cargo.builts);
        Near(Vector3.zero, module.transform.localScale);
        Assert.Equal("", hud.text);
        Assert.True(step.activeSelf);
    }

    [Fact]
    public void GripDropWorksOnceBothControllerHandsExist()
    {
        var tm = Step(1);
        Holding("hand_left", true);
        // Grip on the left controller does nothing while only hand_left exists; once hand_right is
        // added, the same grip points on target.
        Host.SetController(OVRInput.Controller.LTouch, grip: 1);
        Host.Frame();
        Assert.NotEqual(lockAt.transform.position, module.transform.position);
        Make<PinchTrajectory>("hand_right");
        Host.Frame();
        Assert.Equal(InColor, mat.GetColor("_TintColor"));
        // Releasing the grip then drops the module on the marker.
        Host.SetController(OVRInput.Controller.LTouch, grip: 0);
        Host.Run(0.06f);
        Advanced(tm);
    }

    TutoConnected Powered(string name, params System.Type[] more)
    {
        Cargo();
        // Energy is always added first, ahead of any extra component types.
        var tc = Make(name, null, more.Prepend(typeof(Energy)).ToArray()).AddComponent<TutoConnected>();
        (tc.txtToChange, tc.nextObj, tc.nextTuto, tc.cargo) = ("Powered", NextObj(), next, cargo.gameObject);
        return tc;
    }

    [Fact]
    public void FirstPowerAdvancesTutorial()
    {
        var tc = Powered("Engine");
        Host.Frame();
        Assert.Equal("", hud.text);
        // Power advances the step within 0.04 s: the HUD changes and the next object is appended
        // after the module.
        tc.GetComponent<Energy>().energy = 1;
        Host.Run(0.04f);
        Assert.Equal("Powered", hud.text);
        Assert.Equal(tc.nextObj, cargo.inCargo[1]);
        Assert.Equal(2, cargo.inCargo.Count);
        Assert.True(next.activeSelf);
    }

    [Fact]
    public void RepairedShieldGeneratorEndsTutorial()
    {
        var tc = Powered("ShieldGenerator", typeof(EnemySystems));
        var es = tc.GetComponent<EnemySystems>();
        // Once powered, the generator starts at life 50. The damaged cell at (0, 1, 0.4) lies in
        // front of the pointer at (0, 1, 0) and is repaired by pinching.
        es.thisShip = Make<ShipStats>("Ship").gameObject;
        Make<Image>("HULLJAUGE");
        var cell = Make("Cell", null, typeof(BoxCollider), typeof(AudioSource), typeof(DamagedCell));
        (cell.tag, cell.layer, cell.transform.position, cell.transform.localScale) = ("DAMAGED", LayerMask.NameToLayer("DAMAGED"), V(0, 1, 0.4f), Vector3.one * 0.2f);
        (cell.GetComponent<DamagedCell>().thisSystem, cell.GetComponent<DamagedCell>().thisRepaired) = (tc.gameObject, Make("Fixed"));
        var hand = Make<OVRHand>("Hand");
        var pr = hand.gameObject.AddComponent<PinchRepair>();
        (pr.RepairTool, pr.RepairEffect) = (Make("Tool"), Make("FX", null, typeof(ParticleSystem)));
        hand.PointerPose.position = V(0, 1, 0);
        tc.GetComponent<Energy>().energy = 1;
        Host.Frame();
        Assert.Equal(50, es.life);
        Host.SetHand(hand, pinching: true);
        // About 3.6 s of pinching restores life to 100 and shows the final message. MainMenu then
        // loads between 4.8 and 5.1 s later.
        Host.Run(3.6f);
        Assert.Equal(100, es.life);
        Assert.Equal("Well, we're good to go! Let's jump to the real world!", hud.text);
        Host.Run(4.8f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.Run(0.3f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
