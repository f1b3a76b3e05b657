// The boss skills of the battle: every skill controller of scene Main with its prefabs, the skill groups of each chapter's boss,
// and the bones, animator states and scene objects the skills look up. Art stays placeholder; values are the inspector's.
using System;
using Spine.Unity;
using UnityEngine;
using static Build;

/// <summary>
/// Static builders only: BattleScene.BuildMain calls AddControllers, and BattleScene.BossLevel
/// calls SkillGroups, DecorateRender and DecorateScene, so every object made here reaches the
/// battle through those calls.
/// </summary>
public static class BossSkills
{
	/// <summary>
	/// Also the size given to every sprite made by this file's Sprite, so skill sprites are 0.3 x
	/// 0.3 rather than BattleScene's full 0.65 cell.
	/// </summary>
	static readonly Vector2 Vol = new Vector2(0.3f, 0.3f); // a skill's half size: a little under half a cell (0.65)

	// Scene Main: one object per controller under root (the battle code reaches each through its Instance).
	public static void AddControllers(Transform root)
	{
		// Fields set before FillRefs are left alone by it, because it only fills references that
		// are still empty; the empty arrays are set by hand since FillRefs skips array fields.
		Child<BulletController>(root, "BulletController").m_bulletPrefab = Tpl<Bullet>(b =>
		{
			b.m_bombPrefab = FxTpl("bulletBomb");
			b.m_aimLinePrefab = new GameObject[0];
			b.m_bulletSprites = new Sprite[0];
			FillRefs(b);
		});
		// A null fill is allowed: Tpl invokes it with ?. so the prefab is just the bare Firewall
		// object.
		Child<FirewallController>(root, "FirewallController").m_firewallPrefab = Tpl<Firewall>(null);
		Child<FlyCardController>(root, "FlyCardController");
		Child<FollowBulletController>(root, "FollowBulletController").m_bulletPrefab = Tpl<FollowBullet>(f =>
		{
			f.m_bornEffect = Fx(f, "born");
			f.m_bombEffect = Fx(f, "bomb");
			// FillRefs returns f, so m_fireEffect here is the child FillRefs just created; born
			// and bomb were set first by Fx and stay untouched.
			Off(FillRefs(f).m_fireEffect);
		});
		Child<HookController>(root, "HookController").m_hookPrefab = Tpl<Hook>(h =>
		{
			h.m_atomPrefab = FxTpl("hookAtom");
			FillRefs(h);
			// These two are switched off only after FillRefs, since the lines rely on FillRefs
			// having filled them.
			Off(h.m_bombEffect); Off(h.m_followEffect);
		});
		Child<RayController>(root, "RayController");
		Child<StoneController>(root, "StoneController").m_stonePrefab = Tpl<Stone>(s =>
		{
			s.m_spine = SpineRenderer(Go("fly", s.transform)).St("fly", 1).St("idle", 1);
			Sprite(s.m_spine.transform, "turnip");
			// The two turnip throwers sit at x = -1.5 and 1.5, y = 3, hidden until used; see
			// Luobo.
			s.m_luoboL = Luobo(s.transform, "luoboL", -1.5f);
			s.m_luoboR = Luobo(s.transform, "luoboR", 1.5f);
			FillRefs(s);
		});
		Child<StoneWallController>(root, "StoneWallController").m_stonewallPrefab = Tpl<StoneWall>(w =>
		{
			w.m_graveStonePrefabs = new[] { FxTpl("graveStone1"), FxTpl("graveStone2") };
			w.m_bombEffectPrefab = FxTpl("graveBomb");
		});
		// The bomb sprite starts hidden; Arc gives the flight curve its 0 to 1 to 0 shape.
		Child<MachineGunController>(root, "MachineGunController").m_bombParticlePrefab = Tpl<BombParticle>(b =>
		{
			b.m_render = Sprite(b.transform, "bomb");
			Off(b.m_render.gameObject);
			b.m_curve = Arc();
		});
		Child<BulletStateController>(root, "BulletStateController").m_bombParticlePrefab =
			Tpl<BulletState>(b => b.m_render = Sprite(b.transform, "bulletState"));
		Child<CircleCardController>(root, "CircleCardController");
		Child<RabbitBombController>(root, "RabbitBombController");
		Child<GhostController>(root, "GhostController");
		// The boss figure that steps in from a board edge for fly cards and rays (FlyCard, RayAni): "flycard" and "ray" events.
		var action = Template(() => SpineRenderer(Sprite(null, "bossAction").gameObject).St("idle", 1).St("flycard", 0.8f, Cb(0.4f, "flycard"), To(0.8f))
			.St("ray", 0.6f, Cb(0.3f, "ray"), To(0.6f, "ray_loop")).St("ray_loop", 2.4f, To(2.4f)).gameObject);
		var creater = Child<BossSkillActionCreater>(root, "BossSkillActionCreater");
		// All four entry prefabs share the one action template, so left, right, top, bottom and
		// ray entries play the same figure.
		creater.m_leftRightPrefab = creater.m_topPrefab = creater.m_bottomPrefab = creater.m_leftRightRayPrefab = action;
	}

