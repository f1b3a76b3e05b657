// The battle through the host's scenes and the handlers its buttons reach, and the rules they rest on.
using System.Linq;
using Together;
using UnityEngine;
using Xunit;

public class BattleTests : GameTestBase
{
	static GameFlowController Flow => GameFlowController.Instance;
	static AttackGridsController Grids => Flow.m_attckGrids;
	static PlayerData Data => PlayerData.Instance();
	static Hero Hero => Hero.Instance;

	// The level panel of chapter-section (what tapping its marker opens), then "enter battle": Load, then Main. Unless
	// asked, the boss then holds its skills (as the tutorial does) so that only the test's own hits reach the hero.
	static void Enter(int chapter, int section, int hero = 1, int bullet = 1, bool skills = false)
	{
		if (hero != 1) { Data.BuyOrUpgradeHero(hero, true); Data.SetUsedHeroType(hero); }
		if (bullet != 1) { Data.BuyOrUpgradeAttackBullet(bullet, true); Data.SetUsedAttackBulletType(bullet); }
		GameInstance.Instance.CacheLevelInfo(chapter, section);
		BigMapUIManager.Instance.ShowUI(FunctionType.SelectLevel, chapter + "-" + section);
		Run("click BigMapSelectLevelUI.OnClickEnterBattle\nwait 2");
		if (!skills) Boss.Instance.SetSkillForGuide(86400);
	}

	// The d-pad, a step at a time: columns first, then rows ("Down" adds a row).
	static void WalkTo(Vector2Int to)
	{
		for (int i = 0; i < 20 && HeroWalk.CurGridPos != to; i++)
		{
			var d = to - HeroWalk.CurGridPos;
			Run("click BattleUI.OnClickDPad" + (d.x > 0 ? "Right" : d.x < 0 ? "Left" : d.y > 0 ? "Down" : "Up") + "\nwait 0.3");
		}
	}

	static void Wait(float seconds) => Run(System.FormattableString.Invariant($"wait {seconds}"));

