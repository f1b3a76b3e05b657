/*
 * Runs the shop panel and its slot-machine minigame. Its buttons open the purchase and
 * daily-reward panels, and the machine plays a Spine animation whose three reel slots are set from
 * the result of TigerData.Instance.Play. OnClickStartTigerMachine decides the outcome and picks
 * the reel images as soon as the spin starts. The animation then reports back through
 * OnSpineEvent: the "effect" event stops the looping sound and the "over" event ends the spin. The
 * m_turning flag links these steps and blocks a new spin, or leaving the machine, until the spin
 * has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BigMapShopUI : BigMapBaseUI
{
    public Button m_btnTiger;
    public Button m_btnPurchase;
    public Button m_btnDaily;

    public GameObject m_tigerMachine;
    public SpineHelper m_tigerSpine;
    public GameObject m_tigerEffect;
    /// <summary>
    /// Set when a spin starts and cleared only by ProcessTigerEndEvent; while it is set, both
    /// starting a spin and quitting the machine return at once.
    /// </summary>
    private bool m_turning = false;

    private AudioSource m_tigerMachineLoop;

    private int m_rewardType = 0;
    private int m_rewardCount = 0;
    private int m_rewardSubType = 0;
    private bool m_reward = false;

    public Text m_moneyInTiger;

    /// <summary>
    /// Spine attachment name for each reel image. Every value except none is added in Start, so
    /// lookups must never use none.
    /// </summary>
    private Dictionary<RewardType, string> m_type2Names = new Dictionary<RewardType, string>();

    private enum RewardType
    {
        gold_less = 0,      //金币少
        gold_more = 1,      //金币多   
        action_less = 2,    //体力少
        action_more = 3,    //体力多
        hero = 4,           //武将  
        bullet = 5,         // 子弹
        none = 6,           //无
    }

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_EnterShopHouse);
    }

    void Start()
    {
        OnFreshMoney(GameConfig.TigerMoney);

        m_tigerSpine.AddAniCallBack(OnSpineEvent);
        m_type2Names.Add(RewardType.gold_less, "zong_gold_less");
        m_type2Names.Add(RewardType.gold_more, "zong_gold_more");
        m_type2Names.Add(RewardType.action_less, "zong_action_less");
        m_type2Names.Add(RewardType.action_more, "zong_action_more");
        m_type2Names.Add(RewardType.hero, "zong_hero");
        m_type2Names.Add(RewardType.bullet, "zong_bullet");

    }
    void OnDestroy()
    {
    }

    private void OnFreshMoney(int money)
    {
        m_moneyInTiger.text = string.Format("{0:N0}", money);
    }

    /// <summary>
    /// The button stays disabled while the purchase panel is open, and that panel's close callback
    /// enables it again, so the panel cannot be opened twice.
    /// </summary>
    public void OnClickPurchase()
    {
        m_btnPurchase.interactable = false;
        PurchaseUI.Show(() => { m_btnPurchase.interactable = true; });

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickTiger()
    {
        m_btnTiger.interactable = false;
        ShowTigerMachine();
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickDailyReward()
    {
        m_btnDaily.interactable = false;
        BigMapUIManager.Instance.ShowUI(FunctionType.DailyReward, string.Empty, () => { m_btnDaily.interactable = true; });

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickClose()
    {
        Close();
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_LeaveShopHouse);
    }

    public void ShowTigerMachine()
    {
        m_tigerMachine.SetActive(true);
        m_tigerSpine.PlayAni("idle");
        m_turning = false;
        m_tigerEffect.SetActive(false);
    }

  

    /// <summary>
    /// This is the only place the tiger button, disabled in OnClickTiger, becomes clickable again.
    /// </summary>
    public void OnClickQuitTigerMachine()
    {
        if (m_turning)
        {
            return;
        }

        m_tigerMachine.SetActive(false);

        m_btnTiger.interactable = true;
    }

    public void OnClickStartTigerMachine()
    {
        if (m_turning)
        {
            return;
        }

        // When no play is available, the purchase panel opens instead and no spin state is
        // touched.
        if (!TigerData.Instance.CanPlay())
        {
            PurchaseUI.Show(() => { });
            return;
        }

        m_tigerSpine.PlayAni("attack");
        m_tigerEffect.SetActive(true);
        m_turning = true;
        m_reward = false;

        // The sound is requested only when none is held yet. The truth test after it is false for
        // a null or destroyed source.
        if (m_tigerMachineLoop == null)
        {
            m_tigerMachineLoop = SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_TigerMachineLoop, true);
        }

        if (m_tigerMachineLoop)
        {
            m_tigerMachineLoop.Play();
        }

        m_tigerSpine.RestSlot("slot1");
        m_tigerSpine.RestSlot("slot2");
        m_tigerSpine.RestSlot("slot3");

        // The outcome is decided here, before the animation runs. The flag says whether a reward
        // was won, and the out values are kept for the end of the spin.
        m_reward = TigerData.Instance.Play(out m_rewardType, out m_rewardCount, out m_rewardSubType);

        RewardType type1 = RewardType.none, type2 = RewardType.none, type3 = RewardType.none;
        if (m_reward)
        {
            RewardType type = GetImageType(m_rewardType, m_rewardCount);
            type1 = type;
            type2 = type;
            type3 = type;
        }
        else
        {
            // A loss draws reel one from all six images, then draws reels two and three from the
            // other five. Neither can match reel one, so three of a kind never appears, though
            // reels two and three may match each other.
            type1 = RandImageType(RewardType.none);
            type2 = RandImageType(type1);
            type3 = RandImageType(type1);
        }

        // No chosen type can be none, because GetImageType never returns it and RandImageType
        // draws only 0 to 5, so every lookup hits a key.
        m_tigerSpine.ChangeSlotAttachment("slot1", "zong_solt", m_type2Names[type1]);
        m_tigerSpine.ChangeSlotAttachment("slot2", "zong_solt", m_type2Names[type2]);
        m_tigerSpine.ChangeSlotAttachment("slot3", "zong_solt", m_type2Names[type3]);
    }

    /// <summary>
    /// Reward type 1 gives hero and 2 gives bullet. Type 4 gives gold_more above 30 (50 gives
    /// gold_more, 30 gives gold_less). Type 3 gives action_more above 1 (1 gives action_less, 2
    /// gives action_more). Any other type falls back to action_more.
    /// </summary>
    private RewardType GetImageType(int rewardType, int rewardCount)
    {
        if (rewardType == 1)
        {
            return RewardType.hero;
        }
        if (rewardType == 2)
        {
            return RewardType.bullet;
        }
        if (rewardType == 4)
        {
            if (rewardCount > 30)
            {
                return RewardType.gold_more;
            }
            return RewardType.gold_less;
        }
        if (rewardType == 3)
        {
            if (rewardCount > 1)
            {
                return RewardType.action_more;
            }
            return RewardType.action_less;
        }
        return RewardType.action_more;
    }

    /// <summary>
    /// Lists every image below none except the excluded one: six entries when none is passed, five
    /// otherwise. The integer Random.Range excludes its upper bound, so the index stays in range.
    /// </summary>
    private RewardType RandImageType(RewardType exclude)
    {
        List<RewardType> list = new List<RewardType>();
        for (int i = 0; i < (int)RewardType.none; ++i)
        {
            if (i != (int)exclude)
            {
                list.Add((RewardType)i);
            }
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    private void OnSpineEvent(string name)
    {
        if (name == "effect")
        {
            m_tigerEffect.SetActive(false);

            if (m_tigerMachineLoop)
            {
                m_tigerMachineLoop.Stop();
            }
        }
        if (name == "over")
        {
            ProcessTigerEndEvent();
        }
    }

    /// <summary>
    /// On a win, the reward panel opens 0.1 seconds after the victory sound, and only then is the
    /// spin flag cleared. A loss clears the flag at once.
    /// </summary>
    private void ProcessTigerEndEvent()
    {
        if (m_reward)
        {
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_TigerMachineVictory, false);
            RunAfter.runAfter(gameObject, () =>
            {
                RewardUI.Show(m_rewardType, m_rewardSubType, m_rewardCount, true);
                m_turning = false;
            }, 0.1f);
        }
        else
        {
            m_turning = false;
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_TigerMachineFailed, false);
        }
    }
}
