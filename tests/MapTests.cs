// The world map through the host's BigMap scene and the handlers its buttons reach, then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MapTests : GameTestBase
{
	// Saved data for a player who passed the guide level and chapter 1 (1-2 with two stars) and reached 2-2; then the game restarts.
	void Veteran(Action more = null)
	{
		var pd = PlayerData.Instance();
		pd.SetLevelStar(0, 1, 3);
		for (int s = 1; s <= 5; s++) pd.SetLevelStar(1, s, s == 2 ? 2 : 3);
		pd.SetLevelStar(2, 1, 1);
		more?.Invoke();
		HostApp.Boot("BigMap");
	}

	/// <summary>
	/// Coins, stamina, the sum of the levels of hero types 1–5 and the sum of the levels of bullet
	/// types 1–6. A fresh save gives (coins, stamina, 1, 1). Any prize of coins, stamina or a level
	/// changes the tuple.
	/// </summary>
	static (int, int, int, int) Wealth()
	{
		var pd = PlayerData.Instance();
		return (pd.GetMoney(), pd.GetAction(), Enumerable.Range(1, 5).Sum(pd.GetHeroLevel), Enumerable.Range(1, 6).Sum(pd.GetAttackBulletLevel));
	}

	[Fact]
	public void StartBootsTheGameAndTheLoginCloses()
	{
		Assert.NotNull(SoundInstance.s_instance);
		Assert.Equal(5, PlayerData.Instance().GetAction());
		string s = Run("wait 0.1\nscreen");
		Assert.Contains("scene BigMap", s);
		Assert.Contains("UIRoot/UILogin(Clone)/btnLogin/label: \"Start\"", s);
		Assert.Contains("LevelLabel(Clone): \"0-1\"", s);
		Run("click LoginUI.OnClickLogin");
		Assert.DoesNotContain("UILogin", Screen());
	}

	[Fact]
	public void TopBarShowsCoinsStaminaAndTheCountdownToTheNextPoint()
	{
		// The value is saved before the reboot so the top bar starts at 3/5. After 0.1 s the
		// countdown reads 14:59, and 60 s later it reads 13:59. After 845 s more, 905.1 s have
		// passed since boot, which is past 15 minutes, so one point has been added.
		PlayerPrefs.SetInt("action", 3);
		HostApp.Boot("BigMap");
		string s = Run("wait 0.1\nscreen");
		Assert.Contains("m_money: \"100,000\"", s);
		Assert.Contains("m_textAction: \"3/5\"", s);
		Assert.Contains("m_actionTime: \"14:59\"", s);
		Assert.Contains("m_actionTime: \"13:59\"", Run("wait 60\nscreen"));
		Assert.Contains("m_textAction: \"4/5\"", Run("wait 845\nscreen"));
	}

	[Fact]
	public void DragScrollsTheMapWithinItsReachedPart()
	{
		Veteran();
		// The veteran's map opens with the camera at y 11.56.
		Assert.Contains("camera y=11.56", Screen());
		string s = Run("drag 540 1400 540 400\nwait 3\nscreen");
		Assert.Contains("camera y=43.5", s);   // the highest level reached, 2-2, caps the scroll
		Assert.Contains("m_bottomScrollTip", s);
		Assert.DoesNotContain("m_topScrollTip", s);
		s = Run("drag 540 400 540 1800 5\nwait 3\nscreen");
		Assert.Contains("camera y=11.56", s);
		Assert.Contains("m_topScrollTip", s);
		// A 100-pixel drag moves the camera by 1.36, from 11.56 to 12.92.
		Assert.Contains("camera y=12.92", Run("drag 200 1000 200 900\nwait 3\nscreen"));
		Assert.Contains("camera y=12.92", Run("tap 200 900\nwait 3\nscreen"));   // a tap after a drag does not glide
	}

	[Fact]
	public void MarkersShowReachedLevelsAndOpenTheLevelPanel()
	{
		Veteran();
		// Markers exist only up to the furthest level reached. The guide's hit tip is gone because
		// the guide level has stars.
		Assert.NotNull(GameObject.Find("Level2-2/LevelNormal(Clone)"));
		Assert.Null(GameObject.Find("Level2-3/LevelNormal(Clone)"));
		Assert.Null(GameObject.Find("GuideLevel/HitTip"));
		Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find("Level1-1").transform.position);
		Assert.DoesNotContain("SelectLevel", Run(FormattableString.Invariant($"drag {p.x} {p.y} {p.x} {p.y - 100}\nwait 1\nscreen")));   // a drag is no tap
		string s = TapOn("Level1-2") + Screen();
		// The panel shows the two stars Veteran saved for 1-2, not three.
		Assert.Contains("SelectLevel/m_levelName: \"1-2\"", s);
		Assert.Contains("SelectLevel/star2", s);
		Assert.DoesNotContain("SelectLevel/star3", s);
		Assert.Contains("m_imageBossName: image chapter_1_en", s);
	}

	[Fact]
	public void EnterBattleLoadsTheChapterBossOrOffersStamina()
	{
		Veteran();
		TapOn("Level1-1");
		// Entering goes through the Load scene first; the Main scene is up after 4 s.
		Assert.Contains("scene Load", Run("click BigMapSelectLevelUI.OnClickEnterBattle\nscreen"));
		Assert.Contains("scene Main", Run("wait 4\nscreen"));
		Assert.Equal("Boss/BossLevel1-1", GameInstance.Instance.m_bossPrefabPath);

		// Calling Veteran again reboots with zero stamina. The enter button then stays on the map
		// and opens the stamina purchase panel.
		Veteran(() => PlayerPrefs.SetInt("action", 0));
		TapOn("Level1-1");
		string s = Run("click BigMapSelectLevelUI.OnClickEnterBattle\nscreen");
		Assert.Contains("scene BigMap", s);
		Assert.Contains("UIBuyAction(Clone)", s);
	}

	[Fact]
	public void GuideButtonStartsChapterZeroAndOtherButtonsWaitForIt()
	{
		// On a fresh save, the House and Shop taps open nothing while the guide tip shows. A tap
		// on GuideLevel goes straight to battle in chapter 0, without a level panel.
		Assert.NotNull(GameObject.Find("GuideLevel/HitTip"));
		string s = TapOn("House") + TapOn("Shop") + Screen();
		Assert.DoesNotContain("UIRoot/House/", s);
		Assert.DoesNotContain("UIRoot/Shop/", s);
		TapOn("GuideLevel");
		Assert.Contains("scene Main", Run("wait 4\nscreen"));
		Assert.Equal(0, GameInstance.Instance.m_levelChapter);
	}

	[Fact]
	public void HeroShopBuysUsesAndUpgrades()
	{
		Veteran();
		TapOn("House");
		string s = Run("click BigMapHouseUI.OnClickChangeHero\nscreen");
		Assert.Contains("HeroItem_1/m_objUsedTag/label: \"In use\"", s);
		Assert.Contains("HeroItem_2/m_objMoney/m_labelMoney: \"3000\"", s);
		s = Run("click HeroItem_2/HeroItemNode.OnClickItem\nclick BigMapHeroSelectUI.OnClickBuy\nscreen");
		// Hero 2 costs 3,000 coins, leaving 100,000 − 3,000 = 97,000. Buying makes it the hero in
		// use and leaves hero 1 only owned.
		Assert.Contains("MainUI/m_money: \"97,000\"", s);
		Assert.Contains("HeroItem_2/m_objUsedTag", s);
		Assert.Contains("HeroItem_1/m_objOwn/label: \"Owned\"", s);
		Assert.Contains("MainUI/m_showHeroNode/ui_hero_2(Clone)", s);
		s = Run("click BigMapHeroSelectUI.OnClickUpgrade\nscreen");
		Assert.Contains("UpgradeHero/m_nextHP: \"HP: 5\"", s);
		Assert.Contains("UpgradeHero/m_money: \"4000\"", s);
		// Two upgrades take hero 2 from level 1 to its maximum of 3, after which the upgrade
		// button is gone.
		s = Run("click BigMapUpgradeHeroUI.OnClickUpgrade\nclick BigMapUpgradeHeroUI.OnClickUpgrade\nscreen");
		Assert.Contains("UpgradeHero/m_objMaxLevel/label: \"Max level\"", s);
		Assert.DoesNotContain("UpgradeHero/m_btnUpgrade", s);
		Assert.Equal(3, PlayerData.Instance().GetHeroLevel(2));
		s = Run("click BigMapUpgradeHeroUI.OnClickClose\nclick HeroItem_1/HeroItemNode.OnClickItem\nclick BigMapHeroSelectUI.OnClickUse\nscreen");
		Assert.Contains("MainUI/m_showHeroNode/ui_hero_1(Clone)", s);
		Assert.Equal(1, PlayerData.Instance().GetUsedHeroType());
	}

	[Fact]
	public void BulletShopBuysUsesAndUpgrades()
	{
		Veteran();
		TapOn("House");
		string s = Run("click BigMapHouseUI.OnClickChangeBullet\nscreen");
		// Counts the bullet nodes on the screen dump: six bullet types are listed.
		Assert.Equal(6, s.Split("/m_objBulletNode/ui_attackbullet_").Length - 1);
		s = Run("click Bullet_3/AttackBulletItemNode.OnClickItem\nclick BigMapAttackBulletSelectUI.OnClickBuy\nclick BigMapAttackBulletSelectUI.OnClickUpgrade\nscreen");
		Assert.Equal(3, PlayerData.Instance().GetUsedAttackBulletType());
		Assert.Contains("UpgradeBullet/m_nextAttr: \"Damage 40; poison for 6 s, 12 damage a second\"", s);
		s = Run("click BigMapUpgradeBulletUI.OnClickUpgrade\nclick BigMapUpgradeBulletUI.OnClickClose\nscreen");
		// The purchase of bullet 3 and one upgrade together cost 8,000 coins, from 100,000 to
		// 92,000. The select panel then shows the attributes the upgrade panel listed as the next
		// level.
		Assert.Contains("MainUI/m_money: \"92,000\"", s);
		Assert.Contains("BulletSelect/m_bulletAttr: \"Damage 40; poison for 6 s, 12 damage a second\"", s);
	}

	[Fact]
	public void BuyingCoinsGoesToTheStoreWhichAnswersUnpaid()
	{
		Run("wait 0.2\nclick BigMapMainUI.OnClickAddMoney");
		string s = Screen();
		Assert.Contains("PurchaseItem_3/m_moneyCount: \"+13000\"", s);
		Assert.Contains("PurchaseItem_3/m_price: \"Price: $9.99\"", s);
		// The base constructor left NextPurchasePaid false, so the store declines and the coins
		// stay at 100,000. Setting it true makes the next purchase add the item's 13,000.
		s = Run("click PurchaseItem_3/PurchaseItemNode.OnClickItem\nclick PurchaseUI.OnClickBuy\nwait 0.2");
		Assert.Contains("PaymentDeclined", s);
		Assert.Equal(100000, PlayerData.Instance().GetMoney());
		UnityPurchasing.NextPurchasePaid = true;
		Run("click PurchaseUI.OnClickBuy\nwait 0.2");
		Assert.Equal(113000, PlayerData.Instance().GetMoney());
	}

	[Fact]
	public void SlotMachineSpinsAndAWinGrantsItsPrize()
	{
		Veteran();
		TapOn("Shop");
		Assert.Contains("m_tigerMachine/m_moneyInTiger: \"50\"", Run("click BigMapShopUI.OnClickTiger\nscreen"));
		string s = "";
		int spins = 0;
		// The loop increments spins before it rechecks the condition, so the count includes the
		// winning spin. That is why the coins equal 100,000 minus 50 per spin, the win included.
		for (; spins < 40 && !s.Contains("UIReward"); spins++)
			s = Run("click BigMapShopUI.OnClickStartTigerMachine\nwait 3.5\nscreen");
		Assert.Contains("m_tigerSpine: slot1=zong_", s);
		Assert.Matches(@"slot1=(\w+) slot2=\1 slot3=\1", s);
		Assert.Contains("UIReward(Clone)/m_objTitle/label: \"You won\"", s);
		// The prize is not yet granted while the reward panel shows; the Get click is what changes
		// the wealth.
		var before = Wealth();
		Assert.Equal(100000 - 50 * spins, before.Item1);
		Run("click RewardUI.OnClickGet");
		Assert.NotEqual(before, Wealth());
		Assert.DoesNotContain("UIReward", Screen());
	}

	[Fact]
	public void DailyRewardIsPickedOnceAndGranted()
	{
		Veteran();
		TapOn("Shop");
		string s = Run("click BigMapShopUI.OnClickDailyReward\nscreen");
		Assert.Contains("Day7/m_text: \"Day 7\"", s);
		Assert.Contains("Day1/m_today", s);
		Assert.Matches(@"m_timeLeft: ""\d\d:\d\d:\d\d""", s);
		s = Run("click BigMapDaillyRewardUI.OnClickPick\nscreen");
		// Day 1 of the first loop gives 500 coins, taking 100,000 to 100,500. The pick button
		// turns off once used.
		Assert.Contains("UIReward(Clone)/m_money: \"+500\"", s);
		Assert.Contains("m_btnPick: [button off]", s);
		Assert.Contains("m_PickedTip/label: \"Collected today\"", s);
		Assert.Contains("Day1/m_picked", s);
		Assert.Equal(100500, PlayerData.Instance().GetMoney());
	}

	[Fact]
	public void SettingsAreSavedAndALanguageChangeReloadsTheMap()
	{
		Veteran();
		TapOn("Setting");
		// Turns music and effects off (saved as 0), turns the joystick mode on and switches the
		// language. Closing then reloads through the Load scene, and the map comes back with the
		// other language's texts and sprites.
		string s = Run("click BigMapSettingUI.OnClickMusic\nclick BigMapSettingUI.OnClickEffect\nclick BigMapSettingUI.OnClickJoystick\nclick BigMapSettingUI.OnClickChangeLanguage true\nscreen");
		Assert.Contains("Setting/m_btnMusicOff", s);
		Assert.Contains("Setting/m_btnEffectOff", s);
		Assert.Contains("Setting/m_btnCN: [button off]", s);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.Equal(0, PlayerPrefs.GetInt("effect"));
		Assert.True(PlayerData.Instance().GetJoyStickModel());
		Assert.Contains("scene Load", Run("click BigMapSettingUI.OnClickClose\nscreen"));
		s = Run("wait 4\nscreen");
		Assert.Contains("btnClear/label: \"清除进度\"", s);
		Assert.Contains("GuideLevel/sign: sprite map_guide_cn", s);
	}

	[Fact]
	public void BuyingStaminaCostsCoinsAndATipFlies()
	{
		Run("click BigMapMainUI.OnClickAddPower");
		string s = Run("click BuyActionUI.OnClickBuy true\nscreen");
		// The first option adds one stamina for 200 coins, taking it past the cap of 5 to 6/5. The
		// second adds five for 800 coins, giving 11/5 and 99,000 coins.
		Assert.Contains("MainUI/m_textAction: \"6/5\"", s);
		Assert.Contains("MainUI/m_money: \"99,800\"", s);
		Assert.Contains("FlyPurchaseTip(Clone)/m_text: \"Purchase done\"", s);
		s = Run("wait 1\nclick BuyActionUI.OnClickBuy false\nscreen");
		Assert.Contains("MainUI/m_textAction: \"11/5\"", s);
		Assert.Contains("MainUI/m_money: \"99,000\"", s);
	}

	[Fact]
	public void ClearProgressWipesSavedDataAndReloadsTheMapAsNew()
	{
		// Leaves the veteran with 1,000 coins, so that the reset back to 100,000 is visible. After
		// the wipe the guide tip returns, 0-1 is disabled and the stars for 1-1 are 0.
		Veteran(() => PlayerData.Instance().DeltaMoney(-99000));
		string s = Run("click BigMapMainUI.OnClickClearCache\nwait 4\nscreen");
		Assert.Contains("MainUI/m_money: \"100,000\"", s);
		Assert.Contains("Level0-1/LevelNormal(Clone)/disable", s);
		Assert.Contains("GuideLevel/HitTip", s);
		Assert.DoesNotContain("LevelLabel(Clone): \"1-1\"", s);
		Assert.Equal(0, PlayerData.Instance().GetLevelStar(1, 1));
	}

	[Fact]
	public void ShopsRefuseWhatTheCoinsCannotPay()
	{
		// Leaves 40 coins. That is too few for hero 2 (3,000), for stamina, or for a 50-coin spin,
		// so the last two open the coin store instead. All four wealth values stay unchanged, at
		// (40, 5, 1, 1).
		Veteran(() => PlayerData.Instance().DeltaMoney(-99960));
		TapOn("House");
		string s = Run("click BigMapHouseUI.OnClickChangeHero\nclick HeroItem_2/HeroItemNode.OnClickItem\nclick BigMapHeroSelectUI.OnClickBuy\nscreen");
		Assert.Contains("HeroSelect/m_btnBuy: [button off]", s);
		Assert.Equal(0, PlayerData.Instance().GetHeroLevel(2));
		Run("click BigMapHeroSelectUI.OnClickClose\nclick BigMapHouseUI.OnClickClose\nclick BigMapMainUI.OnClickAddPower\nclick BuyActionUI.OnClickBuy true");
		Assert.Contains("UIPurchase(Clone)", Screen());
		Run("click PurchaseUI.OnClickClose\nclick BuyActionUI.OnClickClose");
		TapOn("Shop");
		s = Run("click BigMapShopUI.OnClickTiger\nclick BigMapShopUI.OnClickStartTigerMachine\nwait 3.5\nscreen");
		Assert.Contains("UIPurchase(Clone)", s);
		Assert.DoesNotContain("UIReward", s);
		Assert.Equal((40, 5, 1, 1), Wealth());
	}

	[Fact]
	public void SlotPrizesKeepTheirLimits()
	{
		var pd = PlayerData.Instance();
		// Buys or upgrades heroes 2–5 until the call returns false, leaving them at max level.
		for (int type = 2; type <= 5; type++)
			while (pd.BuyOrUpgradeHero(type, true)) { }
		int bigGold = 0;
		for (int i = 0; i < 2000; i++)
		{
			Assert.True(TigerData.Instance.CanPlay());
			if (TigerData.Instance.Play(out int type, out int count, out int sub))
			{
				Assert.NotEqual(1, type);   // every hero but the first is at max level; hero prizes pick among 2-5
				if (count == 2000) bigGold++;
			}
		}
		Assert.Equal(3, bigGold);   // the 2000-coin prize is given at most its total of 3 times
		Assert.Equal(0, PlayerPrefs.GetInt("tiger_7"));
	}

	[Fact]
	public void DailyPickWaitsForTheNextDayAndTheSecondLoopFollowsTheFirst()
	{
		Veteran();
		TapOn("Shop");
		Run("click BigMapShopUI.OnClickDailyReward\nclick BigMapDaillyRewardUI.OnClickPick\nclick RewardUI.OnClickGet\nclick BigMapDaillyRewardUI.OnClickClose");
		string s = Run("click BigMapShopUI.OnClickDailyReward\nscreen");
		Assert.Contains("m_btnPick: [button off]", s);
		// Saving yesterday's date as the last pick time makes day 2 today and pickable again.
		string yesterday = DateTime.Today.AddDays(-1).ToOADate().ToString();
		PlayerPrefs.SetString("dailyRewardPickTime", yesterday);
		s = Run("click BigMapDaillyRewardUI.OnClickClose\nclick BigMapShopUI.OnClickDailyReward\nscreen");
		Assert.Contains("Day2/m_today", s);
		Assert.Contains("m_btnPick: [button]", s);

		// Seven days done with the next pick due makes day 1 of the second loop today. Its day 1
		// gives 300 coins, where the first loop's gave 500.
		PlayerPrefs.SetInt("dailyRewardDays", 7);
		PlayerPrefs.SetInt("dailyRewardPickNext", 1);
		s = Run("click BigMapDaillyRewardUI.OnClickClose\nclick BigMapShopUI.OnClickDailyReward\nscreen");
		Assert.Contains("Day1/m_today", s);
		Assert.Contains("Day2/m_image: image zona_action_less", s);   // loop 2: day 2 gives one stamina
		int money = PlayerData.Instance().GetMoney();
		Run("click BigMapDaillyRewardUI.OnClickPick");
		Assert.Equal(money + 300, PlayerData.Instance().GetMoney());
	}

	[Fact]
	public void LanguageSwitchIsSavedAndOnlyAChangeReloads()
	{
		Veteran();
		Assert.Equal("en", Language.Instance().GetLanguage());
		TapOn("Setting");
		Assert.Contains("scene BigMap", Run("click BigMapSettingUI.OnClickClose\nwait 0.5\nscreen"));
		TapOn("Setting");
		// Switching and switching back ends on the starting language, so closing stays on BigMap
		// without a reload.
		Run("click BigMapSettingUI.OnClickChangeLanguage true\nclick BigMapSettingUI.OnClickChangeLanguage false");
		Assert.Contains("scene BigMap", Run("click BigMapSettingUI.OnClickClose\nscreen"));
		// The language set here is saved and is still in use after a reboot, down to the level
		// panel's button image.
		Language.Instance().SetLanguage("cn");
		HostApp.Boot("BigMap");
		Assert.Equal("cn", Language.Instance().GetLanguage());
		Assert.Equal("关闭", Language.Instance().GetValue("ui_close"));
		TapOn("Level1-1");
		Assert.Contains("btnEnter: [button] image btn_fight_cn", Screen());
	}
}
