/*
 * Shows the end-of-battle panel in its win or loss layout and handles its buttons: quit, replay,
 * an ad-backed double reward after a win and an ad-backed revive after a loss. Each ad button
 * disables itself while its ad runs and becomes usable again only when the ad reports failure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameEnd : MonoBehaviour
{
    public GameObject m_objWin;
    public GameObject m_objFail;
    public GameObject[] m_stars;
    public Text m_money;

    /// <summary>
    /// Kept from ShowGameEnd so the double-reward callback can pay and display the same amount.
    /// </summary>
    public int m_rewardMoney;

    public Button m_btnDouble;
    public Button m_btnReborn;

    void Start()
    {

    }

    void Update()
    {

    }

    public void ShowGameEnd(bool win, int money, int stars)
    {
        gameObject.SetActive(true);

        m_objWin.SetActive(win);
        m_objFail.SetActive(!win);
        if (win)
        {
            m_rewardMoney = money;
            m_money.text = "+" + money;
            for (int i = 0; i < m_stars.Length; i++)
            {
                // Star i shows when stars > i, so 2 stars lights elements 0 and 1.
                m_stars[i].SetActive(stars > i);
            }

            m_btnDouble.gameObject.SetActive(true);
            m_btnDouble.interactable = true;
        }
        else
        {
            // The revive button appears only while the flow controller still reports a revive
            // chance.
            m_btnReborn.gameObject.SetActive(GameFlowController.Instance.RebornChance);
            m_btnReborn.interactable = true;
         }
    }

    public void OnClickQuit()
    {
        if (GameInstance.Instance.m_toBattle)
        {
            GameInstance.Instance.ChangeBigMapScene();
        }
        else
        {
            gameObject.SetActive(false);
            GameFlowController.Instance.SetGameState(GameFlowController.GAMESTATE.S_Idle);
        }
    }

    public void OnClickAgain()
    {
        // With no action points left, the buy panel opens instead of a replay, except when
        // m_levelChapter is 0.
        if (PlayerData.Instance().GetAction() <= 0 && GameInstance.Instance.m_levelChapter != 0)
        {
            BuyActionUI.Show(true);
            return;
        }

        this.gameObject.SetActive(false);
        // With m_toBattle set, the replay restarts level 1 with the stored boss prefab; otherwise
        // it restarts the current level with no prefab path.
        if (GameInstance.Instance.m_toBattle)
        {
            GameFlowController.Instance.StartGame(1, GameInstance.Instance.m_bossPrefabPath);
        }
        else
        {
            GameFlowController.Instance.StartGame(GameFlowController.Instance.m_currentLevel, string.Empty);
        }
    }

    public void OnClickDoubleReward()
    {
        m_btnDouble.interactable = false;
        Action<bool> AdResult = bSuc =>
        {
            if (bSuc)
            {
                {
                    // 广告播放成功，加倍奖励
                    m_money.text = "+" + (m_rewardMoney * 2);
                    // Pays one more m_rewardMoney, while the text shows twice the amount.
                    PlayerData.Instance().DeltaMoney(m_rewardMoney);
                }
                m_btnDouble.gameObject.SetActive(false);
            }
            else
            {
                m_btnDouble.interactable = true;
            }
        };
        YomobHelper.Instance.PlayDoubleRewardAd(AdResult);
    }

    public void OnClickReborn()
    {
        m_btnReborn.interactable= false;
        Action<bool> AdResult = bSuc =>
        {
            if (bSuc)
            {
                // Success revives the hero and closes this panel; failure re-enables the button.
                GameFlowController.Instance.HeroReborn();
                this.gameObject.SetActive(false);
            }
            else
            {
                m_btnReborn.interactable = true;
            }
        };
        YomobHelper.Instance.PlayReBornAd(AdResult);
    }
}
