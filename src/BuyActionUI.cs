/*
 * Popup for buying action points with game money, offering one point or a bulk buy of
 * GameConfig.ActionBuyMax points. The static Show places it under UIRoot and calls Init. Start
 * then subscribes to PlayerData's money and action events so the totals stay current, and
 * OnDestroy unsubscribes. Too little money opens the purchase panel instead of buying.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyActionUI : MonoBehaviour
{
    public Button m_btnLess;
    public Button m_btnMore;
    public Text m_moneyLess;
    public Text m_moneyMore;
    public GameObject m_top;
    public Text m_money;
    public Slider m_sliderAction;
    public Text m_textAction;

    /// <summary>
    /// Logs an error and returns without creating anything when the prefab or UIRoot cannot be
    /// found.
    /// </summary>
    public static void Show(bool showTop)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Prefab/UIBuyAction");
        if (prefab == null)
        {
            Debug.LogError("confirm resouces load fail!");
            return;
        }

        GameObject root = GameObject.Find("UIRoot");
        if (root == null)
        {
            Debug.LogError("uiroot can't found!");
            return;
        }

        GameObject obj = GameObject.Instantiate<GameObject>(prefab, root.transform);
        var comp = obj.GetComponent<BuyActionUI>();
        comp.Init(showTop);
    }

    void Start()
    {
        PlayerData.Instance().MoneyFresh += OnFreshMoney;
        PlayerData.Instance().ActionFresh += OnFreshAction;

        m_sliderAction.maxValue = GameConfig.ActionReCoverLimit;

        OnFreshMoney(PlayerData.Instance().GetMoney());
        OnFreshAction(PlayerData.Instance().GetAction());
    }

    private void OnDestroy()
    {
        // The null check skips unsubscribing when PlayerData.Instance() returns null at teardown.
        if (PlayerData.Instance() != null)
        {
            PlayerData.Instance().MoneyFresh -= OnFreshMoney;
            PlayerData.Instance().ActionFresh -= OnFreshAction;
        }
    }

    private void OnFreshMoney(int money)
    {
        m_money.text = string.Format("{0:N0}", money);
    }

    private void OnFreshAction(int action)
    {
        // The slider is capped at the recovery limit, but the text shows the raw value. So 35
        // actions with a limit of 30 give a full bar and the text 35/30.
        m_sliderAction.value = Mathf.Min(action, m_sliderAction.maxValue);
        m_textAction.text = action + "/" + m_sliderAction.maxValue;
    }

    public void Init(bool showTop)
    {
        m_top.SetActive(showTop);
        m_moneyLess.text = GameConfig.ActionPrice.ToString();
        m_moneyMore.text = GameConfig.ActionBuyMaxPrice.ToString();

        Fresh();
    }

    private void Fresh()
    {
    }

    public void OnClickClose()
    {
        Destroy(gameObject);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickBuy(bool less)
    {
        int count = 1;
        int price = GameConfig.ActionPrice;
        if (!less)
        {
            count = GameConfig.ActionBuyMax;
            price = GameConfig.ActionBuyMaxPrice;
        }

        // The price is checked against current money before BuyAction is called; when it is too
        // high, nothing is bought.
        if (price > PlayerData.Instance().GetMoney())
        {
            PurchaseUI.Show(() => { });
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
            return;
        }

        if (PlayerData.Instance().BuyAction(count))
        {
            Fresh();
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn);

            UIFlyTipManger.Instance.FlyPurchaseTip();
        }
    }

    public void OnClickBuyMoney()
    {
        PurchaseUI.Show(() => { });
    }
}