	// Runs frames (up to 10 s) until the condition holds.
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 100 && !done(); i++) Run("wait 0.1");
	}

	static AttackGrid NextOrb()
	{
		Until(() => Grids.m_rewards.Count > 0);
		return Grids.m_rewards[0];
	}

	// Steps on the next orb and waits for it to land; returns the boss's HP lost.
	static int CollectOrb()
	{
		var orb = NextOrb();
		int hp = Boss.Instance.m_life;
		WalkTo(orb.m_gridPos);
		Until(() => Boss.Instance.m_life < hp);
		return hp - Boss.Instance.m_life;
	}

	static void KillBoss() { Flow.OnHitBoss(-Boss.Instance.m_life, false); Run("wait 2.5"); }

	static int HeroHP()
	{
		int hp = -1;
		System.Action<int> get = h => hp = h;
		Hero.HeroHPDeltaEvent += get;
		Hero.DeltaHP(0, SkillType.ST_Normal);
		Hero.HeroHPDeltaEvent -= get;
		return hp;
	}

	static void HurtHero(int times)
	{
		for (int i = 0; i < times; i++) { Hero.DeltaHP(-1, SkillType.ST_Normal); Run("wait 1.1"); }
	}

	[Fact] // the tutorial test checks that chapter 0 spends no stamina
	public void BattleStartFromMapSpendsStaminaAndShowsBothBars()
	{
		Enter(1, 1, skills: true);
		var screen = Screen();
		var hero = HeroConfigs.Instance().GetConfig(101);
		Assert.Equal("Main", EngineHost.ActiveSceneName);
		Assert.Contains("BattleUI/BossHPSlider: slider 450/450", screen);
		Assert.Contains("BattleUI/HerroHPSlider: slider " + hero.m_hp + "/" + hero.m_hp, screen);
		Assert.Contains("GameFlow/BossLevel1-1(Clone)/render(Clone)/sp_spine/boss1: sprite boss1", screen);
		Assert.Equal(4, Data.GetAction());
		Assert.Equal(new Vector2Int(2, 2), HeroWalk.CurGridPos);
		Assert.Equal(1 / hero.m_speed, Hero.HeroSpeed);
		Assert.Equal(1, AttackBulletManager.Instance().GetBulletType());
	}

	[Fact]
	public void DPadAndJoystickMoveOneCellAndEdgesBlock()
	{
		Data.SetJoyStickModel(true);
		Enter(1, 1);
		Run("click BattleUI.OnClickDPadRight\nwait 0.5");
		Assert.Equal(new Vector2Int(3, 2), HeroWalk.CurGridPos);
		WalkTo(new Vector2Int(0, 2));
		Run("click BattleUI.OnClickDPadLeft\nwait 0.5");
		Assert.Equal(new Vector2Int(0, 2), HeroWalk.CurGridPos);
		Assert.Contains("joystick_down", Run("click BattleUI.OnMoveEvent 0.05,-0.9\nscreen"));
		Run("wait 0.5");
		Assert.Equal(new Vector2Int(0, 3), HeroWalk.CurGridPos);
		Run("click BattleUI.OnMoveEvent 0.05,0.05\nwait 0.5");
		Assert.Equal(new Vector2Int(0, 3), HeroWalk.CurGridPos);
		Assert.Contains("joystick_idle", Run("click BattleUI.OnMoveEnd\nscreen"));
	}

	[Fact] // difficult mode at the boss's threshold brings the box, and two orbs (the second shown once the box covers the first)
	public void DifficultModeAtThresholdBringsTheBoxTheHeroPushes()
	{
		Enter(1, 1);
		Flow.OnHitBoss(-269, false);
		Assert.False(Flow.Difficult);
		Assert.Equal(new Vector2Int(100, 100), BoxController.CurGridPos);
		Flow.OnHitBoss(-1, false);
		Assert.True(Flow.Difficult);
		var box = BoxController.CurGridPos;
		Assert.InRange(box.x, 1, BattleScene.Cols - 2);
		Assert.InRange(box.y, 1, BattleScene.Rows - 2);
		NextOrb();
		Assert.Equal(new[] { true, false }, Grids.m_rewards.Select(r => r.gameObject.activeSelf));
		// Columns first along the hero's row, so only a box at (1,2) would be in the way: that one is pushed left.
		var dir = box == new Vector2Int(1, 2) ? Vector2Int.left : Vector2Int.right;
		WalkTo(box - dir);
		Run("click BattleUI.OnClickDPad" + (dir.x > 0 ? "Right" : "Left") + "\nwait 0.5");
		Assert.Equal(box + dir, BoxController.CurGridPos);
		Assert.Equal(box, HeroWalk.CurGridPos);
		var orbs = Grids.m_rewards.ToArray();
		Grids.OnBoxUpdateGrid(orbs[0].m_gridPos); // the box arriving on the first orb shows the second
		Assert.True(orbs[1].gameObject.activeSelf);
		BoxController.CurGridPos = box; // orbs never start on the box's cell
		Assert.False(Grids.CheckTrigerAttackGrid(orbs[1].m_gridPos));
		BoxController.CurGridPos = orbs[0].m_gridPos;
		Assert.True(Grids.CheckTrigerAttackGrid(orbs[1].m_gridPos));
	}

	[Fact]
	public void OrbFiresAtTheBossWithBulletDamageAndShake()
	{
		Enter(1, 1);
		var orb = NextOrb();
		Assert.Contains("AttackGrids/AttackGrid_fire(Clone)/orb_fire: sprite orb_fire", Screen());
		var cam = Camera.main.transform;
		WalkTo(orb.m_gridPos);
		Assert.Empty(Grids.m_rewards);
		Until(() => Boss.Instance.m_life < 450);
		Assert.Equal(450 - AttackBulletConfigs.Instance().GetConfig(101).m_baseDamage, Boss.Instance.m_life);
		Run("wait 0.1");
		Assert.NotEqual(0f, cam.position.x + cam.position.y);
		Run("wait 0.6");
		Assert.Equal(new Vector3(0, 0, -10), cam.position);
		Assert.Contains("slider " + Boss.Instance.m_life + "/450", Screen());
	}

	[Theory] // each bullet's effect after a hit
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void BulletEffects(int type)
	{
		Enter(1, 1, bullet: type);
		var bullets = AttackBulletManager.Instance();
		var cfg = AttackBulletConfigs.Instance().GetConfig(type * 100 + 1);
		float p0 = cfg.m_params[0], p1 = cfg.m_params[1];
		Assert.Equal(cfg.m_baseDamage, CollectOrb());
		if (type == 1) // fire: extra damage every (p0+1)th hit
		{
			for (int i = 1; i < p0; i++) Assert.Equal(cfg.m_baseDamage, CollectOrb());
			Assert.Equal(cfg.m_baseDamage + (int)p1, CollectOrb());
		}
		if (type == 2) // lightning: the boss casts nothing for p0 s
		{
			Assert.True(bullets.ForbidReleaseSkill());
			Wait(p0 + 0.2f);
			Assert.False(bullets.ForbidReleaseSkill());
		}
		if (type == 3) // poison: p1 damage every p0 s
		{
			int life = Boss.Instance.m_life;
			Wait(3 * p0 + 0.5f);
			Assert.Equal(life - 3 * (int)p1, Boss.Instance.m_life);
		}
		if (type == 5) // frost: missiles at p0 speed for the buffer time
		{
			Assert.Equal(p0, bullets.FrozenFlyObjFactor());
			Wait(cfg.m_bufferTime + 0.2f);
			Assert.Equal(1f, bullets.FrozenFlyObjFactor());
		}
		if (type == 6) // blood: heals p1 on every (p0+1)th hit
		{
			Hero.DeltaHP(-1, SkillType.ST_Normal);
			int hp = HeroHP();
			for (int i = 1; i < p0; i++) Flow.OnHitBoss(-1, true);
			Assert.Equal(hp, HeroHP());
			Flow.OnHitBoss(-1, true);
			Assert.Equal(hp + (int)p1, HeroHP());
		}
	}

	[Fact] // red bubble dodges a hit, then cools down
	public void RedBubbleDodgesThenCoolsDown()
	{
		Enter(1, 1);
		Assert.False(Hero.Dodge(SkillType.ST_Bullet));
		Run("wait 8");
		Random.InitState(1);
		int tries = 0;
		while (!Hero.Dodge(SkillType.ST_Bullet) && ++tries < 100) { }
		Assert.InRange(tries, 1, 99);
		Run("wait 1.1");
		Assert.True(Hero.SkillManager.GetCDFactor() < 1);
		Assert.False(Hero.Dodge(SkillType.ST_Bullet));
		Assert.Equal(0, Hero.HurtCountInBattle);
	}

	[Fact] // iron shield from the skill button
	public void IronShieldAbsorbsTheNextHit()
	{
		Enter(1, 1, hero: 2);
		Assert.Contains("SkillL: image btn_hero_2_skill [button off]", Screen());
		Run("wait 15");
		Assert.Contains("SkillL: image btn_hero_2_skill [button]", Screen());
		Run("click BattleUI.OnClickReleaseSkill");
		Assert.Contains("SkillL: image btn_hero_2_skill [button off]", Screen());
		HurtHero(1);
		Assert.Equal(0, Hero.HurtCountInBattle);
		HurtHero(1);
		Assert.Equal(1, Hero.HurtCountInBattle);
	}

	[Fact] // the blade only from the front rows; its "blade" event ends the pose
	public void BladeStrikesTheBossFromTheFrontRows()
	{
		Enter(1, 1, hero: 4);
		Run("wait 12");
		Assert.False(Hero.SkillManager.CanRelaseSkill());
		WalkTo(new Vector2Int(2, 1));
		Run("wait 0.2");
		Assert.Contains("SkillL: image btn_hero_4_skill [button]", Screen());
		int hp = Boss.Instance.m_life;
		Run("click BattleUI.OnClickReleaseSkill");
		Assert.Equal(PlayerState.S_ReleaseSkill, Hero.m_walker.GetState());
		Run("wait 0.6");
		Assert.Equal(hp - (int)HeroConfigs.Instance().GetConfig(401).m_params[0], Boss.Instance.m_life);
		Assert.Equal(PlayerState.S_Idle, Hero.m_walker.GetState());
	}

	[Fact] // the octopus grabs an orb within reach
	public void OctopusGrabsANearbyOrb()
	{
		Enter(1, 1, hero: 5);
		var orb = NextOrb().m_gridPos;
		Run("wait 8");
		// Along the hero's row first (row 2), so stop a cell short of the orb on the way.
		var next = orb + (orb.y != 2 ? new Vector2Int(0, orb.y > 2 ? -1 : 1) : orb.x > 2 ? Vector2Int.left : Vector2Int.right);
		WalkTo(next);
		Run("wait 0.2");
		Assert.Contains("SkillL: image btn_hero_5_skill [button]", Screen());
		int hp = Boss.Instance.m_life;
		Run("click BattleUI.OnClickReleaseSkill\nwait 1.5");
		Assert.Equal(next, HeroWalk.CurGridPos);
		Assert.Equal(hp - AttackBulletConfigs.Instance().GetConfig(101).m_baseDamage, Boss.Instance.m_life);
	}

	[Fact] // rule: hurt protection for 1 s; dodge protection for 2 s after reborn
	public void HurtAndDodgeProtection()
	{
		Enter(1, 1);
		Run("wait 0.1");
		Hero.DeltaHP(-1, SkillType.ST_Normal);
		Hero.DeltaHP(-1, SkillType.ST_Normal);
		Assert.Equal(1, Hero.HurtCountInBattle);
		Run("wait 1.1");
		Hero.DeltaHP(-1, SkillType.ST_Normal);
		Assert.Equal(2, Hero.HurtCountInBattle);
		Hero.Reborn(1);
		Assert.True(Hero.Dodge(SkillType.ST_FireWall));
		Run("wait 2.1");
		Assert.False(Hero.Dodge(SkillType.ST_FireWall));
	}

	[Theory] // stars from hits taken, the coin reward in the star's range, saved and shown on the map
	[InlineData(0, 3)]
	[InlineData(1, 2)]
	[InlineData(2, 1)]
	public void VictoryStarsAndReward(int hits, int stars)
	{
		var cfg = LevelRewardConfigs.Instance().GetLevelRewardConfig(101);
		var range = new[] { cfg.m_star1Reward, cfg.m_star2Reward, cfg.m_star3Reward }[stars - 1];
		Data.SetLevelStar(0, 1, 3);
		Enter(1, 1);
		HurtHero(hits);
		int money = Data.GetMoney();
		KillBoss();
		var screen = Screen();
		Assert.Contains("GameEnd/Win: image victory", screen);
		Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => screen.Contains("GameEnd/Win/star" + i + ":")));
		Assert.InRange(Data.GetMoney() - money, range[0], range[1]);
		Assert.Contains("GameEnd/Win/money: \"+" + (Data.GetMoney() - money) + "\"", screen);
		Assert.Equal(stars, Data.GetLevelStar(1, 1));
		Run("click GameEnd.OnClickQuit\nwait 2");
		Assert.Equal("BigMap", EngineHost.ActiveSceneName);
		Assert.Equal(stars, Screen().Split('\n').Count(l => l.Contains("Level1-1/") && l.Contains("/star")));
	}

	[Fact] // defeat, failure coins, again with and without stamina, quit
	public void DefeatAgainAndQuit()
	{
		Enter(1, 1);
		int money = Data.GetMoney();
		WalkTo(new Vector2Int(4, 2));
		Hero.DeltaHP(-Hero.m_life, SkillType.ST_Normal);
		Run("wait 2");
		var screen = Screen();
		Assert.Contains("GameEnd/Fail: image failed", screen);
		Assert.DoesNotContain("GameEnd/Win: image victory", screen);
		var failed = LevelRewardConfigs.Instance().GetLevelRewardConfig(101).m_failedReward;
		Assert.InRange(Data.GetMoney() - money, failed[0], failed[1]);
		Run("click GameEnd.OnClickAgain\nwait 0.5");
		Assert.True(Flow.IsGaming());
		Assert.Equal(3, Data.GetAction());
		Assert.Equal(PlayerState.S_Idle, Hero.m_walker.GetState());
		Assert.Equal(new Vector2Int(2, 2), HeroWalk.CurGridPos);   // the hero starts again on its cell
		Data.DeltaAction(-3);
		Hero.DeltaHP(-Hero.m_life, SkillType.ST_Normal);
		Run("wait 2\nclick GameEnd.OnClickAgain");
		Assert.Contains(EngineHost.AllObjects(), g => g.activeInHierarchy && g.GetComponent<BuyActionUI>() != null);
		Assert.False(Flow.IsGaming());
		Run("click GameEnd.OnClickQuit\nwait 2");
		Assert.Equal("BigMap", EngineHost.ActiveSceneName);
	}

	[Fact] // pause freezes time and opens settings; closing resumes; quit leaves
	public void PauseSettingsResumeAndQuit()
	{
		Enter(1, 1);
		var screen = Run("click BattleUI.OnClickPauseButton\nscreen");
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("SettingUI/m_btnJoystick: [button]", screen);
		Assert.Contains("SettingUI/m_btnDPad: [button off]", screen);
		Run("click SettingUI.OnClickJoystick\nclick SettingUI.OnClickMusic");
		Assert.True(Data.GetJoyStickModel());
		Assert.False(SoundInstance.Instance.MusicOn);
		Run("click SettingUI.OnClosed");
		screen = Screen();
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("SettingUI", screen);
		Assert.Contains("BattleUI/Joystick/joystick", screen);
		Run("click BattleUI.OnClickPauseButton\nclick SettingUI.OnQuitGame\nwait 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("BigMap", EngineHost.ActiveSceneName);
	}

	[Fact] // no ad ready gives false and the button back; a ready ad doubles the reward / revives
	public void DoubleRewardAndRebornAds()
	{
		Enter(1, 1);
		KillBoss();
		int money = Data.GetMoney();
		var end = Flow.m_uiManager.m_gameendUI;
		Assert.Contains("GameEnd/Win/m_btnDouble: [button]", Screen());
		Run("click GameEnd.OnClickDoubleReward");
		Assert.True(end.m_btnDouble.interactable);
		Assert.Equal(money, Data.GetMoney());
		TGSDK.AdReady = true;
		Run("click GameEnd.OnClickDoubleReward\nwait 0.2");
		Assert.Equal(money + end.m_rewardMoney, Data.GetMoney());
		Assert.Contains("Win/money: \"+" + 2 * end.m_rewardMoney + "\"", Screen());

		Run("click GameEnd.OnClickAgain\nwait 2");
		KillBoss();
		Assert.Contains("GameEnd/Win/m_btnDouble: [button]", Screen());   // pressable again after the last ad
		Run("click GameEnd.OnClickAgain\nwait 2");
		Boss.Instance.SetSkillForGuide(86400);
		Hero.DeltaHP(-Hero.m_life, SkillType.ST_Normal);
		Run("wait 2");
		Assert.Contains("GameEnd/Fail/m_btnReborn: [button]", Screen());
		TGSDK.AdReady = true;
		Run("click GameEnd.OnClickReborn\nwait 0.2");
		Assert.Contains("BattleUI/Reborn/time: \"3\"", Screen());
		Assert.Equal(1, HeroHP());
		Run("wait 3.5");
		Assert.True(Flow.IsGaming());
		Assert.False(Flow.RebornChance);
	}

	[Fact] // rule: an orb goes on a free cell only (not the hero's, not the box's), none when no cell is free
	public void OrbsGoOnFreeCellsOnly()
	{
		Enter(1, 1);
		Grids.ClearAllGrid();
		Scene.ColCount = 3;
		Scene.RowCount = 1;
		HeroWalk.CurGridPos = new Vector2Int(0, 0);
		BoxController.CurGridPos = new Vector2Int(1, 0);
		Grids.PauseCreateGrid(false);
		Run("wait 3.1");
		Assert.Equal(new Vector2Int(2, 0), Grids.m_rewards.Single().m_gridPos);
		Grids.ClearAllGrid();
		Scene.ColCount = 2;
		Grids.PauseCreateGrid(false);
		Assert.Contains("attack grid create fail", Run("wait 3.1"));
		Assert.Empty(Grids.m_rewards);
	}

	[Fact] // the tutorial from the map's guide button, step by step to its end (where a later skill shows no step), then a 3-star clear
	public void TutorialStepsThroughToTheEnd()
	{
		Run("click LoginUI.OnClickLogin\nclick GuideLevel/UIClickTriger.OnClick\nwait 3");
		var tips = new System.Collections.Generic.List<string>();
		Transform dodged = null;
		for (int i = 0; i < 60 && Flow.IsGaming(); i++)
		{
			var cards = FlyCardController.Instance.transform;
			if (Time.timeScale == 0)
			{
				tips.Add(Screen().Split('\n').First(l => l.Contains("NewbieGuideUI/Content/Tip")));
				Run("click NewbieGuideUI.OnClick");
				if (tips.Count == 7) Boss.Instance.SetSkillForGuide(0.5f);   // the boss casts again after the guide's end: no step comes back
			}
			else if (cards.childCount > 0 && cards.GetChild(0) != dodged)
			{
				dodged = cards.GetChild(0); // out of the card's line: two cells sideways
				WalkTo(HeroWalk.CurGridPos + new Vector2Int(HeroWalk.CurGridPos.x > 3 ? -2 : 2, 0));
			}
			else if (Grids.m_rewards.Count > 0) WalkTo(Grids.m_rewards[0].m_gridPos);
			Run("wait 0.5");
		}
		Assert.Equal(new[] { "TipTop", "TipBottom", "TipCenter", "TipBottom", "TipCenter", "TipBottom", "TipBottom" },
			tips.Select(t => t.Split('/')[3]));
		Assert.Contains("ready", tips.Last());
		Run("wait 2.5");
		Assert.Equal(3, Data.GetLevelStar(0, 1));
		Assert.Equal(5, Data.GetAction());
		Assert.Equal(3, Screen().Split('\n').Count(l => l.Contains("GameEnd/Win/star")));
	}
}

