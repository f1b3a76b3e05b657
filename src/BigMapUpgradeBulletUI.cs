/*
 * Shows one attack bullet's current and next level and upgrades it. The bullet type arrives as the
 * text param of Show. Show parses the type, Init swaps in a preview prefab for it, and Fresh fills
 * the texts from PlayerData and AttackBulletConfigs, running again after each successful upgrade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapUpgradeBulletUI : BigMapBaseUI
{
    public Text m_name;
    public Text m_currentAttr;
    public Text m_nextAttr;
    public Text m_money;
    public Button m_btnUpgrade;

    public GameObject m_objMaxLevel;
    public GameObject m_showBulletNode;

    private GameObject m_showBullet;
    private int m_itemType;

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);
        // int.Parse throws on text that is not a whole number, so callers must pass the type as
        // digits.
        m_itemType = int.Parse(param);
        Init();
    }

    private void Init()
    {
        // The previous preview is destroyed first, so showing the panel again does not stack
        // previews.
        if (m_showBullet != null)
        {
            Destroy(m_showBullet);
            m_showBullet = null;
        }

        GameObject prefab = Resources.Load<GameObject>("AttackBullet/ui_attackbullet_" + m_itemType);
        m_showBullet = Instantiate(prefab, m_showBulletNode.transform);

        Fresh();
    }

    private void Fresh()
    {
        int level = PlayerData.Instance().GetAttackBulletLevel(m_itemType);
        AttackBulletConfig cfg = AttackBulletConfigs.Instance().GetConfig(m_itemType, level);
        m_name.text = Language.Instance().GetValue(cfg.m_itemName);
        m_currentAttr.text = Language.Instance().GetValue(cfg.m_attribute);
        m_nextAttr.text = string.Empty;
        m_money.text = string.Empty;

        m_btnUpgrade.interactable = PlayerData.Instance().CanUpgradeAttackBullet(m_itemType);

        int maxLevel = AttackBulletConfigs.Instance().GetMaxLevel(m_itemType);
        // At the top level the next-level fields stay empty. With level 3 and max 3 the check
        // fails, the max-level marker shows and the upgrade button hides.
        if (level + 1 <= maxLevel)
        {
            AttackBulletConfig nextConfig = AttackBulletConfigs.Instance().GetConfig(m_itemType, level + 1);
            m_nextAttr.text = Language.Instance().GetValue(nextConfig.m_attribute);
            m_money.text = nextConfig.m_money.ToString();
        }

        m_objMaxLevel.SetActive(level + 1 > maxLevel);
        m_btnUpgrade.gameObject.SetActive(level + 1 <= maxLevel);
    }

    public void OnClickClose()
    {
        Close();
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickUpgrade()
    {
        if (PlayerData.Instance().BuyOrUpgradeAttackBullet(m_itemType))
        {
            Fresh();
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn);
        }
    }
}
