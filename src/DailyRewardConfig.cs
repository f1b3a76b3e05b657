/*
 * Holds one daily reward row, parsed from a CSV row by position: ID, day, reward type (a REWARD
 * value), count, a dash-separated list of sub-types and a first-loop flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardConfig
{
    /// <summary>
    /// Values of m_itemType; RECOVER grants a bullet level.
    /// </summary>
    public enum REWARD
    {
        HERO = 1,
        RECOVER = 2,
        ACTION = 3,
        MONEY = 4,
    }

    public int m_id;
    public int m_day;
    public int m_itemType;
    public int m_count;
    public List<int> m_subType = new List<int>();
    public bool m_firstLoop;
    public bool readFromCsvRow(List<string> row)
    {
        var index = 0;
        m_id = int.Parse(row[index++]);
        m_day = int.Parse(row[index++]);
        m_itemType = int.Parse(row[index++]);
        m_count = int.Parse(row[index++]);
        // Sub-type parsing stops at the first zero, so "3-5-0-7" yields [3, 5]; a non-numeric
        // piece throws.
        var subStrs = row[index++].Split('-');
        for (int c = 0; c < subStrs.Length; ++c)
        {
            int subType = int.Parse(subStrs[c]);
            if (subType == 0)
            {
                break;
            }
            m_subType.Add(subType);
        }
        // Only the value 1 sets the flag; any other number clears it.
        m_firstLoop = int.Parse(row[index++]) == 1 ? true : false;
        return true;
    }
}
