// The world map for the host: scenes BigMap (the first scene) and Load, and the prefabs the map loads (dialogs, level markers,
// shop rows, previews), with the objects, components and inspector values the map scripts expect. Art stays placeholder.
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the world map's scenes and prefabs on demand: `Register` hands `EngineHost` one factory
/// per scene name or prefab path, and each factory assembles its objects from the `Build` helpers
/// when it is called.
/// </summary>
public static class MapScene
{
	/// <summary>
	/// Both `MapButton` and `Marker` give their 2x2 tap boxes this tag.
	/// </summary>
	const string Tap = "BigMapClick";   // the tag ScrollBigMap's taps click

	/// <summary>
	/// Nothing is built here. Each prefab factory returns the root object it made, and each scene
	/// factory fills the scene it is called for.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("BigMap", BigMap);
		EngineHost.RegisterScene("Load", () =>
		{
			var load = Go("LoadScene").AddComponent<LoadScene>();
			load.m_slider = Child<Slider>(load.transform, "slider");
		});
		EngineHost.RegisterPrefab("UI/Prefab/UILogin", () =>
		{
			var ui = Go("UILogin").AddComponent<LoginUI>();
			ui.m_btnLogin = Button(ui.transform, "btnLogin", "ui_login").gameObject;
			return ui.gameObject;
		});
		EngineHost.RegisterPrefab("UI/Prefab/UIPurchase", () =>
		{
			var ui = Dialog<PurchaseUI>("UIPurchase", "ui_shop_purchase");
			ui.m_itemNodePrefab = Template(() => FillRefs(Go("PurchaseItem").AddComponent<PurchaseItemNode>()).gameObject);
			Button(ui.transform, "btnBuy", "ui_buy");
			return FillRefs(ui).gameObject;
		});
		EngineHost.RegisterPrefab("UI/Prefab/UIReward", () =>
		{
			// There is no title, and the close button is `btnGet` with the "ui_get" key, so
			// collecting the reward is the dialog's only close button.
			var ui = Dialog<RewardUI>("UIReward", null, "btnGet", "ui_get");
			ui.m_itemIcon = Rect(Image(ui.transform, "m_itemIcon"));
			ui.m_objTitle = Label(ui.transform, "m_objTitle", "ui_reward_title");
			ui.m_node = Go("m_node", ui.transform);   // the model, with its new / upgrade tag, for hero and bullet rewards
			// The new and upgrade tags sit under `m_node`, so deactivating that node hides both of
			// them along with the model.
			ui.m_new = Label(ui.m_node.transform, "m_new", "ui_new");
			ui.m_upgrade = Label(ui.m_node.transform, "m_upgrade", "ui_upgrade");
			return FillRefs(ui).gameObject;
		});
		EngineHost.RegisterPrefab("UI/Prefab/UIBuyAction", () =>
		{
			var ui = Dialog<BuyActionUI>("UIBuyAction", "ui_buyaction_title");
			ui.m_top = Go("m_top", ui.transform);
			ui.m_money = Child<Text>(ui.m_top.transform, "m_money");
			ui.m_sliderAction = Child<Slider>(ui.m_top.transform, "m_sliderAction");
			ui.m_textAction = Child<Text>(ui.m_top.transform, "m_textAction");
			// The two price texts are children of their buttons, so each one moves and hides with
			// its button.
			ui.m_btnLess = Button(ui.transform, "m_btnLess");
			ui.m_moneyLess = Child<Text>(ui.m_btnLess.transform, "m_moneyLess");
			ui.m_btnMore = Button(ui.transform, "m_btnMore");
			ui.m_moneyMore = Child<Text>(ui.m_btnMore.transform, "m_moneyMore");
			Button(ui.transform, "btnBuyMoney");
			return ui.gameObject;
		});
		EngineHost.RegisterPrefab("UI/Prefab/UIConfirm", () =>
		{
			// The dialog's close button is named `btnCancel`. `btnOK` is added beside it as a
			// plain button.
			var ui = Dialog<ConfirmUI>("UIConfirm", null, "btnCancel", "ui_close");
			Button(ui.transform, "btnOK");
			return FillRefs(ui).gameObject;
		});
		EngineHost.RegisterPrefab("UI/Prefab/FlyPurchaseTip", () =>
		{
			var tip = Go("FlyPurchaseTip").AddComponent<UIFlyTip>();
			tip.m_text = Text(tip.transform, "m_text", "ui_fly_purchase_tip");
			// "fly" is the only state, so it is the entry state and plays once the animator is
			// enabled. Its event sits at exactly the state's length, 1 s, so `FlyOver` is sent on
			// the frame the state ends.
			tip.gameObject.AddComponent<Animator>().AddState("fly", 1f, new AnimationEvent(1f, "FlyOver"));
			return tip.gameObject;
		});
		// The foreach variable is fresh on each pass, so each lambda keeps its own `boss`. This
		// registers ".../LevelNormal" with false and ".../LevelBoss" with true.
		foreach (bool boss in new[] { false, true })
			EngineHost.RegisterPrefab("BigMap/LevelPrefab/Level" + (boss ? "Boss" : "Normal"), () => Marker(boss));
		// The UI previews of heroes and bullets (art only): a placeholder image named after the model.
		for (int i = 1; i <= 6; i++)
		{
			// The loop makes five hero previews, ui_hero_1 to ui_hero_5, and six bullet previews,
			// ui_attackbullet_1 to ui_attackbullet_6. These match the 1–5 and 1–6 bounds of
			// `HERO_TYPE` and `ITEM`.
			if (i <= 5) Preview("Hero/", "ui_hero_" + i);
			Preview("AttackBullet/", "ui_attackbullet_" + i);
		}
	}

	/// <summary>
	/// The prefab path is the folder plus the name. The root object is named after the model, and
	/// its "model" child image uses the same name as its sprite.
	/// </summary>
	static void Preview(string dir, string name) =>
		EngineHost.RegisterPrefab(dir + name, () => { var go = Go(name); Image(go.transform, "model", name); return go; });

	/// <summary>
	/// The scene is built in this order: cameras, event system and map scroller, then the tappable
	/// map objects, then the UI panels under UIRoot, and last the manager that links the panels.
	/// </summary>
	static void BigMap()
	{
		var cam = Go("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 11.56f, -10);
		Go("Camera2D").AddComponent<Camera>();
		Go("EventSystem").AddComponent<EventSystem>();
		Go("ScrollBigMap").AddComponent<ScrollBigMap>();

		// The map: feature buttons near its bottom, then the guide level and chapters 1-4 (five sections, the fifth a boss) up the map.
		var map = Go("Map").transform;
		var guide = MapButton(map, "GuideLevel", FunctionType.GuideLevel, 0, 2.5f);
		Spr(guide.transform, "HitTip", "hit_tip");
		// The sign starts on its Chinese sprite, and the `ImageLanguage` component receives both
		// language variants.
		var sign = Spr(guide.transform, "sign", "map_guide_cn").gameObject.AddComponent<ImageLanguage>();
		Sprites(sign, "UI/BigMap/map_guide");
		MapButton(map, "House", FunctionType.House, -4.5f, 5);
		MapButton(map, "Shop", FunctionType.Shop, 4.5f, 5);
		MapButton(map, "Setting", FunctionType.Settting, 4.5f, 20);
		// The guide level is chapter 0, section 1, at (0, 12). It is not a boss level, since only
		// section 5 is.
		Level(map, 0, 1, 0, 12);
		// Worked values: k=1 gives level 1-1 at (-2, 16.5); k=5 gives 1-5, a boss, at (-2, 34.5);
		// k=6 gives 2-1 at (2, 39); k=20 gives 4-5 at (2, 102). The sides alternate with k, so
		// chapter 1 starts on the left and chapter 2 on the right.
		for (int k = 1; k <= 20; k++)
			Level(map, (k + 4) / 5, (k - 1) % 5 + 1, k % 2 == 1 ? -2 : 2, 12 + 4.5f * k);

		var root = Go("UIRoot").transform;
		var main = Go("MainUI", root).AddComponent<BigMapMainUI>();
		main.m_objLeftTime = Image(main.transform, "m_objLeftTime", "clock").gameObject;
		// The action-time text is a child of the clock image, so hiding `m_objLeftTime` hides the
		// text too.
		main.m_actionTime = Child<Text>(main.m_objLeftTime.transform, "m_actionTime");
		FillRefs(main);
		Button(main.transform, "btnAddMoney");
		Button(main.transform, "btnAddPower");
		Button(main.transform, "btnClear", "ui_clear");

		var names = Go("LevelNameUI", root).AddComponent<BigMapLevelNameUI>();
		// Each level label is a `Text` that is given a `RectTransform` through `Rect`.
		names.m_textPrefab = Template(() => Rect(Go("LevelLabel").AddComponent<Text>()).gameObject);
		FillRefs(names);

		var house = Dialog<BigMapHouseUI>("House", null, parent: root);
		house.m_selectHero = Button(house.transform, "m_selectHero", "ui_house_hero");
		house.m_selectBullet = Button(house.transform, "m_selectBullet", "ui_house_bullet");

		var shop = Dialog<BigMapShopUI>("Shop", null, parent: root);
		shop.m_btnTiger = Button(shop.transform, "m_btnTiger", "ui_shop_tiger");
		shop.m_btnPurchase = Button(shop.transform, "m_btnPurchase", "ui_shop_purchase");
		shop.m_btnDaily = Button(shop.transform, "m_btnDaily", "ui_shop_daily");
		// The assignment sets `m_tigerMachine` and also yields the machine's transform, which is
		// the parent for the parts below.
		var tiger = (shop.m_tigerMachine = Go("m_tigerMachine", shop.transform)).transform;
		shop.m_tigerSpine = Child<SpineHelper>(tiger, "m_tigerSpine");
		// "idle" is added first, so it is the animator's entry state.
		shop.m_tigerSpine.m_animator = shop.m_tigerSpine.gameObject.AddComponent<Animator>();
		shop.m_tigerSpine.m_animator.AddState("idle", 1f);
		// "attack" runs for 3 s. It sends `OnAniCallBack`("effect") at 2 s and
		// `OnAniCallBack`("over") at 3 s; the second fires on the frame the state ends.
		shop.m_tigerSpine.m_animator.AddState("attack", 3f, new AnimationEvent(2f, "OnAniCallBack", "effect"), new AnimationEvent(3f, "OnAniCallBack", "over"));
		shop.m_tigerSpine.m_skeletonAnimator = shop.m_tigerSpine.gameObject.AddComponent<SkeletonAnimator>();
		shop.m_tigerSpine.m_skeletonAnimator.separatorSlotNames = new[] { "slot1", "slot2", "slot3" };
		shop.m_tigerEffect = Image(tiger, "m_tigerEffect").gameObject;
		shop.m_moneyInTiger = Child<Text>(tiger, "m_moneyInTiger");
		Button(tiger, "btnStart", "ui_tiger_start");
		Button(tiger, "btnQuit", "ui_close");
		Off(shop.m_tigerMachine);

		var select = Dialog<BigMapSelectLevelUI>("SelectLevel", null, parent: root);
		select.m_imageBossName = Rect(Image(select.transform, "m_imageBossName"));
		select.m_stars = new GameObject[3];
		// The stars are named star1 to star3, and all three use the "star" sprite.
		for (int i = 0; i < 3; i++) select.m_stars[i] = Image(select.transform, "star" + (i + 1), "star").gameObject;
		var enter = Button(select.transform, "btnEnter", "ui_fight").gameObject;
		// The fight button gets its own `Image` with a `RectTransform`, plus language sprites for
		// btn_fight.
		Rect(enter.AddComponent<Image>());
		Sprites(enter.AddComponent<ImageLanguage>(), "UI/BigMap/btn_fight");
		FillRefs(select);

		var hero = Dialog<BigMapHeroSelectUI>("HeroSelect", "ui_house_hero", parent: root);
		hero.m_heroNodePrefab = Template(() => Row<HeroItemNode>("HeroItem"));
		hero.m_objOwn = Go("m_objOwn", hero.transform);
		// Use and upgrade sit under `m_objOwn`, while buy is a direct child of the panel. Toggling
		// `m_objOwn` therefore swaps the two owned-item buttons without touching the buy button.
		hero.m_btnUse = Button(hero.m_objOwn.transform, "m_btnUse", "ui_use");
		hero.m_btnUpgrade = Button(hero.m_objOwn.transform, "m_btnUpgrade", "ui_upgrade");
		hero.m_btnBuy = Button(hero.transform, "m_btnBuy", "ui_buy");
		FillRefs(hero);

		var bullet = Dialog<BigMapAttackBulletSelectUI>("BulletSelect", "ui_house_bullet", parent: root);
		bullet.m_bulletNodePrefab = Template(() => Row<AttackBulletItemNode>("BulletItem"));
		bullet.m_objOwn = Go("m_objOwn", bullet.transform);
		bullet.m_btnUse = Button(bullet.m_objOwn.transform, "m_btnUse", "ui_use");
		bullet.m_btnUpgrade = Button(bullet.m_objOwn.transform, "m_btnUpgrade", "ui_upgrade");
		bullet.m_btnBuy = Button(bullet.transform, "m_btnBuy", "ui_buy");
		FillRefs(bullet);

		var setting = Dialog<BigMapSettingUI>("Setting", "ui_setting_title", parent: root);
		// This adds five text children, each named after its localization key.
		foreach (var key in new[] { "ui_music", "ui_effect", "ui_joystick", "ui_dpad", "ui_language" }) Text(setting.transform, key, key);
		FillRefs(setting);

		var daily = Dialog<BigMapDaillyRewardUI>("DailyReward", "ui_shop_daily", parent: root);
		// Seven day nodes are created, Day1 to Day7. Each node's `m_text` is a one-element array
		// holding its own "m_text" child.
		daily.m_nodes = new DailyRewardNode[7];
		for (int i = 0; i < 7; i++)
		{
			var node = daily.m_nodes[i] = Go("Day" + (i + 1), daily.transform).AddComponent<DailyRewardNode>();
			node.m_text = new[] { Child<Text>(node.transform, "m_text") };
			FillRefs(node);
		}
		daily.m_btnPick = Button(daily.transform, "m_btnPick", "ui_get");
		daily.m_PickedTip = Label(daily.transform, "m_PickedTip", "ui_daily_picked");
		FillRefs(daily);

		var upHero = Dialog<BigMapUpgradeHeroUI>("UpgradeHero", "ui_upgrade", parent: root);
		upHero.m_btnUpgrade = Button(upHero.transform, "m_btnUpgrade", "ui_upgrade");
		upHero.m_objMaxLevel = Label(upHero.transform, "m_objMaxLevel", "ui_max_level");
		Text(upHero.transform, "next", "ui_next_level");
		FillRefs(upHero);

		var upBullet = Dialog<BigMapUpgradeBulletUI>("UpgradeBullet", "ui_upgrade", parent: root);
		upBullet.m_btnUpgrade = Button(upBullet.transform, "m_btnUpgrade", "ui_upgrade");
		upBullet.m_objMaxLevel = Label(upBullet.transform, "m_objMaxLevel", "ui_max_level");
		Text(upBullet.transform, "next", "ui_next_level");
		FillRefs(upBullet);

		// Added last, so the panels have started before its Start closes them all.
		var ui = root.gameObject.AddComponent<BigMapUIManager>();
		// The manager is given all nine panels, one for each `FunctionType` value except
		// `GuideLevel`.
		ui.m_houseUI = house; ui.m_shopUI = shop; ui.m_selectUI = select; ui.m_heroSelectUI = hero; ui.m_attackBulletSelectUI = bullet;
		ui.m_settingUI = setting; ui.m_dailyRewardUI = daily; ui.m_upgradeHeroUI = upHero; ui.m_upgradeBulletUI = upBullet;
	}

	// A panel or dialog: the component on a new object, an optional localized title and a close button.
	static T Dialog<T>(string name, string titleKey, string close = "btnClose", string closeKey = "ui_close", Transform parent = null) where T : Component
	{
		var ui = Go(name, parent).AddComponent<T>();
		// A null `titleKey` skips the title, but the close button is added in every case.
		if (titleKey != null) Text(ui.transform, "title", titleKey);
		Button(ui.transform, close, closeKey);
		return ui;
	}

	// A shop row (HeroItemNode or AttackBulletItemNode): price (with its label), owned and in-use tags, select tag, model node.
	static GameObject Row<T>(string name) where T : Component
	{
		// `FillRefs` must already have created `m_labelMoney`, `m_objMoney`, `m_objOwn` and
		// `m_objUsedTag`. If any is missing, `Find` returns null and the calls below throw.
		var row = FillRefs(Go(name).AddComponent<T>()).transform;
		// Passing false to `SetParent` keeps the price label's local position, rotation and scale
		// under its new parent.
		row.Find("m_labelMoney").SetParent(row.Find("m_objMoney"), false);
		Text(row.Find("m_objOwn"), "label", "ui_owned");
		Text(row.Find("m_objUsedTag"), "label", "ui_in_use");
		return row.gameObject;
	}

	// An image object with a localized label.
	static GameObject Label(Transform parent, string name, string key)
	{
		var go = Image(parent, name).gameObject;
		Text(go.transform, "label", key);
		return go;
	}

	static UIClickTriger MapButton(Transform map, string name, FunctionType type, float x, float y)
	{
		// Each button gets a 2x2 tap box with the `Tap` tag at (x, y) on the map.
		var go = Collider(At(Go(name, map), x, y), 2, 2, Tap);
		// The icon sprite is the lowercased object name; for example, "House" uses BigMap/house.
		Spr(go.transform, "icon", name.ToLower());
		var t = go.AddComponent<UIClickTriger>();
		t.m_type = type;
		return t;
	}

	static void Level(Transform map, int chapter, int section, float x, float y)
	{
		// The object name encodes chapter and section; for example, chapter 1, section 5 becomes
		// "Level1-5".
		var c = At(Go("Level" + chapter + "-" + section, map), x, y).AddComponent<LevelCreater>();
		c.m_chapter = chapter;
		c.m_section = section;
		c.m_boss = section == 5;
	}

	// The level marker LevelCreater places: lit and unlit looks, three stars, the point its label follows, and a tap box.
	static GameObject Marker(bool boss)
	{
		// No position is set here, because the marker prefab is placed by whoever instantiates it.
		var go = Collider(Go(boss ? "LevelBoss" : "LevelNormal"), 2, 2, Tap);
		var t = go.AddComponent<LevelClickTriger>();
		t.m_enableObj = Spr(go.transform, "enable", boss ? "boss_on" : "level_on").gameObject;
		t.m_disableObj = Spr(go.transform, "disable", boss ? "boss_off" : "level_off").gameObject;
		t.m_stars = new GameObject[3];
		// The stars sit at x = -0.6, 0 and 0.6 for i = 0, 1 and 2, all at y = -0.8 below the
		// marker.
		for (int i = 0; i < 3; i++) t.m_stars[i] = At(Spr(go.transform, "star" + (i + 1), "star").gameObject, i * 0.6f - 0.6f, -0.8f);
		t.m_levelTag = At(Go("levelTag", go.transform), 0, 1.2f);
		return go;
	}

	/// <summary>
	/// Every map sprite path is prefixed with "BigMap/", so "star" loads BigMap/star.
	/// </summary>
	static SpriteRenderer Spr(Transform parent, string name, string sprite) => Sprite(parent, name, "BigMap/" + sprite);

	// ImageLanguage's sprites for Chinese (index 0) and English (1); no per-state button sprites.
	static void Sprites(ImageLanguage il, string path)
	{
		// `Resources.Load` gives null for a missing asset, so a missing language variant leaves a
		// null entry at its index.
		il.imagesSprites = new[] { Resources.Load<Sprite>(path + "_cn"), Resources.Load<Sprite>(path + "_en") };
		// All three state arrays share one empty array.
		il.hightSprites = il.pressedSprites = il.disabeldSprites = new Sprite[0];
	}

	static T Rect<T>(T c) where T : Component
	{
		// The same component is returned, so `Rect` can wrap a call inline, as in
		// `Rect(Image(...))`.
		c.gameObject.AddComponent<RectTransform>();
		return c;
	}
}
