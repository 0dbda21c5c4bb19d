/*
 * Tests the combat loop of a ship scene: turret reload and fire, damage that goes to shields
 * before system and hull life, system state visuals and effects, shield and O2 regeneration, enemy
 * AI actions, engaging and destroying an enemy, the holographic strategy view, and end-game
 * screens. The constructor builds one scene shared by each test: HUD images and texts that
 * assertions later look up by name, a com screen, a game manager with back-button navigation, a
 * holo strat view with four emplacements, a PLAYERSHIP-tagged player ship and an enemy ship with
 * animator and AI. It then calls Host.Frame once. The Sys, Turret, O2 and Gen helpers attach
 * systems to a ship before a test advances simulated time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
	readonly ShipStats me, ai;
	readonly HoloStratBehaviour holo;
	readonly AttachedSystems gm;
	readonly ComScreenbehaviour com;
	readonly Camera eye;

	public CombatTests()
	{
		// A fixed seed makes each UnityEngine.Random sequence repeat across runs, so random rolls
		// and AI action choices are the same on every run.
		Random.InitState(1);
		// Fill reads these gauges by name later: ShieldJ and HullJ show the enemy's shield and
		// hull, and HULLJAUGE shows the player's hull.
		foreach (var n in new[] { "ShieldJ", "HullJ", "HULLJAUGE" }) Make<Image>(n);
		foreach (var n in new[] { "O2STATS", "MNEYSTATS" }) Make<Text>(n);
		eye = Make<Camera>("CenterEyeAnchor");
		// GameOver is the root of the panel and DeathBy chain and starts at zero scale. The death
		// tests expect it to be scaled back to one.
		Make<Text>("DeathBy", Make("panel", Make("GameOver"))).transform.root.localScale = Vector3.zero;
		com = Make<ComScreenbehaviour>("ComScreen");
		(com.combatBtn, com.cargoBtn, com.actionZone) = (Make("combat", com.gameObject), Make("cargo", com.gameObject), Make("actions", com.gameObject));
		// The combat button starts hidden. Engaging is expected to show it, and destroying the
		// enemy is expected to hide it again.
		com.combatBtn.SetActive(false);
		gm = Make<AttachedSystems>("GameManager");
		(gm.activeSystem, gm.cargoScreen) = (Make("SMenu"), Make("Cargo"));
		var back = Make<ChangeScreen>("BackBtn", gm.cargoScreen);
		(back.parentScreen, back.newScreen) = (gm.cargoScreen, Make("Menu"));
		// Menu starts inactive, and GameObject.Find only returns active objects. The engage test's
		// Find("Menu") therefore passes only if the back button has activated it.
		back.newScreen.SetActive(false);
		back.gameObject.AddComponent<Button>().onClick.AddListener(back.OnClick);
		Make("ShipDescription").transform.localScale = Vector3.zero;
		holo = Make<HoloStratBehaviour>("HoloStrat");
		(holo.WorkingMat, holo.DamagedMat, holo.BrokenMat) = (Host.Asset<Material>("W"), Host.Asset<Material>("D"), Host.Asset<Material>("B"));
		(holo.planPlace, holo.targetReticle, holo.choiceReticle, holo.holoEmplacements) = (Make("plan", holo.gameObject), Make("t"), Make("c"), Make("e", holo.gameObject));
		// Emplacements are named "1" to "4" at local x = 1 to 4. The holo test expects the first
		// four player turrets to be parented to them in order and the choice reticle to start at x
		// = 1.
		for (int i = 1; i < 5; i++) Make(i.ToString(), holo.holoEmplacements).transform.localPosition = new Vector3(i, 0, 0);
		holo.transform.localScale = Vector3.zero;
		me = Make<ShipStats>("Player");
		me.tag = "PLAYERSHIP";
		var e = Make("Enemy", null, typeof(Animator), typeof(IaManager), typeof(EnemyShip));
		e.GetComponent<IaManager>().Difficulty = 1;
		ai = e.AddComponent<ShipStats>();
		// The enemy's plan starts under the enemy. The engage test expects it to be moved under
		// holo.planPlace at local zero.
		ai.GetComponent<EnemyShip>().holoPlan = Make("plan", e);
		Host.Frame();
	}

	/// <summary>
	/// Adds a child system to the ship and links it back with thisShip. It also appends the system
	/// to ship.Systems, the list that StateEffectSetsTurretShieldAndEngine loops over.
	/// </summary>
	EnemySystems Sys(ShipStats ship)
	{
		var s = Make<EnemySystems>("sys", ship.gameObject);
		s.thisShip = ship.gameObject;
		ship.Systems.Add(s.gameObject);
		return s;
	}

	/// <summary>
	/// isIA is true only for the enemy's turrets. initCooldown and cooldown are 1 second and energy
	/// is marked sufficient. The fire and auto buttons are wired to Shoot and ChangeAutoMode, and a
	/// HoloTurret model under holoStratPlace points back to the turret. Only player turrets go into
	/// holo.myWeapons, in creation order, which sets their holo emplacement.
	/// </summary>
	TurretBehaviour Turret(ShipStats ship, EnemySystems target = null)
	{
		var g = Sys(ship).gameObject;
		var t = g.AddComponent<TurretBehaviour>();
		(t.isIA, t.initCooldown, t.cooldown, t.hasEnoughEnergy, t.Target) = (ship == ai, 1, 1, true, target?.gameObject);
		AudioSource A() => Make<AudioSource>("s", g);
		GameObject P() => Make<ParticleSystem>("p", g).gameObject;
		(t.soundShoot, t.soundOnShield, t.soundOnHull, t.soundOnEsquive) = (A(), A(), A(), A());
		(t.EffectOnShield, t.EffectOnHull, t.effects, t.reloadJauge) = (P(), P(), new[] { P() }, Make<Image>("j", g).gameObject);
		var panel = Make("panel", g);
		(t.FireBtn, t.AutoBtn) = (Make<Button>("FireBtn", panel).gameObject, Make<Button>("AutoBtn", panel).gameObject);
		Btn(t.FireBtn).onClick.AddListener(t.Shoot);
		Btn(t.AutoBtn).onClick.AddListener(t.ChangeAutoMode);
		t.holoStratPlace = Make("holoPlace");
		var h = Make<HoloTurret>("ModelAndScript", Make("model", t.holoStratPlace));
		(h.actualTurret, h.autoIndicator) = (g, Make("auto", h.gameObject));
		h.autoIndicator.SetActive(false);
		if (ship == me) holo.myWeapons.Add(g);
		return t;
	}

	/// <summary>
	/// The O2 system belongs to the player and gets an Energy component with energy 1. The O2 test
	/// later toggles its cable to start regeneration.
	/// </summary>
	O2Behaviour O2(out EnemySystems s)
	{
		s = Sys(me);
		var o = s.gameObject.AddComponent<O2Behaviour>();
		(o.percentage, o.state, o.airHiss) = (Make<Text>("pc"), Make<Text>("st"), Make<AudioSource>("hiss"));
		s.gameObject.AddComponent<Energy>().energy = 1;
		return o;
	}

	/// <summary>
	/// maxShield is 100, so the generator's text reads value/100. The extra AudioSource is the one
	/// the regen test expects to play.
	/// </summary>
	ShieldGenerator Gen(ShipStats ship)
	{
		var g = Sys(ship).gameObject.AddComponent<ShieldGenerator>();
		(g.showShield, g.maxShield) = (Make<Text>("sh"), 100);
		g.gameObject.AddComponent<AudioSource>();
		return g;
	}

	static Button Btn(GameObject g) => g.GetComponent<Button>();
	static float Fill(string n) => GameObject.Find(n).GetComponent<Image>().fillAmount;
	static string Txt(string n) => GameObject.Find(n).GetComponent<Text>().text;
	static bool Plays(GameObject g) => g.GetComponent<ParticleSystem>().isPlaying;
	/// <summary>
	/// Lists repaired objects before damaged ones, so {false, true, true, false} means r1 and d0
	/// are the visible ones.
	/// </summary>
	static IEnumerable<bool> Vis(EnemySystems s) => s.repaired.Concat(s.damaged).Select(g => g.activeSelf);
	static bool Anim(Component c, string s) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s);

	/// <summary>
	/// With a 1-second cooldown the fire button is disabled and the gauge about half full at 0.55
	/// s, then enabled and full by 1.25 s. Firing resets actualReload to 0. The shield still reads
	/// 50 after 0.9 s and reads 25 by 1.1 s, so the hit is expected to land about one second after
	/// the shot and take 25 shield. The shield effect is expected to be reparented to the hit
	/// system.
	/// </summary>
	[Fact]
	public void FireBtnReloadsThenShootsAndHitsShield()
	{
		ai.shield = 50;
		var target = Sys(ai);
		var t = Turret(me, target);
		Host.Run(0.55f);
		Assert.False(Btn(t.FireBtn).interactable);
		Assert.InRange(t.reloadJauge.GetComponent<Image>().fillAmount, 0.4f, 0.6f);
		Host.Run(0.7f);
		Assert.True(Btn(t.FireBtn).interactable);
		Assert.Equal(1, t.reloadJauge.GetComponent<Image>().fillAmount);
		Btn(t.FireBtn).onClick.Invoke();
		Assert.Equal(0, t.actualReload);
		Assert.True(t.soundShoot.isPlaying && Plays(t.effects[0]));
		Host.Run(0.9f);
		Assert.Equal(50, ai.shield);
		Host.Run(0.2f);
		Assert.Equal(25, ai.shield);
		Assert.True(t.soundOnShield.isPlaying && Plays(t.EffectOnShield));
		Assert.Equal(target.transform, t.EffectOnShield.transform.parent);
	}

	[Theory]
	[InlineData(1, 50, 0, 92.5f)]
	[InlineData(0, 0, 0, 87.5f)]
	[InlineData(0, 0, 100, 100)]
	public void KeyOShootsAndRollsAgainstEsquive(int munition, float shield, float esquive, float hull)
	{
		(ai.shield, ai.esquive) = (shield, esquive);
		// Worked rows: with munition 1 and shield 50, life goes from 100 to 92.5 (7.5 damage)
		// while the shield stays at 50. With munition 0 and shield 0, life falls to 87.5 (12.5
		// damage). With esquive 100 the shot is dodged and only the dodge sound plays. In every
		// row the shield is left unchanged.
		var t = Turret(me, Sys(ai));
		t.munition = munition;
		// ClickDebug is what the test relies on to turn the O key press into a shot.
		t.gameObject.AddComponent<ClickDebug>();
		Host.PressKey(KeyCode.O);
		Host.Run(1.1f);
		Assert.Equal(hull < 100, t.soundOnHull.isPlaying && Plays(t.EffectOnHull));
		Assert.Equal(hull == 100, t.soundOnEsquive.isPlaying);
		Assert.False(t.soundOnShield.isPlaying);
		Assert.Equal(hull, ai.life);
		Assert.Equal(shield, ai.shield);
	}

	/// <summary>
	/// initTurret is called twice, and the AI turret must still aim at the player's only system.
	/// Shoot plays "Tir" on the enemy animator unless it is already in "AttaqueAutour". Without
	/// enough energy, Shoot leaves actualReload unchanged at 0.5.
	/// </summary>
	[Fact]
	public void AiTurretPlaysTirUnlessCirclingAndNeedsPower()
	{
		var mine = Sys(me);
		var t = Turret(ai);
		t.initTurret();
		t.initTurret();
		Assert.Equal(mine.gameObject, t.Target);
		Host.Run(0.35f);
		Assert.Equal(0.3f, t.actualReload, 3);
		t.Shoot();
		Assert.True(Anim(ai, "Tir"));
		ai.GetComponent<Animator>().Play("AttaqueAutour");
		t.Shoot();
		Assert.True(Anim(ai, "AttaqueAutour"));
		t.hasEnoughEnergy = false;
		t.actualReload = 0.5f;
		t.Shoot();
		Assert.Equal(0.5f, t.actualReload);
	}

	/// <summary>
	/// esquive 100 makes every auto shot miss, so no damage state gets in the way. Turning auto on
	/// resets reload to 0 and shows the holo indicator. The shoot sound is stopped so that
	/// isPlaying 1.2 s later shows a new shot fired within one 1-second cooldown. Turning auto off
	/// stops further shots and re-enables the fire button.
	/// </summary>
	[Fact]
	public void AutoBtnTogglesAutoFireAndFiresOnEachReload()
	{
		ai.esquive = 100;
		var t = Turret(me, Sys(ai));
		var ind = t.holoStratPlace.GetComponentInChildren<HoloTurret>().autoIndicator;
		Host.Run(1.3f);
		Btn(t.AutoBtn).onClick.Invoke();
		Assert.True(t.isInAutoFire && ind.activeSelf);
		Assert.Equal(0, t.actualReload);
		t.soundShoot.Stop();
		Host.Run(1.2f);
		Assert.True(t.soundShoot.isPlaying);
		Assert.False(Btn(t.FireBtn).interactable);
		Btn(t.AutoBtn).onClick.Invoke();
		Assert.False(t.isInAutoFire || ind.activeSelf);
		t.soundShoot.Stop();
		Host.Run(1.2f);
		Assert.False(t.soundShoot.isPlaying);
		Assert.True(Btn(t.FireBtn).interactable);
	}

	/// <summary>
	/// Trace: the first Damage(0) only empties the 10-point shield, sets the ShieldJ gauge to 0 and
	/// starts regen. The second costs 25 system life (100 to 75) and 12.5 ship life (100 to 87.5).
	/// It sets state 1, shows r1 and d0, and resets the 40 repair progress to 0. Six Damage(1) hits
	/// cost 12.5 system life each (75 to 0) and 7.5 ship life each (87.5 to 42.5), which gives
	/// state 2. Damage(2) after setting life to 100 restores the working visuals.
	/// </summary>
	[Fact]
	public void HitsTakeShieldThenLifeStateVisualsAndRepairProgress()
	{
		var gen = Gen(ai);
		ai.shield = 10;
		ai.thisShieldGenerator = gen.gameObject;
		var s = Sys(ai);
		var r = Make<MeshRenderer>("hp");
		s.holoPlace = r.gameObject;
		s.repaired = new[] { Make("r0"), Make("r1") };
		s.damaged = new[] { Make("d0"), Make("d1") };
		var ia = ai.GetComponent<IaManager>();
		ia.repairObjects.Add(s.gameObject);
		ia.repairPercent.Add(40);
		s.Damage(0);
		Assert.Equal((0f, 100f, 100f, 0, 0f), (ai.shield, s.life, ai.life, s.state, Fill("ShieldJ")));
		Assert.True(gen.isRegenRunning);
		s.Damage(0);
		Assert.Equal((75f, 87.5f, 1, 0f), (s.life, ai.life, s.state, ia.repairPercent[0]));
		Assert.Equal(0.875f, Fill("HullJ"));
		Assert.Equal(new[] { false, true, true, false }, Vis(s));
		Assert.Same(holo.DamagedMat, r.material);
		for (int i = 0; i < 6; i++) s.Damage(1);
		Assert.Equal((0f, 42.5f, 2), (s.life, ai.life, s.state));
		Assert.Equal(new[] { false, false, true, true }, Vis(s));
		Assert.Same(holo.BrokenMat, r.material);
		s.life = 100;
		s.Damage(2);
		Assert.Equal(new[] { true, true, false, false }, Vis(s));
		Assert.Same(holo.WorkingMat, r.material);
	}

	/// <summary>
	/// Damage(0) costs 12.5 hull, so 10 becomes -2.5. The HULLJAUGE gauge reads life/100 = -0.025
	/// without clamping, and the death text names destruction.
	/// </summary>
	[Fact]
	public void PlayerHullAtZeroDiesByDestruction()
	{
		me.life = 10;
		Sys(me).Damage(0);
		Assert.Equal(-0.025f, Fill("HULLJAUGE"), 4);
		Assert.Equal("DEATH BY DESTRUCTION", Txt("DeathBy"));
	}

	/// <summary>
	/// Each row sets every player system's life and calls Damage(2) to reapply state from that
	/// life: 100 gives state 0, 50 gives state 1 and 0 gives state 2. Expected cooldowns are
	/// initCooldown × (state + 1): 1 then 2 for the turret, 2 then 4 for the shield. In state 2
	/// both keep their 5. Engine esquive goes 30, 15, 0, and both systems stop working in state 2.
	/// </summary>
	[Theory]
	[InlineData(100, 0)]
	[InlineData(50, 1)]
	[InlineData(0, 2)]
	public void StateEffectSetsTurretShieldAndEngine(float life, int state)
	{
		var t = Turret(me);
		var sg = Sys(me).gameObject.AddComponent<ShieldGenerator>();
		var en = Sys(me).gameObject.AddComponent<Engine>();
		(t.cooldown, t.isWorking, sg.initCooldown, sg.cooldown, sg.isWorking, en.initEsquive) = (5, state == 0, 2, 5, state == 0, 30);
		foreach (var g in me.Systems)
		{
			g.GetComponent<EnemySystems>().life = life;
			g.GetComponent<EnemySystems>().Damage(2);
		}
		Assert.Equal(state == 2 ? 5 : state + 1, t.cooldown);
		Assert.Equal(state == 2 ? 5 : (state + 1) * 2, sg.cooldown);
		Assert.Equal(state < 2, t.isWorking && sg.isWorking);
		Assert.Equal(new[] { 30f, 15f, 0f }[state], me.esquive);
	}

	/// <summary>
	/// While isWorking is false, regen adds nothing. LaunchRegen is then called twice, yet after
	/// one cooldown the shield has gained only 25 (50 to 75), so a second launch must not double
	/// the rate. Three more seconds cap the shield at maxShield 100, and regen is expected to stop
	/// there.
	/// </summary>
	[Fact]
	public void ShieldRegeneratesEachCooldownUpToMaxWhileWorking()
	{
		var gen = Gen(me);
		(gen.cooldown, gen.isWorking, me.shield) = (1, false, 50);
		gen.LaunchRegen();
		Host.Run(1.1f);
		Assert.Equal(50, me.shield);
		gen.isWorking = true;
		gen.LaunchRegen();
		gen.LaunchRegen();
		Assert.Equal("50/100", gen.showShield.text);
		Host.Run(1.05f);
		Assert.Equal(75, me.shield);
		Assert.Equal("75/100", gen.showShield.text);
		Assert.True(gen.GetComponent<AudioSource>().isPlaying);
		Host.Run(3);
		Assert.Equal(100, me.shield);
		Assert.False(gen.isRegenRunning);
	}

	[Fact]
	public void O2LeaksWhenBrokenAndRegeneratesWhenRepaired()
	{
		// Damage(2) after setting life by hand drives the O2 state text: 50 reads DAMAGED and 0
		// reads BROKEN.
		var o = O2(out var s);
		s.life = 50;
		s.Damage(2);
		Assert.Equal("DAMAGED", o.state.text);
		s.life = 0;
		s.Damage(2);
		Assert.Equal("BROKEN", o.state.text);
		s.life = 50;
		s.Damage(2);
		s.life = 0;
		s.Damage(2);
		// When broken, the O2 system hisses and leaks 1.2 points over 1.1 s (100 to 98.8). The
		// value is copied to me.o2 and to the O2STATS text.
		Assert.True(o.airHiss.isPlaying);
		Host.Run(1.1f);
		Assert.Equal(98.8f, o.currentO2, 3);
		Assert.Equal(o.currentO2, me.o2);
		Assert.Equal("O2 : " + o.currentO2 + "%", Txt("O2STATS"));
		// When damaged, the leak stops and O2 holds. Once working and powered through
		// ChangeCableState, it gains 0.2 over 1.1 s and is capped at 100.
		s.life = 50;
		s.Damage(2);
		Assert.False(o.airHiss.isPlaying);
		var held = o.currentO2;
		Host.Run(1);
		Assert.Equal(held, o.currentO2);
		s.life = 100;
		s.Damage(2);
		Assert.Equal("WORKING", o.state.text);
		o.GetComponent<Energy>().ChangeCableState();
		Host.Run(1.1f);
		Assert.Equal(held + 0.2f, me.o2, 3);
		o.currentO2 = 99.99f;
		Host.Run(0.5f);
		Assert.Equal(100, me.o2);
	}

	/// <summary>
	/// Starting at 10.2 with a broken O2 system, the crew is suffocating by 24 s while the
	/// game-over screen is still hidden. Two seconds later the suffocation death screen shows and
	/// the camera keeps only layer 8 with a solid clear. Five more seconds load MainMenu.
	/// </summary>
	[Fact]
	public void BelowTenPercentCrewSuffocatesAndPlayerDies()
	{
		var o = O2(out var s);
		o.currentO2 = 10.2f;
		s.life = 0;
		s.Damage(2);
		s.Damage(2);
		Host.Run(24);
		Assert.True(me.isSuffocating);
		Assert.Equal(Vector3.zero, GameObject.Find("GameOver").transform.localScale);
		Host.Run(2);
		Assert.Equal("DEATH BY SUFFOCATION", Txt("DeathBy"));
		Assert.Equal(Vector3.one, GameObject.Find("GameOver").transform.localScale);
		Assert.Equal((1 << 8, CameraClearFlags.SolidColor), (eye.cullingMask, eye.clearFlags));
		Host.Run(5);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void DestroyingEnemyPaysAtomiumAndBreaksIt()
	{
		var w = Turret(me);
		var s = Sys(ai);
		var other = Sys(ai);
		w.Target = s.gameObject;
		(ai.atomium, me.atomium, ai.life) = (40, 5, 10);
		// Trace: the 10-point hull falls to -2.5 after Damage(0). The enemy's 40 atomium is added
		// to the player's 5, giving 45 shown as "ATM: 45". Every other enemy system is broken, the
		// holo view hides, and the player's turret loses its target. The Destruction animation
		// plays; its plan is emptied by 14.5 s and the ship deactivated by 15.5 s.
		ai.GetComponent<EnemyShip>().initPlans();
		s.Damage(0);
		Assert.Equal(45, me.atomium);
		Assert.Equal("ATM: 45", Txt("MNEYSTATS"));
		Assert.False(com.combatBtn.activeSelf);
		Assert.True(com.cargoBtn.activeSelf);
		Assert.Equal((0f, 2), (other.life, other.state));
		Assert.Equal(Vector3.zero, holo.transform.localScale);
		Assert.Null(w.Target);
		Assert.True(Anim(ai, "Destruction"));
		Host.Run(14.5f);
		Assert.Equal(0, holo.planPlace.transform.childCount);
		Assert.True(ai.gameObject.activeSelf);
		Host.Run(1);
		Assert.False(ai.gameObject.activeSelf);
	}

	/// <summary>
	/// Runs frames until 100 s of game time. Each new Host.Log line is stamped with the time it
	/// first appeared, and n counts the lines already consumed. Each action name must be followed
	/// by its matching end message: about 1 s later for Idle and ChangeTarget, about 21 s later for
	/// AttackArround. All three actions must occur, and the run is expected to end in
	/// AttaqueAutour.
	/// </summary>
	[Fact]
	public void AiRunsOneRandomActionAtATime()
	{
		var ev = new List<(string l, float t)>();
		int n = 0;
		while (Time.time < 100)
		{
			for (; n < Host.Log.Count; n++) ev.Add((Host.Log[n], Time.time));
			Host.Frame();
		}
		string[] acts = { "Idle", "ChangeTarget", "AttackArround" }, ends = { "Attendez, Attendez...", "Changez la cible !!", "TURNIN ROUND RIGHT ROUND !!" };
		var seq = ev.Where(e => acts.Contains(e.l) || ends.Contains(e.l)).ToList();
		for (int i = 0; i + 1 < seq.Count; i += 2)
		{
			int k = System.Array.IndexOf(acts, seq[i].l);
			Assert.Equal(ends[k], seq[i + 1].l);
			Assert.InRange(seq[i + 1].t - seq[i].t, k == 2 ? 20.9f : 0.9f, k == 2 ? 21.2f : 1.2f);
		}
		Assert.Equal(3, seq.Select(e => e.l).Where(acts.Contains).Distinct().Count());
		Assert.True(Anim(ai, "AttaqueAutour"));
	}

	/// <summary>
	/// The player's first system is broken, so the AI turret is expected to switch to the second.
	/// Both enemy systems start broken and the enemy hull is at 0. After 29 s a is still broken; by
	/// 33 s a is back to state 1 with 50 life while b is still broken. The circling message is
	/// logged, but the enemy animator is not in AttaqueAutour.
	/// </summary>
	[Fact]
	public void AiRetargetsOffBrokenSystemsAndRepairsDamagedOnes()
	{
		var p = new[] { Sys(me), Sys(me) };
		p[0].state = 2;
		var t = Turret(ai, p[0]);
		var a = Sys(ai);
		var b = Sys(ai);
		a.life = b.life = 0;
		foreach (var x in new[] { a, b }) x.Damage(2);
		ai.life = 0;
		Host.Run(29);
		Assert.Equal(2, a.state);
		Host.Run(4);
		Assert.Equal((1, 50f, 2, 0f), (a.state, a.life, b.state, b.life));
		Assert.Equal(p[1].gameObject, t.Target);
		Assert.Contains("TURNIN ROUND RIGHT ROUND !!", Host.Log);
		Assert.False(Anim(ai, "AttaqueAutour"));
	}

	/// <summary>
	/// how selects the engage path: 0 clicks the Engage button, 1 uses an InitShipCreator pointing
	/// at the enemy, and 2 presses A. Every path must hide cargo, show the menu and combat button,
	/// and set the gauges from shield 40 and life 80 to 0.4 and 0.8. It must also give the damaged
	/// system DamagedMat, place the enemy plan and aim the AI turret at the player.
	/// </summary>
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void EngagingEnemyShowsItsPlan(int how)
	{
		var p = Sys(me);
		var t = Turret(ai);
		var s = Sys(ai);
		s.state = 1;
		s.holoPlace = Make<MeshRenderer>("hp").gameObject;
		(ai.shield, ai.life) = (40, 80);
		Make<AudioSource>("MusicManager");
		var sys = Make<SystemBehaviour>("S1");
		(sys.tag, sys.Ship) = ("SYSTEM", ai.gameObject);
		// Engage sits three levels under the com screen, inside the a/b/c chain.
		var engage = Make<Engage>("Engage", Make("c", Make("b", Make("a", com.gameObject))));
		var btn = engage.gameObject.AddComponent<Button>();
		btn.onClick.AddListener(engage.OnClick);
		var act = Make("act", com.actionZone);
		if (how == 1) Make<InitShipCreator>("creator").Ship = ai.gameObject;
		Host.Frame();
		if (how == 0) btn.onClick.Invoke();
		if (how == 2) Host.PressKey(KeyCode.A);
		Host.Frame();
		Assert.False(gm.cargoScreen.activeSelf);
		Assert.True(GameObject.Find("Menu") != null && com.combatBtn.activeSelf && !com.cargoBtn.activeSelf);
		Assert.Equal((0.4f, 0.8f), (Fill("ShieldJ"), Fill("HullJ")));
		Assert.Same(holo.DamagedMat, s.holoPlace.GetComponent<Renderer>().material);
		var plan = ai.GetComponent<EnemyShip>().holoPlan.transform;
		Assert.Equal(holo.planPlace.transform, plan.parent);
		Assert.True(plan.localPosition == Vector3.zero);
		Assert.Equal(Vector3.one, GameObject.Find("ShipDescription").transform.localScale);
		Assert.Equal(p.gameObject, t.Target);
		// Unity's overloaded equality makes a destroyed object compare equal to null. The
		// action-zone child is therefore expected to be destroyed only on the button path.
		Assert.Equal(how != 0, act != null);
	}

	/// <summary>
	/// Five player turrets are built, but only four emplacements exist. Showing the view hides the
	/// HoloShow navigation, relabels the WEAPONPLAN text, hides InitScreen, and parents turrets 0
	/// to 3 to emplacements "1" to "4". The fifth is left unparented. The first turret becomes
	/// usedTurret under a reticle at (1, 0, 0), and a second click reverses the labels and scales.
	/// </summary>
	[Fact]
	public void HoloStratButtonTogglesAndPlacesWeapons()
	{
		var ws = Enumerable.Range(0, 5).Select(_ => Turret(me)).ToList();
		var label = Make<Text>("label");
		label.tag = "WEAPONPLAN";
		var init = Make("InitScreen");
		var nav = Make<HoloShow>("showholo");
		Make<Text>("t", nav.gameObject);
		(nav.isShown, nav.Sphere, nav.Canvas, nav.Systems, nav.Ray) = (true, Make("a"), Make("b"), Make("c"), Make("d"));
		var b = Make<Button>("btn");
		b.onClick.AddListener(holo.showStrat);
		b.onClick.Invoke();
		Assert.True(holo.isShown && !nav.isShown);
		Assert.Equal("HIDE HOLOSTRAT", label.text);
		Assert.Equal((Vector3.zero, Vector3.one), (init.transform.localScale, holo.transform.localScale));
		for (int i = 0; i < 4; i++) Assert.Equal(holo.holoEmplacements.transform.Find((i + 1).ToString()), ws[i].holoStratPlace.transform.parent);
		Assert.Null(ws[4].holoStratPlace.transform.parent);
		Assert.Equal(ws[0].holoStratPlace.GetComponentInChildren<HoloTurret>().gameObject, holo.usedTurret);
		Assert.True(holo.choiceReticle.transform.position == new Vector3(1, 0, 0));
		b.onClick.Invoke();
		Assert.Equal("SHOW HOLOSTRAT", label.text);
		Assert.Equal((Vector3.one, Vector3.zero), (init.transform.localScale, holo.transform.localScale));
	}

	/// <summary>
	/// Clicking an enemy element before a turret is chosen leaves the target unset. Pressing U is
	/// expected to choose the second turret's holo model, put the 0.18-scale choice reticle on it
	/// and hide the target reticle. The next click then aims the turret and shows a 0.3-scale
	/// target reticle. Another U snaps that reticle back onto the element.
	/// </summary>
	[Fact]
	public void KeyUSelectsTurretAndEnemyElementAimsIt()
	{
		Turret(me);
		var t = Turret(me);
		var ht = t.holoStratPlace.GetComponentInChildren<HoloTurret>();
		ht.transform.position = new Vector3(1, 2, 3);
		var part = Sys(ai);
		var el = Make<HoloEnemyElement>("el");
		(el.relatedComponent, el.transform.position) = (part.gameObject, new Vector3(4, 0, 0));
		var b = el.gameObject.AddComponent<Button>();
		b.onClick.AddListener(el.OnClick);
		b.onClick.Invoke();
		Assert.Null(t.Target);
		Host.PressKey(KeyCode.U);
		Assert.Equal(ht.gameObject, holo.usedTurret);
		Assert.True(holo.choiceReticle.transform.position == ht.transform.position);
		Assert.Equal(new Vector3(0.18f, 0.18f, 0.18f), holo.choiceReticle.transform.localScale);
		Assert.Equal(Vector3.zero, holo.targetReticle.transform.localScale);
		b.onClick.Invoke();
		Assert.Equal(part.gameObject, t.Target);
		Assert.Equal(el.gameObject, ht.currentTarget);
		Assert.Equal(new Vector3(0.3f, 0.3f, 0.3f), holo.targetReticle.transform.localScale);
		holo.targetReticle.transform.position = Vector3.zero;
		Host.PressKey(KeyCode.U);
		Assert.True(holo.targetReticle.transform.position == el.transform.position);
		Assert.Equal(new Vector3(0.3f, 0.3f, 0.3f), holo.targetReticle.transform.localScale);
	}

	/// <summary>
	/// The 1.3 s run lets the turret finish reloading before the plan button is clicked. The click
	/// aims the turret, enlarges the clicked button to (-1.5, 1.5, 1), sets its sibling to (-0.5,
	/// 0.5, 1) and leaves the fire button at scale 1. It enables both turret buttons, unless auto
	/// fire is on, in which case Fire stays disabled.
	/// </summary>
	[Fact]
	public void PlanButtonAimsTurretAndEnablesItsButtons()
	{
		var t = Turret(me);
		Host.Run(1.3f);
		var panel = t.FireBtn.transform.parent.gameObject;
		var b1 = Make<PlanEnemyBtn>("b1", panel);
		var b2 = Make<PlanEnemyBtn>("b2", panel);
		(b1.Main, b1.Target) = (t.gameObject, Sys(ai).gameObject);
		var click = b1.gameObject.AddComponent<Button>().onClick;
		click.AddListener(b1.Onclick);
		Btn(t.FireBtn).interactable = Btn(t.AutoBtn).interactable = false;
		click.Invoke();
		Assert.Equal(b1.Target, t.Target);
		Assert.Equal((new Vector3(-1.5f, 1.5f, 1), new Vector3(-0.5f, 0.5f, 1), Vector3.one), (b1.transform.localScale, b2.transform.localScale, t.FireBtn.transform.localScale));
		Assert.True(Btn(t.AutoBtn).interactable && Btn(t.FireBtn).interactable);
		t.isInAutoFire = true;
		Btn(t.FireBtn).interactable = false;
		click.Invoke();
		Assert.False(Btn(t.FireBtn).interactable);
	}

	/// <summary>
	/// A click shows the text at 0.0005 scale for four seconds. Clicking again at 3 s restarts that
	/// timer, so the text is still shown at 6 s and hidden by 7.1 s.
	/// </summary>
	[Fact]
	public void CombatMessageShowsFourSecondsAndClickRestarts()
	{
		var c = Make<ShowCombatCom>("com");
		c.txt = Make("txt");
		var b = c.gameObject.AddComponent<Button>();
		b.onClick.AddListener(c.OnClick);
		Host.Frame();
		b.onClick.Invoke();
		Assert.Equal(Vector3.one * 0.0005f, c.txt.transform.localScale);
		Host.Run(3);
		b.onClick.Invoke();
		Host.Run(3);
		Assert.Equal(Vector3.one * 0.0005f, c.txt.transform.localScale);
		Host.Run(1.1f);
		Assert.Equal(Vector3.zero, c.txt.transform.localScale);
	}

	/// <summary>
	/// F starts ShipTravel on SHIP. At about 4 s the camera switches to layer 8 only with a solid
	/// clear, the end audio plays, and the credits are activated and moved to the scene root.
	/// MainMenu must load between 8.9 s and 9.2 s.
	/// </summary>
	[Fact]
	public void CrashKeyFPlaysEndingThenMainMenu()
	{
		Make<Animator>("SHIP");
		var c = Make<Crash>("crash");
		c.credits = Make("credits", c.gameObject);
		c.credits.SetActive(false);
		c.endAudio = Make<AudioSource>("end").gameObject;
		Host.Frame();
		Host.PressKey(KeyCode.F);
		Assert.True(Anim(GameObject.Find("SHIP").transform, "ShipTravel"));
		Host.Run(3.9f);
		Assert.Equal(-1, eye.cullingMask);
		Host.Run(0.2f);
		Assert.Equal((1 << 8, CameraClearFlags.SolidColor), (eye.cullingMask, eye.clearFlags));
		Assert.True(c.endAudio.GetComponent<AudioSource>().isPlaying && c.credits.activeSelf && c.credits.transform.parent == null);
		Host.Run(4.8f);
		Assert.NotEqual("MainMenu", SceneManager.GetActiveScene().name);
		Host.Run(0.3f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}
}
