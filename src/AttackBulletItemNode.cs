/*
 * One entry in the bullet list. Init stores the bullet type and the click handler, draws the
 * entry's state, and then instantiates the matching preview effect under the bullet node. A click
 * passes the stored type to the handler. FreshBulletInfo is called with the currently selected
 * type and switches between the price, in-use and owned markers, based on the player's stored
 * level for this type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AttackBulletItemNode : MonoBehaviour
{
    public Text m_labelMoney = null;
    public GameObject m_objMoney = null;
    public GameObject m_objOwn = null;
    public GameObject m_objUsedTag = null;
    public GameObject m_objSelectTag = null;
    public GameObject m_objBulletNode = null;
    // 子弹类型
    private int m_itemType = -1;
    // 点击回调
    private Action<int> m_clickCallBack = null;
    private GameObject m_effectObj = null;

    public void Init(int itemType, Action<int> callBack)
    {
        m_itemType = itemType;
        m_clickCallBack = callBack;
        m_objSelectTag.SetActive(false);
        
        // Passing 0 clears the select tag, because the panel that creates these entries numbers
        // them from 1.
        FreshBulletInfo(0);
        var effectPrefab = Resources.Load<GameObject>("AttackBullet/ui_attackbullet_" + m_itemType);
        m_effectObj = GameObject.Instantiate<GameObject>(effectPrefab, m_objBulletNode.transform);
    }

    public void OnClickItem()
    {
        m_clickCallBack(m_itemType);
    }

    public void EffectActive(bool enable)
    {
        if (m_effectObj)
        {
            m_effectObj.SetActive(enable);
        }
    }

    public void FreshBulletInfo(int selectBulletType)
    {
        m_objSelectTag.SetActive(selectBulletType == m_itemType);
        var level = PlayerData.Instance().GetAttackBulletLevel(m_itemType);

        // Level 0 means the bullet is not owned, so the level 1 config's price is shown and both
        // ownership markers are hidden.
        if (level == 0)
        {
            // 没有这个子弹
            var cfg = AttackBulletConfigs.Instance().GetConfig(m_itemType, 1);
            m_labelMoney.text = cfg.m_money.ToString();
            m_objMoney.SetActive(true);
            m_objUsedTag.SetActive(false);
            m_objOwn.SetActive(false);
            return;
        }

        m_objMoney.SetActive(false);
        m_objUsedTag.SetActive(PlayerData.Instance().GetUsedAttackBulletType() == m_itemType);
        // An owned bullet shows exactly one of the two tags: the used tag if it is equipped,
        // otherwise the own marker.
        m_objOwn.SetActive(!m_objUsedTag.activeSelf);
    }
    
}
