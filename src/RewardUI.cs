/*
 * Shows a reward popup. Show instantiates the UIReward prefab under UIRoot, and Init fills it for
 * the reward type: a hero prefab for 1, an attack bullet prefab for 2, or an item icon for other
 * types, with a +count label for type 4. OnClickGet grants the reward only when it came from the
 * tiger flow, then plays a sound and destroys the popup. Init must run before OnClickGet, because
 * the click reads the reward fields that Init sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardUI : MonoBehaviour {
    public Image m_itemIcon;
    public GameObject m_node;
    public GameObject m_new;
    public GameObject m_upgrade;
    public Text m_money;
    public GameObject m_objTitle;

    int m_rewardType = 0;
    int m_rewardSubType = 0;
    int m_rewardCount = 0;
    bool m_tigerReward = false;
    
    public static void Show(int rewardType, int rewardSubType, int rewardCount, bool tigerReward = false) {
        var prefab = Resources.Load<GameObject>("UI/Prefab/UIReward");
        // A missing prefab or UIRoot is logged, and nothing is shown.
        if (null == prefab) {
            Debug.LogError("confirm resouces load fail!");
            return;
        }
        var parent = GameObject.Find("UIRoot");
        if (null == parent) {
            Debug.LogError("uiroot can't found!");
            return;
        }
        var go = GameObject.Instantiate(prefab, parent.transform);
        var ui = go.GetComponent<RewardUI>();
        ui.Init(rewardType, rewardSubType, rewardCount, tigerReward);
    }

    public void Init(int rewardType, int rewardSubType, int rewardCount, bool tigerReward) {
        m_tigerReward = tigerReward;
        m_objTitle.SetActive(tigerReward);
        m_rewardType = rewardType;
        m_rewardSubType = rewardSubType;
        m_rewardCount = rewardCount;

        m_itemIcon.gameObject.SetActive(false);
        // m_node holds the instantiated hero or bullet prefab and is shown only for types 1 and 2.
        m_node.SetActive(m_rewardType == 1 || m_rewardType == 2);

        m_money.text = string.Empty;
        if (m_rewardType == 1) {
            var hero = Resources.Load<GameObject>("Hero/ui_hero_" + m_rewardSubType);
            Instantiate(hero, m_node.transform);
            var heroLevel = PlayerData.Instance().GetHeroLevel(m_rewardSubType);
            // Only tiger rewards are granted in OnClickGet. For other rewards the stored level is
            // lowered by one before choosing the badge: stored 1 gives 0 and shows m_new, and
            // stored 3 gives 2 and shows m_upgrade.
            heroLevel = tigerReward ? heroLevel : (heroLevel - 1);
            m_new.SetActive(0 == heroLevel);
            m_upgrade.SetActive(0 < heroLevel);
        } else if (m_rewardType == 2) {
            var bullet = Resources.Load<GameObject>("AttackBullet/ui_attackbullet_" + m_rewardSubType);
            Instantiate(bullet, m_node.transform);
            var bulletLevel = PlayerData.Instance().GetAttackBulletLevel(m_rewardSubType);
            bulletLevel = tigerReward ? bulletLevel : (bulletLevel - 1);
            m_new.SetActive(0 == bulletLevel);
            m_upgrade.SetActive(0 < bulletLevel);
        } else {
            m_itemIcon.gameObject.SetActive(true);
            // The icon path depends on both the reward type and the count.
            var path = ItemUtils.GetItemIcon(m_rewardType, m_rewardCount);
            m_itemIcon.sprite = Resources.Load<Sprite>(path);

            
            if(m_rewardType==4)
            {
                m_money.text = "+"+m_rewardCount.ToString();
            }
        }
        var rect = m_itemIcon.GetComponent<RectTransform>();
        // Keeps the icon's centre and sizes its rect to the sprite's pixel width and height.
        var offset = (rect.offsetMax + rect.offsetMin) / 2;
        rect.offsetMax = offset + new Vector2(m_itemIcon.sprite.rect.width / 2, m_itemIcon.sprite.rect.height / 2);
        rect.offsetMin = offset - new Vector2(m_itemIcon.sprite.rect.width / 2, m_itemIcon.sprite.rect.height / 2);
    }

    public void OnClickGet() {
        // Non-tiger rewards are not granted here; type 3 adds m_rewardCount to action and type 4
        // adds it to money.
        if (m_tigerReward) {
            if (m_rewardType == 1) {
                PlayerData.Instance().BuyOrUpgradeHero(m_rewardSubType, true);
            }
            if (m_rewardType == 2) {
                PlayerData.Instance().BuyOrUpgradeAttackBullet(m_rewardSubType, true);
            }
            if (m_rewardType == 4) {
                PlayerData.Instance().DeltaMoney(m_rewardCount);
            }
            if (m_rewardType == 3) {
                PlayerData.Instance().DeltaAction(m_rewardCount);
            }
        }

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn, false);
        Destroy(gameObject);
    }
}
