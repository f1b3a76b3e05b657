/*
 * Works like the bullet upgrade panel, but for a hero. Show parses the hero type from param, Init
 * replaces the Spine preview, and Fresh fills current and next hit points, description and price
 * from HeroConfigs, running again after an upgrade succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapUpgradeHeroUI : BigMapBaseUI
{
    public Text m_name;
    public Text m_currentHP;
    public Text m_currentDesc;
    public Text m_nextHP;
    public Text m_nectDesc;
    public Text m_money;
    public Button m_btnUpgrade;

    public GameObject m_objMaxLevel;
    public GameObject m_showHeroNode;

    private GameObject m_showHeroSpine;
    private int m_heroType;

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);
        // param must be a whole-number string, because int.Parse throws otherwise.
        m_heroType = int.Parse(param);
        Init();
    }

    private void Init()
    {
        // Destroying the old preview first keeps one hero model under the node across repeated
        // shows.
        if (m_showHeroSpine != null)
        {
            Destroy(m_showHeroSpine);
            m_showHeroSpine = null;
        }

        GameObject prefab = Resources.Load<GameObject>("Hero/ui_hero_" + m_heroType);
        m_showHeroSpine = Instantiate(prefab, m_showHeroNode.transform);

        Fresh();
    }

    private void Fresh()
    {
        int level = PlayerData.Instance().GetHeroLevel(m_heroType);
        HeroConfig cfg = HeroConfigs.Instance().GetConfig(m_heroType, level);
        m_name.text = Language.Instance().GetValue(cfg.m_heroName);
        // Hit points appear as the localized title with the number appended directly, with no
        // separator added here.
        m_currentHP.text = Language.Instance().GetValue("ui_hp_title") + cfg.m_hp;
        m_currentDesc.text = Language.Instance().GetValue(cfg.m_desc);
        m_nextHP.text = string.Empty;
        m_nectDesc.text = string.Empty;
        m_money.text = string.Empty;

        m_btnUpgrade.interactable = PlayerData.Instance().CanUpgradeHero(m_heroType);

        int maxLevel = HeroConfigs.Instance().GetMaxLevel(m_heroType);
        // Only runs when a higher level exists. At level 5 of 5 the next texts and price stay
        // empty, the max-level marker shows and the button hides. Below the top level, whether the
        // button can be pressed still depends on CanUpgradeHero.
        if (level + 1 <= maxLevel)
        {
            HeroConfig nextConfig = HeroConfigs.Instance().GetConfig(m_heroType, level + 1);
            m_nextHP.text = Language.Instance().GetValue("ui_hp_title") + nextConfig.m_hp;
            m_nectDesc.text = Language.Instance().GetValue(nextConfig.m_desc);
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
        if (PlayerData.Instance().BuyOrUpgradeHero(m_heroType))
        {
            Fresh();
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn);
        }
    }
}