	// The skill-group templates of each chapter's boss (Boss.m_skillGroups); chapter 0's is the tutorial's (BattleScene).
	public static SkillGroupInfo[] SkillGroups(int chapter)
	{
		// Only chapters 1 to 4 have cases; any other chapter falls through to the null at the end.
		switch (chapter)
		{
			case 1:
				return new[] {
					Group("flyCards", g => Cfg<FlyCardConfig>(g, 0, 1.2f, c =>
					{
						c.m_cardInLevePrefab = Tpl<FlyCard>(f =>
						{
							f.m_cardPrefab = Template(() => Sprite(null, "card").gameObject);
							f.m_bombEffect = Fx(f, "bomb");
						});
						c.m_speed = 4;
						c.m_volume = Vol;
						// G pairs consecutive values: this gives four born positions, (-1,100),
						// (100,-1), (8,100) and (100,8).
						c.m_bornPoses = G(-1, 100, 100, -1, 8, 100, 100, 8);
						c.m_breakBarrier = true;
					})),
					Group("followBullets", g =>
					{
						// Two follow bullets: one at once from the left hand in column 1, one half
						// a second later from the right hand in column 6.
						Follow(g, 0, true, 1);
						Follow(g, 0.5f, false, 6);
					}),
					Group("rays", g =>
					{
						// Built once and shared by both Ray configs of this group.
						var ray = Tpl<RayAni>(r =>
						{
							// The beam: hurts while armed, then ends; frozen until the boss figure's "ray" event.
							r.m_animator = Add<Animator>(r.gameObject);
							// The state lasts 3 s: the hit test is armed at 0.1, disarmed at 2.9,
							// and the end is reported at 3.
							r.m_animator.AddState("ray", 3, Ev(0.1f, "OnHitHeroTest"), Ev(2.9f, "OnHitHeroTestEnd"), Ev(3, "OnAniPlayerOver"));
							FillRefs(r);
							Off(r.m_effectObj);
						});
						// Random direction, no offset, 1 s life, two lanes; the second ray starts
						// 1 s later from the left with offset 2 and 1.5 s life.
						Ray(g, 0, ray, Direction.RANDOM, 0, 1, 100, 100);
						Ray(g, 1, ray, Direction.LEFT, 2, 1.5f, 100);
					}),
					Group("machineGun", g => Cfg<MachineGunConfig>(g, 0, 0, c =>
					{
						// Eight shots aimed around grid (3,4) with a random range of 3 x 3 and
						// speed 3 with a random spread of 1.
						c.m_targetGrid = new Vector2Int(3, 4);
						c.m_rangRandom = new Vector2(3, 3);
						c.m_speed = 3;
						c.m_speedRandom = 1;
						c.m_count = 8;
						c.m_bornRang = new Vector2(0, 2);
					})) };
			case 2:
				// One grill template shared by the two firewall groups that pass it; the first
				// group passes null, so its m_effectIndex becomes -1.
				var grill = FirewallExtra();
				return new[] {
					Group("firewalls", g => Fire<FireWallConfig>(g, 0.3f, null, "", c => c.m_bornPoses = G(100, 100, 100, 100, 100, 100, 100, 100))),
					Group("firewallsRand", g => Fire<FireWallRandConfig>(g, 0, grill, "SpFirewall5", c =>
					{
						c.m_width = 3;
						c.m_height = 2;
						c.m_centerGrid = new Vector2Int(100, 100);
					})),
					Group("firewallsSp", g => Fire<FireWallSpConfig>(g, 0, grill, "", c =>
					{
						// The chained assignment sets width, height and count all to 2.
						c.m_width = c.m_height = c.m_count = 2;
						// Two position groups of two centres each: (1.5,1.5) and (5.5,5.5), then
						// (5.5,1.5) and (1.5,5.5).
						c.m_centerPos = new[] { Centers(1.5f, 1.5f, 5.5f, 5.5f), Centers(5.5f, 1.5f, 1.5f, 5.5f) };
					})),
					Group("flyCards2", g => Cfg<FlyCardConfig>(g, 0, 1, c =>
					{
						c.m_cardInLevePrefab = Tpl<FlyCardInLevel2>(f =>
						{
							// Enters with "come", whose "over" event starts the slide.
							f.m_cardSpine = SpineRenderer(Off(Sprite(f.transform, "card2").gameObject)).St("come", 0.5f, Cb(0.5f, "over")).St("horizontal", 1).St("vertical", 1);
							// The smoke anchor is a child of the card spine, so it moves with the
							// card.
							f.m_smokeBindObj = Go("smokeBind", f.m_cardSpine.transform);
							f.m_smokeEffect = Fx(f, "smoke");
						});
						c.m_speed = 3;
						c.m_volume = Vol;
						c.m_bornPoses = G(-1, 100, 8, 100, 100, -1);
					}, "level2FlyCardAttack")),
					Group("circleCards", g => Cfg<CircleCardConfig>(g, 0, 1.5f, c =>
					{
						c.m_cardInLevePrefab = Tpl<CircleCard>(k =>
						{
							Sprite(k.transform, "circleCard");
							FillRefs(k);
						});
						c.m_bornPoses = G(-1, 100, 8, 100);
						c.m_speed = 4;
						c.m_volume = Vol;
					})),
					Group("bulletStates", g => Cfg<BulletStateConfig>(g, 0, 0.5f, c =>
					{
						c.m_count = 3;
						c.m_life = 3;
						c.m_speed = 1.5f;
					})) };
			case 3:
				return new[] {
					Group("gunBullets", g => Cfg<BulletConfig>(g, 0, 0.5f, c =>
					{
						// One direction entry per shot, matching m_shootCount 2.
						c.m_direction = new[] { Direction.RANDOM, Direction.RANDOM };
						c.m_aimTime = 1.5f;
						c.m_speed = 8;
						c.m_shootCount = 2;
						c.m_shootGap = 1;
					})),
					Group("stones", g => Cfg<StoneConfig>(g, 0, 1, c =>
					{
						c.m_count = 2;
						c.m_speed = 4;
					})),
					Group("flyCards3", g => Cfg<FlyCardConfig>(g, 0, 0.4f, c =>
					{
						c.m_cardInLevePrefab = Tpl<FlyCardInLevel3>(f =>
						{
							f.m_cardSprites = new Sprite[4];
							// Loads card3_0 to card3_3 into the four slots.
							for (int i = 0; i < 4; i++) f.m_cardSprites[i] = Resources.Load<Sprite>("Sprites/card3_" + i);
							f.m_renderEffect = Fx(f, "glow");
							// Only the trail starts active; the glow and the bomb start off.
							f.m_effect = Fx(f, "trail", true);
							f.m_bombEffect = Fx(f, "bomb");
							FillRefs(f);
						});
						c.m_speed = 5;
						c.m_volume = Vol;
						c.m_bornPoses = G(100, 100, 100, 100, 100, 100, 100, 100);
						c.m_breakBarrier = true;
					})),
					Group("rabbitBombs", g => Cfg<RabbitBombConfig>(g, 0, 1.5f, c =>
					{
						c.m_prefab = Tpl<RabbitBomb>(r =>
						{
							// The hand that throws the bomb: its event starts the flight.
							r.m_handPrefab = Template(() => At(SpineRenderer(Sprite(null, "rabbitHand").gameObject).St("throw", 0.6f, Cb(0.5f, "throw")).gameObject, 0, 2.6f));
							r.m_rabbit = new GameObject[4];
							// Four rabbit images, all hidden at first.
							for (int i = 0; i < 4; i++) r.m_rabbit[i] = Off(Image(r.transform, "rabbit").gameObject);
							r.m_flyCurve = Arc();
							r.m_rabithitBarrierEffectPrefab = FxTpl("rabbitHit");
							r.m_hitBreakEffectPrefab = FxTpl("rabbitBreak");
							r.m_bombEffect = Fx(r, "blast");
							FillRefs(r);
							Off(r.m_shadowObj); Off(r.m_bombObj);
						});
						// Gives two born positions, (99,99) and (100,100).
						c.m_bornPoses = G(99, 99, 100, 100);
						c.m_breakBarrier = c.m_bombBreakBarrier = true;
						c.m_bombSpeed = 6;
						c.m_rabbitSpeed = 4;
						c.m_volume = Vol;
					})) };
			case 4:
				return new[] {
					Group("stoneWalls", g => Cfg<StoneWallConfig>(g, 0, 0.3f, c => c.m_bornPoses = G(100, 100, 100, 100, 100, 100))),
					Group("hooks", g => Cfg<HookConfig>(g, 0, 1, c =>
					{
						c.m_followTime = 2;
						c.m_delay = 0.5f;
						c.m_life = 0.5f;
						// One hook whose five offsets form a cross: the centre and its four
						// orthogonal neighbours.
						c.m_hooks = new[] { new HookOffset { m_groups = new[] { new HookGroup { m_offsetPoss = G(0, 0, -1, 0, 1, 0, 0, -1, 0, 1) } } } };
					}, "hook")),
					Group("rays4", g =>
					{
						var ray = Tpl<RayAniInLevel4>(r =>
						{
							// The beam's head: comes in ("come"), arms the hit test every half second, goes out ("out").
							var head = Template(() =>
							{
								// RayLoop restarts itself every 0.5 s with "hittest" at 0.1, so
								// the hit test repeats until OutAni is played.
								var s = SpineRenderer(Go("rayHead")).St("Idle", 1).St("ComeAni", 0.5f, Cb(0.5f, "come"), To(0.5f, "RayLoop"))
									.St("RayLoop", 0.5f, Cb(0.1f, "hittest"), To(0.5f, "RayLoop")).St("OutAni", 0.5f, Cb(0.5f, "out"));
								var h = Add<RayHeadController>(s.gameObject);
								// The controller drives the same Animator and SpineHelper that
								// SpineRenderer just made.
								h.m_animator = s.m_animator;
								h.m_spine = s;
								h.m_raySpriteX = new[] { Image(s.transform, "ray").transform };
								// Y and Z share one empty array.
								h.m_raySpriteY = h.m_raySpriteZ = new Transform[0];
								FillRefs(h);
								return s.gameObject;
							});
							// All four head slots point at the same template.
							r.m_headSpinePrefabs = new[] { head, head, head, head };
							r.m_bombPrefabs = FxTpl("rayBomb");
						});
						Ray(g, 0, ray, Direction.RANDOM, 3, 3, 100);
						Ray(g, 1, ray, Direction.LEFT, 3, 3, 100);
					}),
					Group("ghosts", g =>
					{
						var ghost = Tpl<Ghost>(h =>
						{
							// Set by hand; the name ends in "Node", which FillRefs would also
							// treat as a container without an image.
							h.m_spineNode = Go("spineNode", h.transform);
							// Frozen until the walk ends, then plays out and its event sends the ghost away.
							h.m_spine = SpineRenderer(Sprite(h.m_spineNode.transform, "ghost").gameObject).St("death", 1, Cb(1, "over"));
							h.m_particleRoot = Go("particles", h.transform).transform;
							Image(h.m_particleRoot, "ghostFire");
							// The ray container starts hidden and holds the four ghost rays below.
							h.m_ray2 = Off(Go("rays", h.transform));
							h.m_rays = new RayGhost[4];
							for (int i = 0; i < 4; i++)
							{
								var ray = h.m_rays[i] = Child<RayGhost>(h.m_ray2.transform, "ray" + i);
								ray.m_rayNode = Image(ray.transform, "ghostRay").gameObject;
								// The index is cast to Direction, so ray i gets the enum's i-th
								// value; reordering Direction changes which ray points where.
								FillRefs(ray).m_direct = (Direction)i;
							}
							FillRefs(h);
						});
						// Both configs share one ghost prefab; the second starts 2 s later and
						// turns the rays on.
						Cfg<GhostConfig>(g, 0, 1, c => SetGhost(c, ghost, false));
						Cfg<GhostConfig>(g, 2, 1, c => SetGhost(c, ghost, true));
					}) };
		}
		return null;
	}

