// The config tables the game rests on: how CSVFileHelper splits a text asset read through Resources.Load, and what the shipped tables give.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigTests : GameTestBase
{
	/// <summary>
	/// Writes the text as sample.csv under Resources/testdata beside the test binaries, so that
	/// Parse can load it by the extensionless path "testdata/sample". The finally block deletes the
	/// file even when parsing throws, so no later test sees it. Each row list is turned into an
	/// array so that Assert.Equal compares the fields one by one.
	/// </summary>
	static string[][] ParseText(string text)
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "testdata");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "sample.csv"), text);
		try
		{
			return CSVFileHelper.Parse("testdata/sample", true).ConvertAll(r => r.ToArray()).ToArray();
		}
		finally
		{
			File.Delete(Path.Combine(dir, "sample.csv"));
		}
	}

	[Fact]
	public void ParseSplitsQuotedFieldsDoubledQuotesCrlfAndTrailingCommas()
	{
		// Row 1 holds a quoted field with a comma and doubled quotes, which reads as a, "b". In
		// row 2 a bare quote inside an unquoted field is kept, and the trailing comma adds an
		// empty field. The blank line gives one empty field, and the final "4" is read without any
		// line ending.
		var rows = ParseText("id,name\r\n1,\"a, \"\"b\"\"\"\r\n2,x\"y,\n3,\r\n\n4");
		Assert.Equal(new[] { "id", "name" }, rows[0]);
		Assert.Equal(new[] { "1", "a, \"b\"" }, rows[1]);
		Assert.Equal(new[] { "2", "x\"y", "" }, rows[2]);
		Assert.Equal(new[] { "3", "" }, rows[3]);
		Assert.Equal(new[] { "" }, rows[4]);
		Assert.Equal(new[] { "4" }, rows[5]);
		Assert.Equal(6, rows.Length);
		// An asset that cannot be found yields null, not an empty list.
		Assert.Null(CSVFileHelper.Parse("testdata/missing"));
	}

	[Fact]
	public void HeroAndBulletTypesHaveTheirLevelsAndMaxLevel()
	{
		// In both checked cases the id equals type × 100 + level: (4, 2) gives 402 and (6, 3)
		// gives 603.
		Assert.Equal(3, HeroConfigs.Instance().GetMaxLevel(4));
		Assert.Equal(402, HeroConfigs.Instance().GetConfig(4, 2).m_heroID);
		Assert.Equal(3, AttackBulletConfigs.Instance().GetMaxLevel(6));
		Assert.Equal(603, AttackBulletConfigs.Instance().GetConfig(6, 3).m_itemID);
	}

	[Fact]
	public void TablesReadTheirDecimalPointsOnADeviceThatWritesDecimalCommas()
	{
		var culture = CultureInfo.CurrentCulture;
		// Under de-DE, four and a half is written 4,5. Boot runs after the switch so that the
		// tables are loaded again under it, and the asserted fractions hold only if that load
		// ignores the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			HostApp.Boot("BigMap");
			Assert.Equal(4.5f, HeroConfigs.Instance().GetConfig(1, 3).m_speed);
			Assert.Equal(2.5f, AttackBulletConfigs.Instance().GetConfig(4, 1).m_flushCD);
			Assert.Equal(0.125f, TigerMachineConfigs.Instance().GetConfigs()[1].m_odds);
		}
		finally
		{
			// Restores the culture even if an assert fails, so later tests parse as before.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AFreshSaveOwnsAndUsesTheFreeHeroAndBullet()
	{
		// Nothing is saved yet, because the base constructor deleted the prefs file before
		// booting.
		var pd = PlayerData.Instance();
		Assert.Equal(1, pd.GetUsedHeroType());
		Assert.Equal(1, pd.GetHeroLevel(1));
		Assert.Equal(0, pd.GetHeroLevel(2));
		Assert.Equal(1, pd.GetUsedAttackBulletType());
		Assert.Equal(1, pd.GetAttackBulletLevel(1));
		Assert.Equal(0, pd.GetAttackBulletLevel(2));
	}

	[Fact]
	public void GuideAndChapterLevelsHaveRewardRanges()
	{
		// The guide level's key is built as chapter × SectionGap + section. Each reward is a pair
		// of two values.
		var guide = LevelRewardConfigs.Instance().GetLevelRewardConfig(GameConfig.GuideChapter * GameConfig.SectionGap + GameConfig.GuideSection);
		Assert.Equal(new[] { 20, 30 }, guide.m_failedReward);
		Assert.Equal(new[] { 200, 300 }, guide.m_star3Reward);
		var level = LevelRewardConfigs.Instance().GetLevelRewardConfig(205);
		Assert.Equal(new[] { 300, 350 }, level.m_star1Reward);
		Assert.Equal(new[] { 450, 520 }, level.m_star2Reward);
	}

	[Fact]
	public void TextsComeInEachLanguageAndAnUnknownKeyAsItself()
	{
		var lang = Language.Instance();
		lang.SetLanguage("en");
		Assert.Equal("HP: ", lang.GetValue("ui_hp_title"));
		lang.SetLanguage("cn");
		Assert.Equal("生命：", lang.GetValue("ui_hp_title"));
		// A missing key comes back unchanged instead of as null or empty.
		Assert.Equal("no_such_key", lang.GetValue("no_such_key"));
	}
}
