/*
 * Drives the star map scene end to end in the test host. Scene wires up the objects and
 * components, Host.Frame and Host.Run advance time, and each test then clicks buttons, presses
 * keys or moves a hand before it checks scales, texts, animator states and links. Being hidden is
 * expressed as a zero local scale, so most checks compare localScale rather than active flags. The
 * fields filled by Scene are shared by El, AssertShown, EnemyShip and Pyramid, so Scene must run
 * before any of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StarMapTests : GameTest
{
    /// <summary>
    /// One entry per system built by Sys, where index 0 is the menu system. Distinct collapses the
    /// repeated names, so the six systems share four registered prefabs.
    /// </summary>
    static readonly string[] Types = { "MENU", "RED", "BLUE", "HIDDEN", "RED", "BLUE" };
    GameObject[] sys;
    GameObject holo, reticle, com, zone, ship, o2, warn, cargo, initScr, strat, final;
    AttachedSystems att; HoloStratBehaviour sb; HoloNavBehaviour table; Navigation navi; HoloShow hs;
    /// <summary>
    /// These are the materials that DestinationsShowAfterStart expects on linked and not-linked
    /// hologram elements.
    /// </summary>
    readonly Material lk = Host.Asset<Material>("linked"), nl = Host.Asset<Material>("notLinked");

    /// <summary>
    /// A zero scale is the hidden state, which the code under test later scales up.
    /// </summary>
    static GameObject Hidden(string n, GameObject p = null) { var g = Make(n, p); g.transform.localScale = Vector3.zero; return g; }
    static Vector3 Sc(GameObject g) => g.transform.localScale;
    static Vector3 Sc(string n) => Sc(GameObject.Find(n));
    static string Txt(string n) => GameObject.Find(n).GetComponent<Text>().text;
    static bool Anim(GameObject g, string s) => g.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s);
    static void Click(GameObject g) => g.GetComponent<Button>().onClick.Invoke();
    /// <summary>
    /// Looks up the element by its bound system rather than by position in table.systems, and
    /// throws if no element matches.
    /// </summary>
    GameObject El(int i) => table.systems.First(e => e.GetComponent<HoloElement>().system == sys[i]);

    /// <summary>
    /// Only the menu (i = 0) starts active. The greeting "Hi " plus the name is what the com screen
    /// must show on arrival; for example, S1 gives "Hi S1".
    /// </summary>
    GameObject Sys(int i)
    {
        var g = Make(i == 0 ? "SMenu" : "S" + i);
        g.SetActive(i == 0); g.tag = "SYSTEM";
        var s = g.AddComponent<SystemBehaviour>(); s.type = Types[i]; s.who = "who" + i;
        var c = g.AddComponent<Communication>(); c.messageEN = "Hi " + g.name; c.from = g.name;
        return g;
    }

    /// <summary>
    /// The nav table clones the asset registered under HoloElements/ plus the type. The HIDDEN type
    /// is flagged so that AssertShown expects zero scale for it, and Arrow becomes child 0 of each
    /// clone.
    /// </summary>
    void Prefab(string type)
    {
        var p = Make(type, null, typeof(MeshRenderer)); p.tag = "HOLOELEMENT";
        var he = p.AddComponent<HoloElement>();
        he.initScale = Vector3.one * 0.02f; he.arrowScale = Vector3.one * 0.5f; he.isHidden = type == "HIDDEN";
        he.isThisSystemIndicator = Make("Arrow", p);
        p.AddComponent<Button>().onClick.AddListener(he.OnClick);
        Host.Register("HoloElements/" + type, p);
    }

    void Scene()
    {
        Make("MusicManager", null, typeof(AudioSource));
        reticle = Hidden("Reticle"); reticle.AddComponent<ReticleBehaviour>();
        table = (holo = Make("HoloNav")).AddComponent<HoloNavBehaviour>(); table.reticle = reticle;
        var systems = Make("Systems", holo);
        sys = Types.Select((t, i) => Sys(i)).ToArray();
        foreach (var t in Types.Distinct()) Prefab(t);
        var cs = (com = Make("ComScreen")).AddComponent<ComScreenbehaviour>();
        cs.comMessage = Make<Text>("Msg", com).gameObject; cs.from = Make<Text>("From", com).gameObject;
        cs.NewMessageSound = Make("Sound", com, typeof(AudioSource));
        // actionZone is nested two levels under the com screen. The dialogue and teleport tests
        // check which children it holds.
        cs.actionZone = zone = Make("actionZone", Make("b", Make("a", com)));
        cs.cargoBtn = Make("CargoBtn", com); cs.combatBtn = Make("CombatBtn", com);
        cargo = Make("Cargo");
        Make<Button>("BackBtn", cargo).onClick.AddListener(() => cargo.SetActive(false));
        // Cargo starts inactive, and the travel test activates it to see arrival close it.
        cargo.SetActive(false);
        att = (table.manager = Make("GameManager")).AddComponent<AttachedSystems>();
        // The attached list doubles as the demo list, which gives the fixed link chain checked in
        // DemoLinksThenInitTableClonesAnElementPerSystem.
        att.isDemo = true; att.demoSystems = att.Attached = sys; att.activeSystem = sys[0];
        att.finalScene = final = Make("Final"); att.comScreen = com; att.cargoScreen = cargo;
        var nav = Make("NavigationScreen");
        navi = nav.AddComponent<Navigation>();
        navi.ltxt = Make("ltxt", nav); navi.ComScreen = com; navi.linked = lk; navi.notLinked = nl;
        var nb = (navi.goBtn = Make("GoBtn", nav)).AddComponent<NavButton>();
        nb.Navigation = nav;
        navi.goBtn.AddComponent<Button>().onClick.AddListener(nb.GoTo);
        // Both panels start at zero scale; picking a system must scale them up.
        Hidden("SYSINFO"); Hidden("SystemDescriptionPanel");
        Make<Text>("Type"); Make<Text>("Who"); Make<Text>("Clearance");
        ship = Make("SHIP", null, typeof(Animator));
        o2 = Make("OxygenGenerator"); warn = Hidden("WARNINGO2PLACED");
        // KeyDTogglesTheNavHologram reads the Label text under showholo.
        Make<Text>("Label", (hs = Make<HoloShow>("showholo")).gameObject);
        hs.Sphere = Hidden("Sphere"); hs.Canvas = Hidden("Canvas"); hs.Ray = Hidden("Ray"); hs.Systems = systems;
        (sb = (strat = Hidden("HoloStrat")).AddComponent<HoloStratBehaviour>()).planPlace = Make("PlanPlace", strat);
        initScr = Make("InitScreen");
    }

    [Fact]
    public void RandomLinksDrawFromThePool()
    {
        bool sawTwo = false, sawFinal = false, sawLast = false;
        for (int seed = 0; seed < 30; seed++)
        {
            Host.Reset();
            Random.InitState(seed);
            sys = Enumerable.Range(0, 6).Select(Sys).ToArray();
            att = Make<AttachedSystems>("GameManager");
            att.Attached = sys; att.finalScene = final = Make("Final");
            Host.Frame();
            var linked = new List<GameObject>();
            for (int i = 0; i < 6; i++)
            {
                var to = sys[i].GetComponent<SystemBehaviour>().canGoTo;
                // The pool is empty for system i when every system from index 2 on is either i
                // itself or already linked. For example, if S2 to S4 were taken earlier, at i = 5
                // only S5 remains, and it is excluded as itself.
                bool poolEmpty = sys.Skip(2).All(s => s == sys[i] || linked.Contains(s));
                Assert.Equal(poolEmpty, to.Contains(final));
                Assert.InRange(to.Count, 1, poolEmpty ? 1 : 2);
                Assert.DoesNotContain(sys[0], to);
                Assert.DoesNotContain(sys[i], to);
                // Only sys[0] may point at sys[1].
                if (i >= 1) Assert.DoesNotContain(sys[1], to);
                Assert.Empty(to.Intersect(linked));
                // The final scene is left out so that it can be shared, while ordinary targets may
                // appear only once.
                linked.AddRange(to.Where(t => t != final));
                sawTwo |= to.Count == 2; sawFinal |= poolEmpty;
            }
            // At least one seed must link the menu straight to the last system, so draws must
            // reach the whole pool.
            sawLast |= sys[0].GetComponent<SystemBehaviour>().canGoTo.Contains(sys[5]);
        }
        // Each flag needs just one seed to set it.
        Assert.True(sawTwo && sawFinal && sawLast);
    }

    void AssertShown()
    {
        // An element should be at its initial scale only if it is not hidden and both its local x
        // and z lie within 0.4 of the centre. Otherwise it must be at zero; for example, an
        // element at x = 0.5 is hidden.
        foreach (var e in table.systems)
        {
            var p = e.transform.localPosition;
            var he = e.GetComponent<HoloElement>();
            Assert.Equal(Mathf.Abs(p.x) <= 0.4f && Mathf.Abs(p.z) <= 0.4f && !he.isHidden ? he.initScale : Vector3.zero, Sc(e));
        }
    }

    [Fact]
    public void DemoLinksThenInitTableClonesAnElementPerSystem()
    {
        Scene(); Host.Frame();
        // The demo chain runs S0 to S1, S1 to S2, S2 to both S3 and S4, and both of those to S5,
        // which has no exits.
        int[][] links = { new[] { 1 }, new[] { 2 }, new[] { 3, 4 }, new[] { 5 }, new[] { 5 }, new int[0] };
        Assert.Equal(6, table.systems.Count);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(links[i].Select(j => sys[j]), sys[i].GetComponent<SystemBehaviour>().canGoTo);
            var e = table.systems[i];
            var he = e.GetComponent<HoloElement>();
            Assert.Equal(Types[i] + "(Clone)", e.name);
            Assert.Same(holo.transform.Find("Systems"), e.transform.parent);
            Assert.Same(sys[i], he.system);
            Assert.Same(e.transform.GetChild(0).gameObject, he.isThisSystemIndicator);
        }
        // Buckets each element's x and z into 0.12-wide cells. Six distinct cells means that no
        // two elements were placed in the same cell.
        Assert.Equal(6, table.systems.Select(e => e.transform.localPosition).Select(p => (System.Math.Floor(p.x / 0.12f), System.Math.Floor(p.z / 0.12f))).Distinct().Count());
        AssertShown();
    }

    [Fact]
    public void ScrollingHidesWhatLeavesTheTable()
    {
        // By 0.3 s the start delay has passed; DestinationsShowAfterStart shows the greeting is
        // still empty at 0.1 s.
        Scene(); Host.Run(0.3f);
        Click(El(0));
        var right = Make<Button>("Right");
        // El(0) starts at local x = z = 0, so one step right puts it at (0.12, y, 0), and the
        // selected element drags the reticle with it.
        right.onClick.AddListener(() => table.addX(0.12f));
        right.onClick.Invoke();
        Assert.Equal(new Vector3(0.12f, El(0).transform.localPosition.y, 0), El(0).transform.localPosition);
        Assert.Equal(El(0).transform.position, reticle.transform.position);
        AssertShown();
        // Shifting z by 2 pushes the selected element off the table, which must clear the
        // reticle's choice and hide the reticle.
        table.addZ(2);
        AssertShown();
        Assert.Null(reticle.GetComponent<ReticleBehaviour>().currentChoice);
        Assert.Equal(Vector3.zero, Sc(reticle));
    }

    [Fact]
    public void PickingASystemShowsItsInfo()
    {
        Scene(); Host.Run(0.3f);
        Click(El(1));
        Assert.Equal(El(1).transform.position, reticle.transform.position);
        Assert.Equal(Vector3.one * 0.5f, Sc(reticle));
        Assert.Equal(Vector3.one * 2, Sc("SYSINFO"));
        Assert.Equal(Vector3.one, Sc("SystemDescriptionPanel"));
        // S1 was never visited, so it reads NOT VISITED; marking S3 visited below turns it to
        // VISITED.
        Assert.Equal(("RED", "who1", "NOT VISITED"), (Txt("Type"), Txt("Who"), Txt("Clearance")));
        Assert.Same(sys[1], navi.destination);
        // The go button and ltxt are exclusive: an unvisited destination shows the button, and a
        // visited one shows ltxt instead.
        Assert.True(navi.goBtn.activeSelf && !navi.ltxt.activeSelf);
        sys[3].GetComponent<SystemBehaviour>().hasBeenThere = true;
        Click(El(3));
        Assert.Equal("VISITED", Txt("Clearance"));
        Assert.True(!navi.goBtn.activeSelf && navi.ltxt.activeSelf);
    }

    [Fact]
    public void DestinationsShowAfterStart()
    {
        Scene();
        Host.Run(0.1f);
        Assert.Equal("", Txt("Msg"));
        Host.Run(0.2f);
        Assert.Equal(("Hi SMenu", "SMenu"), (Txt("Msg"), Txt("From")));
        var els = GameObject.FindGameObjectsWithTag("HOLOELEMENT");
        Assert.Equal(table.systems, els);
        foreach (var e in els)
        {
            var he = e.GetComponent<HoloElement>();
            // Only S1, the menu's single demo link, gets the linked material. The arrow is scaled
            // up only on the active system's element.
            Assert.Same(he.system == sys[1] ? lk : nl, e.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(he.system == sys[0] ? he.arrowScale : Vector3.zero, Sc(he.isThisSystemIndicator));
        }
        var p = El(0).transform.localPosition;
        // The active system's element sits at the table centre, offset only in y.
        Assert.Equal(Vector3.up * p.y, p);
        AssertShown();
    }

    [Fact]
    public void TravelGoesToTheDestination()
    {
        // Cargo is active and the ship is off origin so that arrival can be seen to close the one
        // and reset the other.
        Scene(); cargo.SetActive(true); Host.Run(0.3f);
        ship.transform.localPosition = Vector3.one;
        Click(El(1)); Click(navi.goBtn);
        Assert.True(Anim(ship, "FirstShipTravel"));
        // The first trip plays FirstShipTravel and swaps systems between 10.9 s and 11.1 s.
        Host.Run(10.9f);
        Assert.Same(sys[0], att.activeSystem);
        Host.Run(0.2f);
        Assert.True(!sys[0].activeSelf && sys[1].activeSelf && !cargo.activeSelf);
        Assert.Same(sys[1], att.activeSystem);
        Assert.Equal(Vector3.zero, ship.transform.localPosition);
        // After arrival, go plays ShowSystem instead. A second later S1's greeting appears and the
        // button is hidden.
        Click(navi.goBtn);
        Assert.True(Anim(ship, "ShowSystem"));
        Host.Run(1);
        Assert.Equal("Hi S1", Txt("Msg"));
        Assert.False(navi.goBtn.activeSelf);
        Click(El(2)); Click(navi.goBtn);
        // Later trips play ShipTravel and switch systems between 3.9 s and 4.1 s.
        Assert.True(Anim(ship, "ShipTravel"));
        Host.Run(3.9f);
        Assert.Same(sys[1], att.activeSystem);
        Host.Run(0.2f);
        Assert.Same(sys[2], att.activeSystem);
    }

    [Fact]
    public void TravelNeedsDestinationAndOxygen()
    {
        Scene(); Host.Run(0.3f);
        // The generator is at half scale here. With no destination, go does nothing; with one, the
        // O2 warning appears and no travel starts.
        o2.transform.localScale = Vector3.one * 0.5f;
        Click(navi.goBtn);
        Assert.Equal(Vector3.zero, Sc(warn));
        Click(El(1)); Click(navi.goBtn);
        Assert.Equal(Vector3.one, Sc(warn));
        Assert.False(Anim(ship, "FirstShipTravel"));
    }

    [Fact]
    public void KeyDTogglesTheNavHologram()
    {
        Scene(); Host.Frame();
        // isShown is set so that showing the nav can be seen to hide the strategic hologram.
        sb.isShown = true;
        Host.PressKey(KeyCode.D);
        Assert.Equal("HIDE HOLONAV", Txt("Label"));
        // The expected scales are, in order, for the sphere, canvas, systems and ray, then for
        // strat and the init screen, which are hidden.
        Assert.Equal(new[] { new Vector3(1.2f, 0, 1.2f), Vector3.one * 0.0006f, Vector3.one, new Vector3(0.21f, 0.2f, 0.21f), Vector3.zero, Vector3.zero },
            new[] { hs.Sphere, hs.Canvas, hs.Systems, hs.Ray, strat, initScr }.Select(g => Sc(g)));
        Assert.False(sb.isShown);
        Host.PressKey(KeyCode.D);
        Assert.Equal("SHOW HOLONAV", Txt("Label"));
        Assert.All(new[] { hs.Sphere, hs.Canvas, hs.Systems, hs.Ray }, g => Assert.Equal(Vector3.zero, Sc(g)));
        Assert.Equal(Vector3.one, Sc(initScr));
        // With S1 active, showing the nav again leaves the init screen at full scale, unlike the
        // first press made from the menu.
        att.activeSystem = sys[1];
        Host.PressKey(KeyCode.D);
        Assert.Equal(Vector3.one, Sc(initScr));
    }

    TurretBehaviour EnemyShip()
    {
        // Gives the menu system an enemy with shield 40 and one AI turret, plus a tagged player
        // ship. Both Systems lists are filled only after one frame has run.
        var s = sys[0].GetComponent<SystemBehaviour>().Ship = Make("Enemy", sys[0]);
        var st = s.AddComponent<ShipStats>(); st.shield = 40;
        s.AddComponent<EnemyShip>().holoPlan = Make("Plan");
        var t = Make("Turret", s);
        t.AddComponent<EnemySystems>().thisShip = s;
        var tb = t.AddComponent<TurretBehaviour>();
        tb.isIA = true; tb.initCooldown = 1; tb.reloadJauge = Make("Jauge", null, typeof(Image));
        var player = Make<ShipStats>("Player"); player.tag = "PLAYERSHIP";
        Make<Image>("ShieldJ"); Make<Image>("HullJ"); Hidden("ShipDescription");
        Host.Frame();
        st.Systems.Add(t);
        player.Systems.AddRange(new[] { Make("PA"), Make("PB") });
        return tb;
    }

    [Fact]
    public void MusicAndKeyAActivatesTheShip()
    {
        Scene();
        var music = GameObject.Find("MusicManager").GetComponent<AudioSource>();
        music.clip = sys[0].GetComponent<SystemBehaviour>().systemMusic = Host.Asset<AudioClip>("a");
        sys[1].GetComponent<SystemBehaviour>().systemMusic = Host.Asset<AudioClip>("b");
        var tb = EnemyShip();
        Assert.False(music.isPlaying);
        // The music is silent before; activating S1 must switch it to clip b and play it.
        sys[1].SetActive(true);
        Host.Frame();
        Assert.True(music.isPlaying && music.clip.name == "b");
        Host.PressKey(KeyCode.A);
        // A fill of 0.4 corresponds to shield 40 and is compared to four decimals.
        Assert.Equal(0.4f, GameObject.Find("ShieldJ").GetComponent<Image>().fillAmount, 4);
        Assert.True(com.GetComponent<ComScreenbehaviour>().combatBtn.activeSelf);
        Assert.Equal(Vector3.one, Sc("ShipDescription"));
        // The turret must target one of the player's two systems.
        Assert.Contains(tb.Target, GameObject.FindGameObjectWithTag("PLAYERSHIP").GetComponent<ShipStats>().Systems);
        Host.Run(0.5f);
        // With initCooldown 1, half a second should leave the reload gauge about half full, which
        // is checked loosely.
        Assert.InRange(tb.reloadJauge.GetComponent<Image>().fillAmount, 0.3f, 0.7f);
    }

    [Fact]
    public void DialogueChoiceReplacesMessage()
    {
        Scene(); Host.Run(0.3f);
        // Four inactive action objects, named after the last four types.
        var acts = Types.Skip(2).Select(n => Make(n)).ToArray();
        foreach (var a in acts) a.SetActive(false);
        var d = Make<ChangeDialogue>("Choice", zone);
        d.message = "M"; d.from = "F"; d.actions = acts;
        d.gameObject.AddComponent<Button>().onClick.AddListener(d.OnClick);
        Click(d.gameObject); Host.Frame();
        Assert.Equal(("M", "F"), (Txt("Msg"), Txt("From")));
        Assert.True(GameObject.Find("Sound").GetComponent<AudioSource>().isPlaying);
        // The actions are reparented under actionZone in their array order.
        Assert.Equal(acts.Select(a => a.transform), zone.transform.Cast<Transform>());
        // The actions are laid out two per row, left then right, with the rows going down.
        Assert.Equal(new[] { (-1, -0.1691f), (1, -0.1691f), (-1, -0.2182999f), (1, -0.2182999f) }.Select(v => new Vector3(v.Item1 * 0.1706f, v.Item2, -0.0585f)), acts.Select(a => a.transform.localPosition));
        Assert.All(acts, a => Assert.Equal(Vector3.one * 0.0005f, Sc(a)));
    }

    [Fact]
    public void TeleportAndEngageClearTheActions()
    {
        Scene();
        var tb = EnemyShip();
        var target = Make("Target");
        target.SetActive(false);
        var tp = Make<TeleportIn>("Teleport", zone);
        tp.ObjectTeleport = target;
        tp.gameObject.AddComponent<Button>().onClick.AddListener(tp.Teleport);
        // Shows the nav hologram so the teleport can be seen to hide it.
        hs.OnClick();
        sb.isShown = true;
        Click(tp.gameObject); Host.Frame();
        Assert.True(target.activeSelf && !hs.isShown && !sb.isShown);
        // Both the teleport and the engage action must empty the zone.
        Assert.Equal(0, zone.transform.childCount);
        var en = Make<Engage>("Engage", zone);
        en.gameObject.AddComponent<Button>().onClick.AddListener(en.OnClick);
        Click(en.gameObject); Host.Frame();
        Assert.NotNull(tb.Target);
        Assert.True(com.GetComponent<ComScreenbehaviour>().combatBtn.activeSelf);
        Assert.Equal(0, zone.transform.childCount);
    }

    Pyramide[] pieces;
    GameObject main, tip;
    OVRHand ovr;

    void Pyramid(float firstAngle)
    {
        // S2 is active, and solving the pyramid must reveal S3, the hidden element.
        Scene(); att.activeSystem = sys[2]; Host.Frame();
        main = Make("Pyramid");
        Make("Element scene", null, typeof(Animator));
        pieces = new Pyramide[3];
        // Three pieces stand in a row at x = 0, 1 and 2 with y = 1. Only piece 0 starts turned by
        // firstAngle.
        for (int i = 0; i < 3; i++)
        {
            var par = Make("P" + i, main).transform;
            par.localPosition = new Vector3(i, 1, 0);
            par.localEulerAngles = new Vector3(0, i == 0 ? firstAngle : 0, 0);
            var py = pieces[i] = Make("Piece" + i, par.gameObject, typeof(Animator)).AddComponent<Pyramide>();
            var box = py.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true; box.size = Vector3.one * 0.3f;
            py.UpSound = py.DownSound = py.VictorySound = Make<AudioSource>("Snd" + i, main);
            py.thisMainObject = main;
        }
        // (i + 1) % 3 and (i + 2) % 3 give each piece the other two; for example, piece 2 gets 0
        // and 1.
        for (int i = 0; i < 3; i++) pieces[i].others = new[] { pieces[(i + 1) % 3].gameObject, pieces[(i + 2) % 3].gameObject };
        ovr = Make<OVRHand>("HandR");
        tip = Tip(Make("b", Make("a", ovr.gameObject)), "Tip");
        Host.SetHand(ovr, pinching: true);
        // A pinching tip held on piece 0 for 0.06 s starts that piece rotating.
        At(tip, 0, 0);
        Host.Run(0.06f);
    }

    static GameObject Tip(GameObject parent, string name)
    {
        var t = Make(name, parent, typeof(SphereCollider));
        t.GetComponent<SphereCollider>().radius = 0.02f;
        // A kinematic rigidbody lets the tip's collider raise trigger contacts with the pieces'
        // box colliders.
        t.AddComponent<Rigidbody>().isKinematic = true;
        return t;
    }

    /// <summary>
    /// Puts the hand 0.05 from the piece's centre, turned by -deg about y; deg 0 gives (piece +
    /// 0.05, 1, 0).
    /// </summary>
    static void At(GameObject hand, int piece, float deg) =>
        hand.transform.position = new Vector3(piece, 1, 0) + Quaternion.Euler(0, -deg, 0) * Vector3.right * 0.05f;

    [Fact]
    public void TurningPiecesHomeSolvesPyramid()
    {
        // Piece 0 starts 11.25 degrees off home, and piece 1 is moved to within half a degree of
        // it.
        Pyramid(348.75f);
        pieces[1].transform.parent.localEulerAngles = new Vector3(0, 359.5f, 0);
        Assert.True(Anim(pieces[0].gameObject, "UpControl"));
        // Dragging the pinched tip to -15 degrees turns piece 0 back to under 1 degree.
        At(tip, 0, -15);
        Host.Frame();
        Assert.True(pieces[0].transform.parent.localEulerAngles.y < 1);
        // Releasing with every piece near home solves the puzzle: the message shows, S3 is
        // revealed, the scene animates and the pyramid is hidden.
        Host.SetHand(ovr, pinching: false);
        Host.Frame();
        Assert.Equal(("A new system has been added to your Holonav...", "Main system"), (Txt("Msg"), Txt("From")));
        Assert.False(El(3).GetComponent<HoloElement>().isHidden);
        AssertShown();
        Assert.True(Anim(GameObject.Find("Element scene"), "ArrivePyra"));
        Assert.False(main.activeSelf);
    }

    [Fact]
    public void OnePieceAtATimeAndControllerGrip()
    {
        // Piece 0 is held by the pinch, so the controller grip on piece 1 must wait. Releasing the
        // pinch drops piece 0 and hands rotation to piece 1, and a weak grip then releases that
        // piece too.
        Pyramid(11.25f);
        var ctl = Tip(null, "hand_right");
        ctl.AddComponent<OvrAvatarHand>();
        Host.SetController(OVRInput.Controller.RTouch, grip: 0.95f);
        At(ctl, 1, 0);
        Host.Run(0.06f);
        Assert.True(pieces[0].isRotating && !pieces[1].isRotating);
        Host.SetHand(ovr, pinching: false);
        Host.Run(0.06f);
        Assert.True(Anim(pieces[0].gameObject, "DownControl") && main.activeSelf);
        Assert.True(pieces[1].isRotating && Anim(pieces[1].gameObject, "UpControl"));
        Host.SetController(OVRInput.Controller.RTouch, grip: 0.05f);
        Host.Frame();
        Assert.True(!pieces[1].isRotating && Anim(pieces[1].gameObject, "DownControl"));
    }
}
