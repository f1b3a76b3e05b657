/*
 * Loads purchasable items from a CSV once and keys them by item ID; when an ID repeats, the later
 * row is kept. Callers can fetch all rows or one row by ID, getting null for an unknown ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseConfig
{
    public int m_itemID;
    public string m_priceCN;
    public string m_priceEN;
    public int m_count;
    public string m_productID;

    /// <summary>
    /// Columns: item ID, Chinese price text, English price text, count, product ID. Prices stay as
    /// strings; only ID and count are parsed, and a bad number throws instead of returning false.
    /// </summary>
    public bool readFromCsvRow(List<string> row)
    {
        int curIdx = 0;

        m_itemID = Int32.Parse(row[curIdx++]);
        m_priceCN = row[curIdx++];
        m_priceEN = row[curIdx++];
        m_count = Int32.Parse(row[curIdx++]);
        m_productID = row[curIdx++];

        return true;
    }
}

public class PurchaseConfigs
{
    static PurchaseConfigs s_share = null;

    private Dictionary<int, PurchaseConfig> m_purchaseConfigs = new Dictionary<int, PurchaseConfig>();

    public static PurchaseConfigs Instance()
    {
        if (s_share == null)
        {
            s_share = new PurchaseConfigs();
            s_share.Init();
        }

        return s_share;
    }


    public void Init()
    {
        List<List<string>> s = CSVFileHelper.Parse("configs/purchaseConfig", false);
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

            PurchaseConfig cfg = new PurchaseConfig();
            if (!cfg.readFromCsvRow(row))
            {
                Debug.LogError(String.Format("purchase item row {0} error!", i));
                continue;
            }

            m_purchaseConfigs[cfg.m_itemID] = cfg;
        }
    }

    public Dictionary<int, PurchaseConfig>.ValueCollection GetAllConfigs()
    {
        // A live view of the dictionary's values, not a copy.
        return m_purchaseConfigs.Values;
    }

    public PurchaseConfig GetConfig(int itemID)
    {
        if (m_purchaseConfigs.ContainsKey(itemID))
        {
            return m_purchaseConfigs[itemID];
        }

        return null;
    }
}
