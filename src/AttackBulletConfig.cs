/*
 * Loads attack bullet rows from a CSV file into memory and answers lookups on them.
 * AttackBulletConfig turns one row into typed fields. AttackBulletConfigs is a lazily built
 * singleton: its Init reads the file once and stores each row both in an ID dictionary and in a
 * per-type list, in file order. Lookups by ID, by type and level, and the maximum-level query all
 * read those two collections, and nothing in the code changes them after Init.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
public class AttackBulletConfig
{
    public int m_itemID;
    public int m_itemType;
    public int m_itemLevel;
    public string m_itemName;
    public string m_attribute;
    public string m_desc;
    public int m_money;
    public float m_flushCD;//刷新cd
    public int m_baseDamage;
    public float m_bufferTime;
    public float[] m_params = new float[3];

    /// <summary>
    /// Reads the columns strictly by position: ID, type, level, one skipped column, name,
    /// attribute, description, money, refresh cooldown, base damage, buffer time and three
    /// parameters. int.Parse and float.Parse throw on malformed text, and a row with fewer than 14
    /// columns throws on indexing. Floats use the invariant culture, so "1.5" parses the same
    /// whatever the device locale.
    /// </summary>
    public bool readFromCsvRow(List<string> row)
    {
        var index = 0;
        m_itemID = int.Parse(row[index++]);
        m_itemType = int.Parse(row[index++]);
        m_itemLevel = int.Parse(row[index++]);
        ++index;
        m_itemName = row[index++];
        m_attribute = row[index++]; 
        m_desc = row[index++];
        m_money = int.Parse(row[index++]);
        m_flushCD = float.Parse(row[index++], CultureInfo.InvariantCulture);
        m_baseDamage = int.Parse(row[index++]);
        m_bufferTime = float.Parse(row[index++], CultureInfo.InvariantCulture);
        m_params[0] = float.Parse(row[index++], CultureInfo.InvariantCulture);
        m_params[1] = float.Parse(row[index++], CultureInfo.InvariantCulture);
        m_params[2] = float.Parse(row[index++], CultureInfo.InvariantCulture);
        return true;
    }
}

/// <summary>
/// 道具配置管理器
/// </summary>
public class AttackBulletConfigs
{
    static AttackBulletConfigs s_share = null;
    /// <summary>
    /// 按ID索引的配置
    /// </summary>
    Dictionary<int, AttackBulletConfig> m_attackBulletConfigs = new Dictionary<int, AttackBulletConfig>();
    /// <summary>
    /// 按类型分本
    /// </summary>
    Dictionary<int, List<AttackBulletConfig>> m_attackBulletTypeConfigs = new Dictionary<int, List<AttackBulletConfig>>();

    /// <summary>
    /// The first call creates the instance and loads the file; later calls return the same object
    /// without reloading.
    /// </summary>
    public static AttackBulletConfigs Instance()
    {
        if (s_share == null)
        {
            s_share = new AttackBulletConfigs();
            s_share.Init();
        }
        return s_share;
    }

    /// <summary>
    /// 初始化道具相关的配置
    /// </summary>
    public void Init()
    {
        var lines = CSVFileHelper.Parse("configs/attackbulletConfig", false);
        if (lines == null)
        {
            Debug.LogError("itemConfig config load err!");
            return;
        }
        // Starts at 1, so the first row is treated as a header and never parsed.
        for (int i = 1; i < lines.Count; ++i)
        {
            var line = lines[i];
            // A row whose first cell is empty is logged and skipped instead of parsed.
            if (line[0] == string.Empty)
            {
                Debug.Log(string.Format("itemConfig row {0} invalid!", i));
                continue;
            }
            var cfg = new AttackBulletConfig();
            if (!cfg.readFromCsvRow(line))
            {
                Debug.LogError(string.Format("item row {0} error!", i));
                continue;
            }
            // A repeated ID replaces the earlier entry here, but both rows are still added to the
            // type list below.
            m_attackBulletConfigs[cfg.m_itemID] = cfg;
            if (!m_attackBulletTypeConfigs.ContainsKey(cfg.m_itemType))
            {
                m_attackBulletTypeConfigs[cfg.m_itemType] = new List<AttackBulletConfig>();
            }
            m_attackBulletTypeConfigs[cfg.m_itemType].Add(cfg);
        }
    }

    /// <summary>
    /// Returns the dictionary's live value view, not a copy.
    /// </summary>
    public Dictionary<int, AttackBulletConfig>.ValueCollection GetAllConfigs()
    {
        return m_attackBulletConfigs.Values;
    }

    public AttackBulletConfig GetConfig(int itemID)
    {
        if (m_attackBulletConfigs.ContainsKey(itemID))
        {
            return m_attackBulletConfigs[itemID];
        }
        return null;
    }

    /// <summary>
    /// Scans the type's list in file order and returns the first row with a matching level. It
    /// returns null when the type or the level is absent.
    /// </summary>
    public AttackBulletConfig GetConfig(int itemType, int level)
    {
        if (!m_attackBulletTypeConfigs.ContainsKey(itemType))
        {
            return null;
        }
        var list = m_attackBulletTypeConfigs[itemType];
        foreach (var c in list)
        {
            if (c.m_itemLevel == level)
            {
                return c;
            }
        }
        return null;
    }

    //最大等级 等级从1开始
    public int GetMaxLevel(int itemType)
    {
        // Counts the rows of the type. With levels numbered from 1 and no gaps, three rows of type
        // 2 give a maximum level of 3. An unknown type gives 0.
        if (m_attackBulletTypeConfigs.ContainsKey(itemType))
        {
            return m_attackBulletTypeConfigs[itemType].Count;
        }
        return 0;
    }
}
