/*
 * Loads the rows of a reward table from a CSV once and keeps them in file order in one list, with
 * no keyed lookup. Each row holds an ID, reward type, count, total, odds and a list of sub-types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class TigerMachineConfig
{
    public int m_id;
    public int m_rewardType;
    public int m_count;
    public int m_total;
    public float m_odds;
    public List<int> m_subType = new List<int>();

    public bool readFromCsvRow(List<string> row)
    {
        int curIdx = 0;

        m_id = Int32.Parse(row[curIdx++]);
        m_rewardType = Int32.Parse(row[curIdx++]);
        m_count = Int32.Parse(row[curIdx++]);
        m_total = Int32.Parse(row[curIdx++]);
        // Odds are parsed with invariant culture, so a decimal point reads the same under any
        // device locale.
        m_odds = float.Parse(row[curIdx++], CultureInfo.InvariantCulture);

        // The last column lists sub-types joined by '-' and is read up to the first 0: "3-5-0-7"
        // gives [3, 5], and "0" gives an empty list.
        string item = row[curIdx];
        string[] ss = item.Split('-');
        for (int i = 0; i < ss.Length; i++)
        {
            int subType = Int32.Parse(ss[i]);
            if (subType == 0)
                break;
            m_subType.Add(subType);
        }

        return true;
    }
}

public class TigerMachineConfigs
{
    static TigerMachineConfigs s_share = null;

    private List<TigerMachineConfig> m_tigerConfigs = new List<TigerMachineConfig>();

    public static TigerMachineConfigs Instance()
    {
        if (s_share == null)
        {
            s_share = new TigerMachineConfigs();
            s_share.Init();
        }

        return s_share;
    }


    public void Init()
    {
        List<List<string>> s = CSVFileHelper.Parse("configs/tigerMachineConfig", false);
        if (s == null)
        {
            Debug.LogError("tigerConfig config load err!");
            return;
        }

        for (int i = 1; i < s.Count; i++)
        {
            List<string> row = s[i];
            if (row[0] == string.Empty)
            {
                Debug.Log(String.Format("tigerConfig row {0} invalid!", i));
                continue;
            }

            TigerMachineConfig cfg = new TigerMachineConfig();
            if (!cfg.readFromCsvRow(row))
            {
                Debug.LogError(String.Format("item row {0} error!", i));
                continue;
            }

            m_tigerConfigs.Add(cfg);
        }
    }

    public List<TigerMachineConfig> GetConfigs()
    {
        // Returns the shared list itself, so a caller's changes affect later readers.
        return m_tigerConfigs;
    }
}
