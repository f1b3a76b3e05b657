/*
 * Hero selection panel built like the bullet panel. Start creates five entries for hero types 1 to
 * 5 and chains each entry's FreshHeroInfo onto m_opHeroAction. FreshShowHeroInfo loads the config
 * for the shown hero, fills the name, HP and description, toggles buy against use/upgrade
 * controls, swaps the spine preview and broadcasts the shown type to every entry. Equipping a hero
 * also raises the static ChangeHero event, which BigMapMainUI uses to rebuild its own hero
 * preview.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapHeroSelectUI : BigMapBaseUI
{
    // 更换了英雄
    public static Action ChangeHero = null;

    public GameObject m_objOwn = null;
    public Button m_btnUse = null;
    public Button m_btnBuy = null;
    public Button m_btnUpgrade = null;
    public Transform m_scrollConent = null;
    public GameObject m_heroNodePrefab = null;
    // 展示节点和英雄
    public GameObject m_showHeroNode = null;
    GameObject m_showHeroSpine = null;
    public Text m_heroName = null;
    public Text m_heroHP = null;
    public Text m_heroDesc = null;
    public Action<int> m_opHeroAction = null;

    // 需要缓存的
    private int m_showHeroType = -1;
    // Start is called before the first frame update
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
        // The field is -1 until the first successful refresh. Later opens redraw because levels or
        // the equipped hero may have changed.
        if (m_showHeroType != -1)
        {
            FreshShowHeroInfo(m_showHeroType);
        }
    }
    // 初始化
    void Init()
    {
        for (int i = 1; i < 6; ++i)
        {
            GameObject item = GameObject.Instantiate<GameObject>(m_heroNodePrefab, m_scrollConent);
            item.name = "HeroItem_" + i;
            item.SetActive(true);
            HeroItemNode heroItemNode = item.GetComponent<HeroItemNode>();
            heroItemNode.Init(i, OnClickItem);
            m_opHeroAction += heroItemNode.FreshHeroInfo;
        }
        // 初始化选择选择英雄
        int usedHeroType = PlayerData.Instance().GetUsedHeroType();
        FreshShowHeroInfo(usedHeroType);
    }

    // 刷新展示
    void FreshShowHeroInfo(int heroType)
    {
        var level = PlayerData.Instance().GetHeroLevel(heroType);
        int showLevel = (level == 0) ? 1 : level;  // 未拥有的时候显示1级信息
        var cfg = HeroConfigs.Instance().GetConfig(heroType, showLevel);
        if (cfg == null)
        {
            Debug.LogError("cann't find hero item cfg:" + heroType + "|" + showLevel);
            return;
        }
        // This is set only after the null check, so a missing hero/level config leaves the
        // previous hero shown.
        m_showHeroType = heroType;
        m_heroName.text = Language.Instance().GetValue(cfg.m_heroName);
        // The localized title is joined with the raw HP number, which is not itself looked up.
        m_heroHP.text = Language.Instance().GetValue("ui_hp_title") + cfg.m_hp;
        m_heroDesc.text = Language.Instance().GetValue(cfg.m_desc); ;

        if (level == 0)
        {
            m_btnBuy.gameObject.SetActive(true);
            m_btnBuy.interactable = PlayerData.Instance().CanUpgradeHero(heroType);
            m_objOwn.SetActive(false);
        }
        else
        {
            m_btnBuy.gameObject.SetActive(false);
            m_objOwn.SetActive(true);
            m_btnUse.interactable = !(PlayerData.Instance().GetUsedHeroType() == heroType);
            m_btnUpgrade.interactable = PlayerData.Instance().CanUpgradeHero(heroType);
        }

        // 显示新的
        if (m_showHeroSpine != null)
        {
            GameObject.Destroy(m_showHeroSpine);
            m_showHeroSpine = null;
        }
        var spinePrefab = Resources.Load<GameObject>("Hero/ui_hero_" + cfg.m_heroType);
        m_showHeroSpine = GameObject.Instantiate<GameObject>(spinePrefab, m_showHeroNode.transform);
        m_opHeroAction(m_showHeroType);
    }

    #region 点击
    private void OnClickItem(int heroType)
    {
        FreshShowHeroInfo(heroType);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_SelectChange);
    }

    public void OnClickClose()
    {
        Close();
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickUse()
    {
        PlayerData.Instance().SetUsedHeroType(m_showHeroType);
        FreshShowHeroInfo(m_showHeroType);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_ChangeHeroBullet);

        // 通知换了英雄
        ChangeHero?.Invoke();
    }

    public void OnClickBuy() 
    {
        bool success = PlayerData.Instance().BuyOrUpgradeHero(m_showHeroType);
        if (success)
        {
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn);

            // A first purchase leaves the hero at level 1, so it is equipped at once and
            // ChangeHero fires. Later levels only redraw.
            if (PlayerData.Instance().GetHeroLevel(m_showHeroType) == 1)
            {
                OnClickUse();   //立即试用
            }
            else
            {
                FreshShowHeroInfo(m_showHeroType);
            }
        }
    }

    public void OnClickUpgrade()
    {
        // The upgrade panel receives the hero type as its string parameter. On close this panel
        // redraws, since the level may have risen.
        BigMapUIManager.Instance.ShowUI(FunctionType.UpgradeHero, m_showHeroType.ToString(), ()=> {
            FreshShowHeroInfo(m_showHeroType);
        });
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }
    #endregion
}
