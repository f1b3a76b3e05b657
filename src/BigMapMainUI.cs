/*
 * Top bar of the big map. Start subscribes to the PlayerData money and action events and to the
 * hero-change event, then draws the current values once. OnDestroy removes the same handlers.
 * Update shows the action recovery countdown only while recovery is running. The buttons open the
 * purchase, action, settings and house panels, and clear-cache wipes saved prefs, reinitializes
 * player data and reloads the big map scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigMapMainUI : MonoBehaviour
{
    public Text m_money = null;
    public Slider m_sliderAction = null;
    public Text m_textAction = null;
    public GameObject m_objLeftTime = null;
    public Text m_actionTime = null;
    public GameObject m_showHeroNode = null;     // 展示英雄
    GameObject m_showHeroSpine = null;
    // Start is called before the first frame update
    void Start()
    {
        PlayerData.Instance().MoneyFresh += OnFreshMoney;
        PlayerData.Instance().ActionFresh += OnFreshAction;
        BigMapHeroSelectUI.ChangeHero += OnFreshSpine;
        m_sliderAction.maxValue = GameConfig.ActionReCoverLimit;
        OnFreshMoney(PlayerData.Instance().GetMoney());
        OnFreshAction(PlayerData.Instance().GetAction());
        OnFreshSpine();
    }

    private void OnDestroy()
    {
        // PlayerData may already be gone during teardown, so its events are unsubscribed only if
        // it still exists. The static ChangeHero event is always unsubscribed.
        if (PlayerData.Instance() != null)
        {
            PlayerData.Instance().MoneyFresh -= OnFreshMoney;
            PlayerData.Instance().ActionFresh -= OnFreshAction;
        }
        
        BigMapHeroSelectUI.ChangeHero -= OnFreshSpine;
    }
    // Update is called once per frame
    void Update()
    {
        // 恢复体力倒计时
        m_objLeftTime.SetActive(PlayerData.Instance().Recovering);
        if (PlayerData.Instance().Recovering)
        {
            var leftTime = PlayerData.Instance().NextRecoverLeftTime();
            // Only minutes and seconds are formatted, so any whole hours in the remaining time are
            // not shown.
            m_actionTime.text = string.Format("{0:D2}:{1:D2}", leftTime.Minutes, leftTime.Seconds);
        }
    }

    void OnFreshMoney(int money)
    {
        // N0 adds group separators with no decimals. For example, 1234567 becomes 1,234,567 in a
        // culture that uses commas.
        m_money.text = string.Format("{0:N0}", money);
    }

    void OnFreshAction(int action)
    {
        // The bar is capped at the recovery limit while the text shows the real count. For
        // example, 12 with a limit of 10 gives a full bar and "12/10".
        m_sliderAction.value = Mathf.Min(action, m_sliderAction.maxValue);
        m_textAction.text = action + "/" + m_sliderAction.maxValue;
    }

    public void OnClickAddMoney()
    {
        PurchaseUI.Show(() =>
        {

        });

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickAddPower()
    {
        BuyActionUI.Show(false);

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickSetting()
    {
        BigMapUIManager.Instance.ShowUI(FunctionType.Settting);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    private void OnFreshSpine()
    {
        if (m_showHeroSpine != null)
        {
            GameObject.Destroy(m_showHeroSpine);
            m_showHeroSpine = null;
        }
        var usedHeroType = PlayerData.Instance().GetUsedHeroType();

        var spinePrefab = Resources.Load<GameObject>("Hero/ui_hero_" + usedHeroType);
        m_showHeroSpine = GameObject.Instantiate<GameObject>(spinePrefab, m_showHeroNode.transform);
    }

    // 清除进度
    public void OnClickClearCache()
    {
        PlayerPrefs.DeleteAll();
        PlayerData.Instance().Init();
        GameInstance.Instance.CacheLevelInfo(-1, 0);
        GameInstance.Instance.ChangeBigMapScene();
    }

    public void OnClickAvatar()
    {
        BigMapUIManager.Instance.ShowUI(FunctionType.House);
    }
}
