/*
 * Loads the daily reward table once, on the first Instance() call, and groups its rows by loop ID
 * so DailyRewardData can fetch a whole reward cycle and use its length. Row 0 is skipped as a
 * header, and so is any row whose first cell is empty. The two loop IDs come from each row's
 * first-loop flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardConfigs
{
    static DailyRewardConfigs s_share = null;

    private Dictionary<int, List<DailyRewardConfig>> m_dailyRewardConfigs = new Dictionary<int, List<DailyRewardConfig>>();

    private int m_firstLoopID;
    private int m_otherLoopID;


    public static DailyRewardConfigs Instance()
    {
        if (s_share == null)
        {
            s_share = new DailyRewardConfigs();
            s_share.Init();
        }

        return s_share;
    }

    public int FirstLoopID
    {
        get { return m_firstLoopID; }
    }

    public int OtherLoopID
    {
        get { return m_otherLoopID; }
    }

    public void Init()
    {
        List<List<string>> s = CSVFileHelper.Parse("configs/dailyRewardConfig", false);
        if (s == null)
        {
            Debug.LogError("dailyRewardConfig load err!");
            return;
        }

        for (int i = 1; i < s.Count; i++)
        {
            List<string> row = s[i];
            if (row[0] == string.Empty)
            {
                Debug.Log(String.Format("dailyRewardConfig row {0} invalid!", i));
                continue;
            }

            DailyRewardConfig cfg = new DailyRewardConfig();
            if (!cfg.readFromCsvRow(row))
            {
                Debug.LogError(String.Format("item row {0} error!", i));
                continue;
            }

            // Each row overwrites one of the two IDs, so the last row of each kind in file order
            // decides FirstLoopID and OtherLoopID.
            if (cfg.m_firstLoop)
            {
                m_firstLoopID = cfg.m_id;
            }
            else
            {
                m_otherLoopID = cfg.m_id;
            }


            if (!m_dailyRewardConfigs.ContainsKey(cfg.m_id))
            {
                m_dailyRewardConfigs[cfg.m_id] = new List<DailyRewardConfig>();
            }

            m_dailyRewardConfigs[cfg.m_id].Add(cfg);
        }
    }


    public List<DailyRewardConfig> GetRewards(int id)
    {
        // Throws KeyNotFoundException for an ID with no rows; the list returned is the shared one,
        // in file order.
        return m_dailyRewardConfigs[id];
    }
}
