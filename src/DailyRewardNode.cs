/*
 * Draws one day tile of the daily-reward row.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardNode : MonoBehaviour
{
    public Image m_image;
    public GameObject m_today;
    public GameObject m_otherDay;
    public Text[] m_text;
    public GameObject m_picked;

    public void Init(int pickDay, int nodeDay, bool pick, DailyRewardConfig cfg)
    {
        m_today.SetActive(pickDay == nodeDay);
        m_otherDay.SetActive(pickDay != nodeDay);
        // Days before pickDay always show as picked, and the current day only when pick is true.
        // With pickDay 3, days 1 and 2 are picked, day 3 depends on pick, and day 4 is not.
        m_picked.SetActive(nodeDay < pickDay);

        if (nodeDay == pickDay && pick)
        {
            m_picked.SetActive(true);
        }

        foreach (var item in m_text)
        {
            item.text = string.Format(Language.Instance().GetValue("ui_bigmap_dailyreward_days"), nodeDay);
        }
        
        string icon = ItemUtils.GetItemIcon(cfg.m_itemType, cfg.m_count);
        m_image.sprite = Resources.Load<Sprite>(icon);
    }

    public void FreshPick()
    {
        m_picked.SetActive(true);
    }
}
