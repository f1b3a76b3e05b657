/*
 * Purchase panel built under UIRoot by Show, listing one PurchaseItemNode per PurchaseConfigs
 * entry. Each node's FreshItemInfo is chained onto m_opItemAction, so selecting an item broadcasts
 * its ID and every node toggles its own mark. Buying passes the selected ID to PurchasedData, and
 * closing runs the stored callback and destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseUI : MonoBehaviour
{
    public Transform m_scrollConent;
    public GameObject m_itemNodePrefab;

    public Action<int> m_opItemAction;

    private Action m_closeCallback;
    private int m_itemID = -1;

    public static void Show(Action closeCallback)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Prefab/UIPurchase");
        if (prefab == null)
        {
            Debug.LogError("confirm resouces load fail!");
            return;
        }

        GameObject root = GameObject.Find("UIRoot");
        if (root == null)
        {
            Debug.LogError("uiroot can't found!");
            return;
        }

        GameObject obj = GameObject.Instantiate<GameObject>(prefab, root.transform);
        var comp = obj.GetComponent<PurchaseUI>();
        comp.Init(closeCallback);
    }

    void Start()
    {
    }

    public void Init(Action closeCallback)
    {
        m_closeCallback = closeCallback;

        var purchaseConfigs = PurchaseConfigs.Instance().GetAllConfigs();
        foreach (var cfg in purchaseConfigs)
        {
            GameObject item = Instantiate(m_itemNodePrefab, m_scrollConent);
            item.name = "PurchaseItem_" + cfg.m_itemID;
            item.SetActive(true);

            var comp = item.GetComponent<PurchaseItemNode>();
            comp.Init(cfg, OnClickItem);

            m_opItemAction += comp.FreshItemInfo;

            // The first config's ID becomes the default, and the call after the loop selects it,
            // so one item starts out marked.
            if (m_itemID == -1)
            {
                m_itemID = cfg.m_itemID;
            }
        }
        OnClickItem(m_itemID);
    }

    private void OnClickItem(int itemID)
    {
        m_itemID = itemID;
        m_opItemAction(itemID);
    }

    public void OnClickClose()
    {
        // The callback runs before the panel is destroyed; the shop uses it to enable its purchase
        // button again.
        m_closeCallback();
        Destroy(gameObject);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickBuy()
    {
        PurchasedData.Instance.BuyProduct(m_itemID);
    }
}
