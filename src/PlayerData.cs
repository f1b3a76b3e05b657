/*
 * Keeps the player's saved state in one object that persists across scenes: money, action points
 * with timed recovery, hero and bullet levels, level stars, the chosen hero and bullet, and
 * settings. Each change writes straight to PlayerPrefs, and MoneyFresh and ActionFresh notify
 * listeners. Action recovery counts down in Update and is recomputed on load, focus and resume
 * from a time fetched over the network, falling back to the local clock. Hero and bullet levels
 * start from the config tables, where free level-1 entries are owned by default, and saved JSON
 * can only raise them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using LitJson;

public class PlayerData : MonoBehaviour {
	private static bool s_init = false;
	
	public Action<int> MoneyFresh; // 货币更新
	public Action<int> ActionFresh; // 行动点更新

	const string VERSION = "version";
	const int CURVER = 1;
	const string MONEY = "money"; // 货币
	const string ACTION = "action"; // 行动点
	const string ACTIONTIME = "actionLastTime"; // 行动点上次计算时间
	const string LEVELINFO = "levelInfo2"; // 关卡信息
	const string BATTLECONTROLMODEL = "battleControlModel"; // 战斗控制方式
	const string MUSIC = "music";
	const string EFFECT = "effect";

	const string USEDATTACKITEM = "usedAttackItem"; // 使用的攻击道具
	const string USEDHERO = "usedHero"; // 使用的英雄

	const string HEROINFO = "heroInfo"; // 英雄信息
	const string ATTACKBULLETINFO = "attackBulletInfo"; // 攻击道具信息

	const string JSONDEAFAULT = "{}";
	const int MONEYDEFAULT = 100000; // 100000
	const int ACTIONDEFAULT = 5;
	
	static PlayerData s_instance = null;
	public static PlayerData Instance() {
		// The first call builds a GameObject kept across scene loads, attaches this component and
		// loads saved data; later calls return the same instance. GameServiceHelper is added only
		// after the instance exists.
		if (!s_init) {
			GameObject go = new GameObject ("PlayerData");
			GameObject.DontDestroyOnLoad (go);
			s_instance = go.AddComponent<PlayerData> ();
			s_instance.Init ();
			s_init = true;

			go.AddComponent<GameServiceHelper>();
		}

		return s_instance;
	}

	private int m_money = 0;
	private int m_action = 0;
	/// <summary>
	/// Replaced by each network time that parses successfully; DailyRewardData reads it through
	/// ToDay.
	/// </summary>
	private DateTime m_today = DateTime.Now;
	
	private int m_controlModel = 1;
	
	private List<int> m_attackBulletItems = new List<int> ();
	private Dictionary<int,int> m_levelInfos = new Dictionary<int, int> (); // key 为 levelID, value 为 几星
	
	private int m_usedAttackBulletType = 0;
	private int m_usedHeroType = 0;
	
	private Dictionary<int, int> m_heroInfos = new Dictionary<int, int> (); // key 为 英雄类型, value 为 等级
	private Dictionary<int, int> m_attackBulletInfos = new Dictionary<int, int> ();// key 为 道具类型, value 为 道具等级
	private int m_music = 1;
	private int m_effect = 1;

	private bool m_bRecovering = false;
	private DateTime m_actionRecordTime = DateTime.Now;
	/// <summary>
	/// Seconds left until the next action point, counted down in Update while m_bRecovering is
	/// true.
	/// </summary>
	private float m_leftRecover = 0;

	public DateTime ToDay
	{
		get
		{
			return m_today;
		}
	}
	public bool Recovering
	{
		get
		{
			return m_bRecovering;
		}
	}
	private void CheckVersion()
	{
		int curVer = PlayerPrefs.GetInt (VERSION, 0);
		// A save older than CURVER wipes every PlayerPrefs key, including keys used by other
		// classes, and then stamps the current version.
		if (curVer < CURVER) {
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.SetInt (VERSION, CURVER);
		}
	}

	// 初始化数据信息
	public void Init()
	{
		CheckVersion ();
		m_money = PlayerPrefs.GetInt (MONEY, MONEYDEFAULT);
		m_action = PlayerPrefs.GetInt (ACTION, ACTIONDEFAULT);

		// Starts an asynchronous check, so recovered points are added only after the network time
		// arrives.
		CheckActionRecover ();

		m_usedAttackBulletType = PlayerPrefs.GetInt (USEDATTACKITEM, 0);
		m_usedHeroType = PlayerPrefs.GetInt (USEDHERO, 0);
		
		//battle control type!
		m_controlModel = PlayerPrefs.GetInt (BATTLECONTROLMODEL, 1);
		m_music = PlayerPrefs.GetInt (MUSIC, 1);
		m_effect = PlayerPrefs.GetInt (EFFECT, 1);

		// init levelinfo
		m_levelInfos.Clear ();
		var levelInfoStr = PlayerPrefs.GetString (LEVELINFO, JSONDEAFAULT);
		try
		{
			List<JsonLevelInfo> levelInfos = JsonMapper.ToObject<List<JsonLevelInfo>>(levelInfoStr);
			foreach(var info in levelInfos)
			{
				m_levelInfos[info.levelID] = info.stars;
			}
		}
		catch (JsonException e)
		{
			Debug.LogError (e.ToString ());
		}

		// Every type in the enum range starts at level 0. A level-1 row that costs 0 is owned at
		// level 1 and becomes the used hero when none was saved.
		for (int heroType = (int)HERO_TYPE.ANGEL; heroType <= (int)HERO_TYPE.BAIZHANYING; heroType++) {
			m_heroInfos [heroType] = 0;
			var config = HeroConfigs.Instance ().GetConfig (heroType, 1);
			if (config != null && config.m_money == 0) {
				m_heroInfos [config.m_heroType] = 1;
				if (m_usedHeroType == 0)
				{
					m_usedHeroType = config.m_heroType;
				}
			}
		}

		// init heroinfo
		var heroInfoStr = PlayerPrefs.GetString (HEROINFO, JSONDEAFAULT);
		try
		{
			List<JsonHeroInfo> heroInfos = JsonMapper.ToObject<List<JsonHeroInfo>>(heroInfoStr);
			foreach(var info in heroInfos)
			{
				// Saved levels can only raise the defaults, and types outside the enum range are
				// ignored.
				if(m_heroInfos.ContainsKey(info.heroType) && info.heroLevel > m_heroInfos[info.heroType])
				{
					m_heroInfos[info.heroType] = info.heroLevel;
				}
			}
		}
		catch (JsonException e)
		{
			Debug.LogError (e.ToString ());
		}

		// Same defaulting as for heroes, applied to attack bullet types.
		for (int itemType = (int)ITEM.DAZHAODAN; itemType <= (int)ITEM.MIAOZHUN; itemType++) {
			m_attackBulletInfos [itemType] = 0;
			var config = AttackBulletConfigs.Instance ().GetConfig (itemType, 1);
			if (config != null && config.m_money == 0) {
				m_attackBulletInfos [config.m_itemType] = 1;
				if (m_usedAttackBulletType == 0)
				{
					m_usedAttackBulletType = config.m_itemType;
				}
			}
		}

		// init attackBulletinfo
		var attackBulletInfoStr = PlayerPrefs.GetString (ATTACKBULLETINFO, JSONDEAFAULT);
		try
		{
			List<JsonAttackBulletInfo> attackBulletInfos = JsonMapper.ToObject<List<JsonAttackBulletInfo>>(attackBulletInfoStr);
			foreach(var info in attackBulletInfos)
			{
				if(m_attackBulletInfos.ContainsKey(info.itemType) && info.itemLevel > m_attackBulletInfos[info.itemType])
				{
					m_attackBulletInfos[info.itemType] = info.itemLevel;
				}
			}
		}
		catch (JsonException e)
		{
			Debug.LogError (e.ToString ());
		}

	}

	public void Update()
	{
		if (m_bRecovering) {
			// Unscaled time keeps the countdown running when the game's time scale changes.
			m_leftRecover -= Time.unscaledDeltaTime;
			if(m_leftRecover <= 0)
			{
				m_leftRecover = 0;
				ActionRecoverTimeReach();
			}
		}
	}
	
	public void OnApplicationFocus(bool focus)
	{
		// Returning to the app recomputes recovery from the saved record time, which accounts for
		// time spent away.
		if (focus)
		{
			CheckActionRecover();
		}
	}
	
	public void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			CheckActionRecover();
		}
	}

	// 增加 金币， 可以是负数
	public void DeltaMoney(int delta) {
		m_money += delta;
		// Money never goes below zero, so an overspend stops at 0.
		m_money = Mathf.Max (0, m_money);
		PlayerPrefs.SetInt (MONEY, m_money);

		if (MoneyFresh != null) {
			MoneyFresh(m_money);
		}
	}

	public int GetMoney()
	{
		return m_money;
	}

	public void DeltaAction(int delta)
	{
		// Spending from a full bar starts the recovery timer at the full interval once the network
		// time arrives.
		if (m_action == GameConfig.ActionReCoverLimit && delta < 0) {
			Action<DateTime> getTimeBack = (DateTime dateNetTime) =>
			{
				ActionRecoverTriger(GameConfig.ActionRecoverTime, dateNetTime);
			};

			StartCoroutine(GetNetworkTime(getTimeBack));
		}

		// Stamps the record time with network time when no recovery is running; the callback runs
		// later, after m_action has already been changed below.
		Action<DateTime> recordTime = (DateTime dateNetTime) =>
		{
			// A running recovery keeps the time its timer saved (ActionRecoverTriger).
			if (!m_bRecovering)
			{
				PlayerPrefs.SetString (ACTIONTIME, dateNetTime.ToOADate ().ToString ());
			}
		};
		
		StartCoroutine(GetNetworkTime(recordTime));

		m_action += delta;
		m_action = Mathf.Max (0, m_action);
		PlayerPrefs.SetInt (ACTION, m_action);

		if (ActionFresh != null) {
			ActionFresh(m_action);
		}

		// Reaching the limit stops the countdown. Points above the limit are kept, because only
		// the low end is clamped.
		if (m_action >= GameConfig.ActionReCoverLimit)
		{
			if(m_bRecovering)
			{
				m_bRecovering = false;
			}
		}
	}
	
	private void CheckActionRecover()
	{
		// Counting stops until the callback works out the remaining time.
		m_bRecovering = false;
		Action<DateTime> getTimeBack = (DateTime dateNetNow) =>
		{
			if(m_action >= GameConfig.ActionReCoverLimit)
			{
				return;
			}
			
			// With no saved record time, a full interval starts from now.
			string oATime = PlayerPrefs.GetString (ACTIONTIME, string.Empty);
			if(oATime == string.Empty)
			{
				if(m_action < GameConfig.ActionReCoverLimit)
				{
					ActionRecoverTriger (GameConfig.ActionRecoverTime, dateNetNow);
				}
				return;
			}
			
			double oDate = double.Parse(oATime);
			m_actionRecordTime = DateTime.FromOADate(oDate);
			
			TimeSpan timeSpan = dateNetNow - m_actionRecordTime;
			float leftTime = (float)timeSpan.TotalSeconds; 

			// Worked example with a 900 s interval, limit 5, 2 points and 2000 s elapsed: count =
			// floor(2000 / 900) = 2, capped at 5 - 2 = 3, so 2 points are added and 200 s remain
			// as progress.
			if(timeSpan.TotalSeconds > GameConfig.ActionRecoverTime)
			{
				int count = (int)Mathf.Floor((float)(timeSpan.TotalSeconds / GameConfig.ActionRecoverTime));
				count = Mathf.Min(GameConfig.ActionReCoverLimit - m_action, count);
				DeltaAction(count);

				leftTime -= count * GameConfig.ActionRecoverTime;
			}
			
			// Remaining time is the interval minus progress, clamped to the range 10 to 900: 900 -
			// 200 = 700 s.
			if(m_action < GameConfig.ActionReCoverLimit)
			{
				leftTime = GameConfig.ActionRecoverTime - leftTime;
				leftTime = Mathf.Clamp(leftTime, 10, GameConfig.ActionRecoverTime);
				ActionRecoverTriger(leftTime, dateNetNow);
			}
		};

		StartCoroutine(GetNetworkTime(getTimeBack));
	}
	
	public TimeSpan NextRecoverLeftTime()
	{
		// Converts the float seconds to ticks for display; fractions smaller than a tick are
		// dropped.
		return new TimeSpan ((long)(m_leftRecover * TimeSpan.TicksPerSecond));
	}

	/// <summary>
	/// Starts the countdown at nextTime and saves a record time moved back by the progress already
	/// made. For example, 700 s left saves now minus 200 s, so a later CheckActionRecover measures
	/// the same progress.
	/// </summary>
	private void ActionRecoverTriger(float nextTime, DateTime dateNow)
	{
		m_bRecovering = true;
		m_leftRecover = nextTime;
		m_actionRecordTime = dateNow;

		if (nextTime < GameConfig.ActionRecoverTime) {
			m_actionRecordTime = m_actionRecordTime.AddSeconds(nextTime - GameConfig.ActionRecoverTime);
		}

		PlayerPrefs.SetString (ACTIONTIME, m_actionRecordTime.ToOADate ().ToString ());
	}
	private void ActionRecoverTimeReach()
	{
		m_bRecovering = false;
		// Adds the earned point, then restarts a full interval if still below the limit.
		// m_bRecovering is set at once so Update keeps counting before the network time returns.
		if (m_action < GameConfig.ActionReCoverLimit) {
			DeltaAction(1);
		}

		if (m_action < GameConfig.ActionReCoverLimit) {
			m_bRecovering = true;
			m_leftRecover = GameConfig.ActionRecoverTime;
			
			Action<DateTime> getTimeBack = (DateTime dateNetTime) =>
			{
				ActionRecoverTriger(GameConfig.ActionRecoverTime, dateNetTime);
			};
			
			StartCoroutine(GetNetworkTime(getTimeBack));
		}
	}
	
	public bool BuyAction(int count)
	{
		if (count <= 0)
		{
			return false;
		}

		// Buying one point costs ActionPrice; any larger count costs ActionBuyMaxPrice (200 and
		// 800 with the defaults).
		int price = count == 1 ? GameConfig.ActionPrice : GameConfig.ActionBuyMaxPrice;

		if (m_money < price) {
			return false;
		}

		DeltaMoney (-price);
		DeltaAction (count);
		return true;
	}
	
	public int GetAction()
	{
		return m_action;
	}

	public int GetUsedAttackBulletID()
	{
		// The used type must be a key in m_attackBulletInfos with a config at its level; otherwise
		// the indexer throws or config is null.
		var config = AttackBulletConfigs.Instance ().GetConfig (m_usedAttackBulletType, m_attackBulletInfos[m_usedAttackBulletType]);
		return config.m_itemID;
	}
	
	public int GetUsedAttackBulletType()
	{
		return m_usedAttackBulletType;
	}
	
	public int GetAttackBulletLevel(int itemType)
	{
		if (m_attackBulletInfos.ContainsKey (itemType)) {
			return m_attackBulletInfos [itemType];
		}
		return 0;
	}
	
	public bool SetUsedAttackBulletType(int itemType)
	{
		if (itemType == m_usedAttackBulletType)
			return false;

		// Only owned types (level above 0) can be selected; choosing the current type returns
		// false.
		if (m_attackBulletInfos.ContainsKey (itemType) && m_attackBulletInfos [itemType] > 0) {
			m_usedAttackBulletType = itemType;
			PlayerPrefs.SetInt (USEDATTACKITEM, m_usedAttackBulletType);
			return true;
		}
		return false;
	}

	public bool CanUpgradeAttackBullet(int itemType, bool tigerReward = false)
	{
		// The indexer throws KeyNotFoundException for a type outside the initialised range. If no
		// config exists for the next level, the item is already at its top level.
		int curLevel = m_attackBulletInfos [itemType];
		
		var config = AttackBulletConfigs.Instance ().GetConfig (itemType, curLevel + 1);
		
		if(config == null)
		{
			return false;
		}
		
		// When tigerReward is true the money check is skipped, which is how daily rewards grant
		// upgrades.
		if(!tigerReward && m_money < config.m_money)
		{
			return false;
		}

		return true;
	}

	public bool BuyOrUpgradeAttackBullet(int itemType, bool tigerReward = false)
	{
		if (!CanUpgradeAttackBullet (itemType, tigerReward)) {
			return false;
		}

		int curLevel = m_attackBulletInfos [itemType];
		
		var config = AttackBulletConfigs.Instance ().GetConfig (itemType, curLevel + 1);

		if (!tigerReward) {
			DeltaMoney (-config.m_money);
		}

		// After each upgrade the whole level map is rewritten to PlayerPrefs as a JSON list. A
		// serialisation error is only logged, and the level stays raised in memory.
		m_attackBulletInfos [itemType] = curLevel + 1;
		
		List<JsonAttackBulletInfo> attackBulletInfos = new List<JsonAttackBulletInfo> ();
		foreach (var info in m_attackBulletInfos) {
			attackBulletInfos.Add (new JsonAttackBulletInfo (info.Key, info.Value));
		}
		
		try {
			string jsonStr = JsonMapper.ToJson (attackBulletInfos);
			PlayerPrefs.SetString (ATTACKBULLETINFO, jsonStr);
		} catch (JsonException e) {
			Debug.LogError (e.ToString ());
		}

		return true;
	}

	public int GetUsedHeroID()
	{
		var config = HeroConfigs.Instance ().GetConfig (m_usedHeroType, m_heroInfos[m_usedHeroType]);
		return config.m_heroID;
	}
	
	public int GetUsedHeroType()
	{
		return m_usedHeroType;
	}
	
	public int GetHeroLevel(int heroType)
	{
		if (m_heroInfos.ContainsKey (heroType)) {
			return m_heroInfos [heroType];
		}
		return 0;
	}
	
	public bool SetUsedHeroType(int heroType)
	{
		if (heroType == m_usedHeroType)
			return false;

		if (m_heroInfos.ContainsKey (heroType) && m_heroInfos [heroType] > 0) {
			m_usedHeroType = heroType;
			PlayerPrefs.SetInt (USEDHERO, m_usedHeroType);
			return true;
		}
		return false;
	}

	public bool CanUpgradeHero(int heroType, bool tigerReward = false)
	{
		int curLevel = m_heroInfos [heroType];
		
		var config = HeroConfigs.Instance ().GetConfig (heroType, curLevel + 1);
		
		if(config == null)
		{
			return false;
		}
		
		if(!tigerReward && m_money < config.m_money)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same flow as BuyOrUpgradeAttackBullet, applied to heroes; going from level 0 to 1 is the
	/// purchase.
	/// </summary>
	public bool BuyOrUpgradeHero(int heroType, bool tigerReward = false)
	{
		if (!CanUpgradeHero (heroType, tigerReward)) {
			return false;
		}

		int curLevel = m_heroInfos [heroType];
		
		var config = HeroConfigs.Instance ().GetConfig (heroType, curLevel + 1);

		if (!tigerReward) {
			DeltaMoney (-config.m_money);
		}

		m_heroInfos [heroType] = curLevel + 1;
		
		List<JsonHeroInfo> heroInfos = new List<JsonHeroInfo> ();
		foreach (var info in m_heroInfos) {
			heroInfos.Add (new JsonHeroInfo (info.Key, info.Value));
		}
		
		try {
			string jsonStr = JsonMapper.ToJson (heroInfos);
			PlayerPrefs.SetString (HEROINFO, jsonStr);
		} catch (JsonException e) {
			Debug.LogError (e.ToString ());
		}

		return true;
	}

	public int GetLevelStar(int chapter, int section)
	{
		int key = chapter * GameConfig.SectionGap + section;
		if (m_levelInfos.ContainsKey (key)) {
				return m_levelInfos [key];
		}
		return 0;
	}
	
	public bool SetLevelStar(int chapter, int section, int star)
	{
		int key = chapter * GameConfig.SectionGap + section;
		// Overwrites the star count even when the new value is lower than the stored one.
		m_levelInfos [key] = star;

		List<JsonLevelInfo> levelInfos = new List<JsonLevelInfo> ();
		foreach (var info in m_levelInfos) {
			levelInfos.Add (new JsonLevelInfo (info.Key, info.Value));
		}

		try {
			string jsonStr = JsonMapper.ToJson (levelInfos);
			PlayerPrefs.SetString (LEVELINFO, jsonStr);
		} catch (JsonException e) {
			Debug.LogError (e.ToString ());
		}

		return true;
	}
	
	public int FightMaxLevel()
	{
		//first, entry into guide level
		if (GetLevelStar (GameConfig.GuideChapter, GameConfig.GuideSection) == 0) {
			return GameConfig.GuideSection;
		}
		
		int maxLevel = GameConfig.MaxLevelID;
		// Returns the key of the first level without stars in chapters 1 to MapChapter, e.g. 101
		// when chapter 1 section 1 has none. If all are starred it returns MaxLevelID, which with
		// the defaults equals the last key scanned, 405.
		for (int j = 1; j <= GameConfig.MapChapter; j++) {
			for (int i = 1; i <= GameConfig.SectionCount; i++) {
				if(GetLevelStar(j, i) == 0)
				{
					maxLevel = j * GameConfig.SectionGap + i;
					return maxLevel;
				}
			}
		}
		return maxLevel;
	}
	
	public bool GetJoyStickModel()
	{
		// Control model 0 means joystick; 1 is the default.
		return m_controlModel == 0;
	}
	
	public void SetJoyStickModel(bool joystick)
	{
		m_controlModel = joystick ? 0 : 1;
		PlayerPrefs.SetInt (BATTLECONTROLMODEL, m_controlModel);
	}

	public bool GetMusicStatus()
	{
		return m_music == 1;
	}

	public void SetMusicStatus(bool enable)
	{
		m_music = enable ? 1 : 0;
		PlayerPrefs.SetInt (MUSIC, m_music);
	}

	public bool GetEffectStatus()
	{
		return m_effect == 1;
	}

	public void SetEffectStatus(bool enable)
	{
		m_effect = enable ? 1 : 0;
		PlayerPrefs.SetInt (EFFECT, m_effect);
	}
	
	public IEnumerator GetNetworkTime(Action<DateTime> getTimeBack)
	{
		string url = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
		using (WWW www = new WWW(url))
		{
			yield return www;
			
			// The response text is split on '-', space and ':' and must yield six numeric fields,
			// year through second. Any other shape makes no callback at all, and a bad number
			// throws.
			if (www.error == null)
			{
				string timeString = www.text;
				timeString = timeString.Replace("-", "|");
				timeString = timeString.Replace(" ", "|");
				timeString = timeString.Replace(":", "|");
				string[] times = timeString.Split('|');
				
				if(times.Length == 6)
				{
					int year = int.Parse(times[0]);
					int month = int.Parse(times[1]);
					int day = int.Parse(times[2]);
					
					int hour = int.Parse(times[3]);
					int minute = int.Parse(times[4]);
					int second = int.Parse(times[5]);
					
					// Only a parsed network time updates m_today; the local-clock path below
					// leaves it unchanged.
					m_today = new DateTime(year, month, day, hour, minute, second);
					
					getTimeBack(new DateTime(year, month, day, hour, minute, second));
				}
			}
			else
			{
				// 没有网络时使用本地时间
				getTimeBack(DateTime.Now);
			}
		}
	}
	

}