	// The chapter's boss render: the action states its configs name (each goes back to idle at its end, as a transition
	// would), the "roar"/"boss2PressBtn"/"hook" events, the follow bullets' hand bones and the chapter's render script.
	public static void DecorateRender(GameObject render, int chapter)
	{
		// Requires a child named exactly "sp_spine" carrying a SpineHelper, as BattleScene's
		// render template builds.
		var spine = render.transform.Find("sp_spine").GetComponent<SpineHelper>();
		// The normalAttack event is "roar" in chapter 1, "boss2PressBtn" in chapter 2 and "attack"
		// otherwise; every state but hook and normalAttack only returns to idle.
		spine.St("normalAttack", 1, Cb(0.5f, chapter == 1 ? "roar" : chapter == 2 ? "boss2PressBtn" : "attack"), To(1))
			.St("followAttack1", 1, To(1)).St("followSKill", 0.5f, To(0.5f)).St("SpFirewall5", 1.5f, To(1.5f))
			.St("level2FlyCardAttack", 1.5f, To(1.5f)).St("rengluobu", 1, To(1)).St("hook", 1, Cb(0.5f, "hook"), To(1));
		// The two hand anchors sit 0.8 to either side of the spine's origin.
		At(Go(BossRender.LEFTHANDEFFECT, spine.transform), -0.8f, 0);
		At(Go(BossRender.RIGHTHANDEFFECT, spine.transform), 0.8f, 0);
		if (chapter == 1)
		{
			var r = Add<Boss1Render>(render);
			r.m_spine = spine;
			// FillRefs returns r, so m_skillEffect is the child it just created, then hidden.
			Off(FillRefs(r).m_skillEffect.gameObject);
		}
		// The boss's own gun at (0.6, -0.4) is flagged m_boss; the scene's Bottom hand gets an
		// unflagged one.
		if (chapter == 3)
			Add<Level3BulletMoveController>(At(Go("gun", render.transform), 0.6f, -0.4f)).m_boss = true;
		if (chapter == 4)
		{
			var r = Add<Boss4Render>(render);
			r.m_spine = spine;
			r.m_bladeEffect = Fx(r, "blade");
			// Only the fire effect starts active.
			r.m_fireEffect = Fx(r, "fire", true);
			r.m_eyeEffect = Fx(r, "eye");
			r.m_rayEffect = Fx(r, "call");
		}
	}

