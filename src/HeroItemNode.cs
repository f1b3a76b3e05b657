/*
 * Tile in the hero list that shows a hero preview, its price or owned/in-use state, and a
 * selection mark. A click reports the hero type to the callback given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HeroItemNode : MonoBehaviour
{
    public Text m_labelMoney;
    public GameObject m_objMoney;
    public GameObject m_objOwn;
    public GameObject m_objUsedTag;
    public GameObject m_objSelectTag;
    public GameObject m_objHeroNode;

    private int m_heroType;
    private Action<int> m_clickCallBack;

    public void Init(int heroType, Action<int> callBack)
    {
        m_heroType = heroType;
        m_clickCallBack = callBack;

        m_objSelectTag.SetActive(false);

        GameObject prefab = Resources.Load<GameObject>("Hero/ui_hero_" + heroType);
        Instantiate(prefab, m_objHeroNode.transform);

        // Passing 0 as the selected type draws the tile unselected, unless the hero type itself is
        // 0.
        FreshHeroInfo(0);
    }

    public void OnClickItem()
    {
        m_clickCallBack(m_heroType);
    }

    public void FreshHeroInfo(int selectHeroType)
    {
        m_objSelectTag.SetActive(selectHeroType == m_heroType);

        int level = PlayerData.Instance().GetHeroLevel(m_heroType);
        // Level 0 means the hero is not owned, so the level-1 price is shown. An owned hero shows
        // either the in-use tag or the owned tag, never both.
        if (level == 0)
        {
            HeroConfig cfg = HeroConfigs.Instance().GetConfig(m_heroType, 1);
            m_labelMoney.text = cfg.m_money.ToString();
            m_objMoney.SetActive(true);
            m_objUsedTag.SetActive(false);
            m_objOwn.SetActive(false);
        }
        else
        {
            m_objMoney.SetActive(false);
            m_objUsedTag.SetActive(PlayerData.Instance().GetUsedHeroType() == m_heroType);
            m_objOwn.SetActive(!m_objUsedTag.activeSelf);
        }
    }
}
