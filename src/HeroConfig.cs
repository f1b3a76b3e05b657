/*
 * Loads the hero table once into two indexes: one by hero ID, and one by hero type holding that
 * type's level rows in file order. PlayerData uses the type-and-level lookup to price upgrades and
 * to find the hero ID for a type at a given level. A missing file leaves both indexes empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class HeroConfig
{
    public int m_heroID;
    public int m_heroType;
    public int m_heroLevel;

    public int m_money;
    public float m_speed;
    public int m_hp;
    public string m_heroName;
    public string m_desc;
    public float m_skillCD;
    public float[] m_params = new float[3];

    /// <summary>
    /// Columns in order: ID, type, level, one column that is not read, price, speed, HP, name,
    /// description, skill cooldown and three parameters. It always returns true; a short row or a
    /// bad number throws from indexing or Parse instead.
    /// </summary>
    public bool readFromCsvRow(List<string> row)
    {
        int curIdx = 0;

        m_heroID = Int32.Parse(row[curIdx++]);
        m_heroType = Int32.Parse(row[curIdx++]);
        m_heroLevel = Int32.Parse(row[curIdx++]);
        curIdx++;
        m_money = Int32.Parse(row[curIdx++]);
        // The table writes decimals with a point, whatever the device's culture.
        m_speed = float.Parse(row[curIdx++], CultureInfo.InvariantCulture);
        m_hp = Int32.Parse(row[curIdx++]);
        m_heroName = row[curIdx++];
        m_desc = row[curIdx++];

        m_skillCD = float.Parse(row[curIdx++], CultureInfo.InvariantCulture);
        m_params[0] = float.Parse(row[curIdx++], CultureInfo.InvariantCulture);
        m_params[1] = float.Parse(row[curIdx++], CultureInfo.InvariantCulture);
        m_params[2] = float.Parse(row[curIdx++], CultureInfo.InvariantCulture);
        return true;
    }
}

public class HeroConfigs
{
    static HeroConfigs s_share = null;

    private Dictionary<int, HeroConfig> m_heroConfigs = new Dictionary<int, HeroConfig>();
    private Dictionary<int, List<HeroConfig>> m_heroTypeConfigs = new Dictionary<int, List<HeroConfig>>();

    public static HeroConfigs Instance()
    {
        if (s_share == null)
        {
            s_share = new HeroConfigs();
            s_share.Init();
        }

        return s_share;
    }


    public void Init()
    {
        List<List<string>> s = CSVFileHelper.Parse("configs/heroConfig", false);
        if (s == null)
        {
            Debug.LogError("heroConfig config load err!");
            return;
        }

        for (int i = 1; i < s.Count; i++)
        {
            List<string> row = s[i];
            if (row[0] == string.Empty)
            {
                Debug.Log(String.Format("heroConfig row {0} invalid!", i));
                continue;
            }

            HeroConfig cfg = new HeroConfig();
            if (!cfg.readFromCsvRow(row))
            {
                Debug.LogError(String.Format("item row {0} error!", i));
                continue;
            }

            // A later row with the same ID replaces the earlier one here, but both rows are still
            // added to the type list.
            m_heroConfigs[cfg.m_heroID] = cfg;

            if (!m_heroTypeConfigs.ContainsKey(cfg.m_heroType))
            {
                m_heroTypeConfigs[cfg.m_heroType] = new List<HeroConfig>();
            }

            m_heroTypeConfigs[cfg.m_heroType].Add(cfg);
        }
    }

    public Dictionary<int, HeroConfig>.ValueCollection GetAllConfigs()
    {
        return m_heroConfigs.Values;
    }

    public HeroConfig GetConfig(int heroID)
    {
        if (m_heroConfigs.ContainsKey(heroID))
        {
            return m_heroConfigs[heroID];
        }

        return null;
    }

    /// <summary>
    /// Searches the type's rows in order and returns the first one with that level, or null when
    /// the type or level is absent; PlayerData reads null as no further upgrade.
    /// </summary>
    public HeroConfig GetConfig(int heroType, int heroLevel)
    {
        if (!m_heroTypeConfigs.ContainsKey(heroType))
            return null;

        List<HeroConfig> hlist = m_heroTypeConfigs[heroType];
        foreach (HeroConfig cfg in hlist)
        {
            if (cfg.m_heroLevel == heroLevel)
            {
                return cfg;
            }
        }

        return null;
    }

    /// <summary>
    /// Counts the type's rows, so it equals the top level only when each level from 1 appears
    /// exactly once.
    /// </summary>
    public int GetMaxLevel(int heroType)
    {
        if (m_heroTypeConfigs.ContainsKey(heroType))
        {
            List<HeroConfig> hlist = m_heroTypeConfigs[heroType];
            return hlist.Count;
        }

        return 0;
    }
}