	// Chapter 3's scene: the gun hands at the four board edges and the points the turnips and rabbit bombs are thrown from.
	public static void DecorateScene(GameObject scene, int chapter)
	{
		if (chapter != 3) return;
		// BattleScene places these at local (-2.275, 0.4) and (2.275, -4.15).
		Vector3 lt = scene.transform.Find("LeftTopGrid").position, rb = scene.transform.Find("RightBottomGrid").position;
		// With those positions, w = 4.55 / 7 = 0.65, one cell, so x = 0 and y = -1.875; the 7 must
		// stay Cols - 1 for w to remain a cell.
		float w = (rb.x - lt.x) / 7, x = (lt.x + rb.x) / 2, y = (lt.y + rb.y) / 2;
		Hand(scene.transform, "Left", lt.x - w, y);
		Hand(scene.transform, "Right", rb.x + w, y);
		Hand(scene.transform, "Up", x, lt.y + w);
		Hand(scene.transform, "Bottom", x, rb.y - w);
		// With the scene at the origin these start points are (-1.625, 2.35) and (1.625, 2.35):
		// one cell in from each side, three cells above the top row.
		At(Go("Level3_Stone_Fly_Start_Pos_L", scene.transform), lt.x + w, lt.y + 3 * w);
		At(Go("Level3_Stone_Fly_Start_Pos_R", scene.transform), rb.x - w, lt.y + 3 * w);
	}

