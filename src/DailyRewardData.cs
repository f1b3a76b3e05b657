/*
 * Tracks the player's place in a daily reward cycle in PlayerPrefs (loop ID, day, next day, last
 * pick date) and pays out through PlayerData. Fresh advances the day once a pick has happened and
 * a calendar day has passed, and PickTodayDailyReward records the pick. Dates come from
 * PlayerData.ToDay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardData
{
    static DailyRewardData s_instance = null;
    private const string DAILYREWARDID = "dailyRewardID";
    private const string DAILYREWARDDAYS = "dailyRewardDays";
    private const string DAILYREWARDTIME = "dailyRewardPickTime";
    private const string DAILYREWARDNEXT = "dailyRewardPickNext";

    private int m_id;
    private int m_day;
    /// <summary>
    /// Day to move to after a pick; equal to m_day while no pick is pending.
    /// </summary>
    private int m_nextDay;

    private bool m_picked;
    private DateTime m_lastPickDate;

    public static DailyRewardData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new DailyRewardData();
            }

            return s_instance;
        }
    }

    public void Fresh()
    {
        m_id = PlayerPrefs.GetInt(DAILYREWARDID, DailyRewardConfigs.Instance().FirstLoopID);
        m_day = PlayerPrefs.GetInt(DAILYREWARDDAYS, 1);
        m_nextDay = PlayerPrefs.GetInt(DAILYREWARDNEXT, m_day);
        string lastTime = PlayerPrefs.GetString(DAILYREWARDTIME, string.Empty);
        if (lastTime != string.Empty)
        {
            double oaValue = Double.Parse(lastTime);
            m_lastPickDate = DateTime.FromOADate(oaValue);
        }
        else
        {
            // With no pick saved, the last pick date becomes yesterday's midnight, so today counts
            // as unpicked.
            DateTime dt = PlayerData.Instance().ToDay.AddDays(-1);
            m_lastPickDate = new DateTime(dt.Year, dt.Month, dt.Day);
        }

        // Picks are saved at midnight, so a pick on day D opens again at any time on D+1.
        TimeSpan timeSpan = PlayerData.Instance().ToDay - m_lastPickDate;
        m_picked = timeSpan.Days < 1;


        List<DailyRewardConfig> rewards = DailyRewardConfigs.Instance().GetRewards(m_id);
        // Only a pending pick advances the day, so missed days do not move it. With a 7-row loop,
        // picking day 7 wraps next day to 1; here m_day becomes 8, exceeds 7 and switches to
        // OtherLoopID day 1.
        if (timeSpan.Days >= 1 && (m_day != m_nextDay))
        {
            m_day++;
            if (m_day > rewards.Count)
            {
                m_id = DailyRewardConfigs.Instance().OtherLoopID;
                m_day = 1;
            }
            
            if (m_day != m_nextDay)
            {
                PlayerPrefs.SetInt(DAILYREWARDNEXT, m_day);
                Debug.LogError("?");
            }

            PlayerPrefs.SetInt(DAILYREWARDID, m_id);
            PlayerPrefs.SetInt(DAILYREWARDDAYS, m_day);
        }
    }

    public void GetDailyRewardInfo(out int id, out int day, out bool picked)
    {
        Fresh();
        id = m_id;
        day = m_day;
        picked = m_picked;
    }

    public int PickTodayDailyReward(out DailyRewardConfig todayCfg)
    {
        m_picked = true;

        todayCfg = null;
        DateTime dt = PlayerData.Instance().ToDay;
        m_lastPickDate = new DateTime(dt.Year, dt.Month, dt.Day);

        string oaValue = m_lastPickDate.ToOADate().ToString();
        PlayerPrefs.SetString(DAILYREWARDTIME, oaValue);

        List<DailyRewardConfig> cfgs = DailyRewardConfigs.Instance().GetRewards(m_id);
        // Wraps to 1 after the loop's last row, which makes Fresh move to OtherLoopID.
        m_nextDay = m_day + 1;
        if (m_nextDay > cfgs.Count)
        {
            m_nextDay = 1;
        }

        PlayerPrefs.SetInt(DAILYREWARDNEXT, m_nextDay);

        // If no row matches the current day, todayCfg stays null and 0 is returned.
        foreach (DailyRewardConfig cfg in cfgs)
        {
            if (cfg.m_day == m_day)
            {
                todayCfg = cfg;
                return GetReward(cfg);
            }
        }

        return 0;
    }

    /// <summary>
    /// Passes tigerReward as true, so heroes and bullets are upgraded without paying. Hero and
    /// bullet rows return a random entry of m_subType, which must not be empty; money and action
    /// rows return 0.
    /// </summary>
    private int GetReward(DailyRewardConfig cfg)
    {
        int subType = 0;
        if (cfg.m_itemType == (int) DailyRewardConfig.REWARD.HERO)
        {
            subType = cfg.m_subType[UnityEngine.Random.Range(0, cfg.m_subType.Count)];
            PlayerData.Instance().BuyOrUpgradeHero(subType, true);
        }

        if (cfg.m_itemType == (int) DailyRewardConfig.REWARD.RECOVER)
        {
            subType = cfg.m_subType[UnityEngine.Random.Range(0, cfg.m_subType.Count)];
            PlayerData.Instance().BuyOrUpgradeAttackBullet(subType, true);
        }

        if (cfg.m_itemType == (int) DailyRewardConfig.REWARD.MONEY)
        {
            PlayerData.Instance().DeltaMoney(cfg.m_count);
        }

        if (cfg.m_itemType == (int) DailyRewardConfig.REWARD.ACTION)
        {
            PlayerData.Instance().DeltaAction(cfg.m_count);
        }

        return subType;
    }
}
