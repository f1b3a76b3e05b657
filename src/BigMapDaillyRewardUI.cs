/*
 * Daily reward panel. Fresh reads the loop, the picked day and the picked flag from
 * DailyRewardData and hands each node its 1-based day number and its config. Update shows the time
 * left until the next local midnight and calls Fresh when the day changes while the panel is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapDaillyRewardUI : BigMapBaseUI
{
    public DailyRewardNode[] m_nodes = null;
    public Button m_btnPick = null;
    public GameObject m_canPickTip = null;
    public GameObject m_PickedTip = null;
    public Text m_timeLeft = null;
    // 缓存
    DailyRewardConfig m_todayCfg = null;
    int m_pickDay = 0;  // 一选择天数
    DateTime m_dateOpenUI;
    void Update()
    {
        var now = DateTime.Now;
        var resetTime = now.AddDays(1.0);
        // Tomorrow is truncated to midnight. For example, at 22:15:30 the label reads 01:44:30.
        resetTime = new DateTime(resetTime.Year, resetTime.Month, resetTime.Day);
        var timeLeft = resetTime - now;
        m_timeLeft.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

        // Fresh resets m_dateOpenUI to now, so each day change triggers only one refresh.
        if (m_dateOpenUI.Day != now.Day)
        {
            // 跨天界面弹出
            Fresh();
        }
    }

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);
        Fresh();
    }

    void Fresh()
    {
        m_dateOpenUI = DateTime.Now;

        int loopID = 1;
        bool picked;
        DailyRewardData.Instance.GetDailyRewardInfo(out loopID, out m_pickDay, out picked);
        m_btnPick.interactable = !picked;
        m_canPickTip.SetActive(!picked);
        m_PickedTip.SetActive(picked);
        var cfgs = DailyRewardConfigs.Instance().GetRewards(loopID);
        for (int i=0; i < m_nodes.Length; ++i)
        {
            m_nodes[i].Init(m_pickDay, i + 1, picked, cfgs[i]);
        }
    }

    public void OnClickPick()
    {
        var count = DailyRewardData.Instance.PickTodayDailyReward(out m_todayCfg);
        RewardUI.Show(m_todayCfg.m_itemType, count, m_todayCfg.m_count);
        Fresh();
        // Fresh has just reloaded m_pickDay after the pick, and nodes are numbered i + 1, so
        // m_pickDay - 1 indexes the node for that day.
        m_nodes[m_pickDay - 1].FreshPick();
    }

    public void OnClickClose()
    {
        Close();
    }
}