	static void Hand(Transform parent, string side, float x, float y)
	{
		var go = At(Go("Level3_Skill_Bullet_" + side, parent), x, y);
		var ani = Add<Animator>(go);
		ani.AddState("HandIdle", 1);
		// Only the come animation raises an event, "come", at its end.
		ani.AddState("HandComeAni", 0.5f, Cb(0.5f, "come"));
		ani.AddState("HandOutAni", 0.5f);
		var a = Add<Level3BulletSceneAni>(go);
		a.m_lineSlotName = "line";
		// The "line" slot is named both as the scene script's slot name and as the skeleton's
		// separator slot.
		a.m_handSpine = SpineRenderer(Go("spine", go.transform), "line").St("idle", 1).St("kaiqiang", 0.4f, Cb(0.4f, "over"));
		Fx(a, "jianshe");
		// Only the Up hand gets a second line spine, and only the Bottom hand a move controller.
		if (side == "Up") SpineRenderer(Go("line", a.m_handSpine.transform)).St("idle", 1).St("kaiqiang", 0.4f);
		if (side == "Bottom") Add<Level3BulletMoveController>(go);
	}

	/// <summary>
	/// Hidden at height 3; "rengluobu" ends with an "over" event, and the boss render has a state
	/// of the same name.
	/// </summary>
	static SpineHelper Luobo(Transform parent, string name, float x) =>
		SpineRenderer(Off(At(Go(name, parent), x, 3))).St("idle", 1).St("rengluobu", 0.8f, Cb(0.8f, "over"));