// Main opened first lists levels 3 to the last; a level starts directly; the control mode switches; quitting ends it.
public class BattleMenuTests : GameTestBase
{
	public BattleMenuTests() : base("Main") { }

	[Fact]
	public void LevelMenuStartsALevelAndSwitchesControl()
	{
		var screen = Run("wait 0.1\nscreen");
		Assert.Equal(new[] { "level_3", "level_4", "level_5" },
			screen.Split('\n').Where(l => l.Contains("MenuUI/Levels/") && l.Contains("/Text:")).Select(l => l.Split('"')[1]));
		bool joystick = PlayerData.Instance().GetJoyStickModel();
		Assert.False(joystick);   // a fresh save's d-pad, kept as it is by the menu's start
		Assert.Contains(joystick ? "image mode_dpad" : "image mode_joystick", Run("click MenuUI.OnChangeControlMode\nscreen"));
		Run("click MenuUI.OnClickStart 4\nwait 0.5");
		Assert.True(GameFlowController.Instance.IsGaming());
		Assert.NotNull(GameObject.Find("GameFlow/BossLevel3-1(Clone)"));
		Assert.DoesNotContain("MenuUI", Screen());
		Run("click BattleUI.OnClickPauseButton\nclick SettingUI.OnQuitGame\nwait 3");
		Assert.Contains("GameEnd/Fail: image failed", Screen());
		Assert.Contains("MenuUI/Levels/level_3", Run("click GameEnd.OnClickQuit\nwait 1\nscreen"));
	}
}
