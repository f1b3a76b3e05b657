// Saved data and stamina recovery through PlayerData on the engine stand-in: reload, recovery over frames, local and network time.
using System;
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from the base class's fresh game state, which, judging by the assertions, holds
/// 100000 money and 5 stamina.
/// </summary>
public class SaveTests : GameTestBase
{
	[Fact]
	public void ProgressSurvivesAReloadOfTheSavedData()
	{
		var pd = PlayerData.Instance();
		pd.DeltaMoney(-2500);
		pd.DeltaAction(-2);
		pd.SetLevelStar(1, 2, 2);
		Assert.True(pd.BuyOrUpgradeHero(2));
		Assert.True(pd.BuyOrUpgradeAttackBullet(3));
		// Booting again makes PlayerData read back what was saved, so each later assertion checks
		// persistence rather than memory.
		HostApp.Boot("BigMap");
		pd = PlayerData.Instance();
		// Expected money is 100000 minus the 2500 spent minus the level-1 prices of hero 2 and
		// bullet 3.
		Assert.Equal(100000 - 2500 - HeroConfigs.Instance().GetConfig(2, 1).m_money - AttackBulletConfigs.Instance().GetConfig(3, 1).m_money, pd.GetMoney());
		Assert.Equal(3, pd.GetAction());
		Assert.Equal(2, pd.GetLevelStar(1, 2));
		Assert.Equal(1, pd.GetHeroLevel(2));
		Assert.Equal(1, pd.GetAttackBulletLevel(3));
	}

	[Fact]
	public void StaminaComesBackAPointAfterTheRecoveryTime()
	{
		PlayerData.Instance().DeltaAction(-1);
		// Five seconds short of one recovery period leaves the point missing, and ten more seconds
		// pass it.
		EngineHost.RunSeconds(GameConfig.ActionRecoverTime - 5);
		Assert.Equal(4, PlayerData.Instance().GetAction());
		EngineHost.RunSeconds(10);
		Assert.Equal(5, PlayerData.Instance().GetAction());
	}

	// Two and a bit recovery periods before the time server's clock, which is years before the local one.
	static void SaveSpentStamina(DateTime serverNow)
	{
		PlayerPrefs.SetInt("action", 1);
		// The time is stored as an OLE Automation date number written as text.
		PlayerPrefs.SetString("actionLastTime", serverNow.AddSeconds(-2 * GameConfig.ActionRecoverTime - 100).ToOADate().ToString());
	}

	[Fact]
	public void RecoveryCountsFromTheTimeServerAndFromLocalTimeWhenOffline()
	{
		var serverNow = new DateTime(2020, 1, 1, 12, 0, 0);
		using var listener = new HttpListener();
		int port = new System.Random().Next(20000, 60000);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// Only one request is answered, which is enough for the single clock lookup at boot.
		listener.BeginGetContext(r =>
		{
			var ctx = listener.EndGetContext(r);
			byte[] body = Encoding.UTF8.GetBytes(serverNow.ToString("yyyy-MM-dd HH:mm:ss"));
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}, null);
		SaveSpentStamina(serverNow);
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
		try
		{
			HostApp.Boot("BigMap");
			// Frames run until stamina changes or 100 tries pass, giving the request time to
			// finish.
			for (int i = 0; i < 100 && PlayerData.Instance().GetAction() == 1; i++) { EngineHost.RunFrame(); System.Threading.Thread.Sleep(10); }
		}
		finally
		{
			Environment.SetEnvironmentVariable("WWW_REDIRECT", null);
		}
		Assert.Equal(3, PlayerData.Instance().GetAction());
		// Two full periods restore two points, and 100 seconds into the third leaves about T-100
		// seconds, within one second either way.
		Assert.InRange(PlayerData.Instance().NextRecoverLeftTime().TotalSeconds, GameConfig.ActionRecoverTime - 101, GameConfig.ActionRecoverTime - 99);

		SaveSpentStamina(serverNow);
		// Without the redirect, local time is years later, and the assertion expects stamina to
		// stop at 5.
		HostApp.Boot("BigMap");
		EngineHost.RunFrame();
		Assert.Equal(5, PlayerData.Instance().GetAction());
	}
}