	/// <summary>
	/// States Idle, LeftComing, LeftOut, RightComing and RightOut; each Out state calls OnOutEvent
	/// at its 0.5 s end.
	/// </summary>
	static GameObject FirewallExtra() => Tpl<FirwallExtraEffect>(e =>
	{
		e.m_animator = Add<Animator>(e.gameObject);
		e.m_animator.AddState("Idle", 1);
		foreach (var side in new[] { "Left", "Right" })
		{
			e.m_animator.AddState(side + "Coming", 0.5f);
			e.m_animator.AddState(side + "Out", 0.5f, Ev(0.5f, "OnOutEvent"));
		}
		e.m_spines = new[] { SpineRenderer(Go("grill1", e.transform), "img0", "img1", "img2"), SpineRenderer(Go("grill2", e.transform), "img0", "img1", "img2") };
	});

	static void Fire<T>(GameObject g, float gap, GameObject extra, string action, Action<T> set) where T : FireWallConfig =>
		Cfg<T>(g, 0, gap, c =>
		{
			c.m_life = 3;
			c.m_fireEffectPrefab = FxTpl("fire");
			c.m_preEffectPrefab = extra;
			// A Unity object converts to false when null, so no extra gives index -1 and a grill
			// gives 0.
			c.m_effectIndex = extra ? 0 : -1;
			set(c);
		}, action);

