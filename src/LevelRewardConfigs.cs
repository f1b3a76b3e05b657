/*
 * Loads per-level reward pairs from a CSV once and looks them up by level ID. Each row gives a
 * level ID and four rewards: one for a failed attempt and one each for one, two and three stars. A
 * later row with the same ID replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelRewardConfig
{
    public int m_levelID;
    public int[] m_failedReward = new int[2];

    public int[] m_star1Reward = new int[2];

    public int[] m_star2Reward = new int[2];

    public int[] m_star3Reward = new int[2];

    /// <summary>
    /// Each reward cell holds two integers joined by '-', so "2-50" becomes {2, 50}. A cell without
    /// '-' throws IndexOutOfRangeException, a non-number throws from Parse, and parts after the
    /// second are ignored.
    /// </summary>
    public bool readFromCsvRow(List<string> row)
    {
        int curIdx = 0;
        m_levelID = Int32.Parse(row[curIdx++]);

        string strReward = row[curIdx++];
        string[] ss = strReward.Split('-');
        m_failedReward[0] = Int32.Parse(ss[0]);
        m_failedReward[1] = Int32.Parse(ss[1]);

        strReward = row[curIdx++];
        ss = strReward.Split('-');
        m_star1Reward[0] = Int32.Parse(ss[0]);
        m_star1Reward[1] = Int32.Parse(ss[1]);

        strReward = row[curIdx++];
        ss = strReward.Split('-');
        m_star2Reward[0] = Int32.Parse(ss[0]);
        m_star2Reward[1] = Int32.Parse(ss[1]);

        strReward = row[curIdx++];
        ss = strReward.Split('-');
        m_star3Reward[0] = Int32.Parse(ss[0]);
        m_star3Reward[1] = Int32.Parse(ss[1]);

        return true;
    }
}

public class LevelRewardConfigs
{
    static LevelRewardConfigs s_share = null;

    private Dictionary<int, LevelRewardConfig> m_levelRewardConfigs = new Dictionary<int, LevelRewardConfig>();

    public static LevelRewardConfigs Instance()
    {
        if (s_share == null)
        {
            s_share = new LevelRewardConfigs();
            s_share.Init();
        }

        return s_share;
    }


    public void Init()
    {
        List<List<string>> s = CSVFileHelper.Parse("configs/levelRewardConfig", false);
        if (s == null)
        {
            Debug.LogError("LevelRewardConfig config load err!");
            return;
        }

        for (int i = 1; i < s.Count; i++)
        {
            List<string> row = s[i];
            if (row[0] == string.Empty)
            {
                Debug.Log(String.Format("LevelRewardConfig row {0} invalid!", i));
                continue;
            }

            LevelRewardConfig cfg = new LevelRewardConfig();
            if (!cfg.readFromCsvRow(row))
            {
                Debug.LogError(String.Format("LevelRewardConfig item row {0} error!", i));
                continue;
            }

            m_levelRewardConfigs[cfg.m_levelID] = cfg;
        }
    }


    public LevelRewardConfig GetLevelRewardConfig(int levelID)
    {
        // Throws KeyNotFoundException for a level with no row, unlike the lookups in HeroConfigs,
        // which return null.
        return m_levelRewardConfigs[levelID];
    }
}
