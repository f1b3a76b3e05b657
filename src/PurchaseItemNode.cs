/*
 * One purchasable pack in the purchase list; it shows the amount and price and reports its item ID
 * when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseItemNode : MonoBehaviour
{
    public Image m_itemIcon;
    public Text m_moneyCount;
    public Text m_price;
    public GameObject m_objSelectTag;

    private Action<int> m_clickCallBack;
    private int m_itemID;

    public void Init(PurchaseConfig cfg, Action<int> callBack)
    {
        m_itemID = cfg.m_itemID;
        m_clickCallBack = callBack;

        m_moneyCount.text = "+" + cfg.m_count;

        string priceSymbol = cfg.m_priceEN;

        // The price text is the localized format with the config's m_priceEN text filled into its
        // placeholder.
        m_price.text = string.Format(Language.Instance().GetValue("ui_bigmap_purchase_price"), priceSymbol);
    }

    public void OnClickItem()
    {
        m_clickCallBack(m_itemID);
    }

    public void FreshItemInfo(int selectItemID)
    {
        m_objSelectTag.SetActive(selectItemID == m_itemID);
    }
}