	/// <summary>
	/// Every follow bullet shares these values; only delay, hand and the single born position (col,
	/// 0) differ.
	/// </summary>
	static void Follow(GameObject g, float delay, bool left, int col) => Cfg<FollowBulletConfig>(g, delay, 1, c =>
	{
		c.m_life = 4;
		c.m_speed = 1.3f;
		c.m_volume = new Vector2(0.25f, 0.25f);
		c.m_bombArea = new Vector2(0.5f, 0.5f);
		c.m_bornPoses = G(col, 0);
		c.m_bindBone = true;
		c.m_left = left;
	});

	/// <summary>
	/// Every ray fires every 1.5 s with a random offset; the lanes array becomes m_bornPoses as
	/// given.
	/// </summary>
	static void Ray(GameObject g, float delay, GameObject prefab, Direction d, int offset, float life, params int[] lanes) =>
		Cfg<RayConfig>(g, delay, 1.5f, c =>
		{
			c.m_rayInLevelPrefab = prefab;
			c.m_direct = d;
			c.m_offset = offset;
			c.m_offsetRandom = true;
			c.m_life = life;
			c.m_bornPoses = lanes;
		});

	static void SetGhost(GhostConfig c, GameObject prefab, bool ray)
	{
		c.m_prefab = prefab;
		c.m_life = 5;
		c.m_speed = 2;
		c.m_volume = Vol;
		c.m_ray = ray;
	}

	/// <summary>
	/// The name goes to the template root and add may attach several configs to it; every group
	/// waits 2 s before the next.
	/// </summary>
	static SkillGroupInfo Group(string name, Action<GameObject> add) => new SkillGroupInfo
	{
		m_skillObj = Template(() =>
		{
			var go = Go(name);
			add(go);
			return go;
		}),
		m_nextSkillGroupTime = 2
	};

	/// <summary>
	/// set runs after the defaults, so it can override delay, gap or action; each call adds another
	/// T to g.
	/// </summary>
	static void Cfg<T>(GameObject g, float delay, float gap, Action<T> set, string action = "") where T : SkillBaseConfig
	{
		var c = Add<T>(g);
		c.m_initDelayTime = delay;
		c.m_gapTime = gap;
		c.m_bossActionName = action;
		set(c);
	}

	// A prefab named after its script T, filled in by fill.
	static GameObject Tpl<T>(Action<T> fill) where T : Component => Template(() =>
	{
		var c = Add<T>(Go(typeof(T).Name));
		// fill may be null; the prefab is then just T on an object named after the type.
		fill?.Invoke(c);
		return c.gameObject;
	});

	// A particle effect child of c (shows nothing once played), off unless on.
	static GameObject Fx(Component c, string name, bool on = false)
	{
		var go = Go(name, c.transform);
		Add<ParticleSystem>(go);
		// Effects are inactive unless on is true.
		go.SetActive(on);
		return go;
	}

	// An effect prefab (Utils.PlayEffectObj and the like).
	static GameObject FxTpl(string name) => Template(() => Add<ParticleSystem>(Sprite(null, name).gameObject).gameObject);

	static SpriteRenderer Sprite(Transform parent, string name) => Build.Sprite(parent, name, "Sprites/" + name, Vol);

	/// <summary>
	/// Calls the named method directly, unlike Build.Cb, which goes through OnAniCallBack.
	/// </summary>
	static AnimationEvent Ev(float t, string function) => new AnimationEvent(t, function);

	/// <summary>
	/// Zero at both ends and 1 at the midpoint, a single hump for arcs.
	/// </summary>
	static AnimationCurve Arc() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

	static PosGroup Centers(params float[] xy)
	{
		// An odd count of values drops the last one, since the length is halved with integer
		// division.
		var g = new PosGroup { m_pos = new Vector2[xy.Length / 2] };
		for (int i = 0; i < g.m_pos.Length; i++) g.m_pos[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
		return g;
	}

	static Vector2Int[] G(params int[] xy)
	{
		var g = new Vector2Int[xy.Length / 2];
		// Same pairing as Centers: G(1,0,2,3) gives (1,0) and (2,3); an odd last value is dropped.
		for (int i = 0; i < g.Length; i++) g[i] = new Vector2Int(xy[2 * i], xy[2 * i + 1]);
		return g;
	}
}
