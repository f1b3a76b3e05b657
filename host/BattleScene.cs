// The battle: scene Main (cameras, UI, flow, grid, hero, box, orbs, skill controllers) and the battle's prefabs (each level's
// boss with its scene and render, the heroes' spines, the octopus leg). Art stays placeholder; values are the inspector's.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class BattleScene
{
	// The grid: 8 x 8 cells of 0.65, its top-left cell centre at (-2.275, 0.4); the boss stands above it.
	public const int Cols = 8, Rows = 8;
	public const float Cell = 0.65f, Left = -2.275f, Top = 0.4f;
	static readonly string[] Bullets = { "fire", "lightning", "poison", "arcane", "frost", "blood" };

	public static void Register()
	{
		EngineHost.RegisterScene("Main", BuildMain);
		EngineHost.RegisterPrefab("Boss/BossLevel0-1", () => BossLevel(0, 1));
		for (int c = 1; c <= 4; c++)
			for (int s = 1; s <= 5; s++)
			{
				int chapter = c, section = s;
				EngineHost.RegisterPrefab("Boss/BossLevel" + c + "-" + s, () => BossLevel(chapter, section));
			}
		for (int t = 1; t <= 5; t++)
		{
			int type = t;
			EngineHost.RegisterPrefab("Hero/hero_" + t, () => HeroSpine(type));
		}
		EngineHost.RegisterPrefab("HeroSkill/hero_5_leg", () => SpineRenderer(Go("hero_5_leg")).St("born", 1).gameObject);
	}

	static void BuildMain()
	{
		var cam = Go("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Add<Camera>(cam);
		Add<CameraController>(cam).unityFreeHitWeight = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		Add<Camera>(Go("Camera2D")).transform.position = new Vector3(0, 0, -10);
		Go("EffectRoot");

		var ui = Ui(null, "UIRoot");
		var manager = Add<UIManager>(ui.gameObject);
		manager.m_battleUI = BattleUi(ui);
		GuideUi(ui);
		manager.m_menuUI = MenuUi(ui);
		manager.m_settingUI = SettingUi(ui);
		manager.m_gameendUI = EndUi(ui);

		var scene = Add<Scene>(Go("Scene"));
		scene.m_maxCol = Cols;
		scene.m_maxRow = Rows;
		var hero = Add<Hero>(Go("Hero"));
		hero.m_walker = Add<HeroWalk>(hero.gameObject);
		Sprite(Add<BoxController>(At(Go("Box"), 0, -100)).transform, "box"); // off the grid until difficult mode
		var grids = Add<AttackGridsController>(Go("AttackGrids"));
		grids.m_rewards = new List<AttackGrid>();
		grids.m_rewardPrefabs = new GameObject[Bullets.Length];
		for (int i = 0; i < Bullets.Length; i++)
			grids.m_rewardPrefabs[i] = Orb(i + 1);
		BossSkills.AddControllers(Go("Skills").transform);

		var flow = Add<GameFlowController>(Go("GameFlow"));
		flow.m_uiManager = manager;
		flow.m_attckGrids = grids;
		flow.m_bossPrefabs = new GameObject[5];
		for (int c = 0; c < 5; c++)
			flow.m_bossPrefabs[c] = Resources.Load<GameObject>("Boss/BossLevel" + c + "-1");
		flow.m_maxBossLevel = flow.m_bossPrefabs.Length;
	}

	// UIRoot/BattleUI: both HP bars, the joystick and the d-pad (GuideMask marks their area), the skill buttons, pause, reborn.
	static BattleUI BattleUi(Transform ui)
	{
		var b = Add<BattleUI>(Ui(ui, "BattleUI").gameObject);
		b.m_bossHpSlider = Add<Slider>(Ui(b.transform, "BossHPSlider", 0, 860, 800, 50).gameObject);
		b.m_heroHpSlider = Add<Slider>(Ui(b.transform, "HerroHPSlider", 0, -500, 600, 40).gameObject);
		Ui(b.transform, "GuideMask", 0, -760, 400, 400);
		b.m_joystick = Go("Joystick", b.transform);
		b.m_joystickImage = Image(b.m_joystick.transform, "joystick");
		b.m_joystickSprites = new Sprite[5];
		string[] dirs = { "left", "right", "up", "down", "idle" };
		for (int i = 0; i < 5; i++)
			b.m_joystickSprites[i] = Resources.Load<Sprite>("UI/joystick_" + dirs[i]);
		b.m_controlButton = Go("DPad", b.transform);
		for (int i = 0; i < 4; i++)
			Add<Button>(Image(b.m_controlButton.transform, "dpad_" + dirs[i]).gameObject);
		b.m_skillLButton = SkillButton(b.transform, "SkillL", out b.m_skillLImage);
		b.m_skillRButton = SkillButton(b.transform, "SkillR", out b.m_skillRImage);
		Add<Button>(Image(b.transform, "Pause", "btn_pause").gameObject);
		b.m_rebornObj = Go("Reborn", b.transform);
		b.m_rebornTime = Text(b.m_rebornObj.transform, "time");
		return b;
	}

	static Button SkillButton(Transform parent, string name, out Image cd)
	{
		var btn = Add<Button>(Image(parent, name, "btn_skill").gameObject);
		cd = Image(btn.transform, "cd", "skill_cd");
		cd.fillAmount = 0;
		return btn;
	}

	// UIRoot/NewbieGuideUI: the content (four masks around the highlighted rect, tips at top, centre and bottom).
	static void GuideUi(Transform ui)
	{
		var g = Add<NewbieGuideUI>(Ui(ui, "NewbieGuideUI").gameObject);
		g.m_content = Go("Content", g.transform);
		g.m_maskTrans = new RectTransform[4];
		for (int i = 0; i < 4; i++)
			g.m_maskTrans[i] = Add<RectTransform>(Image(g.m_content.transform, "mask" + i, "guide_mask").gameObject);
		string[] pos = { "Top", "Center", "Bottom" };
		g.m_objTips = new GameObject[3];
		g.m_tips = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			g.m_objTips[i] = Go("Tip" + pos[i], g.m_content.transform);
			g.m_tips[i] = Text(g.m_objTips[i].transform, "tip");
		}
	}

	// The level menu when Main opens first: a button per level from 3 up, and the control mode switch.
	static MenuUI MenuUi(Transform ui)
	{
		var m = Add<MenuUI>(Off(Ui(ui, "MenuUI").gameObject));
		m.m_levelObj = Go("Levels", m.transform);
		m.m_button = Template(() =>
		{
			var btn = Add<Button>(Ui(null, "level").gameObject);
			Text(btn.transform, "Text");
			return btn.gameObject;
		});
		m.m_controlModelSprites = new[] { Resources.Load<Sprite>("UI/mode_joystick"), Resources.Load<Sprite>("UI/mode_dpad") };
		m.m_controlMode = Image(m.transform, "ControlMode", "mode_joystick");
		Add<Button>(m.m_controlMode.gameObject);
		return m;
	}

	static SettingUI SettingUi(Transform ui)
	{
		var s = Add<SettingUI>(Off(Ui(ui, "SettingUI").gameObject));
		FillRefs(s);
		Button(s.transform, "Close");
		Button(s.transform, "Quit");
		return s;
	}

	static GameEnd EndUi(Transform ui)
	{
		var e = Add<GameEnd>(Off(Ui(ui, "GameEnd").gameObject));
		e.m_objWin = Image(e.transform, "Win", "victory").gameObject; // the stars and the reward belong to the victory panel
		e.m_stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
			e.m_stars[i] = Image(e.m_objWin.transform, "star" + (i + 1), "star").gameObject;
		e.m_money = Text(e.m_objWin.transform, "money");
		e.m_objFail = Image(e.transform, "Fail", "failed").gameObject;
		e.m_btnDouble = Button(e.m_objWin.transform, "m_btnDouble"); // each ad button belongs to its panel
		e.m_btnReborn = Button(e.m_objFail.transform, "m_btnReborn");
		FillRefs(e);
		Button(e.transform, "Again");
		Button(e.transform, "Quit");
		return e;
	}

	// A UI object (RectTransform) at a position with a size.
	static RectTransform Ui(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		var rt = Add<RectTransform>(Go(name, parent));
		rt.sizeDelta = new Vector2(w, h);
		rt.anchoredPosition = new Vector2(x, y);
		return rt;
	}

	// An attack orb of a bullet type: its idle, fly, explosion and separation effects (only idle shows at first).
	static GameObject Orb(int type) => Template(() =>
	{
		var g = Add<AttackGrid>(Go("AttackGrid_" + Bullets[type - 1]));
		string n = "orb_" + Bullets[type - 1];
		g.m_idleEffect = Sprite(g.transform, n).gameObject;
		g.m_flyEffect = Off(Sprite(g.transform, n + "_fly").gameObject);
		g.m_bombEffect = Off(Sprite(g.transform, n + "_bomb").gameObject);
		g.m_separateEffect = Off(Sprite(g.transform, n + "_separate").gameObject);
		return g.gameObject;
	});

	// A hero's spine: idle, hit, attack (the blade and octopus heroes' attacks raise their skill events) and death ("deathover").
	static GameObject HeroSpine(int type)
	{
		string ev = type == 4 ? "blade" : type == 5 ? "octopus" : null;
		var s = SpineRenderer(Go("hero_" + type)).St("idle", 1).St("hit", 0.4f, To(0.4f))
			.St("attack", 0.8f, ev == null ? new[] { To(0.8f) } : new[] { Cb(0.5f, ev), To(0.8f) })
			.St("death", 1.5f, Cb(1.5f, "deathover"));
		Sprite(s.transform, "hero_" + type);
		return s.gameObject;
	}

	// Boss of level chapter-section: life grows with the level, difficult mode below 40% (never in the tutorial).
	static GameObject BossLevel(int c, int s)
	{
		var boss = Add<Boss>(Go("BossLevel" + c + "-" + s));
		boss.m_life = c == 0 ? 150 : 300 + 100 * c + 50 * s;
		boss.m_difficultLife = c == 0 ? 0 : boss.m_life * 2 / 5;
		boss.m_beginTime = 3;
		boss.m_scenePrefab = Template(() =>
		{
			var scene = Sprite(null, "level" + c + "_bg").gameObject;
			At(Go("LeftTopGrid", scene.transform), Left, Top);
			At(Go("RightBottomGrid", scene.transform), Left + (Cols - 1) * Cell, Top - (Rows - 1) * Cell);
			BossSkills.DecorateScene(scene, c);
			return scene;
		});
		boss.m_bossRenderPrefab = Template(() =>
		{
			var r = Add<BossRender>(Go("render"));
			r.m_spine = SpineRenderer(At(Go("sp_spine", r.transform), 0, 2.8f)).St("idle", 1).St("normalAttack", 1, To(1))
				.St("followAttack1", 1, To(1)).St("death", 2);
			Sprite(r.m_spine.transform, "boss" + c);
			r.m_targetPos = At(Go("target", r.transform), 0, 2.6f).transform;
			BossSkills.DecorateRender(r.gameObject, c);
			return r.gameObject;
		});
		boss.m_skillGroups = c == 0 ? NewbieSkill() : BossSkills.SkillGroups(c);
		if (c == 0)
			Add<BossNewbie>(boss.gameObject);
		return boss.gameObject;
	}

	// The tutorial boss's one skill: a card thrown straight at the hero; it waits for the guide to release it again.
	static SkillGroupInfo[] NewbieSkill() => new[] { new SkillGroupInfo { m_nextSkillGroupTime = 86400, m_skillObj = Template(() =>
	{
		var cfg = Add<FlyCardConfig>(Go("NewbieFlyCard"));
		cfg.m_gapTime = 1;
		cfg.m_speed = 4;
		cfg.m_volume = new Vector2(0.3f, 0.3f);
		cfg.m_bornPoses = new[] { new Vector2Int(100, 100) };
		cfg.m_cardInLevePrefab = Template(() =>
		{
			var card = Add<FlyCardInLevelNewbie>(Sprite(null, "newbie_card").gameObject);
			card.m_arrow = Sprite(card.transform, "arrow").gameObject;
			return card.gameObject;
		});
		return cfg.gameObject;
	}) } };

	static SpriteRenderer Sprite(Transform parent, string name) => Build.Sprite(parent, name, "Sprites/" + name, new Vector2(Cell, Cell));
}
