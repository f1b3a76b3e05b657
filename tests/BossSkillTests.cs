// Boss skills in the battle scene: each kind cast as its boss casts it (Boss.OnBossDoSkillEvent with the boss's own config), hurting
// the hero on its cell and not beside it, then clearing away; and the shared hit and block rules (SkillTool).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossSkillTests : GameTestBase
{
	public BossSkillTests() : base("BigMap") { }

	static int Hurt => Hero.Instance.HurtCountInBattle;

	static int Live<T>() where T : Component => EngineHost.AllObjects().Count(g => g.GetComponent<T>() != null);

	static Vector2Int[] G(int x, int y) => new[] { new Vector2Int(x, y) };

	// A battle with chapter c's boss, entered as the map's level panel does; its own skill groups held back, the hero on (x, y).
	static void Battle(int chapter, int x, int y, bool hold = true)
	{
		GameInstance.Instance.CacheLevelInfo(chapter, 1);
		GameInstance.Instance.ChangeBattleScene();
		for (int i = 0; i < 300 && Boss.Instance == null; i++) EngineHost.RunFrame();
		Wait(0.1f);
		if (hold) Boss.Instance.SetSkillForGuide(1000);
		Place(x, y);
	}

	// The hero on (x, y), its dodge skill just used (so no dodge roll for a while).
	static void Place(int x, int y)
	{
		Hero.Instance.m_walker.SetGridPos(HeroWalk.CurGridPos = new Vector2Int(x, y));
		Hero.Instance.SkillManager.RelaseSkill();
	}

	// What the boss does with its config T (after set): the skill event for each of its first n entries, the render's action.
	static T Cast<T>(Action<T> set = null, int n = 1) where T : SkillBaseConfig
	{
		var c = Boss.Instance.GetComponentInChildren<T>();
		set?.Invoke(c);
		for (c.Reset(); c.m_curDoSkill < n; c.NextConfig()) Boss.OnBossDoSkillEvent(c);
		Boss.Instance.GetBossRender().BossDoSkillGroup(c);
		return c;
	}

	static void Wait(float s) => Run("wait " + s);

	// A stone wall on (x, y), as StoneWallController makes one for the chapter 4 boss.
	static void Wall(int x, int y)
	{
		var c = new GameObject("wall").AddComponent<StoneWallConfig>();
		c.m_bornPoses = G(x, y);
		StoneWallController.Instance.CreatStonewall(c);
	}

	// Cast from the left end of row 3: it hurts the hero standing in that row, then not the hero one row down; nothing is left.
	void Lane<T, TSkill>(int chapter, Action<T> set, float seconds) where T : SkillBaseConfig where TSkill : Component
	{
		Battle(chapter, 7, 3);
		Cast(set);
		Wait(seconds);
		int hurt = Hurt;
		Assert.True(hurt > 0);
		Place(7, 4);
		Cast(set);
		Wait(seconds);
		Assert.Equal(hurt, Hurt);
		Assert.Equal(0, Live<TSkill>());
	}

	[Fact]
	public void FlyCardsCrossTheirRow() => Lane<FlyCardConfig, FlyCard>(1, c => c.m_bornPoses = G(-1, 3), 5);

	[Fact]
	public void RaysBurnTheirRow() => Lane<RayConfig, RayAni>(1, c =>
	{
		c.m_direct = Direction.LEFT;
		c.m_bornPoses = new[] { 3 };
		c.m_offset = 0;
	}, 6);

	[Fact]
	public void Level2CardsSlideAcrossTheirRow() => Lane<FlyCardConfig, FlyCardInLevel2>(2, c => c.m_bornPoses = G(-1, 3), 8);

	[Fact]
	public void CircleCardsFlyAcrossTheirRowAndBack()
	{
		Lane<CircleCardConfig, CircleCard>(2, c => c.m_bornPoses = G(-1, 3), 6);
		Cast<CircleCardConfig>(c => c.m_bornPoses = G(-1, 3));
		var card = EngineHost.AllObjects().Select(g => g.GetComponent<CircleCard>()).Single(c => c != null);
		Assert.True(card.m_bezierLine.positionCount >= 15);   // the line draws the whole curve
	}

	[Fact]
	public void Level3CardsShootAcrossTheirRow() => Lane<FlyCardConfig, FlyCardInLevel3>(3, c => c.m_bornPoses = G(-1, 3), 5);

	// A card frees its spawn cell when it starts to move; its end then leaves the cell to the card waiting there now.
	[Fact]
	public void Level3CardsTakeAFreeSpawnCell()
	{
		Battle(3, 0, 3);
		Action<FlyCardConfig> left = c => c.m_bornPoses = G(-1, 3);
		Cast(left);
		Wait(1.8f);
		Cast(left);
		for (int i = 0; i < 60 && Live<FlyCardInLevel3>() > 1; i++) EngineHost.RunFrame();
		var waiting = EngineHost.AllObjects().Single(g => g.GetComponent<FlyCardInLevel3>() != null);
		Cast(left);
		Wait(0.7f);
		var last = EngineHost.AllObjects().Single(g => g.GetComponent<FlyCardInLevel3>() != null && g != waiting);
		Assert.NotEqual(new Vector2Int(-1, 3), Scene.GetGridPos(last.transform.position));
	}

	[Fact]
	public void Level4RaysBurnTheirRow() => Lane<RayConfig, RayAniInLevel4>(4, c =>
	{
		c.m_direct = Direction.LEFT;
		c.m_bornPoses = new[] { 3 };
		c.m_offset = 0;
		c.m_life = 1;
	}, 4);

	[Fact]
	public void FollowBulletsLeaveTheHandAndHomeOnTheHero()
	{
		Battle(1, 3, 0);
		Cast<FollowBulletConfig>();
		Wait(4);
		Assert.Equal(1, Hurt);
		Place(7, 7);
		Cast<FollowBulletConfig>();
		Wait(7);
		Assert.Equal(1, Hurt);
		Assert.Equal(0, Live<FollowBullet>());
	}

	[Fact]
	public void MachineGunBombsFallOnTheirTargetCell()
	{
		Battle(1, 3, 4);
		Action<MachineGunConfig> at = c =>
		{
			c.m_rangRandom = c.m_bornRang = Vector2.zero;
			c.m_count = 2;
		};
		Cast<MachineGunConfig>(c => { at(c); c.m_targetGrid = new Vector2Int(3, 4); });
		Wait(3);
		Assert.Equal(1, Hurt);
		Place(0, 7);
		Cast<MachineGunConfig>(c => { at(c); c.m_targetGrid = new Vector2Int(7, 0); });
		Wait(3);
		Assert.Equal(1, Hurt);
		Assert.Equal(0, Live<BombParticle>());
	}

	// A fire block of n cells over cell (2, 2) burns the hero there, not the hero on (6, 6); it goes out after its life.
	void Fire<T>(Action<T> set, int n) where T : FireWallConfig
	{
		Battle(2, 2, 2);
		Action<T> cfg = c => { c.m_life = 0.5f; set(c); };
		Cast(cfg, n);
		Assert.Contains(new Vector2Int(2, 2), SkillTool.GetSkillValidGrid());
		Wait(4);
		Assert.Equal(1, Hurt);
		Place(6, 6);
		Cast(cfg, n);
		Wait(4);
		Assert.Equal(1, Hurt);
		Assert.Equal(0, Live<Firewall>());
	}

	[Fact]
	public void FireWallsBurnTheirCell() => Fire<FireWallConfig>(c => c.m_bornPoses = G(2, 2), 1);

	[Fact]
	public void RandomFireWallsBurnABlock() => Fire<FireWallRandConfig>(c => c.m_centerGrid = new Vector2Int(2, 2), 6);

	[Fact]
	public void SpecialFireWallsBurnBlocksAroundTheirCentres() => Fire<FireWallSpConfig>(c =>
	{
		c.m_count = 1;
		c.m_centerPos = new[] { new PosGroup { m_pos = new[] { new Vector2(2.5f, 2.5f) } } };
	}, 4);

	[Fact]
	public void BulletStatesFlyToACellThenChaseTheHero()
	{
		Battle(2, 0, 0);
		UnityEngine.Random.InitState(5);
		Place(UnityEngine.Random.Range(0, 8), UnityEngine.Random.Range(0, 8));
		UnityEngine.Random.InitState(5);
		Cast<BulletStateConfig>(c => c.m_life = 0.5f);
		Wait(3);
		Assert.True(Hurt > 0);
		Wait(4);
		Assert.Equal(0, Live<BulletState>());
	}

	[Fact]
	public void GunHandsShootAlongTheHeroLineAndBreakTheFirstBlock()
	{
		Action<BulletConfig> shot(Direction d) => c =>
		{
			c.m_direction = new[] { d };
			c.m_shootCount = 1;
			c.m_aimTime = 0.5f;
		};
		Battle(3, 3, 5);
		Cast(shot(Direction.UP));
		Wait(3);
		Assert.Equal(1, Hurt);
		Wall(1, 5);
		Cast(shot(Direction.LEFT));
		Wait(6);
		Assert.Equal(1, Hurt);
		Assert.Empty(SkillTool.GetAllCanBreakGrid());
		Assert.Equal(0, Live<Bullet>());

		// a volley: the first shot breaks the block, the next (dodged) flies on to its end and breaks nothing more
		Wall(1, 5);
		Cast<BulletConfig>(c => { shot(Direction.LEFT)(c); c.m_shootCount = 2; c.m_shootGap = 1; });
		for (int i = 0; i < 300 && SkillTool.GetAllCanBreakGrid().Count > 0; i++) EngineHost.RunFrame();
		int blasts = Live<ShortEffectObject>();
		Hero.Instance.Reborn(3);
		Wait(3);
		Assert.Equal(blasts, Live<ShortEffectObject>());
	}

	[Fact]
	public void StonesLandOnTheLockedCellAndBlockIt()
	{
		Battle(3, 3, 4);
		Cast<StoneConfig>();
		Wait(2.5f);
		Place(2, 4);
		Wait(3);
		Assert.Equal(0, Hurt);
		Assert.Equal(G(3, 4), StoneController.Instance.GetAllStoneGrids());
		Run("click HeroWalk.OnWalkRight\nwait 0.5");
		Assert.Equal(new Vector2Int(2, 4), HeroWalk.CurGridPos);
		Cast<StoneConfig>();
		Wait(5);
		Assert.Equal(1, Hurt);
	}

	[Fact]
	public void RabbitBombsBlastAPlusAndBreakBlocks()
	{
		Battle(3, 3, 3);
		Cast<RabbitBombConfig>(c => c.m_bornPoses = G(99, 99));
		Wait(2.5f);
		Assert.Equal(1, Hurt);
		Place(6, 6);
		Wall(2, 1);
		Cast<RabbitBombConfig>(c => c.m_bornPoses = G(1, 1));
		Wait(2.5f);
		Assert.Equal(1, Hurt);
		Assert.Empty(StoneWallController.Instance.GetAllStonewallGrids());
	}

	[Fact]
	public void HooksFollowTheHeroThenStrikeItsCell()
	{
		Battle(4, 3, 3);
		Wall(4, 3);
		Cast<HookConfig>();
		Wait(4);
		Assert.Equal(1, Hurt);
		Assert.Empty(StoneWallController.Instance.GetAllStonewallGrids());
		Cast<HookConfig>();
		Wait(3);
		Place(6, 6);
		Wait(4);
		Assert.Equal(1, Hurt);
		Assert.Equal(0, Live<Hook>());
	}

	[Fact]
	public void GhostsHurtOnContactAndRayGhostsAlongTheirRow()
	{
		Battle(4, 3, 7);
		UnityEngine.Random.InitState(3);
		Place(new[] { 1, 2, 5, 6, 0, 7 }[UnityEngine.Random.Range(0, 6)], 0);
		UnityEngine.Random.InitState(3);
		Cast<GhostConfig>(c => c.m_life = 1);
		Wait(1.5f);
		Assert.Equal(1, Hurt);
		UnityEngine.Random.InitState(3);
		int x = new[] { 1, 2, 5, 6 }[UnityEngine.Random.Range(0, 4)];
		Place(x < 4 ? x + 2 : x - 2, 1);
		UnityEngine.Random.InitState(3);
		Cast<GhostConfig>(c => c.m_ray = true);
		Wait(1.5f);
		Assert.Equal(2, Hurt);
		Place(3, 7);
		Wait(4);
		Assert.Equal(2, Hurt);
		Assert.Equal(0, Live<Ghost>());
	}

	// Off a side a ghost bounces as off a mirror: the speed along the side stays, the one across it turns (corners aside).
	[Fact]
	public void GhostsBounceOffTheSidesAsOffAMirror()
	{
		Battle(4, 3, 7);
		Hero.HEROBUG = true;
		UnityEngine.Random.InitState(3);
		Cast<GhostConfig>(c => { c.m_life = 30; c.m_ray = false; });
		var ghost = EngineHost.AllObjects().Single(g => g.GetComponent<Ghost>() != null).transform;
		var steps = new List<Vector3>();
		var at = new List<Vector3>();
		for (int i = 0; i < 900; i++)
		{
			Vector3 from = ghost.position;
			EngineHost.RunFrame();
			steps.Add(new Vector3(ghost.position.x - from.x, ghost.position.y - from.y).normalized);
			at.Add(ghost.position);
		}
		var corners = new[] { new Vector2Int(0, 0), new Vector2Int(7, 0), new Vector2Int(0, 7), new Vector2Int(7, 7) }
			.Select(g => Scene.GetGridCenterPos(g, ghost.position.z)).ToArray();
		int bounces = 0;
		for (int i = 2; i + 2 < steps.Count; i++)
		{
			// a frame with a bounce in it, between straight frames in and out
			Vector3 a = steps[i - 1], b = steps[i + 1];
			if ((a - b).magnitude < 0.03f || (steps[i - 2] - a).magnitude > 0.01f || (b - steps[i + 2]).magnitude > 0.01f
				|| corners.Any(c => (c - at[i]).magnitude < 0.5f))
				continue;
			Assert.InRange(Mathf.Abs(Mathf.Abs(a.x) - Mathf.Abs(b.x)) + Mathf.Abs(Mathf.Abs(a.y) - Mathf.Abs(b.y)), 0, 0.05f);
			bounces++;
		}
		Assert.True(bounces >= 5);
	}

	[Fact]
	public void StoneWallsBlockTheHeroAndOrbs()
	{
		Battle(4, 2, 0);
		for (int y = 1; y < 8; y++)
			Cast<StoneWallConfig>(c => c.m_bornPoses = Enumerable.Range(0, 8).Select(x => new Vector2Int(x, y)).ToArray(), 8);
		Run("click HeroWalk.OnWalkDown\nwait 0.5");
		Assert.Equal(new Vector2Int(2, 0), HeroWalk.CurGridPos);
		Wait(8);
		var orbs = GameFlowController.Instance.m_attckGrids.m_rewards;
		Assert.NotEmpty(orbs);
		Assert.All(orbs, o => Assert.Equal(0, o.m_gridPos.y));
		Assert.Equal(0, Hurt);
	}

	[Fact]
	public void ASkillHitsWithinItsVolumeUnlessDodgedAndOnlyStonesAndWallsBlock()
	{
		Battle(2, 2, 2);
		Vector3 hero = Hero.Instance.transform.position;
		Assert.True(SkillTool.CheckSkillHitHero(hero, Vector2.zero, SkillType.ST_Ghost));
		Assert.False(SkillTool.CheckSkillHitHero(hero + new Vector3(0.01f, 0), Vector2.zero, SkillType.ST_Ghost));
		Hero.Instance.Reborn(3);
		Assert.False(SkillTool.CheckSkillHitHero(hero, Vector2.one, SkillType.ST_Ghost));
		Wall(3, 2);
		Cast<FireWallConfig>(c => c.m_bornPoses = G(5, 5));
		Assert.True(SkillTool.IsSkillBarrierGrid(new Vector2Int(3, 2)));
		Assert.False(Scene.IsValidGrid(new Vector2Int(3, 2)));
		Assert.False(SkillTool.IsSkillBarrierGrid(new Vector2Int(5, 5)));
		Assert.True(Scene.IsValidGrid(new Vector2Int(5, 5)));
		Assert.Equal(new[] { new Vector2Int(5, 5), new Vector2Int(3, 2) }, SkillTool.GetSkillValidGrid());
		SkillTool.BreakGrid(new Vector2Int(3, 2));
		Assert.Empty(SkillTool.GetAllCanBreakGrid());
		Assert.True(Scene.IsValidGrid(new Vector2Int(3, 2)));
	}

	[Fact]
	public void TheFirstBossRoarsOnItsAttack()
	{
		Battle(1, 2, 2);
		var effect = Boss.Instance.GetComponentInChildren<Boss1Render>().m_skillEffect.gameObject;
		Cast<FlyCardConfig>();
		Wait(0.6f);
		Assert.True(effect.activeSelf);
		Wait(1.5f);
		Assert.False(effect.activeSelf);
	}

	[Fact]
	public void TheFourthBossShowsItsSkillEffectsAndPutsOutItsFireAtDeath()
	{
		Battle(4, 2, 2);
		var r = Boss.Instance.GetComponentInChildren<Boss4Render>();
		Cast<StoneWallConfig>();
		Assert.True(r.m_eyeEffect.activeSelf);
		Cast<HookConfig>();
		Wait(0.6f);
		Assert.True(r.m_bladeEffect.activeSelf);
		Assert.False(r.m_rayEffect.activeSelf);
		Cast<GhostConfig>();
		Assert.True(r.m_rayEffect.activeSelf);
		Assert.True(r.m_fireEffect.activeSelf);
		Boss.Instance.DeltaHP(-Boss.Instance.m_life);
		Assert.False(r.m_fireEffect.activeSelf);
	}

	[Theory]
	[InlineData(1, new[] { SkillType.ST_FlyCard, SkillType.ST_FollowBullet, SkillType.ST_Ray, SkillType.ST_MachineGun })]
	[InlineData(2, new[] { SkillType.ST_FireWall, SkillType.ST_FlyCard, SkillType.ST_CircleCard, SkillType.ST_BulletState })]
	[InlineData(3, new[] { SkillType.ST_Bullet, SkillType.ST_Stone, SkillType.ST_FlyCard, SkillType.ST_RabbitBomb })]
	[InlineData(4, new[] { SkillType.ST_StoneWall, SkillType.ST_Hook, SkillType.ST_Ray, SkillType.ST_Ghost })]
	public void EachChapterBossCastsItsSkillGroupsInTurn(int chapter, SkillType[] kinds)
	{
		var cast = new List<SkillType>();
		Boss.OnBossDoSkillEvent += c => cast.Add(c.m_skillType);
		Hero.HEROBUG = true;
		Battle(chapter, 2, 2, false);
		string log = Run("wait 40");
		Assert.Equal(kinds, cast.Distinct().Take(kinds.Length));
		Assert.DoesNotContain("Exception", log);
	}
}
