/*
 * Bullet selection panel. On Start it builds six list entries for types 1 to 6 and chains each
 * entry's FreshBulletInfo and EffectActive onto multicast delegates, so one call updates every
 * entry. FreshShowBulletInfo is the central refresh: it loads the config for the shown type, fills
 * the name and attribute text, toggles buy against own/use/upgrade controls, swaps the preview
 * effect and broadcasts the shown type to all entries. The use, buy and upgrade handlers change
 * PlayerData and then redraw through it. Upgrade opens another panel and redraws when that panel
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapAttackBulletSelectUI : BigMapBaseUI
{
    public GameObject m_objOwn = null;
    public Button m_btnUse = null;
    public Button m_btnBuy = null;
    public Button m_btnUpgrade = null;
    public Transform m_scrollConent = null;
    public GameObject m_bulletNodePrefab = null;
    public GameObject m_showBulletNode = null;
    GameObject m_showBullet = null;
    public Text m_bulletName = null;
    public Text m_bulletAttr = null;
    /// <summary>
    /// Each entry's FreshBulletInfo is added in Init, so invoking this with a type marks that type
    /// as selected in every entry at once.
    /// </summary>
    public Action<int> m_opBulletAction = null;
    // 试用特效
    public Action<bool> m_enableEffect = null;
    private int m_showItemType = -1;
    void Start()
    {
        Init();
    }
    void Update()
    {
    }

    public override void Show(string param, System.Action closeCallback)
    {
        base.Show(param, closeCallback);
        // The field stays -1 until a refresh succeeds, so the first Show before Start has nothing
        // to redraw. Later opens redraw because levels or the equipped bullet may have changed
        // while hidden.
        if (m_showItemType != -1)
        {
            FreshShowBulletInfo(m_showItemType);
        }
    }

    void Init()
    {
        for (int i = 1; i < 7; ++i)
        {
            GameObject item = GameObject.Instantiate<GameObject>(m_bulletNodePrefab, m_scrollConent);
            item.name = "Bullet_" + i;
            item.SetActive(true);
            AttackBulletItemNode bulletItemNode = item.GetComponent<AttackBulletItemNode>();
            bulletItemNode.Init(i, OnClickItem);
            m_opBulletAction += bulletItemNode.FreshBulletInfo;
            m_enableEffect += bulletItemNode.EffectActive;
        }

        int usedItemType = PlayerData.Instance().GetUsedAttackBulletType();
        FreshShowBulletInfo(usedItemType);
    }

    void FreshShowBulletInfo(int itemType)
    {
        var level = PlayerData.Instance().GetAttackBulletLevel(itemType);
        int showLevel = (level == 0) ? 1 : level;  // 未拥有的时候显示1级信息
        var cfg = AttackBulletConfigs.Instance().GetConfig(itemType, showLevel);
        if (cfg == null)
        {
            Debug.LogError("cann't find item cfg:" + itemType);
            return;
        }
        // This is assigned only after the config is found, so an unknown type leaves the previous
        // selection and preview in place.
        m_showItemType = itemType;
        m_bulletName.text = Language.Instance().GetValue(cfg.m_itemName);
        m_bulletAttr.text = Language.Instance().GetValue(cfg.m_attribute);

        if (level == 0)
        {
            m_btnBuy.gameObject.SetActive(true);
            m_btnBuy.interactable = PlayerData.Instance().CanUpgradeAttackBullet(m_showItemType);
            m_objOwn.SetActive(false);
        }
        else
        {
            m_btnBuy.gameObject.SetActive(false);
            m_objOwn.SetActive(true);
            m_btnUse.interactable = !(PlayerData.Instance().GetUsedAttackBulletType() == m_showItemType);
            m_btnUpgrade.interactable = PlayerData.Instance().CanUpgradeAttackBullet(m_showItemType);
        }

        // 显示新的
        if (m_showBullet != null)
        {
            GameObject.Destroy(m_showBullet);
            m_showBullet = null;
        }
        var effectPrefab = Resources.Load<GameObject>("AttackBullet/ui_attackbullet_" + cfg.m_itemType);
        m_showBullet = GameObject.Instantiate<GameObject>(effectPrefab, m_showBulletNode.transform);
        // This needs Init to have subscribed the entries, because the delegate is null before
        // that.
        m_opBulletAction(itemType);
    }

    private void OnClickItem(int itemType)
    {
        FreshShowBulletInfo(itemType);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_SelectChange);
    }

    public void OnClickClose()
    {
        Close();

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickUse()
    {
        PlayerData.Instance().SetUsedAttackBulletType(m_showItemType);
        FreshShowBulletInfo(m_showItemType);

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_ChangeHeroBullet);
    }

    public void OnClickBuy()
    {
        bool success = PlayerData.Instance().BuyOrUpgradeAttackBullet(m_showItemType);
        if (success)
        {
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn);

            // Level 1 right after a successful buy means this was the first purchase, so the
            // bullet is equipped at once. A higher level means an upgrade, so only the panel is
            // redrawn.
            if (PlayerData.Instance().GetAttackBulletLevel(m_showItemType) == 1)
            {
                OnClickUse();   //立即试用
            }
            else
            {
                FreshShowBulletInfo(m_showItemType);
            }
        }
    }

    public void OnClickUpgrade()
    {
        // The list effects and the preview are hidden while the upgrade panel is open. Its close
        // callback restores them and redraws, since the level may have risen.
        m_enableEffect(false);
        if(m_showBullet != null)
        {
            m_showBullet.SetActive(false);
        }
        BigMapUIManager.Instance.ShowUI(FunctionType.UpgradeBullet, m_showItemType.ToString(), ()=> {
            m_enableEffect(true);
            if (m_showBullet != null)
            {
                m_showBullet.SetActive(true);
            }
            FreshShowBulletInfo(m_showItemType);
        });
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }
}
