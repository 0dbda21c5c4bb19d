/*
 * Drives the menu and scene-switching components through their button callbacks and Host's
 * simulated frames, then checks the active scene, the loading-camera setup, saved preferences and
 * which screens are active. Helpers add listeners to Button.onClick. A click invokes those
 * listeners and then steps one frame, so effects that wait for a frame land before the asserts.
 * Tests that depend on a saved preference store it in one run, call Host.NewRun, and rebuild the
 * objects so only the stored value can explain the outcome. Delayed behaviour is checked just
 * before and just after its delay with Host.Run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Bright marks the chosen guardian button and Dark the other, as ChooseGuardianMode asserts.
    /// Each channel is a byte value over 255, so 166f / 255 is about 0.651.
    /// </summary>
    static readonly Color Bright = new Color(0, 166f / 255, 162f / 255), Dark = new Color(0, 106f / 255, 103f / 255);
    /// <summary>
    /// Set by Menu so a test can check which screen is active after a click.
    /// </summary>
    GameObject main, tips;

    /// <summary>
    /// Created under the name the components under test look up, since the tests never hand them
    /// the camera directly.
    /// </summary>
    static Camera Eye() => Make<Camera>("CenterEyeAnchor");
    /// <summary>
    /// The tests treat an empty name as meaning no scene has been loaded yet in this run.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    static Button Wire(GameObject go, UnityEngine.Events.UnityAction call)
    {
        var b = go.AddComponent<Button>();
        b.onClick.AddListener(call);
        return b;
    }

    /// <summary>
    /// Invoking onClick runs the listeners directly; the extra frame lets anything that waits for
    /// the next frame finish before the asserts.
    /// </summary>
    static void Click(Button b) { b.onClick.Invoke(); Host.Frame(); }

    /// <summary>
    /// The 1e-3 tolerance absorbs float error in computed positions and Euler angles, such as the
    /// trailer poses.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 1e-3f, a + " vs " + b);

    /// <summary>
    /// Every scene change must leave this loading state: the camera culls everything but layer 8 (1
    /// &lt;&lt; 8 = 256), clears to a solid colour, and the target scene is active.
    /// </summary>
    static void Loading(Camera cam, string scene)
    {
        Assert.Equal(1 << 8, cam.cullingMask);
        Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
        Assert.Equal(scene, Scene);
    }

    /// <summary>
    /// Both ChangeScreen and LaunchGame are given the tips screen, but only LaunchGame.Launch is
    /// added as a listener, so any screen swap on click comes from it.
    /// </summary>
    Button Menu(string name = "NGBTN", bool tipsShowing = false)
    {
        main = Make("MainScreen");
        tips = Make("Tips");
        tips.SetActive(tipsShowing);
        var go = Make(name, main);
        var cs = go.AddComponent<ChangeScreen>();
        cs.parentScreen = main;
        cs.newScreen = tips;
        var l = go.AddComponent<LaunchGame>();
        l.conseils = tips;
        return Wire(go, l.Launch);
    }

    [Fact]
    public void FirstLaunchShowsTips()
    {
        // With no saved preference and tips hidden, the click must swap to Tips without recording
        // the tutorial or loading any scene.
        var b = Menu();
        Click(b);
        Assert.True(tips.activeSelf);
        Assert.False(main.activeSelf);
        Assert.False(b.gameObject.activeSelf);
        Assert.False(PlayerPrefs.HasKey("hasPlayedTuto"));
        Assert.Equal("", Scene);
    }

    [Theory]
    [InlineData("saved")]
    [InlineData("tips")]
    [InlineData("other")]
    public void LaunchStartsGame(string why)
    {
        // The saved case first clicks with tips showing to store the preference, then starts a new
        // run, so the second menu (tips hidden) can only launch because of what was saved.
        if (why == "saved")
        {
            Eye();
            Click(Menu(tipsShowing: true));
            Host.NewRun();
        }
        var cam = Eye();
        // Cases: saved gives NGBTN with tips hidden, tips gives NGBTN with tips shown, other gives
        // GO with tips hidden. Each must store the preference and load Game.
        Click(Menu(why == "other" ? "GO" : "NGBTN", why == "tips"));
        Assert.Equal("true", PlayerPrefs.GetString("hasPlayedTuto"));
        Loading(cam, "Game");
    }

    [Fact]
    public void ChangeScreenSwaps()
    {
        var a = Make("A");
        var b = Make("B");
        b.SetActive(false);
        var cs = Make<ChangeScreen>("Btn", a);
        cs.parentScreen = a;
        cs.newScreen = b;
        Click(Wire(cs.gameObject, cs.OnClick));
        Assert.True(b.activeSelf);
        Assert.False(a.activeSelf);
    }

    (Image w, Image b, SetGuardianMode s) Guardian()
    {
        var w = Make<Image>("GURADIANW");
        var b = Make<Image>("GURADIANB");
        return (w, b, Make<SetGuardianMode>("Settings"));
    }

    [Fact]
    public void ChooseGuardianMode()
    {
        var (w, b, s) = Guardian();
        // Choosing Walls sets W to Bright and B to Dark, and choosing Boundary swaps the two
        // colours. Each choice is stored under the WallsMode key.
        Click(Wire(w.gameObject, () => s.setGuardian("Walls")));
        Assert.Equal("Walls", PlayerPrefs.GetString("WallsMode"));
        Assert.Equal((Bright, Dark), (w.color, b.color));
        Click(Wire(b.gameObject, () => s.setGuardian("Boundary")));
        Assert.Equal("Boundary", PlayerPrefs.GetString("WallsMode"));
        Assert.Equal((Dark, Bright), (w.color, b.color));
    }

    [Theory]
    [InlineData("")]
    [InlineData("Walls")]
    [InlineData("Boundary")]
    public void GuardianStartShowsSavedMode(string mode)
    {
        // Non-empty cases save the mode in one run, then rebuild the buttons in a new run, so only
        // the stored preference decides their colours.
        if (mode != "")
        {
            Guardian().s.setGuardian(mode);
            Host.NewRun();
        }
        var (w, b, _) = Guardian();
        Host.Frame();
        // With no saved mode both stay white. Otherwise the colours must match what a click
        // produces in ChooseGuardianMode.
        var expected = mode == "" ? (Color.white, Color.white) : mode == "Walls" ? (Bright, Dark) : (Dark, Bright);
        Assert.Equal(expected, (w.color, b.color));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LeaveForScene(bool mainMenu)
    {
        var cam = Eye();
        var go = Make("Btn");
        var cs = go.AddComponent<ChangeScene>();
        // LoadMainMenu must reach MainMenu, and GoToScene the scene it is given. Either way the
        // camera is left in the loading state.
        Click(mainMenu ? Wire(go, go.AddComponent<LoadMainMenu>().OnClick) : Wire(go, () => cs.GoToScene("Pyramide")));
        Loading(cam, mainMenu ? "MainMenu" : "Pyramide");
    }

    [Fact]
    public void BackToMainMenuShowsCredits()
    {
        var cam = Eye();
        var panel = Make("Panel");
        var credits = Make("Credits", panel);
        credits.SetActive(false);
        // Credits starts inactive under Panel. The click must activate it, detach it to the scene
        // root and set the loading camera, without changing scene yet.
        var back = Make<BackToMainMenu>("Back");
        back.credits = credits;
        Click(Wire(back.gameObject, back.OnClick));
        Assert.True(credits.activeInHierarchy);
        Assert.Null(credits.transform.parent);
        Loading(cam, "");
        // The scene change must come between 4.9 and 5.1 seconds after the click.
        Host.Run(4.9f);
        Assert.Equal("", Scene);
        Host.Run(0.2f);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void MenuLoadEndsLoading()
    {
        var cam = Eye();
        // Starts in the loading state that MenuLoad is expected to undo.
        cam.cullingMask = 1 << 8;
        cam.clearFlags = CameraClearFlags.SolidColor;
        var screen = Make("LoadingScreen");
        Make<MenuLoad>("Menu");
        // After about 5 seconds the LoadingScreen object is hidden, and the camera returns to all
        // layers (-1) and the skybox.
        Host.Run(4.9f);
        Assert.True(screen.activeSelf);
        Host.Run(0.2f);
        Assert.False(screen.activeSelf);
        Assert.Equal(-1, cam.cullingMask);
        Assert.Equal(CameraClearFlags.Skybox, cam.clearFlags);
    }

    [Fact]
    public void RestYToEyeHeight()
    {
        // Only y follows the eye. The table at (1, 0.5, 2) moves to (1, 1.7, 2) once about 2
        // seconds have passed, and x and z are kept.
        Eye().transform.position = new Vector3(3, 1.7f, 4);
        var t = Make<RestYToHMD>("Table").transform;
        t.position = new Vector3(1, 0.5f, 2);
        Host.Run(1.9f);
        Near(new Vector3(1, 0.5f, 2), t.position);
        Host.Run(0.2f);
        Near(new Vector3(1, 1.7f, 2), t.position);
    }

    [Theory]
    [InlineData(KeyCode.Alpha1, -1.03f, 1.18f, 1.03f, 351.78f, 147.16f)]
    [InlineData(KeyCode.Alpha2, 0f, 1.164f, 1.351f, 9.24f, 180f)]
    [InlineData(KeyCode.Alpha3, -0.406f, 1.675f, 0f, 0f, 90f)]
    public void TrailerKeys(KeyCode key, float x, float y, float z, float ax, float ay)
    {
        var t = Make<Trailer>("Cam").transform;
        Host.PressKey(key);
        Near(new Vector3(x, y, z), t.position);
        Near(new Vector3(ax, ay, 0), t.eulerAngles);
    }

    [Fact]
    public void PropagationQualityEachFrame()
    {
        // Quality is a percentage: each frame Host.PropagationQuality receives it divided by 100,
        // so 50 gives 0.5 and 30 gives 0.3. The second check compares to 5 decimals because 0.3 is
        // not exact in float.
        var s = Make<ONSPPropagationSettings>("Audio");
        s.quality = 50;
        Host.Frame();
        Assert.Equal(0.5f, Host.PropagationQuality);
        s.quality = 30;
        Host.Frame();
        Assert.Equal(0.3f, Host.PropagationQuality, 5);
    }

    [Fact]
    public void SpatialSettingsInstance()
    {
        // Destroying the current instance makes Instance create a default with voiceLimit 64, and
        // later reads return that same object. Once an asset is registered under ONSPSettings, the
        // next fresh Instance is that asset.
        Object.Destroy(ONSPSettings.Instance);
        Host.Frame();
        var d = ONSPSettings.Instance;
        Assert.Equal(64, d.voiceLimit);
        Assert.Same(d, ONSPSettings.Instance);
        var asset = ScriptableObject.CreateInstance<ONSPSettings>();
        asset.voiceLimit = 16;
        Host.Register("ONSPSettings", asset);
        Object.Destroy(d);
        Host.Frame();
        Assert.Same(asset, ONSPSettings.Instance);
    }

    [Fact]
    public void RaycastFilterFollowsActiveInHierarchy()
    {
        var parent = Make("Panel");
        var f = Make<IgnoreUiRaycastWhenInactive>("Image", parent);
        // Valid only while activeInHierarchy, so hiding either the object itself or its parent
        // makes it false.
        Assert.True(f.IsRaycastLocationValid(Vector2.zero, null));
        f.gameObject.SetActive(false);
        Assert.False(f.IsRaycastLocationValid(Vector2.zero, null));
        f.gameObject.SetActive(true);
        parent.SetActive(false);
        Assert.False(f.IsRaycastLocationValid(Vector2.zero, null));
    }

    [Fact]
    public void BuildConsoleLogsError()
    {
        Make<ShowBuildConsole>("Console");
        Host.Frame();
        Assert.Contains("Error: This message will make the console appear in Development Builds", Host.Log);
    }
}
